using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using torneTec.SetupGen.PackageDB;
using System.IO.Compression;
using torneTec.Common.Foundation.BasicDataStructures.Containers;

namespace torneTec.SetupGen.PackageDB
{
    /// <summary>
    /// Represents a package hierarchy. The tree has only one root package used internally for technical reasons.
    /// This root package has usually only one child which is the default parent for new top level packages.
    /// In recursive BOM handling routines the isRequired and isOptional value of the relation to the top level package is inherited
    /// to all children packages. You can define a TopLevelPackage by passing null as parent to the AddPackage method.
    /// </summary>
    [Serializable, XmlRoot]
    public class PackageTree : IXmlSerializable
    {
        #region Name property
        private string name = string.Empty;
        /// <summary>
        /// Gets or sets the name of this PackageDB.
        /// </summary>
        public string Name
        {
            get { return name; }
            set
            {
                // A null or empty name is rejected here. The constructors assign the field
                // directly and bypass this check.
                if (value == null)
                {
                    throw new ArgumentNullException("name", "Name must not be null.");
                }
                if (string.Empty == value)
                {
                    throw new ArgumentException("Name must not be an empty string.", "name");
                }

                name = value;
            }
        }
        #endregion

        #region TopLevelPackages property
        private readonly List<Package> topLevelPackages =
            new List<Package>();

        internal List<Package> WritableTopLevelPackages
        {
            get { return topLevelPackages; }
        }

        /// <summary>
        /// Gets a ReadOnlyCollection of the top level packages in this package tree.
        /// </summary>
        public ReadOnlyCollection<Package> TopLevelPackages
        {
            get { return topLevelPackages.AsReadOnly(); }
        }
        #endregion

        #region public Package NewTopLevelPackage(string newPackageName, bool isRequired, bool isOptional, string useRelationTerm)
        /// <summary>
        /// Creates a new package with the given name and attributes, adds this package to the package list 
        /// and make it a top level package of this package tree.
        /// </summary>
        /// <param name="newPackageName">The name of the new package.</param>
        /// <param name="isRequired">isRequired</param>
        /// <param name="isOptional">isOptional</param>
        /// <param name="useRelationTerm">This value will be assigned to the UseDependencyExpression of the created relation.</param>
        public Package NewTopLevelPackage(string newPackageName, bool isRequired, bool isOptional, string useRelationTerm)
        {
            // create new top level package
            Package newTopLevelPackage = new Package(
                newPackageName, this);

            // add recursively to Dictionary
            AddPackagesRecursivelyToPackageList(newTopLevelPackage);

            // let package be a top level package
            newTopLevelPackage.PromoteToTopLevelPackage(isRequired, isOptional, useRelationTerm);

            return newTopLevelPackage;
        }

        /// <summary>
        /// Creates a new package with the given name and attributes, adds this package to the package list 
        /// and make it a top level package of this package tree.
        /// </summary>
        /// <param name="name">The name of the new package.</param>
        /// <param name="isRequired">isRequired</param>
        /// <param name="isOptional">isOptional</param>
        /// <param name="useRelationTerm">This value will be assigned to the UseDependencyExpression of the created relation.</param>
        /// <param name="uiName">This value will be assigned to the UIName of the created package.</param>
        /// <param name="uiDescription">This value will be assigned to the UIDescription of the created package.</param>
        /// <param name="expansionID">This value will be assigned to the ExpansionID of the created package.</param>
        /// <param name="guid">This value will be assigned to the GUID of the created package.</param>
        /// <param name="licenseInformation">These strings will be added to the LicenseInformation of the created package.</param>
        /// <param name="isvisible">If not null, this value will be assigned to the Visible property of the created package.</param>
        /// <param name="isShared">If not null, this value will be assigned to the Shared property of the created package.</param>
        /// <param name="isPermanent">If not null, this value will be assigned to the Permanent property of the created package.</param>
        public Package NewTopLevelPackage(
            string name, 
            bool isRequired, 
            bool isOptional, 
            string useRelationTerm, 
            string uiName,
            string uiDescription, 
            string expansionID, 
            Guid guid,
            IEnumerable<string> licenseInformation, 
            bool? isvisible, 
            bool? isShared, 
            bool? isPermanent)
        {
            // Both checks run before anything is created, so a rejected call leaves no
            // half-initialised package in the tree.
            if (Guid.Empty == guid)
            {
                string msg = string.Format("Element {0}: Invalid guid parameter issued to NewTopLevelPackage method.", name);
                throw new ArgumentException(msg);
            }

            if (string.IsNullOrEmpty(uiName))
            {
                string msg = string.Format("Element {0}: Attribute uiName must not be empty.", name);
                throw new ArgumentException(msg);
            }

            // This registers the package and promotes it first; the remaining attributes are set
            // afterwards on that instance.
            Package countPackage = NewTopLevelPackage(name, isRequired, isOptional, useRelationTerm);

            // initialize optional attributes and attributes
            countPackage.UIName = uiName;
            countPackage.UIDescription = uiDescription;
            countPackage.ExpansionID = expansionID;
            countPackage.GUID = guid;

            // A null flag leaves the package's default for Visible, Permanent or Shared untouched.
            if (isvisible != null)
            {
                countPackage.Visible = (bool)isvisible;
            }
            if (isPermanent != null)
            {
                countPackage.Permanent = (bool)isPermanent;
            }
            if (isShared != null)
            {
                countPackage.Shared = (bool)isShared;
            }

            // copy licence strings
            if (licenseInformation != null)
            {
                foreach (string str in licenseInformation)
                {
                    countPackage.LicenseInformation.Add(str);
                }
            }

            return countPackage;
        }

        #endregion

        #region Package by name helper methods

        private readonly Dictionary<string, Package> packagesDict = new Dictionary<string, Package>();

        private Dictionary<string, Package> PackagesDict
        {
            get { return packagesDict; }
        }

        #region bool TryGetPackage(string packageName, out Package package)
        public bool TryGetPackage(string packageName, out Package package)
        {
            // Package names are case-insensitive: keys are stored and looked up lowercased with
            // the current culture. A null name throws from ToLower.
            string loweredPackageName = packageName.ToLower();
            return PackagesDict.TryGetValue(loweredPackageName, out package);
        }
        #endregion

        #endregion

        #region public ReadOnlyCollection<Package> Packages
        /// <summary>
        /// Gets a list of all packages managed by this PackageTree.
        /// </summary>
        public ReadOnlyCollection<Package> Packages
        {
            get
            {
                // Each call copies the dictionary values into a new list, so the result does not
                // follow later changes. The order of its entries is not defined.
                List<Package> result = new List<Package>(packagesDict.Values);
                return result.AsReadOnly();
            }
        }
        #endregion

        protected internal void AddPackagesRecursivelyToPackageList(Package package)
        {
            if (package == null)
            {
                throw new ArgumentNullException("package", "package must not be null.");
            }
            // A package created for another tree may not be listed here. Its lowercased name would
            // shadow that tree's ownership.
            if (this != package.OwningPackageTree)
            {
                throw new PackageAssociatedWithOtherPackageTreeException(
                    @"The package """ + package.Name + @""" is already associated with another PackageTree """
                    + package.OwningPackageTree.Name + @""".");
            }

            // The recursion stops at any package already listed, so shared children are visited
            // once and a dependency loop cannot recurse forever.
            if (!PackagesDict.ContainsKey(package.Name.ToLower()))
            {
                PackagesDict.Add(package.Name.ToLower(), package);

                foreach (PackageRelation childRelation in package.RelatedChilds)
                {
                    AddPackagesRecursivelyToPackageList(childRelation.DestinationPackage);
                }
            }
        }

        /// <summary>
        /// Unlike the recursive variant, this checks no ownership, adds no children and silently
        /// ignores a duplicate name.
        /// </summary>
        public void AddPackageToPackageList(Package package)
        {
            string loweredPackageName = package.Name.ToLower();
            if (!PackagesDict.ContainsKey(loweredPackageName))
            {
                PackagesDict.Add(loweredPackageName, package);
            }
        }

        #region CopyPackagesRecursively

        /// <summary>
        /// Recusivley copies the packages including their relations from the source package to the destination package.
        /// </summary>
        /// <param name="sourceParent">The source package whose children will be copied to the destination.</param>
        /// <param name="destinationParent">The destination package.</param>
        public void CopyPackagesRecursively(Package sourceParent, Package destinationParent)
        {
            CopyPackagesRecursively(sourceParent, destinationParent, null);
        }

        /// <summary>
        /// Recusivley copies the packages including their relations from the source package to the destination package.
        /// </summary>
        /// <param name="sourceParent">The source package whose children will be copied to the destination.</param>
        /// <param name="destinationParent">The destination package.</param>
        /// <param name="packageSelection">A list of sourceparent's children that should be copied. Pass null to copy all children.</param>
        public void CopyPackagesRecursively(Package sourceParent, Package destinationParent, ICollection<Package> packageSelection)
        {
            #region check arguments
            if (null == sourceParent)
            {
                throw new ArgumentNullException("sourceParent", "sourceParent must not be null.");
            }
            if (null == destinationParent)
            {
                throw new ArgumentNullException("destinationParent", "destinationParent must not be null.");
            }
            // The source must belong to another tree. Copying within one tree would find every
            // child already present and only duplicate relations.
            if (sourceParent.OwningPackageTree == this)
            {
                throw new ArgumentException("sourcePackage must not be a member of the destination tree " +
                    "(== this).", "sourcePackage");
            }
            #endregion

            foreach (PackageRelation parentChildRelation in sourceParent.RelatedChilds)
            {
                Package currentChild = parentChildRelation.DestinationPackage;

                if (null == packageSelection || packageSelection.Contains(currentChild))
                {
                    // The lookup uses the destination parent's tree, which is not necessarily this
                    // instance.
                    Package destinationChild = destinationParent.OwningPackageTree.GetPackageByName(
                        currentChild.Name);

                    if (null == destinationChild)
                    {
                        destinationChild = destinationParent.NewChildPackage(currentChild.Name,
                                                                             parentChildRelation.IsRequired,
                                                                             parentChildRelation.IsOptional,
                                                                             parentChildRelation.IsForbidden,
                                                                             currentChild.UIName,
                                                                             currentChild.UIDescription,
                                                                             currentChild.ExpansionID,
                                                                             currentChild.GUID,
                                                                             currentChild.LicenseInformation,
                                                                             currentChild.Visible,
                                                                             currentChild.Shared,
                                                                             currentChild.Permanent,
                                                                             parentChildRelation.UseDependencyExpression);

                        // The recursion runs only for a newly created child. A child that already
                        // exists keeps its own subtree and gets only the new relation below.
                        CopyPackagesRecursively(currentChild, destinationChild, packageSelection);
                    }
                    else
                    {
                        destinationParent.NewChildRelation(destinationChild,
                                                           parentChildRelation.IsRequired,
                                                           parentChildRelation.IsOptional,
                                                           parentChildRelation.IsForbidden,
                                                           parentChildRelation.UseDependencyExpression);
                    }
                }
            }
        }

        #region CopyPackagesRecursivelyWithOnlyOneParent
        /// <summary>
        /// Recusivley adds the packages of the source package to the destination package. But: the packages 
        /// of the source package do not get the relation (it is not copied). It is created if the copied package 
        /// is newly created. Forbidden relations are skipped.
        /// </summary>
        /// <param name="sourceParent">The source package whose children will be copied to the destination.</param>
        /// <param name="destinationParent">The destination package.</param>
        public void CopyPackagesRecursivelyWithOnlyOneParent(Package sourceParent, Package destinationParent)
        {
            CopyPackagesRecursivelyWithOnlyOneParent(sourceParent, destinationParent, null);
        }

        /// <summary>
        /// Recusivley adds the packages of the source package to the destination package. But: the packages 
        /// of the source package do not get the relation (it is not copied). It is created if the copied package 
        /// is newly created. Forbidden relations are skipped.
        /// </summary>
        /// <param name="sourceParent">The source package whose children will be copied to the destination.</param>
        /// <param name="destinationParent">The destination package.</param>
        /// <param name="packageSelection">A list of sourceparent's children that should be copied. Pass null to copy all children.</param>
        public void CopyPackagesRecursivelyWithOnlyOneParent(Package sourceParent, Package destinationParent, ICollection<Package> packageSelection)
        {
            #region check arguments
            if (null == sourceParent)
            {
                throw new ArgumentNullException("sourceParent", "sourceParent must not be null.");
            }
            if (null == destinationParent)
            {
                throw new ArgumentNullException("destinationParent", "destinationParent must not be null.");
            }
            if (sourceParent.OwningPackageTree == this)
            {
                throw new ArgumentException("sourcePackage must not be a member of the destination tree " +
                    "(== this).", "sourcePackage");
            }
            #endregion

            foreach (PackageRelation parentChildRelation in sourceParent.RelatedChilds)
            {
                // Forbidden relations are neither copied nor followed. A child reachable only
                // through them is not created.
                if (parentChildRelation.IsForbidden == false)
                {
                    Package currentChild = parentChildRelation.DestinationPackage;

                    if (null == packageSelection || packageSelection.Contains(currentChild))
                    {
                        Package destinationChild = destinationParent.OwningPackageTree.GetPackageByName(
                            currentChild.Name);

                        // An existing package gets no relation to this parent at all, so it stays
                        // under its first parent only.
                        if (null == destinationChild)
                        {
                            destinationChild = destinationParent.NewChildPackage(currentChild.Name,
                                parentChildRelation.IsRequired, parentChildRelation.IsOptional,
                                parentChildRelation.IsForbidden, currentChild.UIName, currentChild.UIDescription,
                                currentChild.ExpansionID, currentChild.GUID, currentChild.LicenseInformation, currentChild.Visible,
                                currentChild.Shared, currentChild.Permanent,
                                parentChildRelation.UseDependencyExpression);

                            CopyPackagesRecursivelyWithOnlyOneParent(currentChild, destinationChild, packageSelection);
                        }
                    }
                }
            }
        }
        #endregion

        #endregion

        #region this[] indexer
        #region public Package GetPackageByName(string packageName)
        /// <summary>
        /// Returns a reference to the package with the given name. If the packagetree does not contain a package 
        /// with the given name, the method returns null.
        /// </summary>
        /// <param name="packageName">The name of the package that you are looking for.</param>
        /// <returns>The package with the given name of a null reference.</returns>
        public Package GetPackageByName(string packageName)
        {
            Package searchResult;

            if (PackagesDict.TryGetValue(packageName.ToLower(), out searchResult))
            {
                return searchResult;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns a reference to the package with the given name. If the packagetree does not contain a package 
        /// with the given name, the indexer returns null.
        /// </summary>
        /// <param name="packageName">The name of the package that you are looking for.</param>
        /// <returns>The package with the given name of a null reference.</returns>
        public Package this[string packageName]
        {
            get
            {
                return GetPackageByName(packageName);
            }
        }
        #endregion

        #region public Package GetPackageByGuid(Guid searcedPackageGuid)
        /// <summary>
        /// Returns a reference to the package with the given guid. If the packagetree does not contain a package 
        /// with the given guid, the method returns null.
        /// </summary>
        /// <param name="searcedPackageGuid">The guid of the package whose reference you want to get.</param>
        /// <returns>The package with the given name of a null reference.</returns>
        public Package GetPackageByGuid(Guid searcedPackageGuid)
        {
            // This is a linear scan over a fresh copy of all packages, and it returns the first
            // match.
            foreach (Package package in Packages)
            {
                if (searcedPackageGuid == package.GUID)
                {
                    return package;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns a reference to the package with the given guid. If the packagetree does not contain a package 
        /// with the given guid, the method returns null.
        /// </summary>
        /// <param name="packageGuid">The guid of the package whose reference you want to get.</param>
        /// <returns>The package with the given name of a null reference.</returns>
        public Package this[Guid packageGuid]
        {
            get
            {
                return GetPackageByGuid(packageGuid);
            }
        }
        #endregion
        #endregion

        #region BasePackage

        private readonly Package basePackage = new Package();

        /// <summary>
        /// Gets the root node of the package tree.
        /// </summary>
        protected internal Package BasePackage
        {
            get { return basePackage; }
        }
        #endregion BasePackage

        protected PackageTree()
            : base() { }

        /// <summary>
        /// Creates a new instance of the PackageTree class, that creates a PackageTree without packages. 
        /// The tree has only one root package used internally for technical reasons. This root package has usually only one 
        /// child which is the default parent for new top level packages.
        /// </summary>
        /// <param name="treeName">name of the tree.</param>
        public PackageTree(string treeName) : base()
        {
            name = treeName;
        }

        /// <summary>
        /// Initializes a new instance as a recursive deep copy of the given packageTree.
        /// </summary>
        /// <param name="source">instance that serves as source.</param>
        public PackageTree(PackageTree source)
            : base()
        {
            if (source == null)
            {
                throw new ArgumentNullException("source", "source must not be null.");
            }

            OverwriteWith(source);
        }

        /// <summary>
        /// As recursive deep copy but with new name.
        /// </summary>
        /// <param name="source">instance that serves as source.</param>
        /// <param name="newName">The name that will be assigned to the name property of the new instance.</param>
        public PackageTree(PackageTree source, string newName)
            : this(source)
        {
            this.name = newName;
        }

        #region Copy Constructor
        private void OverwriteWith(PackageTree source)
        {
            // The walk delegate is created on the first top-level package and reused for all later
            // ones, because it captures only this tree.
            Package.ReturnThisPackage copyRelations = null;

            this.name = source.Name;
            // Both collections are cleared first, so ReadXml on a filled instance replaces its
            // content instead of merging into it.
            this.topLevelPackages.Clear();
            this.packagesDict.Clear();

            // create a list of all top level packages of source and add them recursively.
            foreach (Package sourceTopLevelPackage in source.TopLevelPackages)
            {
                NewTopLevelPackage(
                       sourceTopLevelPackage.Name,
                       sourceTopLevelPackage.RelatedParents[0].IsRequired,
                       sourceTopLevelPackage.RelatedParents[0].IsOptional,
                       sourceTopLevelPackage.RelatedParents[0].UseDependencyExpression,
                       sourceTopLevelPackage.UIName,
                       sourceTopLevelPackage.UIDescription,
                       sourceTopLevelPackage.ExpansionID,
                       sourceTopLevelPackage.GUID,
                       sourceTopLevelPackage.LicenseInformation,
                       sourceTopLevelPackage.Visible,
                       sourceTopLevelPackage.Shared,
                       sourceTopLevelPackage.Permanent);
            }

            // add the relations
            foreach (Package sourceTopLevelPackage in source.TopLevelPackages)
            {
                Package newParentPackage = GetPackageByName(sourceTopLevelPackage.Name);

                // connect the newly created package with the destination tree
                foreach (PackageRelation prSourcePackage in sourceTopLevelPackage.RelatedChilds)
                {
                    // The lookup is by name, so a package shared by several parents is created
                    // once. Later parents get only a new relation to it.
                    Package newChildPackage = GetPackageByName(prSourcePackage.DestinationPackage.Name);

                    if (newChildPackage == null)
                    {
                        // create new child
                        newChildPackage = newParentPackage.NewChildPackage(
                            prSourcePackage.DestinationPackage.Name,
                            prSourcePackage.IsRequired,
                            prSourcePackage.IsOptional,
                            prSourcePackage.IsForbidden,
                            prSourcePackage.DestinationPackage.UIName,
                            prSourcePackage.DestinationPackage.UIDescription,
                            prSourcePackage.DestinationPackage.ExpansionID,
                            prSourcePackage.DestinationPackage.GUID,
                            prSourcePackage.DestinationPackage.LicenseInformation,
                            prSourcePackage.DestinationPackage.Visible,
                            prSourcePackage.DestinationPackage.Shared,
                            prSourcePackage.DestinationPackage.Permanent,
                            prSourcePackage.UseDependencyExpression);
                    }
                    else
                    {
                        newParentPackage.NewChildRelation(
                            newChildPackage,
                            prSourcePackage.IsRequired,
                            prSourcePackage.IsOptional,
                            prSourcePackage.IsForbidden,
                            prSourcePackage.UseDependencyExpression);
                    }
                }

                Package sourcePackage = sourceTopLevelPackage;
                if (copyRelations == null)
                {
                    copyRelations = delegate(Package sourceParent)
                                    {
                                        // The parent must already exist in this tree. That holds
                                        // because the walk reaches a package only after the step
                                        // that created it from its own parent.
                                        Package destinationParent = GetPackageByName(sourceParent.Name);

                                        foreach (PackageRelation pr in sourceParent.RelatedChilds)
                                        {
                                            Package destinationChild = GetPackageByName(pr.DestinationPackage.Name);
                                            if (destinationChild == null)
                                            {
                                                destinationChild = destinationParent.NewChildPackage(
                                                    pr.DestinationPackage.Name,
                                                    pr.IsRequired,
                                                    pr.IsOptional,
                                                    pr.IsForbidden,
                                                    pr.DestinationPackage.UIName,
                                                    pr.DestinationPackage.UIDescription,
                                                    pr.DestinationPackage.ExpansionID,
                                                    pr.DestinationPackage.GUID,
                                                    pr.DestinationPackage.LicenseInformation,
                                                    pr.DestinationPackage.Visible,
                                                    pr.DestinationPackage.Shared,
                                                    pr.DestinationPackage.Permanent,
                                                    pr.UseDependencyExpression);
                                            }
                                            else
                                            {
                                                destinationParent.NewChildRelation(destinationChild,
                                                                                   pr.IsRequired, pr.IsOptional,
                                                                                   pr.IsForbidden,
                                                                                   pr.UseDependencyExpression);
                                            }
                                        }
                                        return false;
                                    };
                }
                // The direct children of each top-level package were handled above. The walk
                // repeats the linking for deeper levels, and for children that already exist it
                // adds relations by name.
                sourcePackage.WalkChildsRecursively(copyRelations);
            }
        }
        #endregion

        #region CheckForCycles

        /// <summary>
        /// Checks the PackageTree for cyclic dependencies (loops).
        /// </summary>
        /// <param name="loopDetectedFunctor">Functor that is called when a loop is detected.</param>
        public void CheckForCycles(
            torneTec.Common.Foundation.BasicDataStructureInterfaces.VoidFunctor<Package, Package, torneTec.Common.Foundation.BasicDataStructureInterfaces.IReadSet<Package>> loopDetectedFunctor)
        {
            // The loop check runs a depth-first search over the top-level packages and their
            // children. The functor is called for every loop found.
            torneTec.Common.Foundation.BasicDataStructureInterfaces.IForest<Package> pF = GetAsPackageForest(this);
            torneTec.Common.Foundation.GraphAlgorithms.DepthFirstSearch<Package> dfs =
                new torneTec.Common.Foundation.GraphAlgorithms.DepthFirstSearch<Package>();
            dfs.LoopDetectedFunctor = loopDetectedFunctor;
            dfs.Apply(pF);
        }

        #endregion

        #region  GetPackageRelation

        /// <summary>
        /// Gets the package relation (informations like isRequired or isOptional) between parent and child.
        /// </summary>
        /// <param name="parent">The parent (origin) package. Can be null, if child is a top level package.</param>
        /// <param name="child">The child (destination) package.</param>
        /// <returns>Returns the relation between the parent and the child package, or null if no such relation exists.</returns>
        public PackageRelation GetRelation(Package parent, Package child)
        {
            if (child == null)
            {
                throw new ArgumentNullException(@"child", @"child must not be null.");
            }
            // A null parent means the relation from the hidden base package, and it is allowed
            // only for top-level packages.
            if ((parent == null) && !TopLevelPackages.Contains(child))
            {
                throw new ArgumentException("If parent is null, child must be a TopLevel package.", "child");
            }
            if (parent == null)
            {
                // For top-level packages the first parent relation is taken as the one to the base
                // package.
                return child.RelatedParents[0];
            }
            else
            {
                foreach (PackageRelation pr in child.RelatedParents)
                {
                    if (pr.DestinationPackage == parent)
                    {
                        return pr;
                    }
                }
                return null;
            }
        }
        #endregion

        #region Serialization

        private static XmlReaderSettings CreateSafeReaderSettings()
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            // DTDs are ignored and no resolver is set, so loading never fetches external entities
            // or expands DTD-defined ones.
            settings.DtdProcessing = DtdProcessing.Ignore;
            settings.XmlResolver = null;
            return settings;
        }

        #region public static void SerializePackageTree(PackageTree packageTree, string destinationFileName)
        /// <summary>
        /// Serializes a packagetree instance without serializing its namespace into a file.
        /// </summary>
        /// <param name="packageTree">The packagetree that you want to serialize.</param>
        /// <param name="destinationFileName">The file just getting overwritten or newly created.</param>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown when a parameter is value is null (Nothing in VB).
        /// </exception>
        /// <exception cref="System.IO.IOException">Thrown when an error occurs while writing the file.</exception>
        /// <exception cref="System.IO.DirectoryNotFoundException">
        /// Thrown when destinationFileName directory is not found.
        /// </exception>
        /// <exception cref="System.UnauthorizedAccessException">
        /// Thrown when the directory cannot be written to or the path is invalid or refers to a read-only version of the file.
        /// </exception>
        /// <exception cref="System.NotSupportedException">If the file name has an invalid format.</exception>
        /// <exception cref="System.Security.SecurityException">Thrown when the caller does not have security permissions.</exception>
        public static void SerializePackageTree(PackageTree packageTree, string destinationFileName)
        {
            if (packageTree == null)
            {
                throw new ArgumentNullException("packageTree", "packageTree must not be null.");
            }
            if (destinationFileName == null)
            {
                throw new ArgumentNullException("destinationFileName", "destinationFileName must not be null.");
            }
            if (string.IsNullOrEmpty(destinationFileName))
            {
                throw new ArgumentException("destinationFileName must not be an empty string.", "destinationFileName");
            }

            try
            {
                // A null encoding makes the writer emit UTF-8 without an encoding attribute. An
                // existing file is overwritten.
                using (XmlTextWriter writer = new XmlTextWriter(destinationFileName, null))
                {
                    writer.Formatting = Formatting.Indented;

                    // create custom namespace, that is empty
                    XmlSerializerNamespaces ns = new XmlSerializerNamespaces();

                    // Add an empty namespace and empty value
                    ns.Add(string.Empty, string.Empty);

                    XmlSerializer serializer = new XmlSerializer(typeof(PackageTree));

                    // serialize with custom namespace
                    serializer.Serialize(writer, packageTree, ns);
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        #endregion

        #region public static byte[] SerializePackageTree(PackageTree packageTree)
        /// <summary>
        /// Serializes a packagetree instance without serializing its namespace into a byte array, that is compressed with the zip method before.
        /// </summary>
        /// <param name="packageTree">The packagetree that you want to serialize.</param>
        /// <returns>The compressed byte array with the serialized packagetree in it.</returns>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown when a parameter is value is null (Nothing in VB).
        /// </exception>
        public static byte[] SerializePackageTree(PackageTree packageTree)
        {
            if (packageTree == null)
            {
                throw new ArgumentNullException("packageTree", "packageTree must not be null.");
            }

            byte[] result = null;
            try
            {
                using (MemoryStream mStream = new MemoryStream())
                {
                    // leaveOpen is true so the memory stream survives the GZip dispose. The GZip
                    // stream must be closed before ToArray, or the compressed trailer would be
                    // missing.
                    using (GZipStream zipStream = new GZipStream(mStream, CompressionMode.Compress, true))
                    {
                        // create serializer
                        XmlSerializer serializer = new XmlSerializer(typeof(PackageTree));
                        // serialize, no namespaces needed caz of custom serializing
                        serializer.Serialize(zipStream, packageTree);

                    }
                    // do this bevore closing stream
                    result = mStream.ToArray();
                }
            }
            catch (Exception e)
            {
                result = null;
                throw e;
            }

            return result;
        }
        #endregion

        #region public static PackageTree DeSerializePackageTree(string sourceFileName)
        /// <summary>
        /// Creates a new PackageTree and initializes it with the serialized data of the source file.
        /// </summary>
        /// <param name="sourceFileName">The file containing the serialized object that will be read.</param>
        /// <returns>The packagetree, that is deserialized.</returns>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown when a parameter is value is null (Nothing in VB).
        /// </exception>
        public static PackageTree DeSerializePackageTree(string sourceFileName)
        {
            if (sourceFileName == null)
            {
                throw new ArgumentNullException("sourceFileName", "sourceFileName must not be null.");
            }
            if (string.Empty == sourceFileName)
            {
                throw new ArgumentException("sourceFileName must not be an empty string.", "sourceFileName");
            }

            PackageTree packageTreeResult = null;

            try
            {
                using (StreamReader reader = new StreamReader(sourceFileName))
                using (XmlReader xmlReader = XmlReader.Create(reader, CreateSafeReaderSettings()))
                {

                    XmlSerializer serializer = new XmlSerializer(typeof(PackageTree));

                    packageTreeResult = (PackageTree)serializer.Deserialize(xmlReader);
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return packageTreeResult;
        }
        #endregion

        #region public static PackageTree DeSerializePackageTree(byte[] sourceStorage)
        /// <summary>
        /// Creates a new PackageTree and initializes it with the serialized data of the given compressed byte array.
        /// </summary>
        /// <param name="sourceStorage">Zipped and serialized array that serves as source.</param>
        /// <returns>The packagetree, that is deserialized.</returns>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown when a parameter is value is null (Nothing in VB).
        /// </exception>
        public static PackageTree DeSerializePackageTree(byte[] sourceStorage)
        {
            if (sourceStorage == null)
            {
                throw new ArgumentNullException("sourceStorage", "sourceStorage must not be null.");
            }

            PackageTree packageTreeResult = null;

            try
            {
                using (MemoryStream mStream = new MemoryStream(sourceStorage, false))
                {
                    // Input must be GZip data as produced by SerializePackageTree(PackageTree).
                    // Plain XML bytes fail here.
                    using (GZipStream zippedStream = new GZipStream(mStream, CompressionMode.Decompress))
                    using (XmlReader xmlReader = XmlReader.Create(zippedStream, CreateSafeReaderSettings()))
                    {
                        XmlSerializer serializer = new XmlSerializer(typeof(PackageTree));
                        packageTreeResult = (PackageTree)serializer.Deserialize(xmlReader);
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return packageTreeResult;
        }
        #endregion

        #region PackageTree.WriteXml
        public void WriteXml(XmlWriter writer)
        {
            // The tree is written through an intermediate XML model instead of serializing this
            // class directly.
            PackageTreeXml pTXml = PackageTreeXml.FromPackageTree(this);

            MemoryStream tempStream = new MemoryStream();
            XmlTextWriter xmlTextWriter = new XmlTextWriter(tempStream, null);
            xmlTextWriter.Formatting = Formatting.Indented;

            // create custom namespace, that is empty
            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();

            // Add an empty namespace and empty value
            ns.Add("", "");

            // create serializer
            XmlSerializer serializer = new XmlSerializer(typeof(PackageTreeXml));
            serializer.Serialize(xmlTextWriter, pTXml, ns);

            // The temporary document is replayed into the caller's writer. MoveToContent skips its
            // XML declaration, which is not allowed inside an outer element.
            tempStream.Seek(0, SeekOrigin.Begin);
            using (XmlReader xrForAuxStream = XmlReader.Create(tempStream))
            {
                xrForAuxStream.MoveToContent();
                writer.WriteNode(xrForAuxStream, true);
            }

            // The temporary writer and stream are closed only after the copy, because the reader
            // still depends on the stream.
            xmlTextWriter.Close();
            tempStream.Dispose();
        }
        #endregion

        #region PackageTree.ReadXml
        public void ReadXml(XmlReader reader)
        {
            reader.MoveToContent();

            // Any other start node is left unread, and the instance keeps its current content.
            if (reader.NodeType == XmlNodeType.Element && "PackageTree" == reader.Name)
            {
                // This skips forward to the first PackageDB element, the root of the intermediate
                // model.
                reader.ReadToFollowing("PackageDB");
                XmlSerializer serializer = new XmlSerializer(typeof(PackageTreeXml));

                try
                {
                    PackageTreeXml ptXml = (PackageTreeXml)serializer.Deserialize(reader);
                    // This consumes the closing PackageTree tag, so the caller's reader is
                    // positioned after this element.
                    reader.ReadEndElement();

                    PackageTree newPWISwDB = PackageTreeXml.ToPackageTree(ptXml);
                    // The data is built into a separate tree and then deep-copied in, so this
                    // instance keeps its identity while all packages are replaced.
                    OverwriteWith(newPWISwDB);

                }
                catch (Exception e)
                {
                    throw e;
                }
            }
        }
        #endregion

        public XmlSchema GetSchema()
        {
            // Returning null is the value expected from IXmlSerializable implementations.
            return null;
        }

        #endregion

        #region IO methods
        /// <summary>
        /// Loads an instance of the PackageDB class from an archived serialized file.
        /// The archive file should be created by the PackageTree.SaveToArchive method.
        /// </summary>
        /// <param name="sourceDescription">The file that contains the serialized package tree.</param>
        /// <returns>The instance that was de-serialized.</returns>
        public static PackageTree LoadFromArchive(string sourceDescription)
        {
            // Despite its name, this reads the plain XML file written by SaveToArchive, not the
            // compressed byte format.
            return PackageTree.DeSerializePackageTree(sourceDescription);
        }

        /// <summary>
        /// Serializes the given package tree to a file.
        /// </summary>
        /// <param name="packageTree">The package tree that will be serialized.</param>
        /// <param name="destinationDescription">
        /// The destination file. You should use the extension ".xml" for the file name
        /// to make it clear what type of file this is.
        /// </param>
        public static void SaveToArchive(PackageTree packageTree, string destinationDescription)
        {
            PackageTree.SerializePackageTree(packageTree, destinationDescription);
        }

        #endregion

        #region Internals

        private class DirectedGraph
            : torneTec.Common.Foundation.BasicDataStructures.DirectedGraph.DirectedGraphBase<Package, PackageRelation>
        {
            public DirectedGraph(PackageTree pT)
            {
                this.packageTree = pT;
            }

            #region IDirectedGraph Members

            public override torneTec.Common.Foundation.BasicDataStructureInterfaces.IReadSet<Package> NodeSet
            {
                // The node set is a fresh snapshot of all listed packages on every call.
                get
                {
                    torneTec.Common.Foundation.BasicDataStructures.Containers.Set<Package> nodeSet = new global::torneTec.Common.Foundation.BasicDataStructures.Containers.Set<torneTec.SetupGen.PackageDB.Package>();
                    nodeSet.Add(packageTree.PackagesDict.Values);
                    return nodeSet;
                }
            }

            public override Package GetDestination(PackageRelation edge)
            {
                return edge.DestinationPackage;
            }

            public override torneTec.Common.Foundation.BasicDataStructureInterfaces.IReadSet<PackageRelation> GetIncomingEdges(Package node)
            {
                torneTec.Common.Foundation.BasicDataStructures.Containers.Set<PackageRelation> incomingEdges = new torneTec.Common.Foundation.BasicDataStructures.Containers.Set<torneTec.SetupGen.PackageDB.PackageRelation>();
                // Incoming edges are the relations listed as the node's parents.
                incomingEdges.Add(node.RelatedParents);
                return incomingEdges;
            }

            public override Package GetOrigin(PackageRelation edge)
            {
                // A relation stores only its destination, so graph algorithms used on this adapter
                // must work from outgoing edges and destinations.
                throw new NotSupportedException("The origin of a package relation is not available.");
            }

            public override torneTec.Common.Foundation.BasicDataStructureInterfaces.IReadSet<PackageRelation> GetOutgoingEdges(Package node)
            {
                torneTec.Common.Foundation.BasicDataStructures.Containers.Set<PackageRelation> outgoingEdges = new torneTec.Common.Foundation.BasicDataStructures.Containers.Set<torneTec.SetupGen.PackageDB.PackageRelation>();
                outgoingEdges.Add(node.RelatedChilds);
                return outgoingEdges;
            }

            public override torneTec.Common.Foundation.BasicDataStructureInterfaces.IReadSet<Package> NoPredecessorSet
            {
                get
                {
                    torneTec.Common.Foundation.BasicDataStructures.Containers.Set<Package> noPredecessorSet = new global::torneTec.Common.Foundation.BasicDataStructures.Containers.Set<torneTec.SetupGen.PackageDB.Package>();
                    // The top-level packages are the graph's roots. The hidden base package never
                    // appears in the graph.
                    noPredecessorSet.Add(packageTree.TopLevelPackages);
                    return noPredecessorSet;
                }
            }
            #endregion

            private PackageTree packageTree;
        }

        private static IEnumerable<Package> GetDestinations(torneTec.Common.Foundation.BasicDataStructureInterfaces.IDirectedGraph<Package, PackageRelation> dG, IEnumerable<PackageRelation> edges)
        {
            foreach (PackageRelation pR in edges)
            {
                Package destination = dG.GetDestination(pR);
                yield return destination;
            }
        }

        public static torneTec.Common.Foundation.BasicDataStructureInterfaces.IForest<Package> GetAsPackageForest(PackageTree pT)
        {
            torneTec.Common.Foundation.BasicDataStructureInterfaces.IDirectedGraph<Package, PackageRelation> dG = GetAsDirectedGraph(pT);
            torneTec.Common.Foundation.BasicDataStructures.Forest.FunctorBasedForest<Package> result = new torneTec.Common.Foundation.BasicDataStructures.Forest.FunctorBasedForest<Package>(
                delegate()
                {
                    // The roots are evaluated lazily, each time the forest asks for them.
                    return dG.NoPredecessorSet;
                });

            // A node's children are the destinations of its outgoing relations, so a package
            // shared by several parents appears under each of them.
            result.ChildNodesFunctor = delegate(Package node)
            {
                IEnumerable<PackageRelation> tempEnumerable = dG.GetOutgoingEdges(node);
                return GetDestinations(dG, tempEnumerable);
            };

            return result;
        }

        public static torneTec.Common.Foundation.BasicDataStructureInterfaces.IDirectedGraph<Package, PackageRelation> GetAsDirectedGraph(PackageTree pT)
        {
            return new DirectedGraph(pT);
        }


        #region ExpandTree
        private static torneTec.Common.Foundation.BasicDataStructureInterfaces.Functor<torneTec.Common.Foundation.BasicDataStructureInterfaces.IDirectedGraph<Package, PackageRelation>, Package, object, object>
                 GetCreateExpandedNode(PackageTree newPackageTree, PackageTree oldPackageTree)
        {
            // This is a snapshot of the old tree's top-level packages, taken once. The functor
            // checks against it to decide which new packages become top level.
            torneTec.Common.Foundation.BasicDataStructures.Containers.Set<Package> topLevelPackages =
             new torneTec.Common.Foundation.BasicDataStructures.Containers.Set<torneTec.SetupGen.PackageDB.Package>();
            topLevelPackages.Add(oldPackageTree.TopLevelPackages);


            torneTec.Common.Foundation.BasicDataStructureInterfaces.Functor<torneTec.Common.Foundation.BasicDataStructureInterfaces.IDirectedGraph<Package, PackageRelation>,
                    Package, object, object> result = delegate(torneTec.Common.Foundation.BasicDataStructureInterfaces.IDirectedGraph<Package, PackageRelation> graph,
                    Package package, object inheritedValue)
            {
                // Each '$' in the name is replaced by the expansion id passed down from the
                // ancestors. For example, "Driver$" under an id "X64" becomes "DriverX64". At the
                // roots the inherited value is null, and string.Replace with a null new value
                // removes every '$'.
                string convPackName = package.Name.Replace("$", (string)inheritedValue);
                Package destinationPackage;
                // Packages are looked up by their expanded name, so a template reached through
                // several parents with the same id resolves to one package in the new tree. Only
                // the first visit creates it.
                if (newPackageTree.TryGetPackage(convPackName, out destinationPackage))  //if has already been created
                {
                    return destinationPackage;
                }
                else
                {
                    Guid tempPackageGuid;
                    // A name with no '$' keeps its GUID. Every expanded name gets a fresh GUID, so
                    // two expansions of one template never share an id.
                    if (convPackName == package.Name)
                    {
                        tempPackageGuid = (package.GUID);
                    }
                    else
                    {
                        tempPackageGuid = (Guid.NewGuid());
                    }

                    destinationPackage = new Package(newPackageTree, package, convPackName, tempPackageGuid);
                    if (topLevelPackages.IsIn(package))
                    {
                        // A promoted package always gets isRequired true, isOptional false and no
                        // use term, whatever its original top-level relation held.
                        destinationPackage.PromoteToTopLevelPackage(true, false, null);
                    }
                    return destinationPackage;
                }
            };
            return result;
        }

        private class TestNode
        {
            public TestNode(Package source)
            {
                Origin = source;
            }

            public Package Origin
            {
                get
                {
                    return origin;
                }
                set
                {
                    origin = value;
                }
            }

            private Package origin;
        }

        private static torneTec.Common.Foundation.BasicDataStructureInterfaces.Functor<torneTec.Common.Foundation.BasicDataStructureInterfaces.IDirectedGraph<Package, PackageRelation>, Package, object, object>
            GetCreateExpandedTestNode(torneTec.Common.Foundation.BasicDataStructureInterfaces.IChangeSet
            <torneTec.Common.Foundation.FundamentalTypes.Pair<Package, Package>> set)
        {
            
            ExtendedDictionary<string, TestNode> nodeDict = new
                torneTec.Common.Foundation.BasicDataStructures.Containers.ExtendedDictionary<string, TestNode>();
            
            torneTec.Common.Foundation.BasicDataStructureInterfaces.Functor<torneTec.Common.Foundation.BasicDataStructureInterfaces.IDirectedGraph<Package, PackageRelation>,
                Package, object, object> functor =
                delegate(torneTec.Common.Foundation.BasicDataStructureInterfaces.IDirectedGraph<Package, PackageRelation> graph,
                Package package, object inheritedValue)
                {
                    // This uses the same name rule as the real expansion, so collisions found here
                    // are the ones ExpandPackageTree would merge.
                    string newPackageString = package.Name.Replace("$", (string)inheritedValue);

                    // A missing entry is handled as null. The first source package to produce a
                    // given expanded name owns that name.
                    TestNode node = nodeDict[newPackageString];
                    if (node != null)
                    {
                        // Only a different source package mapping to an already used name counts
                        // as a collision. Revisiting the same package adds no pair, and the first
                        // origin is always the pair's first element.
                        if (node.Origin != package)
                        {
                            set.Add(new torneTec.Common.Foundation.FundamentalTypes.Pair<Package, global::torneTec.SetupGen.PackageDB.Package>(node.Origin, package));
                        }
                        return node;
                    }
                    else
                    {
                        node = new TestNode(package);
                        nodeDict[newPackageString] = node;
                        return node;
                    }
                };

            return functor;
        }

        private static object GetInheritedValue(torneTec.Common.Foundation.BasicDataStructureInterfaces.IDirectedGraph<Package,
            PackageRelation> g, Package node, object inheritedValue)
        {
            string expansionID = node.ExpansionID;
            // An empty or null expansion id passes the parent's value on unchanged, so the nearest
            // ancestor with an id decides the substitution.
            if (string.IsNullOrEmpty(expansionID))
            {
                return inheritedValue;
            }
            else
            {
                return expansionID;
            }
        }

        private static torneTec.Common.Foundation.BasicDataStructureInterfaces.VoidFunctor<torneTec.Common.Foundation.BasicDataStructureInterfaces.IDirectedGraph<Package,
         PackageRelation>, PackageRelation, object, object>
            GetCreateEdgeFunctor(PackageTree newPackageTree, PackageTree oldPackageTree)
        {
            torneTec.Common.Foundation.BasicDataStructureInterfaces.VoidFunctor<torneTec.Common.Foundation.BasicDataStructureInterfaces.IDirectedGraph<Package, PackageRelation>, PackageRelation, object, object> result =
                delegate(torneTec.Common.Foundation.BasicDataStructureInterfaces.IDirectedGraph<Package, PackageRelation> graph,
                                        PackageRelation pR, object origin, object destination)
            {
                Package originP = (Package)origin;
                Package destinationP = (Package)destination;

                // The relation object is not kept here. It is built only for the link it forms
                // between the two new packages.
                new PackageRelation(pR, originP, destinationP);
            };
            return result;
        }

        private static torneTec.Common.Foundation.BasicDataStructureInterfaces.VoidFunctor<torneTec.Common.Foundation.BasicDataStructureInterfaces.IDirectedGraph<Package,
          PackageRelation>, PackageRelation, object, object>
           GetCreateTestEdgeFunctor()
        {
            torneTec.Common.Foundation.BasicDataStructureInterfaces.VoidFunctor<torneTec.Common.Foundation.BasicDataStructureInterfaces.IDirectedGraph<Package, PackageRelation>, PackageRelation, object, object> result =
                delegate(torneTec.Common.Foundation.BasicDataStructureInterfaces.IDirectedGraph<Package, PackageRelation> graph,
                                        PackageRelation pR, object origin, object destination)
                {
                };
            return result;
        }

        /// <summary>
        /// Runs over the package tree and replaces '$' in the package names by the expansion id inherited from the parents.
        /// </summary>
        /// <param name="pT">PackageTree that should be expanded</param>
        /// <returns>expanded package tree</returns>
        public static PackageTree ExpandPackageTree(PackageTree pT)
        {
            // This uses the protected parameterless constructor, so the expanded tree keeps an
            // empty name.
            PackageTree newPT = new PackageTree();
            torneTec.Common.Foundation.BasicDataStructureInterfaces.IDirectedGraph<Package, PackageRelation> tempGraph =
                GetAsDirectedGraph(pT);
            torneTec.Common.Foundation.GraphAlgorithms.ExpandGraph<Package, PackageRelation> expander =
                new torneTec.Common.Foundation.GraphAlgorithms.ExpandGraph<Package, PackageRelation>(
                    GetCreateExpandedNode(newPT, pT), GetInheritedValue, GetCreateEdgeFunctor(newPT, pT)
                    );
            // Expansion starts at the top-level packages with a null inherited value, so top-level
            // names without an id lose their '$'.
            expander.Apply(tempGraph, tempGraph.NoPredecessorSet, null);
            return newPT;
        }

        /// <summary>
        /// This returns pairs of distinct source packages whose names would expand to the same
        /// package. An empty set means expansion merges no unrelated packages.
        /// </summary>
        public static torneTec.Common.Foundation.BasicDataStructureInterfaces.IReadSet
            <torneTec.Common.Foundation.FundamentalTypes.Pair<Package, Package>> TestExpandPackageTree(PackageTree pT)
        {
            torneTec.Common.Foundation.BasicDataStructureInterfaces.IDirectedGraph<Package, PackageRelation> tempGraph =
                GetAsDirectedGraph(pT);
            torneTec.Common.Foundation.BasicDataStructures.Containers.Set
                <torneTec.Common.Foundation.FundamentalTypes.Pair<Package, Package>> result =
                new torneTec.Common.Foundation.BasicDataStructures.Containers.Set
                <torneTec.Common.Foundation.FundamentalTypes.Pair<Package, Package>>();
            torneTec.Common.Foundation.GraphAlgorithms.ExpandGraph<Package, PackageRelation> expander =
                new torneTec.Common.Foundation.GraphAlgorithms.ExpandGraph<Package, PackageRelation>(
                    GetCreateExpandedTestNode(result), GetInheritedValue, GetCreateTestEdgeFunctor()
                    );
            expander.Apply(tempGraph, tempGraph.NoPredecessorSet, null);
            return result;
        }
    }
    #endregion
    #endregion
}
