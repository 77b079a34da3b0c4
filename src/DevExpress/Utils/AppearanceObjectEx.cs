/*
 * An appearance object whose option set is an AppearanceOptionsEx, so it carries the HighPriority
 * flag. It supplies that set through the CreateOptions override and exposes it typed through
 * Options. Clone builds a fresh instance and copies state into it with Assign.
 */
namespace DevExpress.Utils {
	using System.ComponentModel;
	using System.Drawing.Design;
	using DevExpress.Utils.Text;
	using DevExpress.Utils.Design;
	using DevExpress.Utils.Controls;
	using DevExpress.Utils.Design.Appearance;
	using DevExpress.Utils.Serializing;
	public class AppearanceObjectEx : AppearanceObject {
		public AppearanceObjectEx(IAppearanceOwner owner)
			: this(owner, null, string.Empty) { }
		public AppearanceObjectEx()
			: this(null, null, string.Empty) { }
		public AppearanceObjectEx(IAppearanceOwner owner, AppearanceObject parentAppearance, string name)
			: base(owner, parentAppearance, name) { }
		/// <summary>
		/// The copy gets a null owner and an empty name but shares this object's parent appearance.
		/// The rest of the state comes from Assign.
		/// </summary>
		public override object Clone() {
			AppearanceObjectEx opt = new AppearanceObjectEx(null, this.ParentAppearance, string.Empty);
			opt.Assign(this);
			return opt;
		}
		protected override DevExpress.Utils.AppearanceOptions CreateOptions() {
			return new AppearanceOptionsEx();
		}
		[XtraSerializableProperty(XtraSerializationVisibility.Content, XtraSerializationFlags.DefaultValue)]
		[DevExpressUtilsLocalizedDescription("AppearanceObjectExOptions"), DXDisplayName(typeof(DevExpress.Utils.ResFinder), "PropertyNamesRes", "DevExpress.Utils.AppearanceObjectEx.Options"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public AppearanceOptionsEx Options {
			// This relies on the base options object having been created by CreateOptions above.
			// Otherwise the 'as' cast yields null.
			get { return base.Options as AppearanceOptionsEx; }
		}
		/// <summary>
		/// The Reset&lt;Property&gt; and ShouldSerialize&lt;Property&gt; method names follow the
		/// System.ComponentModel convention. Designers use these methods to reset Options and to
		/// decide whether to persist it.
		/// </summary>
		void ResetOptions() { Options.Reset(); }
		bool ShouldSerializeOptions() { return Options.ShouldSerialize(); }
	}
}
