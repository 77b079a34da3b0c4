/*
 * Holds the settings of a color-pick editor on top of the base color-edit settings: an automatic
 * color and its caption, a web-safe flag, a tooltip format, color-dialog options and two fixed
 * palettes. Each scalar setter ignores an unchanged value and otherwise calls OnPropertiesChanged.
 * The constructor builds the palettes by wrapping lazily built two-dimensional arrays in
 * Matrix<Color>, through virtual factory methods a subclass can override. TooltipShowing handlers
 * live in the inherited Events list under a static key. Assign copies both the settings and those
 * handlers, and RaiseTooltipShowing invokes them with GetEventSender() as the sender.
 */
using System;
using System.Drawing;
using DevExpress.XtraEditors.ColorPickEditControl;
using DevExpress.XtraEditors.Controls;
using DevExpress.Utils;
using DevExpress.Accessibility;
using System.ComponentModel;

namespace DevExpress.XtraEditors.Repository
{
    // <summary>
    // Represents a repository item used to create a ColorPickEdit control at run time.
    // </summary>
    public class RepositoryItemColorPickEdit : RepositoryItemColorEdit
    {
        /// <summary>
        /// Backing fields for the four scalar properties. Assign writes them directly, so copying
        /// settings skips the per-setter change notification.
        /// </summary>
        Color autoColor;
        string autoColorBtnCaption;
        bool showWebSafeColors;
        ColorTooltipFormat tooltipFormat;

        /// <summary>
        /// Calls virtual factories (CreateColorDialogOptions, CreateThemeColors,
        /// CreateStandardColors) before any subclass constructor body runs, so overrides must not
        /// depend on fields a subclass constructor sets.
        /// </summary>
        public RepositoryItemColorPickEdit()
        {
            autoColor = Color.Black;
            showWebSafeColors = false;
            tooltipFormat = ColorTooltipFormat.Argb;
            // Taken from the active localizer at construction time;
            // ShouldSerializeAutomaticColorButtonCaption compares against the localized string
            // current at serialization time.
            autoColorBtnCaption = DefaultAutomaticColorButtonCaption;

            // ThemeColors and StandardColors have private setters, so this constructor is the only
            // place they are assigned.
            ColorDialogOptions = CreateColorDialogOptions();
            ThemeColors = CreateThemeColors();
            StandardColors = CreateStandardColors();
        }
        // <summary>
        // Gets or sets the color that is used when the AutomaticColor item is clicked.
        // </summary>
        // <value>A Color value specifying automatic color.</value>
        [DefaultValue(typeof(Color), "Black")]
        [DevExpressXtraEditorsLocalizedDescription("RepositoryItemColorPickEditAutomaticColor")]
        public virtual Color AutomaticColor
        {
            get { return autoColor; }
            set
            {
                // An equal value returns early, so for example setting Black on a fresh item
                // raises no OnPropertiesChanged.
                if (autoColor == value) return;
                autoColor = value;
                OnPropertiesChanged();
            }
        }
        // <summary>
        // Gets or sets the caption of the AutomaticColor item.
        // </summary>
        // <value>A string value specifying the automatic color item caption.</value>
        [DevExpressXtraEditorsLocalizedDescription("RepositoryItemColorPickEditAutomaticColorButtonCaption")]
        public virtual string AutomaticColorButtonCaption
        {
            get { return autoColorBtnCaption; }
            set
            {
                // Compares by string value, so assigning an equal caption from another string
                // instance raises no change; a null caption is stored and raises a change like any
                // other new value.
                if (autoColorBtnCaption == value) return;
                autoColorBtnCaption = value;
                OnPropertiesChanged();
            }
        }
        // <summary>
        // Gets or sets whether the PredefinedColorPickEdit displays Web-safe colors.
        // </summary>
        // <value>true, if the editor displays Web-safe colors; otherwise, false.</value>
        [
        DXCategory(CategoryName.Appearance),
        DefaultValue(false)
        ]
        public virtual bool ShowWebSafeColors
        {
            get { return showWebSafeColors; }
            set
            {
                // Same pattern: only a real change reaches OnPropertiesChanged.
                if (showWebSafeColors == value) return;
                showWebSafeColors = value;
                OnPropertiesChanged();
            }
        }
        // <summary>
        // Gets or sets whether to display RBG or HSB values when a user hovers over color boxes within the shown window.
        // </summary>
        // <value>An ColorTooltipFormat object.</value>
        [
        DefaultValue(ColorTooltipFormat.Argb),
        DXCategory(CategoryName.Appearance),
        DevExpressXtraEditorsLocalizedDescription("RepositoryItemColorPickEditTooltipFormat")
        ]
        public virtual ColorTooltipFormat TooltipFormat
        {
            get { return tooltipFormat; }
            set
            {
                // Only a real change of format reaches OnPropertiesChanged.
                if (tooltipFormat == value) return;
                tooltipFormat = value;
                OnPropertiesChanged();
            }
        }
        // <summary>
        // Gets the collection of theme colors.
        // </summary>
        // <value>The collection of theme colors.</value>
        [
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        DevExpressXtraEditorsLocalizedDescription("RepositoryItemColorPickEditThemeColors")
        ]
        public Matrix<Color> ThemeColors { get; private set; }
        // <summary>
        // Gets the collection of standard colors.
        // </summary>
        // <value>The collection of standard colors.</value>
        [
        DevExpressXtraEditorsLocalizedDescription("RepositoryItemColorPickEditStandardColors"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Browsable(false)
        ]
        public Matrix<Color> StandardColors { get; private set; }
        /// <summary>
        /// Wraps the palette returned by ThemeColorsArray. Override this or CreateThemeColorsCore
        /// to supply another palette; the result is fixed after construction.
        /// </summary>
        protected virtual Matrix<Color> CreateThemeColors()
        {
            return Matrix<Color>.FromArray(ThemeColorsArray);
        }
        /// <summary>
        /// Same pattern as CreateThemeColors, over StandardColorsArray.
        /// </summary>
        protected virtual Matrix<Color> CreateStandardColors()
        {
            return Matrix<Color>.FromArray(StandardColorsArray);
        }
        // <summary>
        // Gets or sets the parameters used by the ColorDialog.
        // </summary>
        // <value>The parameters used by the ColorDialog.</value>
        [
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        DevExpressXtraEditorsLocalizedDescription("RepositoryItemColorPickEditColorDialogOptions")
        ]
        public ColorDialogOptions ColorDialogOptions { get; set; }
        // <summary>
        // Occurs when a tooltip for a color box is about to be displayed.
        // </summary>
        [
        DXCategory(CategoryName.Events)
        ]
        public event EventHandler<ColorPickEditTooltipShowingEventArgs> TooltipShowing
        {
            // Handlers are kept in the Events list under the static tooltipShowing key rather than
            // in a delegate field, which lets Assign and RaiseTooltipShowing reach them by that
            // key.
            add { Events.AddHandler(tooltipShowing, value); }
            remove { Events.RemoveHandler(tooltipShowing, value); }
        }
        protected virtual ColorDialogOptions CreateColorDialogOptions()
        {
            return new ColorDialogOptions();
        }
        protected virtual bool ShouldSerializeAutomaticColorButtonCaption()
        {
            // The caption is written only when it differs from the localized default, so a caption
            // left at its default follows the active localizer.
            return AutomaticColorButtonCaption != DefaultAutomaticColorButtonCaption;
        }
        protected virtual void ResetAutomaticColorButtonCaption()
        {
            AutomaticColorButtonCaption = DefaultAutomaticColorButtonCaption;
        }
        protected virtual string DefaultAutomaticColorButtonCaption
        {
            // Read anew on every access, so the result tracks whichever localizer is active at
            // that moment.
            get { return Localizer.Active.GetLocalizedString(StringId.ColorPickPopupAutomaticItemCaption); }
        }

        // <summary>
        // Copies the settings from an existing RepositoryItemColorEdit instance.
        // </summary>
        // <param name="item">The RepositoryItem from which to copy the settings.</param>
        public override void Assign(RepositoryItem item)
        {
            // Null when item is not a RepositoryItemColorPickEdit; base.Assign still runs for it.
            RepositoryItemColorPickEdit source = item as RepositoryItemColorPickEdit;
            // BeginUpdate here and EndUpdate in finally bracket the whole copy, including the
            // early return below and any exception thrown by base.Assign.
            BeginUpdate();
            try
            {
                base.Assign(item);
                // For a plain color-edit item only the base settings are copied; the return still
                // passes through finally, so EndUpdate runs.
                if (source == null) return;
                autoColor = source.AutomaticColor;
                autoColorBtnCaption = source.AutomaticColorButtonCaption;
                showWebSafeColors = source.ShowWebSafeColors;
                tooltipFormat = source.TooltipFormat;

                // Adds the source item's TooltipShowing handlers to this item's list under the
                // same key.
                Events.AddHandler(tooltipShowing, source.Events[tooltipShowing]);
                // Copies into the existing options object rather than replacing it;
                // ColorDialogOptions.Assign clones FormIcon, so the two items do not share one
                // Icon instance.
                ColorDialogOptions.Assign(source.ColorDialogOptions);
            }
            finally
            {
                EndUpdate();
            }
        }
        public virtual void RaiseTooltipShowing(ColorPickEditTooltipShowingEventArgs e)
        {
            // With no handler registered the event is silently skipped. Handlers may rewrite
            // e.TitleText and e.ContentText, which have public setters; e.Color and e.Format are
            // read-only.
            EventHandler<ColorPickEditTooltipShowingEventArgs> handler = (EventHandler<ColorPickEditTooltipShowingEventArgs>)Events[tooltipShowing];
            if (handler != null) handler(GetEventSender(), e);
        }
        // <summary>
        // Returns a string that represents the editor's registered name.
        // </summary>
        // <returns>A string that represents the editor's registered name.</returns>
        public override string EditorTypeName { get { return "ColorPickEdit"; } }


        #region Colors array

        /// <summary>
        /// Static key object, compared only by identity, shared by every instance for looking up
        /// TooltipShowing handlers in Events.
        /// </summary>
        static readonly object tooltipShowing = new object();

        /// <summary>
        /// Caches filled on first access through ThemeColorsArray and StandardColorsArray.
        /// </summary>
        Color[,] themeColorsArrayCore;
        Color[,] standardColorsArrayCore;
        protected Color[,] ThemeColorsArray
        {
            // Builds the array once through the virtual CreateThemeColorsCore; later reads return
            // the same array instance, so changes made to its elements persist.
            get
            {
                if (themeColorsArrayCore == null)
                    themeColorsArrayCore = CreateThemeColorsCore();
                return themeColorsArrayCore;
            }
        }
        /// <summary>
        /// Fills a grid of 6 rows by 10 columns. FromArgb with three arguments gives each color
        /// full alpha of 255.
        /// </summary>
        protected virtual Color[,] CreateThemeColorsCore()
        {
            Color[,] colors = new Color[6, 10];
            colors[0, 0] = Color.FromArgb(255, 255, 255);
            colors[0, 1] = Color.FromArgb(0, 0, 0);
            colors[0, 2] = Color.FromArgb(238, 236, 225);
            colors[0, 3] = Color.FromArgb(31, 73, 125);
            colors[0, 4] = Color.FromArgb(79, 129, 189);
            colors[0, 5] = Color.FromArgb(192, 80, 77);
            colors[0, 6] = Color.FromArgb(155, 187, 89);
            colors[0, 7] = Color.FromArgb(128, 100, 162);
            colors[0, 8] = Color.FromArgb(75, 172, 198);
            colors[0, 9] = Color.FromArgb(247, 150, 70);
            colors[1, 0] = Color.FromArgb(242, 242, 242);
            colors[1, 1] = Color.FromArgb(127, 127, 127);
            colors[1, 2] = Color.FromArgb(221, 217, 195);
            colors[1, 3] = Color.FromArgb(198, 217, 240);
            colors[1, 4] = Color.FromArgb(219, 229, 241);
            colors[1, 5] = Color.FromArgb(242, 220, 219);
            colors[1, 6] = Color.FromArgb(235, 241, 221);
            colors[1, 7] = Color.FromArgb(229, 224, 236);
            colors[1, 8] = Color.FromArgb(219, 238, 227);
            colors[1, 9] = Color.FromArgb(253, 234, 218);
            colors[2, 0] = Color.FromArgb(216, 216, 216);
            colors[2, 1] = Color.FromArgb(89, 89, 89);
            colors[2, 2] = Color.FromArgb(196, 189, 151);
            colors[2, 3] = Color.FromArgb(141, 179, 226);
            colors[2, 4] = Color.FromArgb(184, 204, 228);
            colors[2, 5] = Color.FromArgb(229, 185, 183);
            colors[2, 6] = Color.FromArgb(215, 227, 188);
            colors[2, 7] = Color.FromArgb(204, 193, 217);
            colors[2, 8] = Color.FromArgb(183, 221, 232);
            colors[2, 9] = Color.FromArgb(251, 213, 181);
            colors[3, 0] = Color.FromArgb(191, 191, 191);
            colors[3, 1] = Color.FromArgb(63, 63, 63);
            colors[3, 2] = Color.FromArgb(147, 137, 83);
            colors[3, 3] = Color.FromArgb(84, 141, 212);
            colors[3, 4] = Color.FromArgb(149, 179, 215);
            colors[3, 5] = Color.FromArgb(217, 150, 148);
            colors[3, 6] = Color.FromArgb(195, 214, 155);
            colors[3, 7] = Color.FromArgb(178, 162, 199);
            colors[3, 8] = Color.FromArgb(146, 205, 220);
            colors[3, 9] = Color.FromArgb(250, 192, 143);
            colors[4, 0] = Color.FromArgb(165, 165, 165);
            colors[4, 1] = Color.FromArgb(38, 38, 38);
            colors[4, 2] = Color.FromArgb(73, 68, 41);
            colors[4, 3] = Color.FromArgb(23, 54, 93);
            colors[4, 4] = Color.FromArgb(54, 96, 146);
            colors[4, 5] = Color.FromArgb(149, 55, 52);
            colors[4, 6] = Color.FromArgb(118, 146, 60);
            colors[4, 7] = Color.FromArgb(95, 73, 122);
            colors[4, 8] = Color.FromArgb(49, 133, 155);
            colors[4, 9] = Color.FromArgb(227, 108, 9);
            colors[5, 0] = Color.FromArgb(127, 127, 127);
            colors[5, 1] = Color.FromArgb(12, 12, 12);
            colors[5, 2] = Color.FromArgb(29, 27, 16);
            colors[5, 3] = Color.FromArgb(15, 36, 62);
            colors[5, 4] = Color.FromArgb(36, 64, 97);
            colors[5, 5] = Color.FromArgb(99, 36, 35);
            colors[5, 6] = Color.FromArgb(79, 97, 40);
            colors[5, 7] = Color.FromArgb(63, 49, 81);
            colors[5, 8] = Color.FromArgb(32, 88, 103);
            colors[5, 9] = Color.FromArgb(151, 72, 6);
            return colors;
        }
        protected Color[,] StandardColorsArray
        {
            get
            {
                // Built once through the virtual CreateStandardColorsCore, then the same array is
                // returned on every read.
                if (standardColorsArrayCore == null)
                    standardColorsArrayCore = CreateStandardColorsCore();
                return standardColorsArrayCore;
            }
        }
        protected virtual Color[,] CreateStandardColorsCore()
        {
            // A single row of 10 colors; FromArgb with three arguments makes each one fully
            // opaque.
            Color[,] colors = new Color[1, 10];
            colors[0, 0] = Color.FromArgb(192, 0, 0);
            colors[0, 1] = Color.FromArgb(240, 0, 0);
            colors[0, 2] = Color.FromArgb(255, 192, 0);
            colors[0, 3] = Color.FromArgb(255, 255, 0);
            colors[0, 4] = Color.FromArgb(146, 208, 80);
            colors[0, 5] = Color.FromArgb(0, 176, 80);
            colors[0, 6] = Color.FromArgb(0, 176, 240);
            colors[0, 7] = Color.FromArgb(0, 112, 192);
            colors[0, 8] = Color.FromArgb(0, 32, 96);
            colors[0, 9] = Color.FromArgb(112, 48, 160);
            return colors;
        }

        #endregion
    }
}
