// Stand-in for the general part of the third-party UI library's Utils assembly that both the UI and the
// printing fragments use: appearance objects and their defaults, the option base with its update bracket,
// property attributes (localized descriptions, display names, serialization flags), the
// resource finder, the localizer base (answers with the string id's own name), image collections and the
// graphics cache. Written from the fragments' calls only.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Paint;

namespace DevExpress.Utils {
	public enum HorzAlignment { Default, Near, Center, Far }
	public enum VertAlignment { Default, Top, Center, Bottom }
	public enum WordWrap { Default, Wrap, NoWrap }

	/// <summary>Resource finder of the utility part; the resources themselves are absent.</summary>
	public class ResFinder { }

	[AttributeUsage(AttributeTargets.Class)]
	public class ToolboxTabNameAttribute : Attribute {
		public ToolboxTabNameAttribute(string tabName) { TabName = tabName; }
		public string TabName { get; private set; }
	}
	/// <summary>Description looked up by id; with no resources here the id itself is the text.</summary>
	[AttributeUsage(AttributeTargets.All)]
	public class DevExpressUtilsLocalizedDescriptionAttribute : DescriptionAttribute {
		public DevExpressUtilsLocalizedDescriptionAttribute(string id) : base(id) { }
	}

	public interface IAppearanceOwner { bool IsLoading { get; } }

	public class BaseOptionChangedEventArgs : EventArgs {
		public BaseOptionChangedEventArgs() : this(string.Empty, null, null) { }
		public BaseOptionChangedEventArgs(string name, object oldValue, object newValue) {
			Name = name; OldValue = oldValue; NewValue = newValue;
		}
		public string Name { get; private set; }
		public object OldValue { get; private set; }
		public object NewValue { get; set; }
	}
	public delegate void BaseOptionChangedEventHandler(object sender, BaseOptionChangedEventArgs e);

	/// <summary>
	/// Options base: changes raise Changed at once, except inside BeginUpdate/EndUpdate, where they are
	/// held and the outermost EndUpdate raises a single notification.
	/// </summary>
	public class BaseOptions {
		int lockUpdate;
		protected internal event BaseOptionChangedEventHandler ChangedCore;
		public event BaseOptionChangedEventHandler Changed;
		public virtual void Assign(BaseOptions options) { }
		public virtual void BeginUpdate() { lockUpdate++; }
		public virtual void EndUpdate() {
			if(--lockUpdate == 0) OnChanged(new BaseOptionChangedEventArgs());
		}
		protected bool IsLockUpdate { get { return lockUpdate != 0; } }
		protected void OnChanged(string option, object oldValue, object newValue) {
			OnChanged(new BaseOptionChangedEventArgs(option, oldValue, newValue));
		}
		protected virtual void OnChanged(BaseOptionChangedEventArgs e) {
			if(IsLockUpdate) return;
			if(ChangedCore != null) ChangedCore(this, e);
			if(Changed != null) Changed(this, e);
		}
		/// <summary>True when any public property differs from its declared default.</summary>
		protected internal virtual bool ShouldSerialize() {
			foreach(PropertyDescriptor pd in TypeDescriptor.GetProperties(this))
				if(pd.ShouldSerializeValue(this)) return true;
			return false;
		}
		/// <summary>Puts every resettable property back to its declared default, with one notification.</summary>
		public virtual void Reset() {
			BeginUpdate();
			try {
				foreach(PropertyDescriptor pd in TypeDescriptor.GetProperties(this))
					if(!pd.IsReadOnly && pd.CanResetValue(this)) pd.ResetValue(this);
			}
			finally { EndUpdate(); }
		}
	}

	public class TextOptions {
		public static readonly TextOptions DefaultOptionsMultiLine = new TextOptions() { WordWrap = WordWrap.Wrap };
		public HorzAlignment HAlignment { get; set; }
		public VertAlignment VAlignment { get; set; }
		public WordWrap WordWrap { get; set; }
		public StringTrimming Trimming { get; set; }
		public void Assign(TextOptions options) {
			HAlignment = options.HAlignment; VAlignment = options.VAlignment;
			WordWrap = options.WordWrap; Trimming = options.Trimming;
		}
		public StringFormat GetStringFormat() {
			StringFormat f = new StringFormat();
			f.Alignment = ToAlignment(HAlignment);
			f.LineAlignment = VAlignment == VertAlignment.Top ? StringAlignment.Near : VAlignment == VertAlignment.Bottom ? StringAlignment.Far : StringAlignment.Center;
			if(WordWrap == WordWrap.NoWrap) f.FormatFlags |= StringFormatFlags.NoWrap;
			f.Trimming = Trimming;
			return f;
		}
		static StringAlignment ToAlignment(HorzAlignment a) {
			return a == HorzAlignment.Center ? StringAlignment.Center : a == HorzAlignment.Far ? StringAlignment.Far : StringAlignment.Near;
		}
	}

	/// <summary>Default colours, font and alignment an appearance falls back to.</summary>
	public class AppearanceDefault : ICloneable {
		public AppearanceDefault() { }
		public AppearanceDefault(Color foreColor, Color backColor) { ForeColor = foreColor; BackColor = backColor; }
		public AppearanceDefault(Color foreColor, Color backColor, Font font) : this(foreColor, backColor) { Font = font; }
		public AppearanceDefault(Color foreColor, Color backColor, Color borderColor) : this(foreColor, backColor) { BorderColor = borderColor; }
		public AppearanceDefault(Color foreColor, Color backColor, HorzAlignment hAlignment) : this(foreColor, backColor) { HAlignment = hAlignment; }
		public AppearanceDefault(Color foreColor, Color backColor, HorzAlignment hAlignment, VertAlignment vAlignment, Font font) : this(foreColor, backColor, font) {
			HAlignment = hAlignment; VAlignment = vAlignment;
		}
		public Color ForeColor { get; set; }
		public Color BackColor { get; set; }
		public Color BorderColor { get; set; }
		public Font Font { get; set; }
		public HorzAlignment HAlignment { get; set; }
		public VertAlignment VAlignment { get; set; }
		public object Clone() { return MemberwiseClone(); }
	}

	/// <summary>
	/// Colours, font and text options of an element. Setting a value also sets its Use* option; a value
	/// not in use is taken from the parent appearance. Each change, of a value or an option, raises Changed once.
	/// </summary>
	public class AppearanceObject : ICloneable, IDisposable {
		public static readonly string optUseBackColor = "UseBackColor", optUseForeColor = "UseForeColor", optUseBorderColor = "UseBorderColor",
			optUseImage = "UseImage", optUseFont = "UseFont", optUseTextOptions = "UseTextOptions", optHighPriority = "HighPriority";
		static Font defaultFont;
		public static Font DefaultFont {
			get { if(defaultFont == null) defaultFont = Control.DefaultFont; return defaultFont; }
			set { defaultFont = value; }
		}
		Color foreColor, backColor, borderColor;
		Font font;
		AppearanceOptions options;
		TextOptions textOptions = new TextOptions();
		AppearanceObject parentAppearance;
		string name;
		public AppearanceObject() : this(null, null, string.Empty) { }
		public AppearanceObject(AppearanceDefault appearanceDefault) : this() { Assign(appearanceDefault); }
		public AppearanceObject(IAppearanceOwner owner, AppearanceObject parentAppearance, string name) {
			this.parentAppearance = parentAppearance;
			this.name = name;
			this.options = CreateOptions();
			this.options.AddChangedCoreHandler(OnOptionsChanged);
		}
		public event EventHandler Changed;
		protected virtual AppearanceOptions CreateOptions() { return new AppearanceOptions(); }
		void OnOptionsChanged(object sender, BaseOptionChangedEventArgs e) { OnChanged(); }
		protected virtual void OnChanged() {
			if(Changed != null) Changed(this, EventArgs.Empty);
		}
		public string Name { get { return name; } }
		public AppearanceObject ParentAppearance { get { return parentAppearance; } }
		public AppearanceOptions Options { get { return options; } }
		public TextOptions TextOptions { get { return textOptions; } }
		public Color ForeColor {
			get { return Options.UseForeColor || ParentAppearance == null ? foreColor : ParentAppearance.ForeColor; }
			set { foreColor = value; if(Options.UseForeColor) OnChanged(); else Options.UseForeColor = true; }
		}
		public Color BackColor {
			get { return Options.UseBackColor || ParentAppearance == null ? backColor : ParentAppearance.BackColor; }
			set { backColor = value; if(Options.UseBackColor) OnChanged(); else Options.UseBackColor = true; }
		}
		public Color BorderColor {
			get { return Options.UseBorderColor || ParentAppearance == null ? borderColor : ParentAppearance.BorderColor; }
			set { borderColor = value; if(Options.UseBorderColor) OnChanged(); else Options.UseBorderColor = true; }
		}
		public Font Font {
			get {
				if(Options.UseFont && font != null) return font;
				return ParentAppearance != null ? ParentAppearance.Font : (font ?? DefaultFont);
			}
			set { font = value; if(Options.UseFont) OnChanged(); else Options.UseFont = true; }
		}
		public virtual void Assign(AppearanceObject source) {
			if(source == null) return;
			Options.BeginUpdate();
			try {
				foreColor = source.foreColor; backColor = source.backColor; borderColor = source.borderColor;
				font = source.font;
				textOptions.Assign(source.textOptions);
				Options.Assign(source.Options);
			}
			finally { Options.EndUpdate(); }
		}
		/// <summary>Takes the defaults' non-empty values as values in use.</summary>
		public virtual void Assign(AppearanceDefault source) {
			if(source == null) return;
			Options.BeginUpdate();
			try {
				if(!source.ForeColor.IsEmpty) { foreColor = source.ForeColor; Options.UseForeColor = true; }
				if(!source.BackColor.IsEmpty) { backColor = source.BackColor; Options.UseBackColor = true; }
				if(!source.BorderColor.IsEmpty) { borderColor = source.BorderColor; Options.UseBorderColor = true; }
				if(source.Font != null) { font = source.Font; Options.UseFont = true; }
				if(source.HAlignment != HorzAlignment.Default || source.VAlignment != VertAlignment.Default) {
					textOptions.HAlignment = source.HAlignment; textOptions.VAlignment = source.VAlignment;
					Options.UseTextOptions = true;
				}
			}
			finally { Options.EndUpdate(); }
		}
		public virtual object Clone() {
			AppearanceObject res = new AppearanceObject(null, ParentAppearance, string.Empty);
			res.Assign(this);
			return res;
		}
		public virtual void Reset() {
			Options.BeginUpdate();
			try {
				foreColor = backColor = borderColor = Color.Empty;
				font = null;
				textOptions = new TextOptions();
				Options.ResetOptions();
			}
			finally { Options.EndUpdate(); }
		}
		public StringFormat GetStringFormat() { return TextOptions.GetStringFormat(); }
		public Brush GetForeBrush(GraphicsCache cache) { return cache.GetSolidBrush(ForeColor.IsEmpty ? SystemColors.ControlText : ForeColor); }
		public Brush GetBackBrush(GraphicsCache cache) { return cache.GetSolidBrush(BackColor); }
		public Brush GetBorderBrush(GraphicsCache cache) { return cache.GetSolidBrush(BorderColor); }
		public void FillRectangle(GraphicsCache cache, Rectangle bounds) {
			if(BackColor.IsEmpty) return;
			cache.Graphics.FillRectangle(GetBackBrush(cache), bounds);
		}
		public void DrawString(GraphicsCache cache, string text, Rectangle bounds) {
			DrawString(cache, text, bounds, GetForeBrush(cache));
		}
		public void DrawString(GraphicsCache cache, string text, Rectangle bounds, Brush foreBrush) {
			using(StringFormat f = GetStringFormat()) DrawString(cache, text, bounds, foreBrush, f);
		}
		public void DrawString(GraphicsCache cache, string text, Rectangle bounds, Brush foreBrush, StringFormat format) {
			cache.Graphics.DrawString(text, Font, foreBrush, bounds, format);
		}
		public SizeF CalcTextSize(GraphicsCache cache, string text, int width) {
			using(StringFormat f = GetStringFormat())
				return width > 0 ? cache.Graphics.MeasureString(text, Font, width, f) : cache.Graphics.MeasureString(text, Font, PointF.Empty, f);
		}
		public void Dispose() { }
	}

	/// <summary>Images kept by index; the helpers also accept a WinForms ImageList.</summary>
	public class ImageCollection : Component {
		readonly List<Image> images = new List<Image>();
		public Size ImageSize { get; set; } = new Size(16, 16);
		public List<Image> Images { get { return images; } }
		public static Size GetImageListSize(object images) {
			ImageCollection c = images as ImageCollection;
			if(c != null) return c.ImageSize;
			ImageList il = images as ImageList;
			if(il != null) return il.ImageSize;
			return Size.Empty;
		}
		public static bool IsImageListImageExists(object images, int index) {
			return GetImageListImage(images, index) != null;
		}
		public static Image GetImageListImage(object images, int index) {
			if(index < 0) return null;
			ImageCollection c = images as ImageCollection;
			if(c != null) return index < c.images.Count ? c.images[index] : null;
			ImageList il = images as ImageList;
			if(il != null) return index < il.Images.Count ? il.Images[index] : null;
			return null;
		}
	}
}

namespace DevExpress.Utils.Localization {
	/// <summary>Localizer base: with no translations shipped, a string id answers with its own name.</summary>
	public abstract class XtraLocalizer<T> where T : struct {
		public virtual string GetLocalizedString(T id) { return id.ToString(); }
	}
}

namespace DevExpress.Utils.Design {
	/// <summary>Display name looked up by id; with no resources here the id itself is the name.</summary>
	[AttributeUsage(AttributeTargets.All)]
	public class DXDisplayNameAttribute : DisplayNameAttribute {
		public DXDisplayNameAttribute(Type resourceFinder, string resourceFile, string name) : base(name) { }
	}
	public class BooleanTypeConverter : BooleanConverter { }
	public class UniversalTypeConverterEx : ExpandableObjectConverter { }
	[AttributeUsage(AttributeTargets.Class)]
	public class DefaultBindingPropertyExAttribute : Attribute {
		public DefaultBindingPropertyExAttribute(string name) { Name = name; }
		public string Name { get; private set; }
	}
}

namespace DevExpress.Utils.Serializing {
	public enum XtraSerializationVisibility { Hidden, Visible, Content, Collection, Reference }
	[Flags]
	public enum XtraSerializationFlags { None = 0, DefaultValue = 1 }
	/// <summary>Marks a property for the library's own serializer.</summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class XtraSerializablePropertyAttribute : Attribute {
		public XtraSerializablePropertyAttribute() : this(XtraSerializationVisibility.Visible, XtraSerializationFlags.None) { }
		public XtraSerializablePropertyAttribute(XtraSerializationVisibility visibility) : this(visibility, XtraSerializationFlags.None) { }
		public XtraSerializablePropertyAttribute(XtraSerializationVisibility visibility, XtraSerializationFlags flags) {
			Visibility = visibility; Flags = flags;
		}
		public XtraSerializationVisibility Visibility { get; private set; }
		public XtraSerializationFlags Flags { get; private set; }
	}
	public interface IXtraSerializable { }
	public interface IXtraSerializableLayout { }
	public interface IXtraSerializableLayoutEx { }
	public interface ISupportXtraSerializer { }
}

namespace DevExpress.XtraPrinting {
	/// <summary>A control the printing system can print.</summary>
	public interface IPrintable { }
}

namespace DevExpress.Utils.Drawing {
	/// <summary>Graphics with cached solid brushes for one paint pass.</summary>
	public class GraphicsCache : IDisposable {
		readonly Dictionary<Color, SolidBrush> brushes = new Dictionary<Color, SolidBrush>();
		public GraphicsCache(PaintEventArgs e) : this(e.Graphics) { }
		public GraphicsCache(Graphics g) { Graphics = g; }
		public Graphics Graphics { get; set; }
		public XPaint Paint { get { return XPaint.Graphics; } }
		public Brush GetSolidBrush(Color color) {
			SolidBrush b;
			if(!brushes.TryGetValue(color, out b)) brushes[color] = b = new SolidBrush(color);
			return b;
		}
		public void DrawString(string text, Font font, Brush brush, Rectangle bounds, StringFormat format) {
			Graphics.DrawString(text, font, brush, bounds, format);
		}
		public void Dispose() {
			foreach(SolidBrush b in brushes.Values) b.Dispose();
			brushes.Clear();
		}
	}
	/// <summary>
	/// Holds a Graphics for measuring: AddGraphics(null) makes one on a small bitmap; calls nest and the
	/// last ReleaseGraphics frees what was made here (a caller's Graphics is never disposed).
	/// </summary>
	public class GraphicsInfo {
		int counter;
		Bitmap bitmap;
		bool created;
		GraphicsCache cache;
		public Graphics Graphics { get; private set; }
		public GraphicsCache Cache { get { if(cache == null && Graphics != null) cache = new GraphicsCache(Graphics); return cache; } }
		public Graphics AddGraphics(Graphics g) {
			if(counter++ == 0) {
				if(g == null) {
					bitmap = new Bitmap(1, 1);
					g = System.Drawing.Graphics.FromImage(bitmap);
					created = true;
				}
				Graphics = g;
			}
			return Graphics;
		}
		public void ReleaseGraphics() {
			if(counter == 0 || --counter > 0) return;
			if(cache != null) cache.Dispose();
			cache = null;
			if(created) { Graphics.Dispose(); bitmap.Dispose(); }
			created = false; bitmap = null; Graphics = null;
		}
	}
}

// Namespaces the appearance fragments import without using a type of them.
namespace DevExpress.Utils.Design.Appearance { internal static class NamespaceHolder { } }
namespace DevExpress.Utils.Serializing.Helpers { internal static class NamespaceHolder { } }
