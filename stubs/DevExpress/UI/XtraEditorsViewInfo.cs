// Stand-in for the UI library's editor view infos and painters (DevExpress.XtraEditors.ViewInfo and
// .Drawing): the layout bases the fragments' view infos derive from (bounds, border, content and text
// rectangles, edit value to display text, object state, best-fit and minimum heights calculated for real)
// and plain painters (background, border, text). Written from the fragments' calls.
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Text;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors.ViewInfo {
	/// <summary>
	/// Imitates the editors' view infos and painters. A view info turns its bounds into client,
	/// content and focus rectangles through its border painter, lays the item's appearance over the
	/// defaults, and turns the edit value into display text. Painters then fill the client area and
	/// draw the text and the border. CalcViewInfo must run with a Graphics before the rectangles
	/// hold anything. Best-fit size and minimum height measure the display text and add the border
	/// width on both sides.
	/// </summary>
	public enum EditHitTest { None, Bounds }
	public enum ZoomTrackBarHitTest { None }
	public enum CalcButtonType { None }

	/// <summary>Layout of a control: bounds, client rectangle inside the border, readiness.</summary>
	public class BaseControlViewInfo {
		readonly GraphicsInfo gInfo = new GraphicsInfo();
		protected Rectangle fBounds, fClientRect;
		BorderPainter borderPainter;
		public GraphicsInfo GInfo { get { return gInfo; } }
		public virtual Rectangle Bounds { get { return fBounds; } set { fBounds = value; IsReady = false; } }
		public Rectangle ClientRect { get { return fClientRect; } }
		public bool IsReady { get; set; }
		public BorderPainter BorderPainter { get { if(borderPainter == null) borderPainter = GetBorderPainterCore(); return borderPainter; } }
		protected virtual BorderPainter GetBorderPainterCore() { return new BorderPainter(); }
		protected virtual void Assign(BaseControlViewInfo info) {
			fBounds = info.fBounds; fClientRect = info.fClientRect; IsReady = info.IsReady;
		}
		protected virtual void CalcClientRect(Rectangle bounds) {
			borderPainter = GetBorderPainterCore();
			fClientRect = borderPainter.GetObjectClientRectangle(new BorderObjectInfoArgs(null, bounds, null, ObjectState.Normal));
		}
		public virtual void CalcViewInfo(Graphics g) {
			GInfo.AddGraphics(g);
			try {
				CalcClientRect(Bounds);
				IsReady = true;
			}
			finally { GInfo.ReleaseGraphics(); }
		}
	}
	public class BaseStyleControlViewInfo : BaseControlViewInfo {
		readonly BaseStyleControl owner;
		public BaseStyleControlViewInfo(BaseStyleControl owner) { this.owner = owner; }
		public BaseStyleControl OwnerControl { get { return owner; } }
		protected override BorderPainter GetBorderPainterCore() {
			return BorderHelper.GetPainter(owner.BorderStyle, owner.LookAndFeel);
		}
	}
	public class BaseButtonViewInfo : BaseStyleControlViewInfo {
		public BaseButtonViewInfo(BaseButton owner) : base(owner) { }
	}
	public class CloseButtonViewInfo : BaseButtonViewInfo {
		public CloseButtonViewInfo(CloseButton owner) : base(owner) { }
	}
	public class CalculatorButtonViewInfo : BaseButtonViewInfo {
		public CalculatorButtonViewInfo(CalculatorButton owner) : base(owner) { }
		public new CalculatorButton OwnerControl { get { return base.OwnerControl as CalculatorButton; } }
	}
	public class BaseListBoxViewInfo : BaseStyleControlViewInfo {
		public class ItemInfo {
			public ItemInfo(object item, int index, Rectangle bounds) { Item = item; Index = index; Bounds = bounds; }
			public object Item { get; private set; }
			public int Index { get; private set; }
			public Rectangle Bounds { get; private set; }
			public ObjectState State { get; set; }
		}
		BaseListBoxItemPainter itemPainter;
		readonly ListBoxItemObjectInfoArgs itemInfoArgs = new ListBoxItemObjectInfoArgs();
		public BaseListBoxViewInfo(BaseListBoxControl owner) : base(owner) { }
		public new BaseListBoxControl OwnerControl { get { return base.OwnerControl as BaseListBoxControl; } }
		public ListBoxItemObjectInfoArgs ListBoxItemInfoArgs { get { return itemInfoArgs; } }
		public BaseListBoxItemPainter ListBoxItemPainter { get { if(itemPainter == null) itemPainter = CreateItemPainter(); return itemPainter; } }
		protected virtual BaseListBoxItemPainter CreateItemPainter() { return new BaseListBoxItemPainter(); }
		protected virtual bool IsSkinnedHighlightingEnabled { get { return OwnerControl.LookAndFeel.ActiveStyle == ActiveLookAndFeelStyle.Skin; } }
		/// <summary>Height of one line of the list's font plus a pixel above and below.</summary>
		protected internal virtual int CalcItemMinHeight() {
			return OwnerControl.Appearance.Font.Height + 2;
		}
	}
	public class PopupListBoxViewInfo : BaseListBoxViewInfo {
		public PopupListBoxViewInfo(DevExpress.XtraEditors.Popup.PopupListBox owner) : base(owner) { }
	}

	/// <summary>
	/// Editor layout: holds the edit value and its display text, the paint appearance, content and focus
	/// rectangles inside the border, the object state and the pressed hit.
	/// </summary>
	public class BaseEditViewInfo : BaseControlViewInfo {
		public static bool ShowFieldBindings;
		readonly RepositoryItem item;
		BaseEdit ownerEdit;
		object editValue;
		protected string fDisplayText = string.Empty;
		protected Rectangle fContentRect, fFocusRect;
		readonly AppearanceObject paintAppearance = new AppearanceObject();
		AppearanceDefault defaultAppearance;
		public BaseEditViewInfo(RepositoryItem item) {
			this.item = item;
			RefreshDisplayText = true;
			PressedInfo = EditHitInfo.Empty;
			Reset();
			UpdatePainters();
		}
		internal void SetOwner(BaseEdit edit) { ownerEdit = edit; }
		public RepositoryItem Item { get { return item; } }
		public BaseEdit OwnerEdit { get { return ownerEdit; } }
		public BaseControl OwnerControl { get { return ownerEdit; } }
		public UserLookAndFeel LookAndFeel { get { return item.LookAndFeel; } }
		public bool IsPrinting { get; set; }
		public bool Enabled { get { return ownerEdit == null || ownerEdit.Enabled; } }
		public BorderStyles BorderStyle { get { return ownerEdit == null ? BorderStyles.Default : ownerEdit.BorderStyle; } }
		public AppearanceObject PaintAppearance { get { return paintAppearance; } }
		public Rectangle ContentRect { get { return fContentRect; } }
		public Rectangle ErrorIconBounds { get; protected set; }
		public ObjectState State { get; protected set; }
		public EditHitInfo PressedInfo { get; set; }
		public bool RefreshDisplayText { get; set; }
		public FormatInfo Format { get { return null; } }
		public string DisplayText { get { return fDisplayText; } }
		public bool AllowAnimation { get { return ownerEdit != null && ownerEdit.IsHandleCreated; } }
		public object EditValue {
			get { return editValue; }
			set {
				editValue = value;
				OnEditValueChanged();
			}
		}
		protected internal void SetDisplayText(string text, object editValue) { fDisplayText = text; }
		protected virtual void OnEditValueChanged() {
			if(RefreshDisplayText) fDisplayText = Item.GetDisplayText(Format, EditValue);
		}
		public virtual void UpdateEditValue() { if(OwnerEdit != null) EditValue = OwnerEdit.EditValue; }
		protected internal virtual bool IsShowNullValuePrompt() {
			// The prompt is hidden whenever the owner editor has focus, while the library's text
			// editor settings can keep it shown in a focused editor.
			return (EditValue == null || EditValue is DBNull) && !string.IsNullOrEmpty(Item.NullValuePrompt) && (OwnerEdit == null || !OwnerEdit.Focused);
		}
		public string GetDataBindingText() {
			if(OwnerEdit == null || OwnerEdit.DataBindings.Count == 0) return string.Empty;
			return OwnerEdit.DataBindings[0].BindingMemberInfo.BindingMember;
		}
		public virtual void Reset() {
			IsReady = false;
			State = ObjectState.Normal;
			fContentRect = fFocusRect = Rectangle.Empty;
			defaultAppearance = null;
		}
		public virtual void Clear() { fContentRect = fFocusRect = Rectangle.Empty; }
		public virtual void Offset(int x, int y) {
			fBounds.Offset(x, y); fClientRect.Offset(x, y); fContentRect.Offset(x, y); fFocusRect.Offset(x, y);
		}
		protected internal virtual bool AllowDrawParentBackground { get { return false; } }
		protected override BorderPainter GetBorderPainterCore() { return BorderHelper.GetPainter(BorderStyle, LookAndFeel, IsPrinting); }
		protected virtual int MaxTextWidth { get { return 0; } }
		/// <summary>
		/// Always false in this stub, while in the library HTML text drawing follows the item's
		/// AllowHtmlDraw setting.
		/// </summary>
		public virtual bool AllowHtmlString { get { return false; } }
		public virtual bool IsRequiredUpdateOnMouseMove { get { return false; } }
		public virtual bool DefaultAllowDrawFocusRect { get { return false; } }
		public virtual bool DrawFocusRect { get { return DefaultAllowDrawFocusRect && OwnerEdit != null && OwnerEdit.Focused; } }
		public virtual Rectangle GetTextBounds() { return ContentRect; }
		protected virtual void UpdatePainters() { }
		public virtual AppearanceDefault DefaultAppearance {
			get { if(defaultAppearance == null) defaultAppearance = CreateDefaultAppearance(); return defaultAppearance; }
		}
		protected virtual AppearanceDefault CreateDefaultAppearance() {
			return new AppearanceDefault(SystemColors.WindowText, SystemColors.Window, HorzAlignment.Near, VertAlignment.Center, AppearanceObject.DefaultFont);
		}
		/// <summary>The item's appearance over the defaults.</summary>
		public virtual void UpdatePaintAppearance() {
			paintAppearance.Reset();
			paintAppearance.Assign(DefaultAppearance);
			AppearanceObject app = Item.Appearance;
			if(app.Options.UseForeColor) paintAppearance.ForeColor = app.ForeColor;
			if(app.Options.UseBackColor) paintAppearance.BackColor = app.BackColor;
			if(app.Options.UseFont) paintAppearance.Font = app.Font;
			if(app.Options.UseTextOptions) paintAppearance.TextOptions.Assign(app.TextOptions);
			OnPaintAppearanceChanged();
		}
		protected virtual void OnPaintAppearanceChanged() { }
		protected virtual ObjectState CalcObjectState() {
			if(!Enabled) return ObjectState.Disabled;
			if(OwnerEdit != null && OwnerEdit.IsHandleCreated && OwnerEdit.ClientRectangle.Contains(OwnerEdit.PointToClient(Control.MousePosition))) return ObjectState.Hot;
			return ObjectState.Normal;
		}
		internal bool UpdateState() { return UpdateObjectState(); }
		/// <summary>Recalculates the state; true when it changed.</summary>
		protected virtual bool UpdateObjectState() {
			ObjectState old = State;
			State = CalcObjectState();
			return old != State;
		}
		protected virtual void CalcContentRect(Rectangle bounds) {
			fBounds = bounds;
			CalcClientRect(bounds);
			fContentRect = fClientRect;
			fFocusRect = Rectangle.Inflate(fContentRect, -1, -1);
		}
		public override void CalcViewInfo(Graphics g) {
			GInfo.AddGraphics(g);
			try {
				UpdatePainters();
				UpdatePaintAppearance();
				CalcContentRect(Bounds);
				UpdateObjectState();
				IsReady = true;
			}
			finally { GInfo.ReleaseGraphics(); }
		}
		protected virtual Size CalcHtmlTextSize(GraphicsCache cache, string text, int maxWidth) {
			return TextUtils.GetStringSize(cache.Graphics, text, PaintAppearance.Font, StringFormat.GenericDefault, maxWidth);
		}
		Size bestFitTextSize;
		protected virtual void CalcBestFitTextSize(Graphics g) {
			using(StringFormat f = PaintAppearance.GetStringFormat())
				bestFitTextSize = TextUtils.GetStringSize(g, DisplayText ?? string.Empty, PaintAppearance.Font, f, MaxTextWidth);
		}
		protected virtual Size CalcContentSize(Graphics g) { return bestFitTextSize; }
		int BorderWidth { get { return BorderPainter.BorderWidth; } }
		/// <summary>Content size plus the border on each side.</summary>
		public Size CalcBestFit(Graphics g) {
			CalcBestFitTextSize(g);
			Size s = CalcContentSize(g);
			return new Size(s.Width + 2 * BorderWidth, s.Height + 2 * BorderWidth);
		}
		protected virtual int CalcMinHeightCore(Graphics g) {
			CalcBestFitTextSize(g);
			return CalcContentSize(g).Height + 2 * BorderWidth;
		}
		public EditHitInfo CalcHitInfo(Point pt) {
			EditHitInfo hi = new EditHitInfo(pt);
			if(Bounds.Contains(pt)) hi.SetHitTest(EditHitTest.Bounds);
			return hi;
		}
	}
	public class TextEditViewInfo : BaseEditViewInfo {
		protected Rectangle fMaskBoxRect;
		public TextEditViewInfo(RepositoryItem item) : base(item) { }
		public Rectangle MaskBoxRect { get { return fMaskBoxRect; } }
		protected override void CalcContentRect(Rectangle bounds) {
			base.CalcContentRect(bounds);
			fMaskBoxRect = ContentRect;
		}
		protected virtual bool IsTextToolTipPoint(Point point) { return MaskBoxRect.Contains(point); }
		public override void Clear() { fMaskBoxRect = Rectangle.Empty; base.Clear(); }
		public override void Offset(int x, int y) { base.Offset(x, y); fMaskBoxRect.Offset(x, y); }
	}
	public class ButtonEditViewInfo : TextEditViewInfo {
		public ButtonEditViewInfo(RepositoryItem item) : base(item) { }
		public virtual int ImageIndex { get { return -1; } }
		public virtual object Images { get { return null; } }
		public virtual HorzAlignment GlyphAlignment { get { return HorzAlignment.Near; } }
		public virtual TextGlyphDrawModeEnum GlyphDrawMode { get { return TextGlyphDrawModeEnum.Text; } }
	}
	public class PopupBaseEditViewInfo : ButtonEditViewInfo {
		public PopupBaseEditViewInfo(RepositoryItem item) : base(item) { }
		public new PopupBaseEdit OwnerEdit { get { return base.OwnerEdit as PopupBaseEdit; } }
	}
	public class ComboBoxViewInfo : PopupBaseEditViewInfo {
		public ComboBoxViewInfo(RepositoryItem item) : base(item) { }
	}
	public class BlobBaseEditViewInfo : PopupBaseEditViewInfo {
		public BlobBaseEditViewInfo(RepositoryItem item) : base(item) { }
		public bool IsDataEmpty {
			get {
				object v = EditValue;
				if(v == null || v is DBNull) return true;
				byte[] bytes = v as byte[];
				return bytes != null && bytes.Length == 0;
			}
		}
	}
	public class PictureEditViewInfo : BaseEditViewInfo {
		public PictureEditViewInfo(RepositoryItem item) : base(item) { UseMetafiles = true; }
		public bool UseMetafiles { get; set; }
	}
}

namespace DevExpress.XtraEditors.Drawing {
	public class ControlGraphicsInfoArgs : GraphicsInfoArgs {
		public ControlGraphicsInfoArgs(ViewInfo.BaseControlViewInfo viewInfo, GraphicsCache cache, Rectangle bounds) : base(cache, bounds) { ViewInfo = viewInfo; }
		public ViewInfo.BaseControlViewInfo ViewInfo { get; private set; }
		public bool IsDrawOnGlass { get; set; }
	}
	/// <summary>Draws the background and the border of a control from its view info.</summary>
	public class BaseControlPainter {
		public virtual void Draw(ControlGraphicsInfoArgs info) {
			DrawContent(info);
			info.ViewInfo.BorderPainter.DrawObject(new BorderObjectInfoArgs(info.Cache, info.ViewInfo.Bounds, null, ObjectState.Normal));
		}
		protected virtual void DrawContent(ControlGraphicsInfoArgs info) {
			ViewInfo.BaseEditViewInfo vi = info.ViewInfo as ViewInfo.BaseEditViewInfo;
			if(vi != null) vi.PaintAppearance.FillRectangle(info.Cache, vi.ClientRect);
		}
	}
	public class BaseEditPainter : BaseControlPainter {
		/// <summary>True when the inner rectangle lies wholly inside the outer one.</summary>
		public static bool CheckRectangle(Rectangle outer, Rectangle inner) { return outer.Contains(inner); }
	}
	public class ButtonEditPainter : BaseEditPainter {
		protected override void DrawContent(ControlGraphicsInfoArgs info) {
			base.DrawContent(info);
			ViewInfo.TextEditViewInfo vi = info.ViewInfo as ViewInfo.TextEditViewInfo;
			if(vi != null && !string.IsNullOrEmpty(vi.DisplayText)) vi.PaintAppearance.DrawString(info.Cache, vi.DisplayText, vi.MaskBoxRect);
		}
	}
	public class EditorGroupRowArgs : ObjectInfoArgs {
		public RepositoryItem Properties { get; set; }
		public object EditValue { get; set; }
		public string Text { get; set; }
		public AppearanceObject Appearance { get; set; } = new AppearanceObject();
		public Color ForeColor { get { return Appearance.ForeColor.IsEmpty ? SystemColors.ControlText : Appearance.ForeColor; } }
	}
	/// <summary>Draws a group row's text; the image marker in the text is where an editor image goes.</summary>
	public class BaseEditorGroupRowPainter : ObjectPainter {
		public const string ImageText = "{IMAGE}";
		protected Size CalcTextSize(ObjectInfoArgs e, string text, int width) {
			EditorGroupRowArgs ee = (EditorGroupRowArgs)e;
			using(StringFormat f = ee.Appearance.GetStringFormat())
				return TextUtils.GetStringSize(e.Graphics, text, ee.Appearance.Font, f, width);
		}
		public override Rectangle CalcObjectMinBounds(ObjectInfoArgs e) {
			EditorGroupRowArgs ee = (EditorGroupRowArgs)e;
			return new Rectangle(Point.Empty, CalcTextSize(e, ee.Text.Replace(ImageText, string.Empty), 0));
		}
		public override void DrawObject(ObjectInfoArgs e) {
			EditorGroupRowArgs ee = (EditorGroupRowArgs)e;
			ee.Appearance.DrawString(e.Cache, ee.Text.Replace(ImageText, string.Empty), e.Bounds, e.Cache.GetSolidBrush(ee.ForeColor));
		}
	}
	public class ListBoxItemObjectInfoArgs : ObjectInfoArgs {
		public Rectangle TextRect { get; set; }
		public AppearanceObject PaintAppearance { get; set; }
		public object Item { get; private set; }
		public int Index { get; private set; }
		public void AssignFromItemInfo(ViewInfo.BaseListBoxViewInfo.ItemInfo itemInfo) {
			Item = itemInfo.Item; Index = itemInfo.Index; Bounds = itemInfo.Bounds; State = itemInfo.State;
		}
	}
	public class BaseListBoxItemPainter : ObjectPainter {
		protected virtual Rectangle CalcItemTextRectangle(ListBoxItemObjectInfoArgs e) { return e.TextRect; }
		public override void DrawObject(ObjectInfoArgs e) {
			ListBoxItemObjectInfoArgs ee = (ListBoxItemObjectInfoArgs)e;
			AppearanceObject app = ee.PaintAppearance ?? new AppearanceObject();
			app.DrawString(e.Cache, Convert.ToString(ee.Item), CalcItemTextRectangle(ee));
		}
	}
	public class ComboBoxItemPainter : BaseListBoxItemPainter { }
	/// <summary>
	/// Draws exactly as BaseListBoxItemPainter here, as plain text with no skin elements, unlike
	/// the library's skinned combo box item painter.
	/// </summary>
	public class ComboBoxSkinItemPainter : BaseListBoxItemPainter { }
	/// <summary>Draws the visible items of a list box one under another.</summary>
	public class BaseListBoxPainter : BaseControlPainter {
		protected override void DrawContent(ControlGraphicsInfoArgs info) {
			base.DrawContent(info);
			ViewInfo.BaseListBoxViewInfo vi = (ViewInfo.BaseListBoxViewInfo)info.ViewInfo;
			BaseListBoxControl lb = vi.OwnerControl;
			Rectangle r = new Rectangle(vi.ClientRect.X, vi.ClientRect.Y, vi.ClientRect.Width, lb.ItemHeight);
			for(int i = 0; i < lb.Items.Count && r.Y < vi.ClientRect.Bottom; i++, r.Y += lb.ItemHeight) {
				ViewInfo.BaseListBoxViewInfo.ItemInfo item = new ViewInfo.BaseListBoxViewInfo.ItemInfo(lb.Items[i], i, r);
				DrawItemCore(info, item, new ListBoxDrawItemEventArgs(info.Graphics, lb.Items[i], r, i));
			}
		}
		protected virtual void DrawItemCore(ControlGraphicsInfoArgs info, ViewInfo.BaseListBoxViewInfo.ItemInfo itemInfo, ListBoxDrawItemEventArgs e) {
			ViewInfo.BaseListBoxViewInfo vi = (ViewInfo.BaseListBoxViewInfo)info.ViewInfo;
			vi.ListBoxItemInfoArgs.Cache = info.Cache;
			vi.ListBoxItemInfoArgs.AssignFromItemInfo(itemInfo);
			vi.ListBoxItemInfoArgs.TextRect = e.Bounds;
			try { vi.ListBoxItemPainter.DrawObject(vi.ListBoxItemInfoArgs); }
			finally { vi.ListBoxItemInfoArgs.Cache = null; }
		}
	}
	/// <summary>The loading image animated by a wait indicator; the frames advance on a timer.</summary>
	public class LoadingAnimator : IDisposable {
		static Image loadingImageBig;
		readonly Control owner;
		readonly Image image;
		Timer timer;
		int frame;
		public LoadingAnimator(Control owner, Image image) { this.owner = owner; this.image = image; }
		public static Image LoadingImageBig {
			get {
				if(loadingImageBig == null) {
					Bitmap bmp = new Bitmap(32, 32);
					using(Graphics g = Graphics.FromImage(bmp)) using(Pen p = new Pen(SystemColors.Highlight, 3)) g.DrawArc(p, 3, 3, 26, 26, 0, 270);
					loadingImageBig = bmp;
				}
				return loadingImageBig;
			}
		}
		public Image Image { get { return image; } }
		public void StartAnimation() {
			if(timer != null) return;
			timer = new Timer() { Interval = 100 };
			timer.Tick += delegate { frame = (frame + 1) % 8; if(owner != null) owner.Invalidate(); };
			timer.Start();
		}
		public void StopAnimation() {
			if(timer == null) return;
			timer.Stop(); timer.Dispose(); timer = null;
		}
		/// <summary>Draws the image turned by the current frame, centred in the bounds.</summary>
		public void DrawAnimatedItem(GraphicsCache cache, Rectangle bounds) {
			Graphics g = cache.Graphics;
			var state = g.Save();
			g.TranslateTransform(bounds.X + bounds.Width / 2f, bounds.Y + bounds.Height / 2f);
			g.RotateTransform(frame * 45);
			g.DrawImage(image, -bounds.Width / 2f, -bounds.Height / 2f, bounds.Width, bounds.Height);
			g.Restore(state);
		}
		public void Dispose() { StopAnimation(); }
	}
}
