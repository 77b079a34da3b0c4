/*
 * Writes a tab-separated text database with feature, file, property, custom action and binary
 * tables plus a serialized package tree, then reads it through MsiFile and MsInstallerConnector.
 * WriteDatabase takes the Property table's column types, so one test gets the expected format and
 * the other gets a wrong one, which MsiFile and VerifyTableFormat refuse.
 */
using System;
using System.IO;
using torneTec.SetupGen.Helpers.MsiFileAccess;
using torneTec.SetupGen.Helpers.MsInstallerInterface;
using torneTec.SetupGen.PackageDB;
using Xunit;

namespace torneTec.SetupGen.Helpers.Tests
{
    /// <summary>
    /// Reading an MSI database (a stand-in database file written here).
    /// </summary>
    public class MsiFileTests
    {
        private static readonly Guid PackageGuid = new Guid("EBC666B7-EDBF-42C2-B019-2B7F714B41F7");

        private static string Table(string name, string columns, string types, params string[] rows)
        {
            // A table is its bracketed name, a column line, a type line, one line per row and an
            // empty line, with spaces in columns and types turned into tabs: Table("P", "A B",
            // "s72 l0", "x") gives [P], A tab B, s72 tab l0, x and an empty line.
            return "[" + name + "]\n" + columns.Replace(' ', '\t') + "\n" + types.Replace(' ', '\t') + "\n" + string.Join("", Array.ConvertAll(rows, r => r + "\n")) + "\n";
        }

        private static string WriteDatabase(string propertyTypes, out byte[] cumulative)
        {
            var tree = new PackageTree("Tree");
            tree.NewTopLevelPackage("Core", true, false, "", "Core", "Core files", "", PackageGuid, new string[0], null, null, null);
            // The serialized tree is both the expected package data and, base64-encoded, the value
            // of both rows of CT_BS_Binaries.
            cumulative = PackageTree.SerializePackageTree(tree);
            string binary = Convert.ToBase64String(cumulative);
            // The feature key is an underscore, the package GUID as 32 uppercase hex digits and
            // 0001, which makes 37 characters and fits the s38 column; GetFeatureByGuid has to
            // find Core from this key.
            string feature = "_" + PackageGuid.ToString("N").ToUpperInvariant() + "0001";
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".msi");
            // Core owns component CA (a.dll 1000 + c.dll 5 = 1005 bytes), and Docs owns CB (b.chm
            // 20) and sits under Core at level 3.
            File.WriteAllText(path,
                Table("Feature", "Feature Feature_Parent Title Description Display Level Directory_ Attributes", "s38 S38 L64 L255 I2 i2 S72 i2",
                    feature + "\t\tCore\tThe core\t2\t1\tINSTALLDIR\t0", "Docs\t" + feature + "\tDocs\t\t4\t3\t\t0")
                + Table("File", "File Component_ FileSize", "s72 s72 i4", "a.dll\tCA\t1000", "b.chm\tCB\t20", "c.dll\tCA\t5")
                + Table("FeatureComponents", "Feature_ Component_", "s38 s72", feature + "\tCA", "Docs\tCB")
                + Table("Property", "Property Value", propertyTypes, "ProductVersion\t3.3.1.0", "ProductName\tSuite\\tOne")
                + Table("CustomAction", "Action Type Source Target ExtendedType", "s72 i2 S72 S255 I4",
                    "SetDirINSTALLDIR\t51\tINSTALLDIR\t[ProgramFilesFolder]Suite\t", "SetGuiPropTITLE\t51\tTITLE\tSuite\t", "Other\t1\tx\ty\t")
                + Table("CT_BS_Binaries", "Name Value Length", "S255 v0 i4",
                    "ReducedPackageDB\t" + binary + "\t" + cumulative.Length, "CumulativePackageDB\t" + binary + "\t" + cumulative.Length));
            return path;
        }

        [Fact]
        public void MsiFileReadsFeaturesPropertiesAndPackageDb()
        {
            byte[] cumulative;
            using (var msi = new MsiFile(WriteDatabase("s72 l0", out cumulative)))
            {
                MsiFeature core = msi.MsiFeatures.GetFeatureByGuid(PackageGuid);
                Assert.Equal("Core", core.Title);
                Assert.Equal(1005L, core.Size);
                Assert.Equal(20L, msi.MsiFeatures.GetFeatureByID("Docs").Size);
                Assert.Equal(3, msi.MsiFeatures.GetFeatureByID("Docs").Level);
                Assert.Equal("Core", msi.MsiFeatures.PackageTree.GetPackageByGuid(PackageGuid).Name);
                // The stored ProductName holds a backslash followed by t, and the reader returns a
                // tab there.
                Assert.Equal("Suite\tOne", msi.MsiPropertyStore.Properties["ProductName"]);
                // The two type 51 rows become special properties keyed by Source with Target as
                // value; the type 1 row Other does not, so the count is 2.
                Assert.Equal("[ProgramFilesFolder]Suite", msi.MsiPropertyStore.SpecialProperties["INSTALLDIR"]);
                Assert.Equal("Suite", msi.MsiPropertyStore.SpecialProperties["TITLE"]);
                Assert.Equal(2, msi.MsiPropertyStore.SpecialProperties.Count);
                Assert.Equal(cumulative, msi.GetPackageDbData());
            }
        }

        [Fact]
        public void VerifyTableFormatRefusesWrongAndMissingTables()
        {
            byte[] cumulative;
            string path = WriteDatabase("s72 S255", out cumulative);
            // With S255 as the Value type the Property table does not match, and MsiFile's
            // constructor already throws.
            Assert.Throws<MsiAccessException>(() => new MsiFile(path));
            using (var connector = new MsInstallerConnector(new FileInfo(path)))
            {
                var wrongType = Assert.Throws<MsiAccessException>(() => connector.VerifyTableFormat(MsiContainerConstants.PropertyTableFormat));
                Assert.Contains("expected format", wrongType.Message);
                // The database has no Shortcut table, which gives the not-found exception rather
                // than the format one.
                Assert.Throws<MsiTableNotFoundException>(() => connector.VerifyTableFormat(MsiContainerConstants.ShortcutTableFormat));
                connector.VerifyTableFormat(MsiContainerConstants.FeatureTableFormat);
            }
        }
    }
}
