/*
 * Adds one more boolean, HighPriority, to the appearance option flags. It takes part in reset,
 * lookup by option name, bulk copy and change notification in the same way as the inherited flags.
 * Each override does its own work for HighPriority and chains to the base class for the rest.
 */
namespace DevExpress.Utils {
	using System.ComponentModel;
	using System.Drawing.Design;
	using System.Security.Permissions;
	using DevExpress.Utils.Text;
	using DevExpress.Utils.Design;
	using DevExpress.Utils.Controls;
	using DevExpress.Utils.Serializing.Helpers;
	using DevExpress.Utils.Drawing;
	using DevExpress.Utils.Design.Appearance;
	using DevExpress.Utils.Serializing;
	public class AppearanceOptionsEx : AppearanceOptions {
		private bool highPriority;
		public AppearanceOptionsEx() { }
		protected internal override void ResetOptions() {
			base.ResetOptions();
			highPriority = false;
		}
		/// <summary>
		/// The name is matched by reference identity through the base IsEqual(object, object), so
		/// only the AppearanceObject.optHighPriority instance itself selects HighPriority. Any
		/// other name falls through to the base lookup.
		/// </summary>
		protected internal override bool GetOptionValue(string name) {
			if (IsEqual(name, AppearanceObject.optHighPriority))
				return HighPriority;
			return base.GetOptionValue(name);
		}
		/// <summary>
		/// The field is written directly inside BeginUpdate/EndUpdate, so copying raises no
		/// separate HighPriority change. When the source is not an AppearanceOptionsEx, the current
		/// HighPriority value is left unchanged.
		/// </summary>
		public override void Assign(BaseOptions options) {
			this.BeginUpdate();
			try {
				base.Assign(options);
				AppearanceOptionsEx opt = options as AppearanceOptionsEx;
				if(opt != null)
					this.highPriority = opt.HighPriority;
			}
			finally {
				this.EndUpdate();
			}
		}
		[XtraSerializableProperty]
		[DefaultValue(false), TypeConverter(typeof(BooleanTypeConverter)), DevExpressUtilsLocalizedDescription("AppearanceOptionsExHighPriority"), DXDisplayName(typeof(DevExpress.Utils.ResFinder), "PropertyNamesRes", "DevExpress.Utils.AppearanceOptionsEx.HighPriority")]
		public virtual bool HighPriority {
			get { return highPriority; }
			set {
				// OnChanged is raised only on a real change, and it carries the option name with
				// the old and new values.
				if(this.HighPriority != value){
					bool oldValue = this.HighPriority;
					this.highPriority = value;
					this.OnChanged(AppearanceObject.optHighPriority, oldValue, this.HighPriority);
				}
			}
		}
	}
}
