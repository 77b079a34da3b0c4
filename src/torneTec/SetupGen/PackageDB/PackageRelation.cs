/*
 * Describes a link to a destination Package through three flags, IsRequired, IsOptional and
 * IsForbidden, plus a free-text UseDependencyExpression. The setters keep IsForbidden apart from
 * the other two flags, and setting IsRequired or IsOptional to false requires the other one to be
 * true. The main constructors check the same exclusions and demand at least one flag, while the
 * copy constructor takes the template's flags as they are and hands the new relation to its source
 * package. Once IsRequired or IsOptional is true, the setters keep one of them true, so
 * IsForbidden can't be switched on afterwards.
 */
using System;


namespace torneTec.SetupGen.PackageDB
{
    public class PackageRelation
    {
        #region fields

        /// <summary>
        /// Readonly and assigned only in the constructors, so a relation can't be pointed at
        /// another package later; the parameterless constructor leaves it null.
        /// </summary>
        private readonly Package destinationPackage;

        private bool isRequired;

        private bool isOptional;

        private bool isForbidden;

        /// <summary>
        /// Relations from the one-argument constructor carry null here, because that constructor
        /// passes null through; the empty default remains only for the parameterless constructor.
        /// </summary>
        private string useDependencyExpression = String.Empty;

        #endregion

        #region properties

        /// <summary>
        /// The package this relation is pointing at.
        /// </summary>
        public Package DestinationPackage
        {
            get { return destinationPackage; }
        }

        public bool IsRequired
        {
            get { return isRequired; }
            set
            {
                if (value && IsForbidden)
                {
                    throw new ArgumentException("IsRequired and IsForbidden can't be set together.");
                }
                // Example: a required-only relation can't drop IsRequired directly. Set IsOptional
                // to true first, then IsRequired to false, to make it optional-only.
                if (!value && !IsOptional)
                {
                    throw new ArgumentException("Can't remove IsRequired if IsOptional is not set.");
                }
                isRequired = value;
            }
        }

        public bool IsOptional
        {
            get { return isOptional; }
            set
            {
                if (value && IsForbidden)
                {
                    throw new ArgumentException("IsOptional and IsForbidden can't be set together.");
                }
                if (!value && !IsRequired)
                {
                    throw new ArgumentException("Can't remove IsOptional if IsRequired is not set.");
                }
                isOptional = value;
            }
        }

        public bool IsForbidden
        {
            get { return isForbidden; }
            set
            {
                // Only switching forbidden on is checked, and it requires both other flags to be
                // false.
                if (value && IsRequired)
                {
                    throw new ArgumentException("IsRequired and IsForbidden can't be set together.");
                }
                if (value && IsOptional)
                {
                    throw new ArgumentException("IsOptional and IsForbidden can't be set together.");
                }
                isForbidden = value;
            }
        }

        public string UseDependencyExpression
        {
            get { return useDependencyExpression; }
            set { useDependencyExpression = value; }
        }

        #endregion

        #region constructors

        /// <summary>
        /// Required for serialization
        /// </summary>
        protected PackageRelation()
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="destinationPackage">The package this package has a relation with.</param>
        protected internal PackageRelation(Package destinationPackage)
            : this(destinationPackage, true, false, false, null)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        protected internal PackageRelation(
            Package destinationPackage, bool isRequiredParam, bool isOptionalParam, bool isForbiddenParam, string useRelationTermParam)
        {
            if (destinationPackage == null)
            {
                throw new ArgumentNullException("destinationPackage");
            }
            // These checks match the setters, but the flags are then written straight to the
            // fields, so the setters' ordering rules don't apply; for example, required and
            // optional may both start out true.
            if (isRequiredParam && isForbiddenParam)
            {
                throw new ArgumentException("isRequired and isForbidden can't be set together.");
            }
            if (isOptionalParam && isForbiddenParam)
            {
                throw new ArgumentException("isOptional and isForbidden can't be set together.");
            }
            // A relation with all three flags false is rejected; the constructor above makes a
            // required relation.
            if (!isForbiddenParam && !isOptionalParam && !isRequiredParam)
            {
                throw new ArgumentException("At least one property must be set.");
            }

            this.destinationPackage = destinationPackage;
            isRequired = isRequiredParam;
            isOptional = isOptionalParam;
            isForbidden = isForbiddenParam;
            UseDependencyExpression = useRelationTermParam;
        }

        /// <summary>
        /// Copy Constructor
        /// </summary>
        /// <param name="template">The relation to copy.</param>
        /// <param name="sourceParam">Relation source.</param>
        /// <param name="destinationParam">Relation destination in this tree.</param>
        public PackageRelation(PackageRelation template, Package sourceParam, Package destinationParam)
        {
            // No argument is null-checked and the fields are written directly, so the template's
            // flag combination is copied without the setter rules.
            this.destinationPackage = destinationParam;
            isRequired = template.IsRequired;
            isOptional = template.IsOptional;
            isForbidden = template.IsForbidden;
            useDependencyExpression = template.UseDependencyExpression;
            // The relation passes itself to sourceParam.AddRelationToRelatedChilds while still
            // inside its constructor, so creating the copy already changes sourceParam. A null
            // sourceParam throws here, after the fields are set.
            sourceParam.AddRelationToRelatedChilds(this);
        }

        #endregion

        #region object methods

        public override string ToString()
        {
            System.Text.StringBuilder result = new System.Text.StringBuilder();
            result.Append("PackageRelation(");
            // A relation to a package named Core prints as PackageRelation(Core).
            result.Append(DestinationPackage.Name);
            result.Append(")");
            return result.ToString();
        }
        #endregion
    }
}
