// Stand-in for the UI library's painting framework (DevExpress.Utils.Drawing and .Animation), look-and-feel
// (DevExpress.LookAndFeel) and skins (DevExpress.Skins): a renderer, so plain stand-ins. Painters draw with
// plain GDI+ (borders, check glyphs, captions); skins hold no elements, so skinned callers take their
// documented fallbacks; animations are never queued. Layout sizes are measured for real.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.Skins;
using DevExpress.Utils.Text;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.Utils.Drawing {
	[Flags]
	public enum ObjectState { Normal = 0, Hot = 1, Pressed = 2, Disabled = 4, Selected = 8 }
	public enum TextGlyphDrawModeEnum { Text, Glyph, TextGlyph }

	public class GraphicsInfoArgs {
		public GraphicsInfoArgs() { }
		public GraphicsInfoArgs(GraphicsCache cache, Rectangle bounds) { Cache = cache; Bounds = bounds; }
		public virtual GraphicsCache Cache { get; set; }
		public Graphics Graphics { get { return Cache == null ? graphics : Cache.Graphics; } set { graphics = value; } }
		Graphics graphics;
		public virtual Rectangle Bounds { get; set; }
	}
	public class ObjectInfoArgs : GraphicsInfoArgs {
		public ObjectInfoArgs() { }
		public ObjectInfoArgs(GraphicsCache cache, Rectangle bounds, ObjectState state) : base(cache, bounds) { State = state; }
		public virtual ObjectState State { get; set; }
		public bool IsDrawOnGlass { get; set; }
		public virtual void OffsetContent(int x, int y) { Rectangle r = Bounds; r.Offset(x, y); Bounds = r; }
	}
	public class ObjectPainter {
		public static void DrawObject(GraphicsCache cache, ObjectPainter painter, ObjectInfoArgs e) {
			GraphicsCache old = e.Cache;
			e.Cache = cache;
			try { painter.DrawObject(e); }
			finally { e.Cache = old; }
		}
		public virtual void DrawObject(ObjectInfoArgs e) { }
		public virtual Rectangle CalcObjectMinBounds(ObjectInfoArgs e) { return Rectangle.Empty; }
		public virtual Rectangle CalcObjectBounds(ObjectInfoArgs e) { return e.Bounds; }
	}

	public class BorderObjectInfoArgs : ObjectInfoArgs {
		public BorderObjectInfoArgs(GraphicsCache cache, Rectangle bounds, AppearanceObject appearance, ObjectState state) : base(cache, bounds, state) {
			Appearance = appearance;
		}
		public AppearanceObject Appearance { get; private set; }
	}
	/// <summary>A border of a fixed width drawn as a plain frame.</summary>
	public class BorderPainter : ObjectPainter {
		readonly int width;
		public BorderPainter() : this(1) { }
		protected BorderPainter(int width) { this.width = width; }
		public int BorderWidth { get { return width; } }
		public virtual Rectangle GetObjectClientRectangle(ObjectInfoArgs e) { return Rectangle.Inflate(e.Bounds, -width, -width); }
		public virtual Rectangle CalcBoundsByClientRectangle(ObjectInfoArgs e) { return Rectangle.Inflate(e.Bounds, width, width); }
		public override void DrawObject(ObjectInfoArgs e) {
			if(width == 0 || e.Cache == null) return;
			Rectangle r = e.Bounds;
			r.Width--; r.Height--;
			e.Graphics.DrawRectangle(SystemPens.ControlDark, r);
		}
	}
	public class EmptyBorderPainter : BorderPainter {
		public EmptyBorderPainter() : base(0) { }
	}
	public static class BorderHelper {
		public static BorderPainter GetPainter(BorderStyles style, UserLookAndFeel lookAndFeel) { return GetPainter(style, lookAndFeel, false); }
		/// <summary>
		/// Every style but NoBorder gets the same one-pixel frame here, and the look-and-feel and
		/// printing arguments are ignored, whereas the library picks a painter for each border
		/// style and look-and-feel, skins included.
		/// </summary>
		public static BorderPainter GetPainter(BorderStyles style, UserLookAndFeel lookAndFeel, bool printing) {
			if(style == BorderStyles.NoBorder) return new EmptyBorderPainter();
			return new BorderPainter();
		}
	}

	/// <summary>Layout and state of a check glyph with its caption.</summary>
	public class CheckObjectInfoArgs : ObjectInfoArgs {
		AppearanceObject appearance;
		public CheckObjectInfoArgs(AppearanceObject appearance) { this.appearance = appearance; }
		public AppearanceObject Appearance { get { return appearance; } }
		public void SetAppearance(AppearanceObject appearance) { this.appearance = appearance; }
		public Rectangle CaptionRect { get; set; }
		public Rectangle GlyphRect { get; set; }
		public StringInfo StringInfo { get; set; }
		public object HtmlContext { get; set; }
		public CheckState CheckState { get; set; }
		public bool ShowHotKeyPrefix { get; set; }
		public string Caption { get; set; }
		public CheckStyles CheckStyle { get; set; }
		public HorzAlignment GlyphAlignment { get; set; }
		public UserLookAndFeel LookAndFeel { get; set; }
		public Image PictureChecked { get; set; }
		public Image PictureGrayed { get; set; }
		public Image PictureUnchecked { get; set; }
		public StyleIndeterminate NullStyle { get; set; }
		public object DefaultImages { get; set; }
		public bool AllowHtmlString { get; set; }
		public bool AutoHeight { get; set; }
		public object Images { get; set; }
		public int ImageIndexChecked { get; set; }
		public int ImageIndexUnchecked { get; set; }
		public int ImageIndexGrayed { get; set; }
		public TextGlyphDrawModeEnum GlyphDrawMode {
			get {
				if(GlyphAlignment == HorzAlignment.Center || string.IsNullOrEmpty(Caption)) return TextGlyphDrawModeEnum.Glyph;
				return TextGlyphDrawModeEnum.TextGlyph;
			}
		}
		public void Assign(CheckObjectInfoArgs source) {
			foreach(PropertyInfo p in typeof(CheckObjectInfoArgs).GetProperties())
				if(p.CanWrite && p.GetIndexParameters().Length == 0) p.SetValue(this, p.GetValue(source, null), null);
			appearance = source.appearance;
		}
		public override void OffsetContent(int x, int y) {
			base.OffsetContent(x, y);
			Rectangle r = CaptionRect; r.Offset(x, y); CaptionRect = r;
			r = GlyphRect; r.Offset(x, y); GlyphRect = r;
		}
	}
	/// <summary>Draws a standard check box glyph and the caption beside it.</summary>
	public class CheckObjectPainter : ObjectPainter {
		const int GlyphSize = 13, Indent = 3;
		public static bool RequireDefaultImages(CheckObjectInfoArgs e) {
			return e.CheckStyle != CheckStyles.Standard && e.CheckStyle != CheckStyles.UserDefined;
		}
		Size CalcCaptionSize(CheckObjectInfoArgs e, int maxWidth) {
			if(e.GlyphDrawMode == TextGlyphDrawModeEnum.Glyph || e.Graphics == null) return Size.Empty;
			using(StringFormat f = e.Appearance.GetStringFormat())
				return TextUtils.GetStringSize(e.Graphics, e.Caption, e.Appearance.Font, f, maxWidth);
		}
		public override Rectangle CalcObjectMinBounds(ObjectInfoArgs e) {
			CheckObjectInfoArgs ce = (CheckObjectInfoArgs)e;
			Size caption = CalcCaptionSize(ce, ce.AutoHeight && !ce.CaptionRect.IsEmpty ? ce.CaptionRect.Width : 0);
			int width = GlyphSize + (caption.IsEmpty ? 0 : Indent + caption.Width);
			return new Rectangle(0, 0, width, Math.Max(GlyphSize, caption.Height));
		}
		/// <summary>Places the glyph by its alignment and gives the caption the rest of the width.</summary>
		public override Rectangle CalcObjectBounds(ObjectInfoArgs e) {
			CheckObjectInfoArgs ce = (CheckObjectInfoArgs)e;
			Rectangle b = ce.Bounds;
			int y = b.Y + (b.Height - GlyphSize) / 2;
			switch(ce.GlyphAlignment) {
				case HorzAlignment.Far:
					ce.GlyphRect = new Rectangle(b.Right - GlyphSize, y, GlyphSize, GlyphSize);
					ce.CaptionRect = new Rectangle(b.X, b.Y, Math.Max(0, b.Width - GlyphSize - Indent), b.Height);
					break;
				case HorzAlignment.Center:
					ce.GlyphRect = new Rectangle(b.X + (b.Width - GlyphSize) / 2, y, GlyphSize, GlyphSize);
					ce.CaptionRect = Rectangle.Empty;
					break;
				default:
					ce.GlyphRect = new Rectangle(b.X, y, GlyphSize, GlyphSize);
					ce.CaptionRect = new Rectangle(b.X + GlyphSize + Indent, b.Y, Math.Max(0, b.Width - GlyphSize - Indent), b.Height);
					break;
			}
			return b;
		}
		public override void DrawObject(ObjectInfoArgs e) {
			CheckObjectInfoArgs ce = (CheckObjectInfoArgs)e;
			ButtonState bs = ce.CheckState == CheckState.Unchecked ? ButtonState.Normal : ButtonState.Checked;
			if((ce.State & ObjectState.Disabled) != 0) bs |= ButtonState.Inactive;
			if((ce.State & ObjectState.Pressed) != 0) bs |= ButtonState.Pushed;
			if(!ce.GlyphRect.IsEmpty) ControlPaint.DrawCheckBox(ce.Graphics, ce.GlyphRect, bs);
			DrawCaption(ce);
		}
		/// <summary>
		/// AllowHtmlString and ShowHotKeyPrefix are not read here, so tags and ampersands come out
		/// as literal text, whereas the library can format HTML tags and underline the hot key
		/// letter.
		/// </summary>
		public virtual void DrawCaption(CheckObjectInfoArgs e) {
			if(e.CaptionRect.IsEmpty || string.IsNullOrEmpty(e.Caption)) return;
			e.Appearance.DrawString(e.Cache, e.Caption, e.CaptionRect);
		}
	}
	public static class CheckPainterHelper {
		/// <summary>
		/// The style argument is ignored and a plain painter comes back for flat and skin styles
		/// alike, whereas the library returns a skin-drawn painter for a skin style.
		/// </summary>
		public static CheckObjectPainter GetPainter(ActiveLookAndFeelStyle style) { return new CheckObjectPainter(); }
		public static CheckObjectPainter GetPainter(UserLookAndFeel lookAndFeel) { return GetPainter(lookAndFeel.ActiveStyle); }
	}
}

namespace DevExpress.Utils.Drawing.Animation {
	public interface ISupportXtraAnimation { }
	public class BaseAnimationInfo { }
	public class ObjectPaintInfo {
		public ObjectPaintInfo(ObjectPainter painter, ObjectInfoArgs info) { Painter = painter; Info = info; }
		public ObjectPainter Painter { get; private set; }
		public ObjectInfoArgs Info { get; private set; }
	}
	public delegate Bitmap BitmapAnimationImageCallback(BaseAnimationInfo info);
	/// <summary>Animation service stand-in: animations are not played, so no frame is ever drawn.</summary>
	public class XtraAnimator {
		static readonly XtraAnimator current = new XtraAnimator();
		public static XtraAnimator Current { get { return current; } }
		public bool DrawFrame(GraphicsCache cache, object owner, object animationId) { return false; }
		public int CalcAnimationLength(ObjectState oldState, ObjectState newState) { return 0; }
		public void AddBitmapAnimation(object owner, object animationId, int length, object bounds, ObjectPaintInfo info, BitmapAnimationImageCallback callback) { }
		/// <summary>Paints the object into a bitmap of its bounds.</summary>
		public Bitmap CreateBitmap(ObjectPainter painter, ObjectInfoArgs info) {
			Bitmap bmp = new Bitmap(Math.Max(1, info.Bounds.Width), Math.Max(1, info.Bounds.Height));
			using(Graphics g = Graphics.FromImage(bmp)) {
				g.TranslateTransform(-info.Bounds.X, -info.Bounds.Y);
				ObjectPainter.DrawObject(new GraphicsCache(g), painter, info);
			}
			return bmp;
		}
	}
}

namespace DevExpress.LookAndFeel {
	public enum ActiveLookAndFeelStyle { Flat, Skin }
	public interface ISupportLookAndFeel { }
	/// <summary>Look-and-feel settings; a look-and-feel that uses the default follows its parent.</summary>
	public class UserLookAndFeel : ISkinProvider {
		static readonly UserLookAndFeel defaultLookAndFeel = new UserLookAndFeel();
		public static UserLookAndFeel Default { get { return defaultLookAndFeel; } }
		string skinName = "DevExpress Style";
		ActiveLookAndFeelStyle style = ActiveLookAndFeelStyle.Skin;
		public bool UseDefaultLookAndFeel { get; set; } = true;
		public UserLookAndFeel ParentLookAndFeel { get; set; }
		UserLookAndFeel Source {
			get {
				if(!UseDefaultLookAndFeel || this == defaultLookAndFeel) return this;
				return ParentLookAndFeel != null ? ParentLookAndFeel.Source : defaultLookAndFeel;
			}
		}
		public string SkinName { get { return Source.skinName; } set { skinName = value; } }
		public ActiveLookAndFeelStyle ActiveStyle { get { return Source.style; } }
		public void SetSkinStyle(string skinName) {
			this.skinName = skinName;
			this.style = ActiveLookAndFeelStyle.Skin;
			UseDefaultLookAndFeel = false;
		}
		public void Assign(UserLookAndFeel source) {
			skinName = source.skinName; style = source.style;
			UseDefaultLookAndFeel = source.UseDefaultLookAndFeel; ParentLookAndFeel = source.ParentLookAndFeel;
		}
	}
	public static class LookAndFeelHelper {
		/// <summary>
		/// The colour comes back unchanged here, whereas the library maps a system colour to the
		/// matching colour of the active skin.
		/// </summary>
		public static Color GetSystemColor(UserLookAndFeel lookAndFeel, Color color) { return color; }
		public static Color CheckTransparentForeColor(UserLookAndFeel lookAndFeel, Color color, Control control, bool enabled) {
			return enabled ? color : SystemColors.GrayText;
		}
	}
}

namespace DevExpress.Skins {
	public interface ISkinProvider { string SkinName { get; } }
	public class SkinImage { public Image Image { get; set; } }
	public class SkinProperties : Dictionary<string, object> {
		public int GetInteger(string name) {
			object v;
			return TryGetValue(name, out v) && v is int ? (int)v : 0;
		}
	}
	public class SkinElement {
		public SkinElement(string name) { Name = name; Image = new SkinImage(); Properties = new SkinProperties(); }
		public string Name { get; private set; }
		public SkinImage Image { get; private set; }
		public SkinProperties Properties { get; private set; }
		public AppearanceDefault Appearance { get; set; } = new AppearanceDefault();
		public AppearanceDefault GetAppearanceDefault() { return Appearance; }
	}
	/// <summary>A skin's elements and colours by name; unknown names give null.</summary>
	public class Skin {
		readonly Dictionary<string, SkinElement> elements = new Dictionary<string, SkinElement>();
		readonly SkinColors colors = new SkinColors();
		public Skin(string name) { Name = name; }
		public string Name { get; private set; }
		public SkinElement this[string name] {
			get { SkinElement e; return elements.TryGetValue(name, out e) ? e : null; }
			set { elements[name] = value; }
		}
		public SkinColors Colors { get { return colors; } }
	}
	public class SkinColors : Dictionary<string, object> {
		public new object this[string name] {
			get { object v; return TryGetValue(name, out v) ? v : null; }
			set { base[name] = value; }
		}
	}
	/// <summary>Skins registered by name, one skin for every product; the product's skins are not bundled, so a skin is empty until registered.</summary>
	public class SkinManager {
		static readonly SkinManager defaultManager = new SkinManager();
		public static SkinManager Default { get { return defaultManager; } }
		readonly Dictionary<string, Skin> skins = new Dictionary<string, Skin>();
		/// <summary>
		/// Nothing is registered from the assembly here, whereas the library loads the skins the
		/// assembly contains.
		/// </summary>
		public void RegisterAssembly(Assembly asm) { }
		public void RegisterSkin(DevExpress.Skins.Info.SkinBlobXmlCreator creator) {
			if(!skins.ContainsKey(creator.SkinName)) skins[creator.SkinName] = new Skin(creator.SkinName);
		}
		/// <summary>
		/// The product argument is ignored and skins are keyed by skin name alone, so CommonSkins,
		/// EditorsSkins and BarSkins give the same Skin object for one provider, whereas the
		/// library keeps separate elements for each product.
		/// </summary>
		public Skin GetSkin(string product, ISkinProvider provider) {
			string name = (provider == null ? null : provider.SkinName) ?? string.Empty;
			Skin s;
			if(!skins.TryGetValue(name, out s)) skins[name] = s = new Skin(name);
			return s;
		}
	}
	public static class CommonSkins {
		public const string SkinLabel = "Label";
		public static Skin GetSkin(ISkinProvider provider) { return SkinManager.Default.GetSkin("Common", provider); }
	}
	public static class EditorsSkins {
		public const string SkinCalendarNormalCellColor = "CalendarNormalCellColor";
		public static Skin GetSkin(ISkinProvider provider) { return SkinManager.Default.GetSkin("Editors", provider); }
	}
	public static class BarSkins {
		public const string SkinAlertWindow = "AlertWindow", SkinAlertCaptionTop = "AlertCaptionTop", SkinAlertWindowCornerRadius = "CornerRadius";
		public static Skin GetSkin(ISkinProvider provider) { return SkinManager.Default.GetSkin("Bars", provider); }
	}
	public class SkinElementInfo : DevExpress.Utils.Drawing.ObjectInfoArgs {
		public SkinElementInfo(SkinElement element, Rectangle bounds) { Element = element; Bounds = bounds; }
		public SkinElement Element { get; private set; }
	}
	/// <summary>Draws a skin element's image stretched over its bounds; no element, nothing drawn.</summary>
	public class SkinElementPainter : DevExpress.Utils.Drawing.ObjectPainter {
		static readonly SkinElementPainter defaultPainter = new SkinElementPainter();
		public static SkinElementPainter Default { get { return defaultPainter; } }
		public override void DrawObject(DevExpress.Utils.Drawing.ObjectInfoArgs e) {
			SkinElementInfo info = (SkinElementInfo)e;
			if(info.Element == null || info.Element.Image.Image == null) return;
			e.Graphics.DrawImage(info.Element.Image.Image, e.Bounds);
		}
	}
}

namespace DevExpress.Skins.Info {
	/// <summary>Describes a user skin kept as an XML blob.</summary>
	public class SkinBlobXmlCreator {
		public SkinBlobXmlCreator(string skinName) { SkinName = skinName; }
		public string SkinName { get; private set; }
	}
}
