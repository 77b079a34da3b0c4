/*
 * FontMetrics converts a font's cell ascent, descent and line spacing from the font's unit into
 * the page unit, then uses them to size blocks of text lines. WordFormatterAlgorithm is an
 * abstract strategy bound to one WordFormatter. Subclasses apply words to lines, format the last
 * line, pick the next mode and report which WordFormatMode they support. WordFormatterException
 * carries no message of its own.
 */
using System;
using System.Drawing;
using DevExpress.Utils;
namespace DevExpress.XtraPrinting.Native {
	public class FontMetrics {
		static float CalculateFontAscent(Font font, GraphicsUnit pageUnit) {
			float ascent = FontHelper.GetCellAscent(font);
			return GraphicsUnitConverter.Convert(ascent, font.Unit, pageUnit);
		}
		static float CalculateFontDescent(Font font, GraphicsUnit pageUnit) {
			float descent = FontHelper.GetCellDescent(font);
			return GraphicsUnitConverter.Convert(descent, font.Unit, pageUnit);
		}
		static float CalculateFontLineSpacing(Font font, GraphicsUnit pageUnit) {
			float lineSpacing = FontHelper.GetLineSpacing(font);
			return GraphicsUnitConverter.Convert(lineSpacing, font.Unit, pageUnit);
		}
		public static FontMetrics CreateInstance(Font font, GraphicsUnit pageUnit) {
			// A null font yields all-zero metrics, so every CalculateHeight result is 0.
			return font == null ? new FontMetrics() : new FontMetrics(font, pageUnit);
		}
		float ascent;
		float descent;
		float lineSpacing;
		public FontMetrics() { }
		public FontMetrics(Font font, GraphicsUnit pageUnit) {
			this.ascent = CalculateFontAscent(font, pageUnit);
			this.descent = CalculateFontDescent(font, pageUnit);
			this.lineSpacing = CalculateFontLineSpacing(font, pageUnit);
		}
		/// <summary>
		/// One line spacing for each line after the first, plus the last line's ascent and descent.
		/// Example: lineCount 3, spacing 10, ascent 8, descent 2 gives 10*2+8+2 = 30.
		/// </summary>
		public float CalculateHeight(int lineCount) {
			return lineSpacing * (lineCount - 1) + ascent + descent;
		}
	}
	public abstract class WordFormatterAlgorithm {
		/// <summary>
		/// Shared with subclasses, which work through this formatter.
		/// </summary>
		protected WordFormatter formatter;
		public abstract bool ApplyWordToLines(Word word);
		public abstract void FormatLastLine(Word word);
		public abstract void SetNextMode(Word word);
		public abstract bool SupportsMode(WordFormatMode mode);
		public WordFormatterAlgorithm(WordFormatter formatter) {
			this.formatter = formatter;
		}
	}
	public class WordFormatterException : Exception {
		public WordFormatterException()
			: base() {
		}
	}
}
