/*
 * Declares the printing system's event delegates and option enumerations: handler signatures for
 * page, document, progress and brick events, plus page view modes, JPEG quality levels,
 * permissions, activity flags, preview and export commands, and RTF and save modes. None of these
 * types carries behaviour.
 */
namespace DevExpress.XtraPrinting {
    using DevExpress.Data;
    using DevExpress.Utils;
    using DevExpress.Utils.Design;
    using System;
    using System.ComponentModel;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Runtime;
    using System.Runtime.CompilerServices;

    public delegate void PageEventHandler(object sender, PageEventArgs e);

    public delegate void PageInsertCompleteEventHandler(object sender, PageInsertCompleteEventArgs e);

    public delegate void PagePaintEventHandler(object sender, PagePaintEventArgs e);

    public enum PageViewModes {
        Zoom = 0,
        PageWidth = 1,
        TextWidth = 2,
        RowColumn = 3,
    }

    [TypeConverter(typeof(EnumTypeConverter))]
    [ResourceFinder(typeof(ResFinder), "PropertyNamesRes")]
    public enum PdfJpegImageQuality {
        Lowest = 10,
        Low = 0x19,
        Medium = 50,
        High = 0x4b,
        Highest = 100,
    }

    public delegate void PrintDocumentEventHandler(object sender, PrintDocumentEventArgs e);

    public delegate void PrintProgressEventHandler(object sender, PrintProgressEventArgs e);

    [TypeConverter(typeof(EnumTypeConverter)), ResourceFinder(typeof(ResFinder), "PropertyNamesRes")]
    public enum PrintingPermissions {
        None = 0,
        LowResolution = 1,
        HighResolution = 2,
    }

    /// <summary>
    /// Idle is 0, meaning no bit is set, and the other members are single powers of two so they
    /// combine. For example, Exporting | Printing gives 6, and testing for Preparing means checking
    /// bit 1.
    /// </summary>
    [Flags]
    public enum PrintingSystemActivity {
        Idle = 0,
        Preparing = 1,
        Exporting = 2,
        Printing = 4,
    }

    [ResourceFinder(typeof(ResFinder), "PropertyNamesRes")]
    public enum PrintingSystemCommand {
        None = 0,
        DocumentMap = 1,
        Parameters = 2,
        Pointer = 3,
        HandTool = 4,
        Customize = 5,
        Print = 6,
        PrintDirect = 7,
        PageSetup = 8,
        EditPageHF = 9,
        Magnifier = 10,
        ZoomIn = 11,
        ZoomOut = 12,
        Zoom = 13,
        ZoomTrackBar = 14,
        ViewWholePage = 15,
        ShowFirstPage = 0x10,
        ShowPrevPage = 0x11,
        ShowNextPage = 0x12,
        ScrollPageUp = 0x13,
        ScrollPageDown = 20,
        ShowLastPage = 0x15,
        MultiplePages = 0x16,
        FillBackground = 0x17,
        Find = 0x18,
        ClosePreview = 0x19,
        Watermark = 0x1a,
        ExportFile = 0x1b,
        SendFile = 0x1c,
        ExportGraphic = 0x1d,
        ExportPdf = 30,
        ExportTxt = 0x1f,
        ExportCsv = 0x20,
        ExportMht = 0x21,
        ExportXls = 0x22,
        ExportXlsx = 0x23,
        ExportRtf = 0x24,
        ExportHtm = 0x25,
        ExportXps = 0x26,
        SendGraphic = 0x27,
        SendPdf = 40,
        SendTxt = 0x29,
        SendCsv = 0x2a,
        SendMht = 0x2b,
        SendXls = 0x2c,
        SendXlsx = 0x2d,
        SendRtf = 0x2e,
        SendXps = 0x2f,
        ZoomToPageWidth = 0x30,
        ZoomToTextWidth = 0x31,
        ZoomToWholePage = 50,
        ZoomToTwoPages = 0x33,
        PageLayout = 0x34,
        PageLayoutFacing = 0x35,
        PageLayoutContinuous = 0x36,
        File = 0x37,
        View = 0x38,
        Background = 0x39,
        Scale = 0x3a,
        PaperSize = 0x3b,
        PageOrientation = 60,
        PageMargins = 0x3d,
        Open = 0x3e,
        Save = 0x3f,
        StopPageBuilding = 0x40,
        SubmitParameters = 0x41,
    }

    /// <summary>
    /// Arguments arrive as an untyped object array, so each handler must know how many arguments to
    /// expect and of which types.
    /// </summary>
    public delegate void PrintingSystemCommandHandlerBase(object[] args);

    public delegate void ProcessBricksEventHandler(object sender, ProcessBricksEventArgs e);

    [TypeConverter(typeof(EnumTypeConverter)), ResourceFinder(typeof(ResFinder), "PropertyNamesRes")]
    public enum RtfExportMode {
        SingleFile = 0,
        SingleFilePageByPage = 1,
    }

    [TypeConverter(typeof(EnumTypeConverter)), ResourceFinder(typeof(ResFinder), "PropertyNamesRes")]
    public enum SaveMode {
        UsingDefaultPath = 0,
        UsingSaveFileDialog = 1,
    }
}
