/*
 * Holds six boolean flags that state which appearance settings an appearance applies: fore color,
 * back color, text options, border color, image and font. Each setter raises a change notification
 * with the option name, old value and new value, but only when the value actually changes. Assign
 * copies every flag at once inside a BeginUpdate/EndUpdate pair, and ResetOptions clears them all.
 * GetOptionValue maps the shared option-name strings from AppearanceObject to the flags.
 * Subclasses add flags by overriding ResetOptions, GetOptionValue and Assign and chaining to these
 * versions.
 */
namespace DevExpress.Utils {
	using System;
	using System.ComponentModel;
	using System.Drawing.Design;
	using System.Windows.Forms;
	using System.Security.Permissions;
	using DevExpress.Utils.Text;
	using DevExpress.Utils.Design;
	using DevExpress.Utils.Controls;
	using DevExpress.Utils.Design.Appearance;
	using DevExpress.Utils.Serializing;
	public class AppearanceOptions : BaseOptions {
		/// <summary>
		/// Created with every flag false. Empty hands out this same instance on every call.
		/// </summary>
		static AppearanceOptions empty = new AppearanceOptions();
		bool useForeColor, useBackColor, useImage, useFont, useBorderColor, useTextOptions;
		public AppearanceOptions() {}
		/// <summary>
		/// Re-exposes the base change notification as protected internal so the surrounding
		/// appearance classes can raise it.
		/// </summary>
		protected internal virtual void OnChanged(BaseOptionChangedEventArgs e) {
			base.OnChanged(e);
		}
		/// <summary>
		/// Subscribes to or unsubscribes from the base ChangedCore event on behalf of callers that
		/// cannot reach it directly.
		/// </summary>
		protected internal virtual void AddChangedCoreHandler(BaseOptionChangedEventHandler handler) {
			this.ChangedCore += handler;
		}
		protected internal virtual void RemoveChangedCoreHandler(BaseOptionChangedEventHandler handler) {
			this.ChangedCore -= handler;
		}
		/// <summary>
		/// Fields are written directly rather than through the setters, so a reset raises no
		/// per-flag change notification.
		/// </summary>
		protected internal virtual void ResetOptions() {
			this.useTextOptions = false;
			this.useBorderColor = false;
			this.useForeColor = false;
			this.useBackColor = false;
			this.useImage = false;
			this.useFont = false;
		}
		[DevExpressUtilsLocalizedDescription("AppearanceOptionsEmpty")]
		public static AppearanceOptions Empty { get { return AppearanceOptions.empty; } }
		/// <summary>
		/// Compares only these six flags. AppearanceOptionsEx does not override this method, so
		/// HighPriority has no effect on the result. The options argument must be non-null because
		/// its fields are read directly.
		/// </summary>
		public virtual bool IsEqual(AppearanceOptions options) {
			return this.useTextOptions == options.useTextOptions &&
				this.useBorderColor == options.useBorderColor &&
				this.useForeColor == options.useForeColor &&
				this.useBackColor == options.useBackColor &&
				this.useImage == options.useImage &&
				this.useFont == options.useFont;
		}
		/// <summary>
		/// This is reference identity, not text equality. A string built at run time with the same
		/// characters as AppearanceObject.optUseFont does not match.
		/// </summary>
		protected bool IsEqual(object x, object y) { return object.ReferenceEquals(x, y); }
		/// <summary>
		/// The checks run in order, and each one compares against a shared AppearanceObject
		/// constant. An unrecognised name throws ArgumentException, with the name passed as the
		/// parameter-name argument.
		/// </summary>
		protected internal virtual bool GetOptionValue(string name) {
			if (IsEqual(name, AppearanceObject.optUseBackColor)) return UseBackColor;
			if (IsEqual(name, AppearanceObject.optUseTextOptions)) return UseTextOptions;
			if (IsEqual(name, AppearanceObject.optUseForeColor)) return UseForeColor;
			if (IsEqual(name, AppearanceObject.optUseBorderColor)) return UseBorderColor;
			if (IsEqual(name, AppearanceObject.optUseImage)) return UseImage;
			if (IsEqual(name, AppearanceObject.optUseFont)) return UseFont;
			throw new ArgumentException("Wrong option name", name);
		}
		[XtraSerializableProperty, TypeConverter(typeof(BooleanTypeConverter)), DevExpressUtilsLocalizedDescription("AppearanceOptionsUseForeColor"), DefaultValue(false), DXDisplayName(typeof(DevExpress.Utils.ResFinder), "PropertyNamesRes", "DevExpress.Utils.AppearanceOptions.UseForeColor")]
		public virtual bool UseForeColor {
			get { return useForeColor; }
			set {
				// The early return keeps repeated assignments of the same value silent. Only a
				// real change reaches OnChanged, carrying the old and new values.
				if(this.UseForeColor == value) return;
				bool oldValue = this.UseForeColor;
				this.useForeColor = value;
				OnChanged(AppearanceObject.optUseForeColor, oldValue, this.UseForeColor);
			}
		}
		[XtraSerializableProperty, TypeConverter(typeof(BooleanTypeConverter)), DevExpressUtilsLocalizedDescription("AppearanceOptionsUseBackColor"), DefaultValue(false), DXDisplayName(typeof(DevExpress.Utils.ResFinder), "PropertyNamesRes", "DevExpress.Utils.AppearanceOptions.UseBackColor")]
		public virtual bool UseBackColor {
			get { return useBackColor; }
			set {
				if(this.UseBackColor == value) return;
				bool oldValue = this.UseBackColor;
				this.useBackColor = value;
				OnChanged(AppearanceObject.optUseBackColor, oldValue, this.UseBackColor);
			}
		}
		[XtraSerializableProperty, TypeConverter(typeof(BooleanTypeConverter)), DevExpressUtilsLocalizedDescription("AppearanceOptionsUseTextOptions"), DefaultValue(false), DXDisplayName(typeof(DevExpress.Utils.ResFinder), "PropertyNamesRes", "DevExpress.Utils.AppearanceOptions.UseTextOptions")]
		public virtual bool UseTextOptions {
			get { return useTextOptions; }
			set {
				if(this.UseTextOptions == value) return;
				bool oldValue = this.UseTextOptions;
				this.useTextOptions = value;
				OnChanged(AppearanceObject.optUseTextOptions, oldValue, this.UseTextOptions);
			}
		}
		[XtraSerializableProperty, TypeConverter(typeof(BooleanTypeConverter)), DevExpressUtilsLocalizedDescription("AppearanceOptionsUseBorderColor"), DefaultValue(false), DXDisplayName(typeof(DevExpress.Utils.ResFinder), "PropertyNamesRes", "DevExpress.Utils.AppearanceOptions.UseBorderColor")]
		public virtual bool UseBorderColor {
			get { return useBorderColor; }
			set {
				if(this.UseBorderColor == value) return;
				bool oldValue = this.UseBorderColor;
				this.useBorderColor = value;
				OnChanged(AppearanceObject.optUseBorderColor, oldValue, this.UseBorderColor);
			}
		}
		[XtraSerializableProperty, TypeConverter(typeof(BooleanTypeConverter)), DevExpressUtilsLocalizedDescription("AppearanceOptionsUseImage"), DefaultValue(false), DXDisplayName(typeof(DevExpress.Utils.ResFinder), "PropertyNamesRes", "DevExpress.Utils.AppearanceOptions.UseImage")]
		[RefreshProperties(RefreshProperties.All)]
		public virtual bool UseImage {
			get { return useImage; }
			set {
				if(this.UseImage == value) return;
				bool oldValue = this.UseImage;
				this.useImage = value;
				OnChanged(AppearanceObject.optUseImage, oldValue, this.UseImage);
			}
		}
		[XtraSerializableProperty, TypeConverter(typeof(BooleanTypeConverter)), DefaultValue(false), DevExpressUtilsLocalizedDescription("AppearanceOptionsUseFont"), DXDisplayName(typeof(DevExpress.Utils.ResFinder), "PropertyNamesRes", "DevExpress.Utils.AppearanceOptions.UseFont")]
		public virtual bool UseFont {
			get { return useFont; }
			set {
				if(this.UseFont == value) return;
				bool oldValue = this.UseFont;
				this.useFont = value;
				OnChanged(AppearanceObject.optUseFont, oldValue, this.UseFont);
			}
		}
		/// <summary>
		/// BeginUpdate wraps the whole copy, and the finally block still calls EndUpdate when a
		/// non-AppearanceOptions source returns early. This keeps the update calls balanced. Flags
		/// are copied field by field, so no per-flag OnChanged is raised.
		/// </summary>
		public override void Assign(BaseOptions options) {
			this.BeginUpdate();
			try {
				base.Assign(options);
				AppearanceOptions opt = options as AppearanceOptions;
				if(opt == null) return;
				this.useForeColor = opt.UseForeColor;
				this.useBackColor = opt.UseBackColor;
				this.useBorderColor = opt.UseBorderColor;
				this.useTextOptions = opt.UseTextOptions;
				this.useFont = opt.UseFont;
				this.useImage = opt.UseImage;
			}
			finally {
				this.EndUpdate();
			}
		}
		/// <summary>
		/// Re-exposes the base check as protected internal so
		/// AppearanceObjectEx.ShouldSerializeOptions can call it.
		/// </summary>
		protected internal bool ShouldSerialize() {
			return base.ShouldSerialize();
		}
	}
}
