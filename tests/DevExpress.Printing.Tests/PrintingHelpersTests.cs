/*
 * Checks a set of printing helpers in isolation: page-number and date text, the restricted
 * export-mode type provider and the export command list, the CSV exported file name, and cleanup
 * after a failed file export. It also covers the exporter factory cache, small date, id and
 * comparison helpers, and buffered background page building. Each test builds its own
 * PrintingSystemBase or helper, so no state passes between tests. Internal types are reached by
 * reflection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using DevExpress.Printing.Core.Native;
using DevExpress.Utils;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrinting.BrickExporters;
using DevExpress.XtraPrinting.Native;
using DevExpress.XtraPrinting.Native.ExportOptionsControllers;
using DevExpress.XtraPrinting.Native.ExportOtions;
using Xunit;

namespace DevExpress.Printing.Tests
{
    // C printing helpers, D export, E brick exporters and background page building
    public class PrintingHelpersTests
    {
        [Fact]
        public void PageInfoTextUsesFormatsAndFallsBackOnBadOnes()
        {
            DateTime date = new DateTime(2020, 1, 2);
            // An empty format falls back to the plain page/total form: page 3 of 10 gives "3/10".
            Assert.Equal("3/10", PageInfoHelper.GetPageInfoText(10, 3, PageInfo.NumberOfTotal, "", "t", date));
            // {0} is the page number, {1} the total and {2} the text argument.
            Assert.Equal("Page 3 of 10 t", PageInfoHelper.GetPageInfoText(10, 3, PageInfo.NumberOfTotal, "Page {0} of {1} {2}", "t", date));
            // A format that names a missing argument does not throw; the default "3/10" text is
            // returned instead.
            Assert.Equal("3/10", PageInfoHelper.GetPageInfoText(10, 3, PageInfo.NumberOfTotal, "{7}", "t", date));
            // Page 14 in lowercase Roman numerals is "xiv".
            Assert.Equal("xiv", PageInfoHelper.GetPageInfoText(20, 14, PageInfo.RomLowNumber, "", "", date));
            // With PageInfo.DateTime, the format is applied to the date, so "{0:yyyy}" gives the
            // year.
            Assert.Equal("2020", PageInfoHelper.GetPageInfoText(1, 1, PageInfo.DateTime, "{0:yyyy}", "", date));
            // PageInfo.None returns the format as written, placeholders included.
            Assert.Equal("plain {0}", PageInfoHelper.GetPageInfoText(1, 1, PageInfo.None, "plain {0}", "", date));
        }

        enum Mode { A, B, C }

        [Fact]
        public void ExportModesAreRestrictedAndCsvIsWritten()
        {
            ExportModeTypeProvider provider = new ExportModeTypeProvider(new object[] { Mode.B, Mode.C }, typeof(Mode));
            // A value outside the allowed list is replaced by the first allowed one: A becomes B.
            Assert.Equal(Mode.B, provider.Validate(Mode.A));
            Assert.Equal(Mode.C, provider.Validate(Mode.C));
            TypeConverter converter = provider.GetTypeDescriptor(typeof(Mode), null).GetConverter();
            // The converter reached through the type descriptor offers only the allowed values, in
            // list order.
            Assert.Equal(new object[] { Mode.B, Mode.C }, converter.GetStandardValues(null).Cast<object>());
            // An empty allowed list is rejected at construction.
            Assert.Throws<ArgumentException>(() => new ExportModeTypeProvider(new object[0], typeof(Mode)));

            var commands = new PSCommandsExportTypeConverter().GetStandardValues(null).Cast<PrintingSystemCommand>().ToList();
            Assert.DoesNotContain(PrintingSystemCommand.ExportXps, commands);
            Assert.Contains(PrintingSystemCommand.ExportCsv, commands);

            PrintingSystemBase ps = new PrintingSystemBase();
            string file = Path.GetTempFileName();
            try
            {
                CsvExportOptionsController controller = new CsvExportOptionsController();
                // CSV export writes one file, so the only name reported is the one passed in.
                Assert.Equal(new[] { file }, controller.GetExportedFileNames(ps, new CsvExportOptions(), file));
            }
            finally { File.Delete(file); }
        }

        [Fact]
        public void FailedFileExportDeletesTheFileAndEndsProgress()
        {
            PrintingSystemBase ps = new PrintingSystemBase();
            // FileExportHelper is internal, so it is created and called through reflection.
            Type type = typeof(PSMessageBoxBase).Assembly.GetType("DevExpress.XtraPrinting.Native.FileExportHelper");
            object helper = Activator.CreateInstance(type, ps);
            string file = Path.GetTempFileName();
            // Writes one byte before failing, so the file already has content when the error is
            // thrown.
            Action1<Stream> fail = s => { s.WriteByte(1); throw new IOException("disk full"); };
            MethodInfo execute = type.GetMethod("Execute", new[] { typeof(int), typeof(string), typeof(Action1<Stream>) });
            // Reflection wraps the thrown exception; the original IOException is the inner one.
            var e = Assert.Throws<TargetInvocationException>(() => execute.Invoke(helper, new object[] { 5, file, fail }));
            Assert.Equal("disk full", e.InnerException.Message);
            // The partly written file is deleted after the failure.
            Assert.False(File.Exists(file));
            Assert.False((bool)type.GetProperty("ExportSucceeded").GetValue(helper, null));
            // Progress is moved to the position passed to Execute even though the export failed.
            Assert.Equal(5, ps.ProgressReflector.Position);
        }

        [Fact]
        public void ExportersFactoryPicksTheAttributedExporterAndCachesItPerType()
        {
            ExportersFactory factory = new ExportersFactory();
            TextBrick first = new TextBrick(), second = new TextBrick();
            BrickBaseExporter exporter = factory.GetExporter(first);
            Assert.IsType<TextBrickExporter>(exporter);
            Assert.Same(first, exporter.BrickBase);
            // A second brick of the same type gets the same exporter instance, now bound to the
            // new brick.
            Assert.Same(exporter, factory.GetExporter(second));
            Assert.Same(second, exporter.BrickBase);
            // CreateExporter bypasses the cache and builds a new exporter each time.
            BrickBaseExporter fresh = ExportersFactory.CreateExporter(first);
            Assert.NotSame(exporter, fresh);
            Assert.Same(first, fresh.BrickBase);
        }

        [Fact]
        public void HelpersGiveMidnightTodayHexIdsAndExactComparisons()
        {
            Assert.Equal(TimeSpan.Zero, DateTimeHelper.Today.TimeOfDay);
            string id = IdGenerator.GenerateRandomId();
            // The id is 32 lowercase hex digits, the width of a 128-bit value with no separators.
            Assert.Matches("^[0-9a-f]{32}$", id);
            Assert.NotEqual(id, IdGenerator.GenerateRandomId());
            // NaN compares unequal to itself, and ordered comparisons with NaN are false.
            Assert.True(SingleComparer.AreNotEqual(float.NaN, float.NaN));
            Assert.False(SingleComparer.LessOrEqual(float.NaN, 1f));
            // Comparisons are exact: 1.0001f counts as greater than 1f, with no tolerance.
            Assert.True(SingleComparer.GreaterOrEqual(1f, 1f) && SingleComparer.Less(1f, 1.0001f));
            IEqualityComparer<object> comparer = DefaultEqualityComparer.Instance;
            // Two nulls are equal, and boxed values are compared by value, not by reference.
            Assert.True(comparer.Equals(null, null) && comparer.Equals(1, 1));
            // Hashing null throws instead of returning a fixed code.
            Assert.Throws<ArgumentNullException>(() => comparer.GetHashCode(null));
        }

        [Fact]
        public void BackgroundPagesAreBufferedAndAllArriveOnBuildEnd()
        {
            PrintingSystemBase ps = new PrintingSystemBase();
            PrintingDocument doc = ps.Document;
            // Marks the document as still being created, which BuildPages later clears.
            doc.IsCreating = true;
            BackgroundDocumentHelper helper = new BackgroundDocumentHelper(doc, new BackgroundPageBuildEngine());
            for (int i = 0; i < 13; i++)
                helper.AddPage(new PSPage());
            // Not every added page has reached the document yet, though the helper counts all of
            // them.
            Assert.True(doc.Pages.Count < helper.PageCount);
            Assert.Equal(13, helper.PageCount);
            // Delivers the remaining pages and ends creation.
            helper.BuildPages();
            Assert.Equal(13, doc.Pages.Count);
            Assert.False(doc.IsCreating);
            helper.Dispose();
            // After Dispose, added pages no longer reach the document.
            helper.AddPage(new PSPage());
            Assert.Equal(13, doc.Pages.Count);
        }
    }
}
