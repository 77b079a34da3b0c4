/*
 * Tests the package database on a small tree from BuildTree: Base at top level, its child Driver$,
 * the grandchild Common, and a direct Base-to-Common relation. The facts check relation rules,
 * cycle detection, the graph and forest views and expansion. They also check round trips through
 * XML, gzip and archive. Describe flattens a tree to sorted text so that round trips compare as
 * strings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using torneTec.SetupGen.PackageDB;
using Xunit;

namespace Helpers.Tests
{
    public class PackageDbTests : TestEnv
    {
        /// <summary>
        /// Common ends up with two parents, Driver$ and Base, and the Base-to-Driver$ relation
        /// carries the dependency expression Cond.
        /// </summary>
        static PackageTree BuildTree(out Package top, out Package driver, out Package common)
        {
            var tree = new PackageTree("DB");
            top = tree.NewTopLevelPackage("Base", true, false, null, "Base", "base package", "X64", Guid.NewGuid(), new[] { "L1", "L2" }, true, null, false);
            driver = top.NewChildPackage("Driver$", true, false, false, "Driver", "", null, Guid.NewGuid(), null, null, true, null, "Cond");
            common = driver.NewChildPackage("Common", false, true, false, "Common", "", null, Guid.NewGuid(), null, null, null, null, null);
            top.NewChildRelation(common, false, false, true, null);
            return tree;
        }

        /// <summary>
        /// Packages with their attributes and child relations, in name order.
        /// </summary>
        static string Describe(PackageTree tree)
        {
            // GUIDs, top-level membership and relation flags are all included, so a round trip
            // that loses any of them shows as a text difference.
            return string.Join("\n", tree.Packages.OrderBy(p => p.Name).Select(p =>
                string.Join("|", p.Name, p.UIName, p.UIDescription, p.ExpansionID, p.GUID, string.Join(",", p.LicenseInformation), p.Visible, p.Shared, p.Permanent,
                    tree.TopLevelPackages.Contains(p), string.Join(",", p.RelatedChilds.Select(r =>
                        r.DestinationPackage.Name + ":" + r.IsRequired + r.IsOptional + r.IsForbidden + r.UseDependencyExpression)))));
        }

        [Fact]
        public void TreeWithRelationsCycleCheckExpansionGraphAndForest()
        {
            var tree = BuildTree(out Package top, out Package driver, out Package common);
            Assert.Equal("Cond", tree.GetRelation(top, driver).UseDependencyExpression);
            // A null parent stands for the tree root; the root's relation to a top-level package
            // is required.
            Assert.True(tree.GetRelation(null, top).IsRequired);
            // A second relation to the same child and a relation to itself are both refused.
            Assert.Throws<RelationAlreadyExistsException>(() => top.NewChildRelation(common, true, false, false, null));
            Assert.Throws<NoLoopAllowedException>(() => common.NewChildRelation(common, true, false, false, null));
            // Passing true turns the existing relation into an optional one.
            Assert.True(top.OverwriteChildRelation(driver, true));
            Assert.True(tree.GetRelation(top, driver).IsOptional);

            var graph = PackageTree.GetAsDirectedGraph(tree);
            // Only Base has no predecessor among the three nodes.
            Assert.Equal(new[] { top }, graph.NoPredecessorSet);
            Assert.Equal(3, graph.NodeSet.Count());
            var forest = PackageTree.GetAsPackageForest(tree);
            Assert.Equal(new[] { top }, forest.TopNodes);
            // Children come back in order: Driver$, then Common.
            Assert.Equal(new[] { driver, common }, forest.Children(top));

            // Expansion turns Driver$ into DriverX64, X64 being the value passed to Base. Common
            // keeps its GUID, relations and Cond move to the expanded name, and
            // TestExpandPackageTree reports no problems.
            var expanded = PackageTree.ExpandPackageTree(tree);
            Assert.Equal(new[] { "Base", "Common", "DriverX64" }, expanded.Packages.Select(p => p.Name).OrderBy(n => n));
            Assert.Equal("Common", expanded.GetPackageByName("DriverX64").RelatedChilds.Single().DestinationPackage.Name);
            Assert.Equal("Cond", expanded.GetPackageByName("Base").RelatedChilds.Single(r => r.DestinationPackage.Name == "DriverX64").UseDependencyExpression);
            Assert.Equal(common.GUID, expanded.GetPackageByName("Common").GUID);
            Assert.Empty(PackageTree.TestExpandPackageTree(tree));

            var loops = new List<string>();
            // There are no loops at first; adding Common to Base closes a loop that the callback
            // reports as Common>Base.
            tree.CheckForCycles((from, to, path) => loops.Add(from.Name + ">" + to.Name));
            Assert.Empty(loops);
            common.NewChildRelation(top, true, false, false, null);
            tree.CheckForCycles((from, to, path) => loops.Add(from.Name + ">" + to.Name));
            Assert.Contains("Common>Base", loops);
        }

        /// <summary>
        /// Adding a child checks the child's UIDescription, not the parent's. Tool goes under
        /// Driver$ after its description was cleared, while a null description on the new child
        /// throws ArgumentNullException.
        /// </summary>
        [Fact]
        public void ChildDescriptionIsCheckedNotTheParents()
        {
            BuildTree(out Package top, out Package driver, out _);
            driver.UIDescription = null;
            Assert.Equal("tool", driver.NewChildPackage("Tool", false, true, false, "Tool", "tool", null, Guid.NewGuid(), null, null, null, null, null).UIDescription);
            Assert.Throws<ArgumentNullException>(() => top.NewChildPackage("Bare", false, true, false, "Bare", null, null, Guid.NewGuid(), null, null, null, null, null));
        }

        /// <summary>
        /// Saves the tree as a plain XML file that must validate, as a byte array starting with the
        /// gzip magic bytes 1f 8b, and as an archive file. Each reload is compared through
        /// Describe.
        /// </summary>
        [Fact]
        public void XmlSavedAndLoadedAsFileGzipAndArchiveAndValidated()
        {
            var tree = BuildTree(out _, out _, out _);
            string file = Path.Combine(Dir, "packagedb.xml");
            PackageTree.SerializePackageTree(tree, file);
            Assert.True(PackageTreeXml.ValidatePackageDBFile(new FileInfo(file)));
            Assert.Equal(Describe(tree), Describe(PackageTree.DeSerializePackageTree(file)));

            byte[] zipped = PackageTree.SerializePackageTree(tree);
            Assert.Equal(new byte[] { 0x1f, 0x8b }, zipped.Take(2));
            Assert.Equal(Describe(tree), Describe(PackageTree.DeSerializePackageTree(zipped)));

            string archive = Path.Combine(Dir, "archive.xml");
            PackageTree.SaveToArchive(tree, archive);
            Assert.Equal(Describe(tree), Describe(PackageTree.LoadFromArchive(archive)));

            // Packages stored without a GUID get one each when loaded.
            File.WriteAllText(archive, Regex.Replace(File.ReadAllText(file), "[0-9a-fA-F]{8}(-[0-9a-fA-F]{4}){3}-[0-9a-fA-F]{12}", Guid.Empty.ToString()));
            // A distinct count of 3 means each of the three packages got its own non-empty GUID.
            Assert.Equal(3, PackageTree.DeSerializePackageTree(archive).Packages.Select(p => p.GUID).Where(g => g != Guid.Empty).Distinct().Count());

            // Renaming the UIName element to Title must make validation fail.
            File.WriteAllText(archive, File.ReadAllText(file).Replace("<UIName>Driver</UIName>", "<Title>Driver</Title>"));
            Assert.False(PackageTreeXml.ValidatePackageDBFile(new FileInfo(archive)));
        }
    }
}
