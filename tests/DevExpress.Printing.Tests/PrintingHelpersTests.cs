using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrinting.Native;
using DevExpress.XtraPrinting.Native.ExportOptionsControllers;
using DevExpress.XtraPrinting.Native.ExportOtions;
using Xunit;

namespace DevExpress.Printing.Tests
{
    // C printing helpers, D export, E background page building
    public class PrintingHelpersTests
    {
        [Fact]
        public void PageInfoTextUsesFormatsAndFallsBackOnBadOnes()
        {
            DateTime date = new DateTime(2020, 1, 2);
            Assert.Equal("3/10", PageInfoHelper.GetPageInfoText(10, 3, PageInfo.NumberOfTotal, "", "t", date));
            Assert.Equal("Page 3 of 10 t", PageInfoHelper.GetPageInfoText(10, 3, PageInfo.NumberOfTotal, "Page {0} of {1} {2}", "t", date));
            Assert.Equal("3/10", PageInfoHelper.GetPageInfoText(10, 3, PageInfo.NumberOfTotal, "{7}", "t", date));
            Assert.Equal("xiv", PageInfoHelper.GetPageInfoText(20, 14, PageInfo.RomLowNumber, "", "", date));
            Assert.Equal("2020", PageInfoHelper.GetPageInfoText(1, 1, PageInfo.DateTime, "{0:yyyy}", "", date));
            Assert.Equal("plain {0}", PageInfoHelper.GetPageInfoText(1, 1, PageInfo.None, "plain {0}", "", date));
        }

        enum Mode { A, B, C }

        [Fact]
        public void ExportModesAreRestrictedAndCsvIsWritten()
        {
            ExportModeTypeProvider provider = new ExportModeTypeProvider(new object[] { Mode.B, Mode.C }, typeof(Mode));
            Assert.Equal(Mode.B, provider.Validate(Mode.A));
            Assert.Equal(Mode.C, provider.Validate(Mode.C));
            TypeConverter converter = provider.GetTypeDescriptor(typeof(Mode), null).GetConverter();
            Assert.Equal(new object[] { Mode.B, Mode.C }, converter.GetStandardValues(null).Cast<object>());
            Assert.Throws<ArgumentException>(() => new ExportModeTypeProvider(new object[0], typeof(Mode)));

            var commands = new PSCommandsExportTypeConverter().GetStandardValues(null).Cast<PrintingSystemCommand>().ToList();
            Assert.DoesNotContain(PrintingSystemCommand.ExportXps, commands);
            Assert.Contains(PrintingSystemCommand.ExportCsv, commands);

            PrintingSystemBase ps = new PrintingSystemBase();
            PSPage page = new PSPage();
            page.InnerBrickList.Add(new TextBrick { Text = "b,1", Rect = new System.Drawing.RectangleF(50, 0, 10, 10) });
            page.InnerBrickList.Add(new TextBrick { Text = "a", Rect = new System.Drawing.RectangleF(0, 0, 10, 10) });
            ps.Pages.Add(page);
            string file = Path.GetTempFileName();
            try
            {
                CsvExportOptionsController controller = new CsvExportOptionsController();
                Assert.Equal(new[] { file }, controller.GetExportedFileNames(ps, new CsvExportOptions(), file));
                Assert.Equal("a,\"b,1\"", File.ReadAllText(file).Trim());
            }
            finally { File.Delete(file); }
        }

        [Fact]
        public void BackgroundPagesArriveInBatchesAndAllOnBuildEnd()
        {
            PrintingSystemBase ps = new PrintingSystemBase();
            PrintingDocument doc = ps.Document;
            doc.IsCreating = true;
            int changes = 0;
            doc.ContentChanged += (s, e) => changes++;
            BackgroundDocumentHelper helper = new BackgroundDocumentHelper(doc, new BackgroundPageBuildEngine());
            for (int i = 0; i < 13; i++)
                helper.AddPage(new PSPage());
            Assert.Equal(10, doc.Pages.Count);
            Assert.Equal(13, helper.PageCount);
            Assert.Equal(10, changes);
            helper.BuildPages();
            Assert.Equal(13, doc.Pages.Count);
            Assert.False(doc.IsCreating);
            helper.Dispose();
            helper.AddPage(new PSPage());
            Assert.Equal(13, doc.Pages.Count);
        }
    }
}
