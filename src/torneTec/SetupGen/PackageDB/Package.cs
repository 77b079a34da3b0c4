using System;
using System.Collections.Generic;
using System.Text;

namespace torneTec.SetupGen.PackageDB
{
    /// <summary>
    /// Interface defining the minimum of a Package.
    /// </summary>
    public interface IPackage
    {
        /// <summary>
        /// The Name (internal ID) of the Package.
        /// </summary>
        string Name { get; }
        /// <summary>
        /// The name showed to the end users in IDE etc.
        /// </summary>
        string UIName { get; }
        /// <summary>
        /// Optional package description.
        /// </summary>
        string UIDescription { get; }

    }

    /// <summary>
    /// Class defining a Package.
    /// </summary>
    public class Package :
        IPackage
    {
        /// <summary>
        /// Package names may not be longer than UINameMaxLength characters.
        /// </summary>
        public const int UINameMaxLength = 64;
        /// <summary>
        /// Package descriptions may not be longer than UIDescriptionMaxLength characters.
        /// </summary>
        public const int UIDescriptionMaxLength = 255;

        /// <summary>
        /// Fixed at construction; only the constructors assign it, so a package keeps its name for
        /// its lifetime.
        /// </summary>
        private readonly string packageName = string.Empty;
        private string packageUIName = string.Empty;
        private string packageUIDescription = string.Empty;
        /// <summary>
        /// Every package starts with a fresh random GUID; the GUID setter rejects any value already
        /// held by a package in the owning tree.
        /// </summary>
        private Guid packageGUID = System.Guid.NewGuid();
        private readonly List<string> licenseInformation = new List<string>();
        private bool? isVisible;
        private bool? isShared;
        private bool? isPermanent;
        /// <summary>
        /// Each relation is stored twice, once here on the parent and once in relatedParents on the
        /// child, so the two lists must be kept in step.
        /// </summary>
        private List<PackageRelation> relatedChilds = new List<PackageRelation>();
        /// <summary>
        /// For a top-level package, index 0 holds the relation to the tree's base package;
        /// PromoteToTopLevelPackage keeps it there and PackageTreeXml reads it from that slot.
        /// </summary>
        private List<PackageRelation> relatedParents = new List<PackageRelation>();
        private readonly PackageTree packageOwningPackageTree;
        private string expansionID;

        /// <summary>
        /// Default ctor.
        /// </summary>
        protected internal Package()
            : base()
        {
            isVisible = null;
            isPermanent = null;
            isShared = null;
        }
        /// <summary>
        /// Creates a <see cref="Package"/> with the given name and owningPackageTree.
        /// </summary>
        /// <param name="name">
        /// Unique name of package.(mapped to packageName variable).
        /// </param>
        /// <param name="owningPackageTree">Owning PackageTree.</param>
        protected internal Package(string name, PackageTree owningPackageTree)
            : base()
        {
            try
            {
                if (null == name)
                {
                    throw new ArgumentNullException("name", "Package name must not be null");
                }
                if (string.Empty == name)
                {
                    throw new ArgumentException("Package name must not be an empty string.", "name");
                }
                if (null == owningPackageTree)
                {
                    throw new ArgumentNullException("owningPackageTree", "owningPackageTree must not be null");
                }
                if (null != owningPackageTree.GetPackageByName(name))
                {
                    throw new PackageAlreadyExistsException("A package \"" + name + "\" already exists in PackageTree \"" + owningPackageTree.Name + "\".");
                }
            }
            finally
            {
                this.packageName = name;
                this.isVisible = null;
                this.isShared = null;
                this.isPermanent = null;
                this.packageOwningPackageTree = owningPackageTree;
            }
        }

        /// <summary>
        /// Creates a new package with the all attributes of the given package as a template.
        /// </summary>
        /// <param name="owningPackageTree">The PackageTree the new package belongs to.</param>
        /// <param name="template">The template package to take the attibutes from.</param>
        /// <param name="packagenameParam">Name of package.</param>
        /// <param name="guidParam">GUID of package.</param>
        public Package(PackageTree owningPackageTree,
            Package template,
            string packagenameParam,
            Guid guidParam)
            : this(packagenameParam, owningPackageTree)
        {
            // GUID is assigned before AddPackageToPackageList, so the duplicate check in the GUID
            // setter compares against the other packages in the tree, not this one.
            this.packageName = packagenameParam;
            this.GUID = guidParam;
            // Goes through the UIName setter, so a template whose UIName is null, empty or over 64
            // characters makes this constructor throw.
            this.UIName = template.UIName;
            this.UIDescription = template.UIDescription;
            this.ExpansionID = template.ExpansionID;
            // Copies the template's entries into this package's own list, so later changes to
            // either list do not affect the other.
            this.LicenseInformation.AddRange(template.LicenseInformation);
            this.Visible = template.Visible;
            this.Shared = template.Shared;
            this.Permanent = template.Permanent;
            // The package is registered only after all its attributes are set. If any earlier
            // assignment throws, the tree never lists it.
            owningPackageTree.AddPackageToPackageList(this);
        }
        /// <summary>
        /// The unique name of a package.
        /// </summary>
        public virtual string Name
        {
            get
            {
                return this.packageName;
            }
        }
        /// <summary>
        /// The (UI)name of a package which should be visible for the user.
        /// </summary>
        public virtual string UIName
        {
            get
            {
                return this.packageUIName;
            }
            set
            {
                if (null == value)
                {
                    throw new System.ArgumentNullException("value", "UIName must not be null.");
                }
                if (string.Empty == value)
                {
                    throw new System.ArgumentException("UIName must not be an empty string.", "value");
                }
                // Length is counted in UTF-16 chars. A 64-character name is accepted; 65
                // characters throws.
                if (Package.UINameMaxLength < value.Length)
                {
                    throw new ArgumentException("UIName must not be longer than \"" + UINameMaxLength + "\" characters.", "value");
                }
                this.packageUIName = value;
            }
        }
        /// <summary>
        /// The user visible description about the package.
        /// </summary>
        public virtual string UIDescription
        {
            get
            {
                return this.packageUIDescription;
            }
            set
            {
                this.packageUIDescription = value;
            }
        }
        /// <summary>
        /// The unique identifier of a package.
        /// </summary>
        public virtual Guid GUID
        {
            get
            {
                return this.packageGUID;
            }
            set
            {
                // The loop also compares against this package when it is already in the tree.
                // Assigning a package its own current GUID then throws, just like a real
                // duplicate.
                foreach (Package package in this.OwningPackageTree.Packages)
                {
                    if (value == package.GUID)
                    {
                        // Needs OwningPackageTree to be non-null; the parameterless constructor
                        // leaves it unset.
                        throw new ArgumentException(string.Format("Duplicate GUID \"{0}\" in PackageTree \"{1}\" not allowed.", package.GUID, this.OwningPackageTree.Name));
                    }
                }
                this.packageGUID = value;
            }
        }
        /// <summary>
        /// The license information needed to foreach the package.
        /// </summary>
        public virtual List<string> LicenseInformation
        {
            get
            {
                // Returns the live list, not a copy; callers add to it directly, as the
                // constructors and NewChildPackage do.
                return this.licenseInformation;
            }
        }
        /// <summary>
        /// The package visibillity.
        /// </summary>
        public virtual bool? Visible
        {
            get
            {
                return this.isVisible;
            }
            set
            {
                this.isVisible = value;
            }
        }
        public bool? Shared
        {
            get { return isShared; }
            set { isShared = value; }
        }
        public bool? Permanent
        {
            get { return isPermanent; }
            set { isPermanent = value; }
        }
        /// <summary>
        /// List of related childs.
        /// </summary>
        internal List<PackageRelation> WritableRelatedChilds
        {
            get
            {
                return this.relatedChilds;
            }
        }
        /// <summary>
        /// List of related childs.
        /// </summary>
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<PackageRelation> RelatedChilds
        {
            get
            {
                // AsReadOnly wraps the live list, so the view reflects later relation changes but
                // cannot be used to change them.
                return this.relatedChilds.AsReadOnly();
            }
        }
        /// <summary>
        /// List of related parents.
        /// </summary>
        internal List<PackageRelation> WritableRelatedParents
        {
            get
            {
                return this.relatedParents;
            }
        }
        /// <summary>
        /// List of related parents.
        /// </summary>
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<PackageRelation> RelatedParents
        {
            get
            {
                return this.relatedParents.AsReadOnly();
            }
        }
        /// <summary>
        /// Owning package tree of this package.
        /// </summary>
        public virtual PackageTree OwningPackageTree
        {
            get
            {
                return this.packageOwningPackageTree;
            }
        }
        public string ExpansionID
        {
            get { return expansionID; }
            set { expansionID = value; }
        }
        /// <summary>
        /// Create a new child package.
        /// </summary>
        /// <param name="name">Name of child package.</param>
        /// <param name="isRequired">The child package is required when this package is installed.</param>
        /// <param name="isOptional">The child package is optional when this package is installed.</param>
        /// <param name="isForbidden">The child package is forbidden when this package is installed.</param>
        /// <param name="useRelationTerm">Define relation as dependency expression.</param>
        /// <returns>The new child package.</returns>
        public Package NewChildPackage(string name, bool isRequired, bool isOptional, bool isForbidden, string useRelationTerm)
        {
            // The package constructor rejects a null or empty name, and a name already used in
            // this tree.
            Package retVal = new Package(name, this.OwningPackageTree);
            // The parent relation is created before the package is added to the tree's list. If
            // relating fails, the new package is not registered.
            retVal.NewParentRelation(this, isRequired, isOptional, isForbidden, useRelationTerm);
            try
            {
                this.OwningPackageTree.AddPackagesRecursivelyToPackageList(retVal);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return retVal;
        }

        /// <summary>
        /// Create a new child package, with several optional parameters.
        /// </summary>
        /// <param name="childpackagename">The child package name.</param>
        /// <param name="isRequired">The child package is required when this package is installed.</param>
        /// <param name="isOptional">The child package is optional when this package is installed.</param>
        /// <param name="isForbidden">The child package is forbidden when this package is installed.</param>
        /// <param name="uiName">Visible name to end user.</param>
        /// <param name="uiDescription">Description visible to end user.</param>
        /// <param name="expansionID">String number referenced in package database.</param>
        /// <param name="childpackageguid">GUID of new child package.</param>
        /// <param name="licenseInformation">License information for third party packages.</param>
        /// <param name="isvisible">Is visible to the endusers.</param>
        /// <param name="isShared">Is a shared package.</param>
        /// <param name="isPermanent">Is permanent installed.</param>
        /// <returns>The new child package.</returns>
        public Package NewChildPackage(
            string childpackagename,
            bool isRequired,
            bool isOptional,
            bool isForbidden,
            string uiName,
            string uiDescription,
            string expansionID,
            System.Guid childpackageguid,
            IEnumerable<string> licenseInformation,
            bool? isvisible,
            bool? isShared,
            bool? isPermanent,
            string useRelationTerm)
        {
            // These checks run before the child is created, so an invalid uiName leaves the tree
            // unchanged.
            if (uiName == null)
            {
                throw new ArgumentNullException("uiName", "uiName must not be null");
            }
            if (string.Empty == uiName)
            {
                throw new ArgumentException("uiName must not be an empty string.", "name");
            }           
            if (uiDescription == null)
            {
                throw new ArgumentNullException("uiDescription", "uiDescription must not be null");
            }
            if (expansionID == null)
            {
                // A null expansion ID is stored as an empty string, so ExpansionID is never null
                // for packages made here.
                expansionID = String.Empty;
            }
            // The child is created and related first, and its attributes are set afterwards. A
            // failure in a later setter, such as a duplicate GUID, therefore comes after the child
            // is already in the tree.
            Package retVal = this.NewChildPackage(childpackagename, isRequired, isOptional, isForbidden, useRelationTerm);
            retVal.UIName = uiName;
            retVal.UIDescription = uiDescription;
            retVal.ExpansionID = expansionID;
            // A GUID that duplicates another package's GUID throws here, after the child and its
            // relation have already been added.
            retVal.GUID = childpackageguid;
            // A null argument leaves the flag at its default of null, meaning "not specified",
            // rather than false.
            if (isvisible.HasValue && null != isvisible)
            {
                retVal.Visible = isvisible;
            }
            if (isShared.HasValue && null != isShared)
            {
                retVal.Shared = isShared;
            }
            if (isPermanent.HasValue && null != isPermanent)
            {
                retVal.Permanent = isPermanent;
            }
            // A null licence sequence adds nothing; entries are appended in order, and duplicates
            // are kept.
            if (licenseInformation != null)
            {
                foreach (string tmpLicenseInformation in licenseInformation)
                {
                    retVal.LicenseInformation.Add(tmpLicenseInformation);
                }
            }
            return retVal;
        }

        /// <summary>
        /// Create a new child relation. Parent is always the current object.
        /// </summary>
        /// <param name="child">The child package.</param>
        /// <param name="isRequired">The child package is required when this package is installed.</param>
        /// <param name="isOptional">The child package is optional when this package is installed.</param>
        /// <param name="isForbidden">The child package is forbidden when this package is installed.</param>
        public void NewChildRelation(Package child, bool isRequired, bool isOptional, bool isForbidden, string useRelationTerm)
        {
            RelatePackages(this, child, isRequired, isOptional, isForbidden, useRelationTerm);
        }

        /// <summary>
        /// Create a new parent relation. Child is always the current object.
        /// </summary>
        /// <param name="parent">The parent package.</param>
        /// <param name="isRequired">The parent package is required when this package is installed.</param>
        /// <param name="isOptional">The parent package is optional when this package is installed.</param>
        /// <param name="isForbidden">The parent package is forbidden when this package is installed.</param>
        public void NewParentRelation(Package parent, bool isRequired, bool isOptional, bool isForbidden, string useRelationTerm)
        {
            RelatePackages(parent, this, isRequired, isOptional, isForbidden, useRelationTerm);
        }

        /// <summary>
        /// Overwrite an existing child relation. The parent is always the current object.
        /// </summary>
        /// <param name="childPackage">The child package.</param>
        /// <param name="isOptional">The child package is optional when this package is installed.</param>
        /// <returns>True if a overwrite of a child relation occured.</returns>
        /// <remarks>Only required relations can be overwritten. Otherwise return false.</remarks>
        public bool OverwriteChildRelation(Package childPackage, bool isOptional)
        {
            // Only the first relation that points to childPackage is considered, matched by
            // reference and not by name.
            foreach (PackageRelation childPackageRelation in this.RelatedChilds)
            {
                if (object.ReferenceEquals(childPackageRelation.DestinationPackage, childPackage))
                {
                    // Forbidden relations are never changed by this method.
                    if (childPackageRelation.IsForbidden)// Forbidden 
                    {
                        return false;
                    }
                    // Only a required relation can have its optional flag overwritten; for any
                    // other relation the method returns false without changing anything.
                    if (childPackageRelation.IsRequired == false)
                    {
                        return false;
                    }
                    else       
                    {
                        // Returns true only when the flag actually changes. Writing the same value
                        // reports false.
                        if (childPackageRelation.IsOptional != isOptional)
                        {
                            childPackageRelation.IsOptional = isOptional;
                            foreach (PackageRelation parentRelationInChild in childPackage.WritableRelatedParents)
                            {
                                if (object.ReferenceEquals(parentRelationInChild.DestinationPackage, this))
                                {
                                    parentRelationInChild.IsOptional = isOptional;
                                }
                            }
                            return true;
                        }
                        return false;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Promotes this Package to a PackageTree.TopLevelPackage.
        /// </summary>
        public bool PromoteToTopLevelPackage(bool isRequired, bool isOptional, string useRelationTerm)
        {
            // Promoting a package that is already top-level does nothing and returns false; no
            // second relation to the base package is added.
            if (false == this.OwningPackageTree.TopLevelPackages.Contains(this))
            {
                // If a relation to the base package already exists with the same flags, that
                // existing relation is returned instead of a new one. That is why its position is
                // checked below.
                PackageRelation relationForTopLevelPackage = this.AddRelationToRelatedParents(this.OwningPackageTree.BasePackage, isRequired, isOptional, false, useRelationTerm);
                int tmpIndexOfRelationForTopLevelPackage = this.WritableRelatedParents.IndexOf(relationForTopLevelPackage);
                // The base-package relation must sit at index 0 of RelatedParents, because
                // PackageTreeXml reads the top-level flags from RelatedParents[0].
                if (tmpIndexOfRelationForTopLevelPackage != 0)
                {
                    // Inserting first shifts the old entry up by one, so it is removed at index +
                    // 1. Example: found at index 2, inserted at 0, the old copy is now at 3 and is
                    // removed there.
                    this.WritableRelatedParents.Insert(0, relationForTopLevelPackage);
                    this.WritableRelatedParents.RemoveAt(tmpIndexOfRelationForTopLevelPackage + 1);
                }
                // The package is added to the top-level list only after its base relation has been
                // set up.
                this.OwningPackageTree.WritableTopLevelPackages.Add(this);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Relate a parent with a child package.
        /// </summary>
        /// <param name="parent">The parent package.</param>
        /// <param name="child">The child package.</param>
        /// <param name="isRequired">The child package is required when this package is installed.</param>
        /// <param name="isOptional">The child package is optional when this package is installed.</param>
        /// <param name="isForbidden">The child package is forbidden when this package is installed.</param>
        /// <exception cref="ArgumentNullException">Thrown if a parameter is null.</exception>
        /// <exception cref="NoLoopAllowedException">Relation would create a loop.</exception>
        /// <exception cref="PackageAssociatedWithOtherPackageTreeException">
        /// Thrown if parent and child do not belong to the same PackageTree.
        /// </exception>
        protected internal static void RelatePackages(Package parent, Package child, bool isRequired, bool isOptional, bool isForbidden, string useRelationTerm)
        {
            if (null == parent)
            {
                throw new ArgumentNullException("parent", "Parent must not be null.");
            }
            if (null == child)
            {
                throw new ArgumentNullException("child", "Child must not be null.");
            }

            // Packages from different trees are compared by reference to their tree; trees with
            // equal names still count as different.
            if (false == object.ReferenceEquals(parent.OwningPackageTree, child.OwningPackageTree))
            {
                throw new PackageAssociatedWithOtherPackageTreeException("Parent and child are not associated with the same PackageTree. parent: \""
                    + parent.Name + "\", child: \"" + child.Name + "\".");
            }
            // The child side is added before the parent side. Both calls return the existing
            // relation when an identical one is already present, so relating the same pair twice
            // with the same flags leaves one entry on each side.
            child.AddRelationToRelatedParents(parent, isRequired, isOptional, isForbidden, useRelationTerm);
            try
            {
                parent.AddRelationToRelatedChilds(child, isRequired, isOptional, isForbidden, useRelationTerm);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Appends a relation to the list of related childs.
        /// </summary>
        /// <param name="child">The child for the relation.</param>
        /// <param name="isRequired">Packages given in that dependency type must be selected.</param>
        /// <param name="isOptional">The dependency type is optional.</param>
        /// <param name="isForbidden">A package given in that dependency type must not be selected.</param>
        /// <param name="useRelationTerm">Define relation in MsbuildItemGroup.DependencyExpression.</param>
        /// <returns>The new PackageRelation that represents the appended relation.</returns>
        /// <exception cref="ArgumentNullException">If child is null.</exception>
        /// <exception cref="RelationAlreadyExistsException">If a relation to the specified child already exists.</exception>
        /// <exception cref="NoLoopAllowedException">If the new relation would create a loop.</exception>
        internal PackageRelation AddRelationToRelatedChilds(Package child, bool isRequired, bool isOptional, bool isForbidden, string useRelationTerm)
        {
            PackageRelation childRelation = new PackageRelation(child, isRequired, isOptional, isForbidden,useRelationTerm);
            return this.AddRelationToRelatedChilds(childRelation);
        }

        /// <summary>
        /// Appends a relation to the list of related childs.
        /// </summary>
        /// <param name="childRelation">The child relation to append.</param>
        /// <returns>The new PackageRelation that represents the appended relation.</returns>
        /// <exception cref="ArgumentNullException">If childRelation is null.</exception>
        /// <exception cref="RelationAlreadyExistsException">If a relation to the specified child already exists.</exception>
        /// <exception cref="NoLoopAllowedException">If the new relation would create a loop.</exception>
        internal PackageRelation AddRelationToRelatedChilds(PackageRelation childRelation)
        {
            return this.AddRelationToRelationList(childRelation, true);
        }

        /// <summary>
        /// Appends a relation to the list of related parents.
        /// </summary>
        /// <param name="parent">The parent for the relation.</param>
        /// <param name="isRequired">Packages given in that dependency type must be selected.</param>
        /// <param name="isOptional">The dependency type is optional.</param>
        /// <param name="isForbidden">A package given in that dependency type must not be selected.</param>
        /// <returns>The new PackageRelation that represents the appended relation.</returns>
        /// <exception cref="ArgumentNullException">If parent is null.</exception>
        /// <exception cref="RelationAlreadyExistsException">If a relation to the specified parent already exists.</exception>
        /// <exception cref="NoLoopAllowedException">If the new relation would create a loop.</exception>
        internal PackageRelation AddRelationToRelatedParents(Package parent, bool isRequired, bool isOptional, bool isForbidden, string useRelationTerm)
        {
            PackageRelation parentRelation = new PackageRelation(parent, isRequired, isOptional, isForbidden,useRelationTerm);
            return this.AddRelationToRelatedParents(parentRelation);
        }

        /// <summary>
        /// Appends a relation to the list of related parents.
        /// </summary>
        /// <param name="parentRelation">The parent relation to append</param>
        /// <returns>The new PackageRelation that represents the appended relation.</returns>
        /// <exception cref="ArgumentNullException">If parentRelation is null.</exception>
        /// <exception cref="RelationAlreadyExistsException">If a relation to the specified parent already exists.</exception>
        /// <exception cref="NoLoopAllowedException">If the new relation would create a loop</exception>
        internal PackageRelation AddRelationToRelatedParents(PackageRelation parentRelation)
        {
            return this.AddRelationToRelationList(parentRelation, false);
        }

        /// <summary>
        /// Appends a relation to a relation list.
        /// </summary>
        /// <param name="relation">The relation to append.</param>
        /// <param name="insertAsChildRelation">
        /// The relation will be append to the list of related childs
        /// if insertAsChildRelation is true. If it is false, the 
        /// relation will be appended to the list of related parents.
        /// </param>
        /// <returns>The new added PackageRelation object.</returns>
        /// <exception cref="ArgumentNullException">If parent is null.</exception>
        /// <exception cref="RelationAlreadyExistsException">If a relation to the specified parent already exists.</exception>
        /// <exception cref="NoLoopAllowedException">
        /// Thrown if relation's destination is the current instance because a self containing package
        /// would create an endless-loop.
        /// </exception>
        private PackageRelation AddRelationToRelationList(PackageRelation relation, bool insertAsChildRelation)
        {
            if (null == relation)
            {
                throw new ArgumentNullException("relation", "relation must not be null.");
            }

            // One routine serves both directions. The flag chooses the list, and the "destination"
            // is the child for child lists and the parent for parent lists.
            List<PackageRelation> relationList = insertAsChildRelation ? this.WritableRelatedChilds : this.WritableRelatedParents;
            Package newDestinationPackage = relation.DestinationPackage;
            foreach (PackageRelation relationInList in relationList)
            {
                // Duplicates are detected by package reference, not by name.
                if (object.ReferenceEquals(newDestinationPackage, relationInList.DestinationPackage))
                {
                    // A repeated relation with identical flags is accepted and the stored instance
                    // is returned. Differing flags throw, so an existing relation is never
                    // silently replaced.
                    if (relation.IsRequired != relationInList.IsRequired
                        || relation.IsOptional != relationInList.IsOptional
                        || relation.IsForbidden != relationInList.IsForbidden)
                    {
                        throw new RelationAlreadyExistsException("The relation from package \""
                            + this.Name + "\" to package \"" + newDestinationPackage.Name
                            + "\" already exists.");
                    }
                    return relationInList;
                }
            }

            // This only rejects a package related directly to itself; the duplicate check runs
            // first, so an existing entry is returned before this test is reached.
            if (object.ReferenceEquals(newDestinationPackage, this))
            {
                throw new NoLoopAllowedException("The addition of package \"" +
                    this.Name + "\" as child of \"" + newDestinationPackage.Name +
                    "\" would create a loop.");
            }
            // New relations are appended, so list order is insertion order. The walk methods and
            // the serialization visit relations in that order.
            relationList.Add(relation);
            return relation;
        }

        /// <summary>
        /// Walks recursively all parent packages to find a parent package by it's visitor.
        /// </summary>
        /// <returns>The package for returnThisPackage</returns>
        public Package WalkParentsRecursively(ReturnThisPackage returnThisPackage)
        {
            // Depth-first and pre-order: a parent is tested before its own ancestors, and the
            // first match in relation order wins. Returns null when nothing matches or there are
            // no parents.
            foreach (PackageRelation packageRelation in RelatedParents)
            {
                // The starting package itself is never passed to the visitor; only its ancestors
                // are.
                if (returnThisPackage.Invoke(packageRelation.DestinationPackage))
                {
                    return packageRelation.DestinationPackage;
                }

                // There is no visited set, so an ancestor reachable along several paths is visited
                // once per path.
                Package retVal = packageRelation.DestinationPackage.WalkParentsRecursively(returnThisPackage);
                if (retVal != null)
                {
                    return retVal;
                }
            }
            return null;
        }

        /// <summary>
        /// Walks recursively all child packages to find a child package by it's visitor.
        /// </summary>
        /// <returns>The package for returnThisPackage</returns>
        public Package WalkChildsRecursively(ReturnThisPackage returnThisPackage)
        {
            // Same order as the parent walk, but downwards: a child is tested before its
            // descendants. Returns null when nothing matches.
            foreach (PackageRelation packageRelation in RelatedChilds)
            {
                if (returnThisPackage.Invoke(packageRelation.DestinationPackage))
                {
                    return packageRelation.DestinationPackage;
                }

                Package retVal = packageRelation.DestinationPackage.WalkChildsRecursively(returnThisPackage);
                if (retVal != null)
                {
                    return retVal;
                }
            }
            return null;
        }

        /// <summary>
        /// Walks recursively all child packages to find a child package by it's visitor.
        /// </summary>
        /// <returns>The path</returns>
        public IList<Package> GetPathToChild(ReturnThisPackage returnThisPackage)
        {
            // The returned path runs from the first child down to the matching package and
            // excludes this package. When nothing matches, the result is null, not an empty list.
            List<Package> callStack = new List<Package>();
            if (WalkChildsRecursively(callStack, returnThisPackage) == true)
            {
                return callStack;
            }
            return null;
        }

        /// <summary>
        /// Walks recursively all child packages to find a child package by it's visitor.
        /// </summary>
        /// <returns>The package for returnThisPackage</returns>
        private bool WalkChildsRecursively(List<Package> callStack, ReturnThisPackage returnThisPackage)
        {

            foreach (PackageRelation packageRelation in RelatedChilds)
            {
                // The package is pushed before it is tested, so on a match the path already ends
                // with the matched package.
                callStack.Add(packageRelation.DestinationPackage);
                if (returnThisPackage.Invoke(packageRelation.DestinationPackage))
                {
                    return true;
                }

                bool retVal = packageRelation.DestinationPackage.WalkChildsRecursively(callStack, returnThisPackage);
                if (retVal == true)
                {
                    return true;
                }
                // Backtracking: a branch that produced no match is popped, so only the successful
                // path remains.
                callStack.RemoveAt(callStack.Count - 1);
            }
            return false;
        }

        /// <summary>
        /// Walks recursively all parent packages to find a parent package by it's visitor.
        /// </summary>
        /// <returns>The path</returns>
        public IList<Package> GetPathToParent(ReturnThisPackage returnThisPackage)
        {
            // The path runs from the nearest parent up to the matching ancestor and excludes this
            // package; the result is null when nothing matches.
            List<Package> callStack = new List<Package>();
            if (WalkParentsRecursively(callStack, returnThisPackage) == true)
            {
                return callStack;
            }
            return null;
        }

        /// <summary>
        /// Walks recursively all parent packages to find a parent package by it's visitor.
        /// </summary>
        /// <returns>The package for returnThisPackage</returns>
        private bool WalkParentsRecursively(List<Package> callStack, ReturnThisPackage returnThisPackage)
        {

            foreach (PackageRelation packageRelation in RelatedParents)
            {
                // Pushed before the test so that a match ends the path with the matched ancestor.
                callStack.Add(packageRelation.DestinationPackage);
                if (returnThisPackage.Invoke(packageRelation.DestinationPackage))
                {
                    return true;
                }
                bool retVal = packageRelation.DestinationPackage.WalkParentsRecursively(callStack, returnThisPackage);
                if (retVal == true)
                {
                    return true;
                }
                // A failed ancestor branch is removed before the next parent relation is tried.
                callStack.RemoveAt(callStack.Count - 1);
            }
            return false;
        }
        /// <summary>
        /// Visitor delegate to walk recursively all parent and/or child packages.
        /// </summary>
        /// <param name="packageToCheck">Package to check if it equals e.g. a package name.</param>
        /// <returns>True if method is called for package to be returned.</returns>
        public delegate bool ReturnThisPackage(Package packageToCheck);

        #region Object
        /// <summary>
        /// Returns a string representing the current object.
        /// </summary>
        /// <returns>A string representing the current object.</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("Package(");
            sb.Append(this.Name);
            sb.Append(")");
            return sb.ToString();
        }
        #endregion
    }

    /// <summary>
    /// Wraps the PackageTree and gives only read access.
    /// </summary>
    public class PackageTreeReadonly :
        Interfaces.IPackageTreeReadonly
    {
        private readonly List<PackageReadonly> topLevelPackages = new List<PackageReadonly>();
        private readonly System.Collections.ObjectModel.ReadOnlyCollection<PackageReadonly> packagesList;
        private readonly Dictionary<string, PackageReadonly> packagesDict = new Dictionary<string, PackageReadonly>();
        private readonly PackageReadonly basePackage;
        private PackageTree wrappedPackageTree;

        /// <summary>
        /// The unique name of a package tree.
        /// </summary>
        public string Name
        {
            get
            {
                return WrappedPackageTree.Name;
            }
        }
        public System.Collections.ObjectModel.ReadOnlyCollection<PackageReadonly> TopLevelPackages
        {
            get
            {
                return this.topLevelPackages.AsReadOnly();
            }
        }
        internal Dictionary<string, PackageReadonly> PackagesDict
        {
            get
            {
                return packagesDict;
            }
        }
        /// <summary>
        /// The packages of this PackageTree.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<PackageReadonly> Packages
        {
            get
            {
                return packagesList;
            }
        }
        public PackageReadonly GetPackageByName(string packageName)
        {
            PackageReadonly package;
            // Dictionary.TryGetValue throws ArgumentNullException for a null key, so a null
            // packageName throws here instead of returning null.
            if (this.PackagesDict.TryGetValue(packageName, out package))
            {
                return package;
            }
            else
            {
                return null;
            }
        }
        public PackageReadonly this[string packageName]
        {
            get
            {
                return GetPackageByName(packageName);
            }
        }
        protected internal virtual PackageReadonly BasePackage
        {
            get
            {
                return this.basePackage;
            }
        }
        private PackageTree WrappedPackageTree
        {
            get
            {
                return wrappedPackageTree;
            }
        }

        protected PackageTreeReadonly()
        {
        }
        public PackageTreeReadonly(PackageTree packageTree)
        {
            this.wrappedPackageTree = packageTree;
            // The base package is wrapped separately and is not placed in the top-level list.
            this.basePackage = new PackageReadonly(packageTree.BasePackage, this);
            foreach (Package topLevelPackage in packageTree.TopLevelPackages)
            {
                PackageReadonly topLevelPackageReadonly = PackageReadonly.NewPackageReadonly(topLevelPackage, this);
                // Every parent relation of a top-level package is wrapped, and its destination is
                // wrapped through NewPackageReadonly with this tree.
                foreach (PackageRelation relationInPackage in topLevelPackage.RelatedParents)
                {
                    PackageRelationReadonly relationInPackageReadonly = 
                        new PackageRelationReadonly(relationInPackage, this);

                    topLevelPackageReadonly.WritableRelatedParents.Add(relationInPackageReadonly);
                }
                this.topLevelPackages.Add(topLevelPackageReadonly);
            }

            // A snapshot of the dictionary values taken once, at the end of construction; packages
            // added to the dictionary later do not appear in Packages.
            this.packagesList = new List<PackageReadonly>(
                this.PackagesDict.Values).AsReadOnly();
        }
    }

    /// <summary>
    /// Dictionary holds list of children. Parents holds TopLevelPackages
    /// Package info is all or some(depends on version) stored in Packages(PackagesList)
    /// </summary>
    [Serializable]
    [System.Xml.Serialization.XmlRoot("PackageDB")]
    public class PackageTreeXml
    {
        /// <summary>
        /// Serialize the members of packageTree object, where needed
        /// </summary>
        private List<PackageRelationXml> topLevelPackages = new List<PackageRelationXml>();
        private List<PackageXml> packagesList = new List<PackageXml>();
        private string name;

        /// <summary>
        /// Name of the PackageTree.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute]
        public virtual string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// Relations to the top level packages.
        /// </summary>
        [System.Xml.Serialization.XmlArray("TopLevelPackages")]
        [System.Xml.Serialization.XmlArrayItem("PackageRelation")]
        public List<PackageRelationXml> TopLevelPackages
        {
            get { return topLevelPackages; }
            set { topLevelPackages = value; }
        }

        /// <summary>
        /// All packages of the PackageTree.
        /// </summary>
        [System.Xml.Serialization.XmlArray("PackagesList")]
        [System.Xml.Serialization.XmlArrayItem("Package")]
        public List<PackageXml> PackagesList
        {
            get { return packagesList; }
            set { packagesList = value; }
        }

        /// <summary>
        /// PackageTree constructor
        /// </summary>
        public PackageTreeXml()
        { }

        /// <summary>
        /// PackageTree constructor from packageTree instnace
        /// </summary>
        public PackageTreeXml(PackageTree packageTree)
        {
            Name = packageTree.Name;
            foreach (Package topLevelPackage in packageTree.TopLevelPackages)
            {
                // Uses RelatedParents[0] as the base-package relation of each top-level package.
                // This relies on PromoteToTopLevelPackage keeping that relation at index 0.
                TopLevelPackages.Add(new PackageRelationXml(topLevelPackage, topLevelPackage.RelatedParents[0].IsRequired, topLevelPackage.RelatedParents[0].IsOptional, topLevelPackage.RelatedParents[0].UseDependencyExpression));
            }
            // Every package in the tree is written, including packages reachable only as children.
            // Relations are stored per package in PackageXml.
            foreach (Package package in packageTree.Packages)
            {
                PackagesList.Add(new PackageXml(package));
            }
        }

        /// <summary>
        /// Creats a new instance of PackageTreeXml and returns it.
        /// </summary>
        public static PackageTreeXml FromPackageTree(PackageTree packageTree)
        {
            PackageTreeXml packageDB = new PackageTreeXml(packageTree);
            return packageDB;
        }

        /// <summary>
        /// Creates a new instance of PakageTree and returns it.
        /// </summary>
        public static PackageTree ToPackageTree(PackageTreeXml sourcePackageTreeXml)
        {
            // The tree is rebuilt in two passes: all top-level packages first, then children. A
            // child that is also top-level is then found by name and only related, not created
            // twice.
            PackageTree retVal = new PackageTree(sourcePackageTreeXml.Name);

            // create all TopLevelPackages
            foreach (PackageRelationXml currentPathRelation in sourcePackageTreeXml.TopLevelPackages)
            {
                // Looks the package up by name in PackagesList; a top-level relation naming a
                // package that is not listed yields null.
                PackageXml packageInXml = sourcePackageTreeXml.GetPackageByName(currentPathRelation.DestinationPackage);
                if (System.Guid.Empty == packageInXml.GUID)
                {
                    packageInXml.GUID = Guid.NewGuid();
                }
                retVal.NewTopLevelPackage(
                    currentPathRelation.DestinationPackage,
                    currentPathRelation.IsRequired,
                    currentPathRelation.IsOptional,currentPathRelation.UseDependencyExpression,
                    packageInXml.UIName,
                    packageInXml.UIDescription,
                    packageInXml.ExpansionID,
                    packageInXml.GUID,
                    packageInXml.LicenseInformation,
                    packageInXml.Visible,
                    packageInXml.Shared,
                    packageInXml.Permanent);
            }

            // create all child packages and relations
            foreach (PackageRelationXml packageRelationInXml in sourcePackageTreeXml.TopLevelPackages)
            {
                // The walk starts from each top-level package. A package reachable from several
                // parents is visited once per path, and the duplicate relations this produces are
                // absorbed by the equal-flags rule in AddRelationToRelationList.
                AddChildsRecursivelyToPackageTree(sourcePackageTreeXml, packageRelationInXml.DestinationPackage, retVal);
            }
            return retVal;
        }

        /// <summary>
        /// Recursivly walks through the sourcepackage tree and adds packages to the destination package tree.
        /// </summary>
        private static void AddChildsRecursivelyToPackageTree(PackageTreeXml sourcePackageTreeXml, string parentName, PackageTree destinationPackageTree)
        {
            PackageXml parentPackageInfoInSourcePackageTreeXml = sourcePackageTreeXml.GetPackageByName(parentName);
            if (sourcePackageTreeXml == null)
            {
                throw new System.ArgumentException("[PackageTreeXml.AddChildsRecursivelyToPackageTree]:Empty source package tree xml object given.");
            }
            Package parentInDestinationPackageTree = destinationPackageTree.GetPackageByName(parentName);
            if (destinationPackageTree == null)
            {
                throw new System.ArgumentException("[PackageTreeXml.AddChildsRecursivelyToPackageTree]: Cannot add elements to nullable destination package tree.");
            }

            // Relations are replayed in stored order, which keeps child order the same as in the
            // XML.
            foreach (PackageRelationXml currentChildRelation in parentPackageInfoInSourcePackageTreeXml.RelatedChilds)
            {
                string childName = currentChildRelation.DestinationPackage;
                PackageXml childPackageInfoInSourcePackageTreeXml = sourcePackageTreeXml.GetPackageByName(childName);
                Package childInDestinationPackageTree = destinationPackageTree.GetPackageByName(childName);
                // A child relation whose target is not in PackagesList creates neither a package
                // nor a relation, but recursion still continues with that name.
                if (childPackageInfoInSourcePackageTreeXml != null)
                {

                    // The first time a name is seen, the package is created with its attributes.
                    // Any later time, only the additional relation is added.
                    if (childInDestinationPackageTree == null)
                    {
                        if (System.Guid.Empty == childPackageInfoInSourcePackageTreeXml.GUID)
                        {
                            childPackageInfoInSourcePackageTreeXml.GUID = Guid.NewGuid();
                        }
                        childInDestinationPackageTree = parentInDestinationPackageTree.NewChildPackage(
                            childName,
                            currentChildRelation.IsRequired,
                            currentChildRelation.IsOptional,
                            currentChildRelation.IsForbidden,
                            childPackageInfoInSourcePackageTreeXml.UIName,
                            childPackageInfoInSourcePackageTreeXml.UIDescription,
                            childPackageInfoInSourcePackageTreeXml.ExpansionID,
                            childPackageInfoInSourcePackageTreeXml.GUID,
                            childPackageInfoInSourcePackageTreeXml.LicenseInformation,
                            childPackageInfoInSourcePackageTreeXml.Visible,
                            childPackageInfoInSourcePackageTreeXml.Shared,
                            childPackageInfoInSourcePackageTreeXml.Permanent,
                            currentChildRelation.UseDependencyExpression);
                    }
                    else
                    {
                        parentInDestinationPackageTree.NewChildRelation(childInDestinationPackageTree,
                            currentChildRelation.IsRequired,
                            currentChildRelation.IsOptional,
                            currentChildRelation.IsForbidden,
                            currentChildRelation.UseDependencyExpression);
                    }
                }
                // add grand children recursively
                AddChildsRecursivelyToPackageTree(sourcePackageTreeXml, childName, destinationPackageTree);
            }
        }

        /// <summary>
        /// Validates a package database file against the embedded XSD schema.
        /// </summary>
        public static bool ValidatePackageDBFile(System.IO.FileInfo packageDBFile)
        {
            // Returns false when the schema resource is missing, when the schema cannot be loaded,
            // or when the document fails validation. A missing file throws instead.
            bool retVal = true;

            if(!packageDBFile.Exists)
            {
                throw new System.IO.FileNotFoundException("File does not exist: " + packageDBFile.FullName);
            }

            // The schema is read from a resource embedded in this assembly under this exact name;
            // renaming the resource makes every validation return false.
            System.IO.Stream stream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("torneTec.SetupGen.PackageDB.PackageDB.xsd");
            if (object.ReferenceEquals(stream, null))
            {
                return false;
            }
            System.Xml.XmlTextReader XmlXsdFileFromStream = new System.Xml.XmlTextReader(stream);

            if (object.ReferenceEquals(XmlXsdFileFromStream, null))
            {
                return false;
            }

            System.Xml.XmlReaderSettings settings = new System.Xml.XmlReaderSettings();
            try
            {
                // Add the XSD file stream to reader settings. 
                settings.Schemas.Add(null, XmlXsdFileFromStream);
                settings.ValidationType = System.Xml.ValidationType.Schema;
    
            }
            catch (System.Xml.XmlException xmlEx)
            {
                System.Console.WriteLine(xmlEx.Message);
                return false;
            }
            System.Xml.XmlDocument packageDBDocument = new System.Xml.XmlDocument();
            // With no resolver, loading does not fetch external DTDs or entities referenced by the
            // file.
            packageDBDocument.XmlResolver = null;
            // Errors while loading, such as malformed XML, are not caught here and reach the
            // caller as exceptions.
            packageDBDocument.Load(packageDBFile.FullName);

            try
            {
                // The loaded document is re-read from its InnerXml with the schema settings. Any
                // validation or read error ends the loop and is reported as false.
                System.Xml.XmlReader reader = System.Xml.XmlReader.Create(new System.IO.StringReader(packageDBDocument.InnerXml), settings);
                while (reader.Read()) ;
            }
            catch (Exception)
            {
                retVal = false;
            }

            return retVal;
        }
        #region Helper methods
        /// <summary>
        /// Gets the package in the PackageTreeXml object by name.
        /// </summary>
        private PackageXml GetPackageByName(string name)
        {
            PackageXml retVal = null;
            // Linear search by exact, case-sensitive name; the first match wins, and the result is
            // null when there is none.
            foreach (PackageXml package in PackagesList)
            {
                if (package.Name == name)
                {
                    retVal = package;
                    break;
                }
            }
            return retVal;

        }
        #endregion
    }

    /// <summary>
    /// Wraps the PackageRelation and gives only readaccess.
    /// </summary>
    public class PackageRelationReadonly :
        Interfaces.IPackageRelationReadonly
    {
        private PackageReadonly destinationPackageReadonly;
        private PackageRelation wrappedPackageRelation;
        internal PackageReadonly DestinationPackageReadonly
        {
            get
            {
                return this.destinationPackageReadonly;
            }
        }
        /// <summary>
        /// Destination of the relation.
        /// </summary>
        public PackageReadonly DestinationPackage
        {
            get
            {
                return DestinationPackageReadonly;
            }
        }
        /// <summary>
        /// The child package is required when the parent package is installed.
        /// </summary>
        public bool IsRequired
        {
            get
            {
                return WrappedPackageRelation.IsRequired;
            }
        }
        /// <summary>
        /// The child package is forbidden when the parent package is installed.
        /// </summary>
        public bool IsForbidden
        {
            get
            {
                return WrappedPackageRelation.IsForbidden;
            }
        }
        /// <summary>
        /// The child package is optional when the parent package is installed.
        /// </summary>
        public bool IsOptional
        {
            get
            {
                return WrappedPackageRelation.IsOptional;
            }
        }

        /// <summary>
        /// Use relation in msbuild Item group as dependency expression in property DependencyExpression.
        /// </summary>
        public string UseDependencyExpression
        {
            get
            {
                return WrappedPackageRelation.UseDependencyExpression;
            }
        }

        internal PackageRelation WrappedPackageRelation
        {
            get
            {
                return this.wrappedPackageRelation;
            }
        }
        protected PackageRelationReadonly()
        {
            ;
        }
        public PackageRelationReadonly(PackageRelation packageRelation, PackageTreeReadonly owningPackageTree)
        {
            this.wrappedPackageRelation = packageRelation;
            // Each wrapper gets its destination through NewPackageReadonly with the same owning
            // tree, so it is tied to that read-only tree.
            this.destinationPackageReadonly =
                PackageReadonly.NewPackageReadonly(packageRelation.DestinationPackage, owningPackageTree);
        }
    }

    /// <summary>
    /// Holds the state of a PackageRelation.
    /// </summary>
    [Serializable]
    public class PackageRelationXml
    {
        private string destination;
        private bool isRequired;
        private bool isOptional;
        private bool isForbidden;
        private string useDependencyExpression;
        private bool isUseDependencyExpressionSpecified;

        [System.Xml.Serialization.XmlAttribute]
        public string DestinationPackage
        {
            get { return destination; }
            set
            {
                destination = value;
            }
        }

        /// <summary>
        /// IsRequired, IsOptional and IsForbidden are mutually constrained: forbidden excludes the
        /// other two. Each setter checks against the current value of the others, so the order of
        /// assignment matters.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute]
        public bool IsRequired
        {
            get { return isRequired; }
            set 
            {
                // Setting false is always allowed, even when IsForbidden is true.
                if (value && this.IsForbidden)
                {
                    throw new System.ArgumentException("IsRequired and IsForbidden can't be set together.");
                }
                isRequired = value; 
            }
        }
        [System.Xml.Serialization.XmlAttribute]
        public bool IsOptional
        {
            get { return isOptional; }
            set 
            {
                if (value && this.IsForbidden)
                {
                    throw new System.ArgumentException("IsOptional and IsForbidden can't be set together.");
                }
                isOptional = value; 
            }
        }

        [System.Xml.Serialization.XmlAttribute]
        public bool IsForbidden
        {
            get { return isForbidden; }
            set 
            {
                // Throws if IsRequired or IsOptional is already true. The constructors therefore
                // set IsForbidden last, after the other two.
                if (value && this.IsRequired)
                {
                    throw new System.ArgumentException("IsRequired and IsForbidden can't be set together.");
                }
                if (value && this.IsOptional)
                {
                    throw new System.ArgumentException("IsOptional and IsForbidden can't be set together.");
                }
                isForbidden = value; 
            }
        }

        [System.Xml.Serialization.XmlAttribute]
        public string UseDependencyExpression
        {
            get { return useDependencyExpression; }
            set
            {
                if (value == null)
                {
                    this.useDependencyExpression = null;
                }
                else
                {
                    this.useDependencyExpression = value;
                }

            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public bool UseDependencyExpressionSpecified
        {
            // Follows the XmlSerializer "Specified" pattern: the attribute is written only when
            // UseDependencyExpression is non-null. The value assigned through the setter does not
            // affect this getter.
            get { return UseDependencyExpression == null ? false : true; }
            set { isUseDependencyExpressionSpecified = value; }
        }

        /// <summary>
        /// Default constructor since there is a non-default constructor.
        /// </summary>
        protected PackageRelationXml()
        {
            ;
        }
        public PackageRelationXml(PackageRelation packageRelation)
        {
            this.DestinationPackage = packageRelation.DestinationPackage.Name;
            // Assigned in the order required, optional, forbidden. Swapping the order would make a
            // relation that is forbidden and also required or optional throw midway.
            this.IsRequired = packageRelation.IsRequired;
            this.IsOptional = packageRelation.IsOptional;
            this.IsForbidden = packageRelation.IsForbidden;
            this.UseDependencyExpression = packageRelation.UseDependencyExpression;
        }

        /// <summary>
        /// Create a new PackageRelationXml instance.
        /// </summary>
        /// <param name="destinationParam">Pointing to a child package.</param>
        /// <param name="isRequiredParam">If this relationtype is required.</param>
        /// <param name="isOptionalParam">If this relationtype is optional.</param>
        public PackageRelationXml(Package destinationParam, bool isRequiredParam, bool isOptionalParam, string useRelationTerm)
        {
            this.DestinationPackage = destinationParam.Name;
            this.IsRequired = isRequiredParam;
            this.IsOptional = isOptionalParam;
            // Top-level relations are never forbidden, matching PromoteToTopLevelPackage, which
            // always passes false.
            this.IsForbidden = false;
            this.UseDependencyExpression = useRelationTerm;
        }
    }
}
