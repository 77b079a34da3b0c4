/*
 * Paints a preview of a single selected appearance inside a group box, or a centered status
 * message when there is nothing to preview. SetAppearance stores the selection and invalidates, so
 * all drawing happens in OnPaint. A selected StyleFormatConditionBase is previewed through its
 * Appearance. When AppearanceImage is set, it is tiled under the appearance fill before the border
 * and sample text are drawn.
 */
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
namespace DevExpress.XtraEditors.Design {
	[ToolboxItem(false)]
	public class AppearancesPreview : GroupControl {
		public AppearancesPreview() : this(null) {
		}
		public AppearancesPreview(Image image) {
			Text = "Appearance Preview:";
			appearanceImage = image;
			DockPadding.All = 8;
		}
		object[] appearances;
		/// <summary>
		/// The array is kept as given and read on the next repaint, so later changes to it also
		/// show up after any invalidation.
		/// </summary>
		public void SetAppearance(object[] objects) {
			this.appearances = objects;
			Invalidate();
		}
		Image appearanceImage = null;
		[DefaultValue(null)]
		public Image AppearanceImage {
			get { return appearanceImage;}
			set { appearanceImage = value;}
		}
		protected override void OnPaint(PaintEventArgs e) {
			base.OnPaint (e);
			Rectangle bounds = DisplayRectangle;
			string text = "";
			// A null array also takes the else branch, and the null check further down then
			// overwrites its message.
			if(appearances != null && appearances.Length == 1) {
				AppearanceObject app = appearances[0] as AppearanceObject;
				if(app == null) {
					StyleFormatConditionBase styleObj = appearances[0] as StyleFormatConditionBase;
					if(styleObj != null) app = styleObj.Appearance;
				}
				if(app != null) {
					// An appearance that enables none of back color, fore color or font is
					// reported as empty rather than drawn.
					if(app.Options.UseBackColor || app.Options.UseForeColor || app.Options.UseFont) {
						GraphicsCache cache = new GraphicsCache(e.Graphics);
						// The texture goes down first so the appearance fill is drawn over it.
						if(AppearanceImage != null) {
							using(TextureBrush brush = new TextureBrush(AppearanceImage)) {
								e.Graphics.FillRectangle(brush, bounds);
							}
						}
						app.FillRectangle(cache, bounds);
						if(app.BorderColor != Color.Empty) 
							e.Graphics.DrawRectangle(new Pen(app.GetBorderBrush(cache), 1), bounds);
						// Shrinks the text area by 8 pixels on each side, so a 200x100 area
						// becomes 184x84.
						bounds.Inflate(-8, -8);
						app.DrawString(cache, "Appearance Object Preview", bounds, app.GetForeBrush(cache), app.GetStringFormat());
						cache.Dispose();
						return;
					}
				}
				text = "The appearance object is empty.";
			}
			else
				text = "More than one object is selected.";
			// Replaces the "more than one" message, which null input also reaches.
			if(appearances == null)
				text = "None selected.";
			if(text != "") {
				using(StringFormat fmt = new StringFormat()) {
					GraphicsCache cache = new GraphicsCache(e);
					fmt.Alignment = fmt.LineAlignment = StringAlignment.Center; 
					cache.DrawString(text, AppearanceObject.DefaultFont, SystemBrushes.ControlText, bounds, fmt);
					cache.Dispose();
				}
			}
		}
	}
}
