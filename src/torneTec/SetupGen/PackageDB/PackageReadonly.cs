using System;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using torneTec.SetupGen.PackageDB.Interfaces;

namespace torneTec.SetupGen.PackageDB
{
    /// <summary>
    /// PackageReadonly is an read-only implementation of the Package object. Once created the
    /// object will not change.
    /// </summary>
    public class PackageReadonly : IPackageReadonly
    {
        #region fields

        /// <summary>
        /// Maximum length of the UIName in chars.
        /// </summary>
        public const int UINameMaxLength = 64;

        /// <summary>
        /// Maximum length of the UIDescription in chars.
        /// </summary>
        public const int UIDescriptionMaxLength = 255;

        /// <summary>
        /// Relations are filled only once, in NewPackageReadonly. Afterwards only the internal
        /// WritableRelatedParents can change the parent list.
        /// </summary>
        private Package wrappedPackage;

        private readonly PackageTreeReadonly owningPackageTree;

        private readonly List<PackageRelationReadonly> relatedChildren = new List<PackageRelationReadonly>();

        private readonly List<PackageRelationReadonly> relatedParents = new List<PackageRelationReadonly>();

        #endregion

        #region properties

        ///<summary>
        /// The package name.<br/>
        /// This property can not be set to its final value here because this value is read from the IProductDescription file. 
        /// The corresponding IProductDescription object is for creating the package file and is not created here.<br/>
        ///</summary>
        public string Name
        {
            get
            {
                return WrappedPackage.Name;
            }
        }

        ///<summary>
        /// The name of the package in the UI.
        ///</summary>
        public string UIName
        {
            get
            {
                return WrappedPackage.UIName;
            }
        }

        /// <summary>
        /// A description of the package in the UI.
        /// </summary>
        public string UIDescription
        {
            get
            {
                return WrappedPackage.UIDescription;
            }
        }

        ///<summary>
        ///The unique guid of the product.
        ///</summary>
        public Guid GUID
        {
            get
            {
                return WrappedPackage.GUID;
            }
        }
        
        ///<summary>
        /// Text with licence information.
        ///</summary>
        public ReadOnlyCollection<string> LicenseInformation
        {
            get
            {
                // Each call returns a new read-only wrapper around the wrapped package's list, so
                // changes to that list are still seen.
                return WrappedPackage.LicenseInformation.AsReadOnly();
            }
        }

        /// <summary>
        /// Visible in UI
        /// </summary>
        public bool? Visible
        {
            get
            {
                return WrappedPackage.Visible;
            }
        }
        /// <summary>
        /// Shared
        /// </summary>
        public bool? Shared
        {
            get
            {
                return WrappedPackage.Shared;
            }
        }

        /// <summary>
        /// Permanent
        /// </summary>
        public bool? Permanent
        {
            get
            {
                return WrappedPackage.Permanent;
            }
        }
        #endregion

        #region relation properties

        /// <summary>
        /// The list of related child packages.
        /// </summary>
        public ReadOnlyCollection<PackageRelationReadonly> RelatedChilds
        {
            get { return relatedChildren.AsReadOnly(); }
        }

        internal List<PackageRelationReadonly> WritableRelatedParents
        {
            get { return relatedParents; }
        }

        /// <summary>
        /// The list of related parent packages.
        /// </summary>
        public ReadOnlyCollection<PackageRelationReadonly> RelatedParents
        {
            get { return relatedParents.AsReadOnly(); }
        }

        #endregion

        #region owningPackageTree

        /// <summary>
        /// The wrapped Package object.
        /// </summary>
        protected virtual Package WrappedPackage
        {
            get { return wrappedPackage; }
        }

        /// <summary>
        /// The package tree owning this package.
        /// </summary>
        public virtual PackageTreeReadonly OwningPackageTree
        {
            get { return owningPackageTree; }
        }

        #endregion

        #region constructors

        private PackageReadonly()
        {
        }

        internal PackageReadonly(Package package, PackageTreeReadonly owningPackageTreeParam)
        {
            wrappedPackage = package;
            owningPackageTree = owningPackageTreeParam;
        }

        /// <summary>
        /// Instances are shared per package name within a tree: an existing entry is returned
        /// unchanged, and its relations are not added again.
        /// </summary>
        internal static PackageReadonly NewPackageReadonly(Package package, PackageTreeReadonly owningPackageTreeParam)
        {
            // A package with an empty name stands for the tree's base package, so no new wrapper
            // is created for it.
            if (String.Empty == package.Name)
            {
                return owningPackageTreeParam.BasePackage;
            }

            PackageReadonly newPackage = owningPackageTreeParam.GetPackageByName(package.Name);
            if (newPackage == null)
            {
                newPackage = new PackageReadonly(package, owningPackageTreeParam);
                // The package is registered before its relations are wrapped. A relation that
                // leads back to this package then finds it by name, so a cycle does not build a
                // second wrapper or loop forever.
                owningPackageTreeParam.PackagesDict.Add(package.Name, newPackage);

                foreach (PackageRelation relation in package.RelatedChilds)
                {
                    newPackage.relatedChildren.Add(new PackageRelationReadonly(relation, owningPackageTreeParam));
                }
                foreach (PackageRelation relation in package.RelatedParents)
                {
                    newPackage.relatedParents.Add(new PackageRelationReadonly(relation, owningPackageTreeParam));
                }
            }
            return newPackage;
        }
        #endregion
    }
}
