/*
 * String constants naming bricks, report band kinds, brick mouse events, margin and page-setting
 * change events, progress properties, coordinates and preview controls. Because they are const,
 * their values are compiled into each caller.
 */
namespace DevExpress.XtraPrinting {
	public class SR {
		/// <summary>
		/// Each constant's value is the same text as its identifier.
		/// </summary>
		public const string Brick = "Brick";
		public const string Side = "Side";
		public const string Value = "Value";
		public const string Detail = "Detail";
		public const string DetailPart = "DetailPart";
		public const string MarginalHeader = "MarginalHeader";
		public const string MarginalFooter = "MarginalFooter";
		public const string InnerPageHeader = "InnerPageHeader";
		public const string InnerPageFooter = "InnerPageFooter";
		public const string DetailHeader = "DetailHeader";
		public const string DetailFooter = "DetailFooter";
		public const string ReportHeader = "ReportHeader";
		public const string ReportFooter = "ReportFooter";
		/// <summary>
		/// The five brick mouse and click names follow.
		/// </summary>
		public const string BrickMouseMove = "BrickMouseMove";
		public const string BrickMouseDown = "BrickMouseDown";
		public const string BrickMouseUp = "BrickMouseUp";
		public const string BrickClick = "BrickClick";
		public const string BrickDoubleClick = "BrickDoubleClick";
		public const string BeforeMarginsChange = "BeforeMarginsChange";
		public const string AfterMarginsChange = "AfterMarginsChange";
		public const string PageSettingsChanged = "PageSettingsChanged";
		/// <summary>
		/// ProgressPositionChanged names the event, while ProgressPosition and ProgressMaximum name
		/// values.
		/// </summary>
		public const string ProgressPositionChanged = "ProgressPositionChanged";
		public const string ProgressPosition = "ProgressPosition";
		public const string ProgressMaximum = "ProgressMaximum";
		public const string X = "X";
		public const string Y = "Y";
		public const string PrintControl = "PrintControl";
		public const string PreviewControl = "PreviewControl";
		public const string Page = "Page";
		/// <summary>
		/// Uses of this constant produce a compiler warning. Its value still differs from
		/// MarginalHeader's, so the two are not interchangeable as strings.
		/// </summary>
		[System.Obsolete("Use the MarginalHeader instead.")]
		public const string PageHeader = "PageHeader";
		[System.Obsolete("Use the MarginalFooter instead.")]
		public const string PageFooter = "PageFooter";
	}
}
