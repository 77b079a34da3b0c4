// Stand-in for the UI library's alert windows (DevExpress.XtraBars.Alerter): the alert form, its message
// info and buttons, and the view info that lays out the header strip, picture, caption, text and buttons.
// The layout calculation does the real work; painting is left to the fragments' painter over plain skins.
// Written from the alert fragments' calls.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Skins;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Text;

namespace DevExpress.XtraBars.Alerter {
	/// <summary>The message an alert window shows.</summary>
	public class AlertInfo {
		public AlertInfo(string caption, string text) : this(caption, text, null) { }
		public AlertInfo(string caption, string text, Image image) { Caption = caption; Text = text; Image = image; }
		public string Caption { get; set; }
		public string Text { get; set; }
		public Image Image { get; set; }
		public string GetCaption() { return Caption ?? string.Empty; }
	}
	public class AlertButton {
		public AlertButton(Image image) { Image = image; }
		public Image Image { get; set; }
		public bool Visible { get; set; } = true;
		public bool IsCustom { get; set; } = true;
		public Size Size { get { return Image == null ? new Size(16, 16) : Image.Size; } }
		public Rectangle Bounds { get; set; }
	}
	public class AlertButtonCollection : List<AlertButton> {
		/// <summary>The first visible custom button at or after the index, or null.</summary>
		public AlertButton GetFirstCustomButton(int startIndex) {
			for(int i = Math.Max(0, startIndex); i < Count; i++)
				if(this[i].IsCustom && this[i].Visible) return this[i];
			return null;
		}
	}
	/// <summary>The alert window: lays out with its view info and paints with the alert painter.</summary>
	public class AlertFormCore : Form {
		AlertViewInfo viewInfo;
		AlertPainter painter;
		readonly AlertButtonCollection buttons = new AlertButtonCollection();
		readonly UserLookAndFeel lookAndFeel = new UserLookAndFeel();
		public AlertFormCore(AlertInfo info) {
			Info = info;
			FormBorderStyle = FormBorderStyle.None;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.Manual;
			SetStyle(ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
		}
		public AlertInfo Info { get; set; }
		public AlertButtonCollection Buttons { get { return buttons; } }
		public UserLookAndFeel LookAndFeel { get { return lookAndFeel; } }
		public bool AllowHtmlText { get; set; }
		public bool LockLocationUpdate { get; set; }
		public bool Linking { get; set; }
		public bool AutoHeight { get; set; }
		public AlertViewInfo ViewInfo { get { if(viewInfo == null) viewInfo = CreateViewInfo(); return viewInfo; } }
		protected virtual AlertViewInfo CreateViewInfo() { return AutoHeight ? new AlertAutoHeightViewInfo(this) : new AlertViewInfo(this); }
		AlertPainter Painter { get { if(painter == null) painter = new AlertPainter(this); return painter; } }
		protected override void OnLoad(EventArgs e) {
			base.OnLoad(e);
			ViewInfo.Calculate();
			Painter.UpdateRegion();
		}
		protected override void OnResize(EventArgs e) {
			base.OnResize(e);
			if(IsHandleCreated) Painter.UpdateRegion();
		}
		protected override void OnPaint(PaintEventArgs e) {
			ViewInfo.Calculate();
			Painter.Draw(e);
		}
	}
	/// <summary>
	/// Lays out an alert window: the header strip at the top, the picture at the left under it, the
	/// caption and text right of the picture, the custom buttons in a row at the bottom.
	/// </summary>
	public class AlertViewInfo {
		protected const int TopElementHeight = 8;
		protected Point contentOffset = new Point(8, 6), buttonsOffset = new Point(8, 4);
		readonly AlertFormCore owner;
		protected internal AppearanceObject appearanceCaption, appearanceText;
		public AlertViewInfo(AlertFormCore form) {
			owner = form;
			appearanceCaption = new AppearanceObject(new AppearanceDefault(SystemColors.ControlText, Color.Empty, new Font(AppearanceObject.DefaultFont, FontStyle.Bold)));
			appearanceText = new AppearanceObject(new AppearanceDefault(SystemColors.ControlText, Color.Empty, AppearanceObject.DefaultFont));
			appearanceText.TextOptions.WordWrap = WordWrap.Wrap;
		}
		public AlertFormCore Owner { get { return owner; } }
		public AlertInfo Info { get { return owner.Info; } }
		public string Text { get { return Info == null ? string.Empty : Info.Text ?? string.Empty; } }
		public ISkinProvider CurrentSkinProvider { get { return owner.LookAndFeel; } }
		public AppearanceObject TextAppearance { get { return appearanceText; } }
		public Rectangle TopElementRectangle { get; protected set; }
		public Rectangle ImageRectangle { get; protected set; }
		public Rectangle CaptionRectangle { get; protected set; }
		public Rectangle TextRectangle { get; protected set; }
		public StringInfo CaptionInfo { get; protected set; }
		public StringInfo TextInfo { get; protected set; }
		public virtual int RealFormHeight { get { return owner.Height; } }
		public virtual void Calculate() {
			CalculateSkinElementsInfo();
			CalculateTopElementRectangle();
			CalculateImageRectangle();
			CalculateCaptionRectangle();
			CalculateTextRectangle();
			CalculateButtons();
		}
		/// <summary>
		/// Computes nothing here, so the layout runs on the fixed offsets and the fixed header
		/// height above. The library's alert view info takes these sizes from the skin elements of
		/// the current look-and-feel.
		/// </summary>
		protected virtual void CalculateSkinElementsInfo() { }
		protected virtual int GetTopTextPosition() { return TopElementRectangle.Bottom + contentOffset.Y; }
		protected virtual void CalculateTopElementRectangle() {
			Rectangle c = owner.ClientRectangle;
			TopElementRectangle = new Rectangle(c.X, c.Y, c.Width, TopElementHeight);
		}
		protected virtual void CalculateImageRectangle() {
			Image img = Info == null ? null : Info.Image;
			ImageRectangle = img == null ? Rectangle.Empty : new Rectangle(owner.ClientRectangle.X + contentOffset.X, GetTopTextPosition(), img.Width, img.Height);
		}
		protected virtual void CalculateCaptionRectangle() {
			Rectangle c = owner.ClientRectangle;
			int x = ImageRectangle.IsEmpty ? c.X + contentOffset.X : ImageRectangle.Right + contentOffset.X;
			int width = Math.Max(0, c.Right - contentOffset.X - x);
			string caption = Info == null ? string.Empty : Info.GetCaption();
			using(Graphics g = owner.CreateGraphics()) {
				StringInfo si = StringPainter.Default.Calculate(new StringCalculateArgs(g, appearanceCaption, caption, new Rectangle(x, GetTopTextPosition(), width, 0), null));
				CaptionInfo = si;
				CaptionRectangle = new Rectangle(x, GetTopTextPosition(), width, caption.Trim().Length == 0 ? 0 : si.Bounds.Height);
			}
		}
		/// <summary>Measures the text at the caption's width under the caption.</summary>
		public virtual void CalculateTextRectangle() {
			using(Graphics g = owner.CreateGraphics()) {
				if(owner.AllowHtmlText) { TextRectangle = CalcHtmlTextSize(g); return; }
				Size size = Text.Trim().Length == 0 ? Size.Empty : TextUtils.GetStringSize(g, Text, appearanceText.Font, appearanceText.GetStringFormat(), CaptionRectangle.Width);
				TextRectangle = CalcTextRectangle(CaptionRectangle.Left, CaptionRectangle.Bottom, CaptionRectangle.Width, size.Height);
			}
		}
		protected virtual Rectangle CalcTextRectangle(int x, int y, int width, int height) {
			return new Rectangle(x, y, width, Math.Min(height, Math.Max(0, owner.ClientRectangle.Bottom - y)));
		}
		protected virtual Rectangle CalcHtmlTextSize(Graphics g) {
			TextInfo = StringPainter.Default.Calculate(new StringCalculateArgs(g, appearanceText, Text, new Rectangle(CaptionRectangle.Left, CaptionRectangle.Bottom, CaptionRectangle.Width, 0), null));
			return CalcTextRectangle(CaptionRectangle.Left, CaptionRectangle.Bottom, CaptionRectangle.Width, TextInfo.Bounds.Height);
		}
		protected virtual void CalculateButtons() {
			int indent = 0;
			foreach(AlertButton b in owner.Buttons) {
				if(!b.Visible || !b.IsCustom) continue;
				b.Bounds = GetButtonElementRectangle(b.Size, indent);
				indent += b.Size.Width + buttonsOffset.X;
			}
		}
		protected virtual Rectangle GetButtonElementRectangle(Size size, int indent) {
			if(size == Size.Empty) return Rectangle.Empty;
			Rectangle c = owner.ClientRectangle;
			return new Rectangle(c.X + buttonsOffset.X + indent, c.Bottom - buttonsOffset.Y - size.Height, size.Width, size.Height);
		}
	}
}
