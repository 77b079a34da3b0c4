/*
 * Supplies a progress panel with its loading image and a lazily built animator, and tears both
 * down on demand. The image comes from the panel's skin when the skin defines a usable LoadingBig
 * element, and from the animator's built-in big image otherwise. Reset and Dispose both clear the
 * two caches, so the next access rebuilds them from the panel's current look and feel.
 */
namespace DevExpress.XtraWaitForm {
    using System;
	using System.Drawing;
	using DevExpress.XtraEditors.Drawing;
	using DevExpress.Skins;
    
    using DevExpress.Utils.Drawing;
	using System.Windows.Forms;
	using System.Drawing.Drawing2D;
	using System.Drawing.Text;
	using DevExpress.Utils.Text;
    using DevExpress.Data.Utils;
    using System.Runtime.CompilerServices;

    internal class LoadingAnimationHelper : IDisposable {
        public LoadingAnimationHelper(ProgressPanel progressPanel) {
            this.ProgressPanel = progressPanel;
        }
        ~LoadingAnimationHelper() {
            Dispose(false);
        }
        LoadingAnimator animatorCore;
        public LoadingAnimator Animator {
            get {
                if(animatorCore == null) {
                    // The animator is built with whatever Image returns at this moment, so a later
                    // image change reaches it only after Reset.
                    animatorCore = new LoadingAnimator(ProgressPanel, Image);
                }
                return animatorCore;
            }
        }
        Image imageCore;
        public Image Image {
            get {
                if(imageCore != null) return imageCore;
                SkinElement skinElement = CommonSkins.GetSkin(ProgressPanel.LookAndFeel)["LoadingBig"];
                // Each level is checked so that a skin without the element, or with an element
                // that has no picture, falls back to the default image.
                if(skinElement != null && skinElement.Image != null && skinElement.Image.Image != null)
                    imageCore = skinElement.Image.Image;                
                else
                    imageCore = LoadingAnimator.LoadingImageBig;                
                return imageCore;
            }
        }
        public ProgressPanel ProgressPanel { get; set; }
        public void Reset() {
            Dispose(true);
        }
        #region IDisposable Members
        /// <summary>
        /// Only an explicit dispose touches the animator. On the finalizer path the fields are just
        /// dropped, because the animator may already have been finalized.
        /// </summary>
        protected virtual void Dispose(bool disposing) {
            if(disposing && animatorCore != null) {
                // The running animation is halted before the animator's resources are released.
                animatorCore.StopAnimation();
                animatorCore.Dispose();
            }
            imageCore = null;
            animatorCore = null;
        }
        public void Dispose() {
            Dispose(true);
        }
        #endregion
    }
}
