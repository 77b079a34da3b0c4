using System.Windows.Forms;

namespace DevExpress.XtraEditors.Senders {
    /// <summary>
    /// Provides methods to detect french keyboard layout
    /// </summary>
    public class FrenchKeyboardDetector {
        /// <summary>
        /// Indicates whether user working with French keyboard now or not
        /// </summary>
        public static bool IsFrenchKeyboard {
            get {
                // Read on every call, so a layout switch shows on the next read. Only these four
                // locales count; fr-CA or fr-CH fall to default and return false.
                switch (InputLanguage.CurrentInputLanguage.Culture.LCID) {
                    case 0x040C: // "fr-FR"
                    case 0x080C: // "fr-BE"
                    case 0x140C: // "fr-LU"
                    case 0x180C: // "fr-MC"
                        return true;
                    default:
                        return false;
                }
            }
        }
    }
}
