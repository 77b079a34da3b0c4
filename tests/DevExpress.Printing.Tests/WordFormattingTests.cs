/*
 * Checks that font metrics in document units give ascent plus descent for one line and add one
 * line spacing for each further line. The expected values are rebuilt from the font family's
 * design units and compared with what FontMetrics calculates.
 */
using System.Drawing;
using DevExpress.XtraPrinting.Native;
using Xunit;

namespace DevExpress.Printing.Tests
{
    // B word formatting
    public class WordFormattingTests
    {
        [Fact]
        public void FontMetricsHeightIsLineSpacingPerExtraLinePlusAscentAndDescent()
        {
            using (Font font = new Font(FontFamily.GenericSansSerif, 12f, GraphicsUnit.Point))
            {
                FontFamily f = font.FontFamily;
                // Design units become document units by multiplying the size by the design value
                // over the em height, then by 300/72, since a point is 1/72 inch and a document
                // unit is 1/300 inch.
                float em = f.GetEmHeight(font.Style), toDoc = 300f / 72f;
                float ascent = 12f * f.GetCellAscent(font.Style) / em * toDoc;
                float descent = 12f * f.GetCellDescent(font.Style) / em * toDoc;
                float spacing = 12f * f.GetLineSpacing(font.Style) / em * toDoc;
                FontMetrics metrics = FontMetrics.CreateInstance(font, GraphicsUnit.Document);
                Assert.Equal(2 * spacing + ascent + descent, metrics.CalculateHeight(3), 3);
                Assert.Equal(ascent + descent, metrics.CalculateHeight(1), 3);
            }
            // A null font yields metrics whose height is zero, here for five lines.
            Assert.Equal(0f, FontMetrics.CreateInstance(null, GraphicsUnit.Document).CalculateHeight(5));
        }
    }
}
