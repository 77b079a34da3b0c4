/*
 * Maps brick types to exporter objects through an attribute and a cache, and supplies exporters
 * for container, check-box text, composite and information bricks. ExportersFactory reads
 * BrickExporterAttribute from a brick's runtime type through TypeDescriptor, creates the named
 * exporter with its parameterless constructor, and binds it to the brick with SetBrick before
 * returning it. The composite exporter walks its inner brick list for both drawing and layout,
 * placing each inner brick relative to the composite's position and handing it to that brick's own
 * exporter. The information exporter draws a caption that is scaled to fit and placed at the
 * bottom centre of a rectangle.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using DevExpress.XtraPrinting;
using System.Drawing;
using DevExpress.XtraPrinting.Native;
using DevExpress.XtraPrinting.NativeBricks;

namespace DevExpress.XtraPrinting.Native
{
    /// <summary>
    /// Holds a Type given at construction, which derived attributes expose under their own property
    /// names.
    /// </summary>
    public class TypeProviderAttribute : Attribute
    {
        Type type;
        protected Type Type { get { return type; } }

        public TypeProviderAttribute(Type type)
        {
            this.type = type;
        }
    }
}
namespace DevExpress.XtraPrinting.BrickExporters
{
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public sealed class BrickExporterAttribute : TypeProviderAttribute
    {
        public Type ExporterType { get { return Type; } }
        public BrickExporterAttribute(Type exporterType) : base(exporterType) { }
    }
    public class ContainerBrickBaseExporter : PanelBrickExporter
    {
        /// <summary>
        /// Each inner cell is wrapped in a NavigateUrlCell built from the current brick; the
        /// as-cast passes null when the brick is not a VisualBrick.
        /// </summary>
        protected override void ValidateInnerData(Export.BrickViewData[] innerData)
        {
            foreach (Export.BrickViewData data in innerData)
                data.TableCell = new NavigateUrlCell(data.TableCell, this.Brick as VisualBrick);
        }
    }
    public class CheckBoxTextBrickExporter : ContainerBrickBaseExporter
    {
        protected internal override Export.BrickViewData[] GetTextData(ExportContext exportContext, System.Drawing.Rectangle rect)
        {
            return exportContext.CreateBrickViewDataArray(Style, rect, TableCell);
        }

        protected internal override void FillTextTableCellInternal(Export.ITableExportProvider exportProvider, bool shouldSplitText)
        {
            // The check-state text comes first, and a space is added only when the brick text is
            // non-empty, so "X" with "Yes" gives "X Yes" and "X" with empty text gives "X".
            exportProvider.SetCellText((this.Brick as CheckBoxTextBrick).CheckStateText + (!string.IsNullOrEmpty(this.Text) ? " " : "") + this.Text, null);
        }
    }
    public class CompositeBrickExporter : BrickBaseExporter
    {
        protected internal override void Draw(IGraphics gr, RectangleF rect, RectangleF parentRect)
        {
            // Inner bricks are drawn under a clip made from the intersection of the current clip
            // bounds and the brick rectangle, snapped at the graphics dpi.
            ExecuteClippedAction(gr, RectHelper.SnapRectangle(RectangleF.Intersect(gr.ClipBounds, rect), 300, gr.Dpi),
                 () => DrawInnerBricks(gr, rect));
        }
        void DrawInnerBricks(IGraphics gr, RectangleF rect)
        {
            for (BrickIterator it = new BrickIterator(BrickBase.InnerBrickList, BrickBase.InnerBrickListOffset, RectangleF.Empty);
                it.MoveNext();)
            {
                BrickBase brick = it.CurrentBrick;
                // While the page is printing, only bricks marked Printed are drawn; otherwise
                // every inner brick is drawn.
                if (!Page.IsPrinting || brick.Printed)
                {
                    RectangleF innerRect = it.CurrentBrickRectangle;
                    // The iterator yields rectangles relative to the composite, so they are
                    // shifted by the composite's origin before drawing.
                    innerRect.Offset(rect.X, rect.Y);
                    try {
                        BrickBaseExporter.GetExporter(gr, brick).Draw(gr, innerRect, rect);
                    }
                    catch (Exception exception) {
                        // An ExternalException with this exact error code is ignored; any other
                        // failure draws a warning rectangle with the exception message in place of
                        // the brick.
                        if(exception is System.Runtime.InteropServices.ExternalException && ((System.Runtime.InteropServices.ExternalException)exception).ErrorCode == unchecked((int)0x80004005)) {
                            // do nothing
                        }
                        else
                            BrickBaseExporter.GetExporter(gr, brick).DrawWarningRect(gr, innerRect, exception.Message);
                    }
                }
            }
        }
        internal override void ProcessLayout(Export.PageLayoutBuilder layoutBuilder, PointF pos, RectangleF clipRect)
        {
            // The view rectangle is moved to the given position, and the clip passed on is
            // narrowed to its intersection with that rectangle.
            RectangleF innerBrickListBounds = BrickBase.GetViewRectangle();
            innerBrickListBounds.Offset(pos);
            ProcessLayoutCore(layoutBuilder, innerBrickListBounds, RectangleF.Intersect(clipRect, innerBrickListBounds));
        }
        protected void ProcessLayoutCore(Export.PageLayoutBuilder layoutBuilder, RectangleF rect, RectangleF clipRect)
        {
            // Every inner brick receives the same location, which is the composite's rectangle
            // shifted by the inner list offset.
            rect.Offset(BrickBase.InnerBrickListOffset);
            foreach (BrickBase brick in BrickBase.InnerBrickList)
            {
                BrickBaseExporter.GetExporter(layoutBuilder.ExportContext, brick).ProcessLayout(layoutBuilder, rect.Location,
                     clipRect);
            }
        }
    }


    public class ExportersFactory
    {
        static BrickBaseExporter CreateExporter(Type brickType)
        {
            Type exporterType = ((BrickExporterAttribute)TypeDescriptor.GetAttributes(brickType)[typeof(BrickExporterAttribute)]).ExporterType;
            return Activator.CreateInstance(exporterType) as BrickBaseExporter;
        }

        /// <summary>
        /// Holds one exporter per brick type, reused across calls; because SetBrick rebinds it each
        /// time, an exporter returned earlier ends up pointing at the most recently requested brick
        /// of that type.
        /// </summary>
        Dictionary<Type, BrickBaseExporter> typeToExporter = new Dictionary<Type, BrickBaseExporter>();

        public BrickBaseExporter GetExporter(object brick)
        {
            Type type = brick.GetType();
            BrickBaseExporter exporter = null;
            if (!typeToExporter.TryGetValue(type, out exporter))
            {
                exporter = CreateExporter(type);
                // A null result is cached as well, so TryGetValue then succeeds and later calls
                // for that type return null without trying to create an exporter again.
                typeToExporter.Add(type, exporter);
            }
            if (exporter != null)
                exporter.SetBrick(brick);
            return exporter;
        }

        /// <summary>
        /// Unlike GetExporter, this creates a new exporter on every call and does not use the
        /// cache.
        /// </summary>
        public static BrickBaseExporter CreateExporter(object brick)
        {
            BrickBaseExporter exporter = CreateExporter(brick.GetType());
            if (exporter != null)
                exporter.SetBrick(brick);
            return exporter;
        }
    }



    public class InformationBrickExporter : TextBrickExporter
    {
        /// <summary>
        /// Shared by all instances and set once by the static constructor, with text centred on
        /// both axes.
        /// </summary>
        static Brush backBrush, foreBrush;
        static StringFormat infoFormat;

        static InformationBrickExporter()
        {
            backBrush = new SolidBrush(DevExpress.Utils.DXColor.White);
            foreBrush = new SolidBrush(DevExpress.Utils.DXColor.Gray);
            infoFormat = new StringFormat();
            infoFormat.Alignment = StringAlignment.Center;
            infoFormat.LineAlignment = StringAlignment.Center;
        }

        public static SizeF GetSize(string infoString, float dpi, Measurer measurer)
        {
            SizeF size = measurer.MeasureString(infoString, InformationBrick.infoFont, GraphicsUnit.Pixel);
            SizeF sizeDpi = GraphicsUnitConverter.Convert(size, GraphicsDpi.Pixel, dpi);
            // Padding for the box around the text: a 100 by 20 measurement becomes 120 by 30 in
            // the target units.
            sizeDpi.Width *= 1.2F;
            sizeDpi.Height *= 1.5F;
            return sizeDpi;
        }

        public static void DrawInformationBrick(string infoString, IGraphics gr, RectangleF rect, PrintingSystemBase ps)
        {
            SizeF size = GetSize(infoString, ps.Graph.Dpi, gr.Measurer);
            // The larger overflow ratio decides the shrink; for example, 120 by 30 in a 60 by 40
            // rectangle gives scale 2, so the box becomes 60 by 15 and the font 7.
            float scale = Math.Max(size.Width / rect.Width, size.Height / rect.Height);
            float baseFontSize = 14;
            if (scale > 1)
            {
                size.Width /= scale;
                size.Height /= scale;
                baseFontSize /= scale;
            }
            using (Font font = new Font(DevExpress.XtraPrinting.BrickStyle.DefaultFont.Name, baseFontSize))
            {
                // The box is centred horizontally and aligned to the bottom edge of the rectangle.
                RectangleF viewRect = new RectangleF(
                    rect.Left + (rect.Width - size.Width) / 2F, rect.Bottom - size.Height, size.Width, size.Height);
                gr.FillRectangle(backBrush, viewRect);
                gr.DrawString(infoString, font, foreBrush, viewRect, infoFormat);
            }
        }

        protected internal override void Draw(IGraphics gr, RectangleF rect, RectangleF parentRect)
        {
            // The text comes from the bound brick and the printing system from the graphics;
            // parentRect is not used.
            DrawInformationBrick(this.Text, gr, rect, gr.PrintingSystem);
        }
    }
}
