/*
 * Defines the thread managers that SplashScreenManager uses for three kinds of forms, and each one
 * reports its own FormName to ThreadManagerBase. The splash-screen manager switches its form to
 * image mode when an image is set. When that form closes, the manager activates the parent form
 * and then disposes itself. The layer manager builds its form by reflection instead of through the
 * base class.
 */
using System;
using System.Windows.Forms;
namespace DevExpress.XtraSplashScreen {
    internal class SplashScreenThreadManager : ThreadManagerBase {
        public SplashScreenThreadManager(SplashScreenManager manager)
            : base(manager) {
        }
        /// <summary>
        /// This runs after the base setup, so Form is already in place. Image mode is applied only
        /// when the form is a SplashScreen and an image is configured, and the FormClosed
        /// subscription ties this manager's lifetime to the form.
        /// </summary>
        protected override void InitForm() {
            base.InitForm();
            SplashScreen form = Form as SplashScreen;
            if ((Form.Properties.Image != null) && (form != null)) {
                form.ShowMode = ShowMode.Image;
                form.SplashImage = Form.Properties.Image;
            }
            Form.FormClosed += new FormClosedEventHandler(Form_FormClosed);
        }
        protected override void Dispose(bool disposing) {
            if (Form != null) {
                // A new delegate for the same method on the same instance compares equal, so this
                // removes the handler that InitForm added.
                Form.FormClosed -= new FormClosedEventHandler(Form_FormClosed);
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// The order matters: the parent is activated first, and then this manager disposes itself,
        /// which also unhooks this handler.
        /// </summary>
        void Form_FormClosed(object sender, FormClosedEventArgs e) {
            ActivateParentForm();
            Dispose();
        }
        void ActivateParentForm() {
            if(!SplashScreenManager.ActivateParentOnSplashFormClosing)
                return;
            Form parentForm = Manager.Properties.ParentForm;
            // Invoke runs Activate on the thread that owns the parent's handle, which may not be
            // the thread raising the closed event. IsHandleCreated keeps Invoke from being called
            // on a form that has no handle yet.
            if(parentForm != null && parentForm.IsHandleCreated)
                parentForm.Invoke(new ScreenAction(parentForm.Activate));
        }
        public override string FormName {
            get { return "Splash Screen"; }
        }
    }
    internal class SplashScreenLayerThreadManager : ThreadManagerBase {
        public SplashScreenLayerThreadManager(SplashScreenManager manager)
            : base(manager) {
        }
        protected override DevExpress.XtraSplashForm.SplashFormBase CreateForm() {
            // The form type needs a constructor that takes the image and the user-location flag in
            // that order, because Activator matches the constructor to these arguments.
            return (DevExpress.XtraSplashForm.SplashFormBase)Activator.CreateInstance(Manager.SplashFormType, new object[] { Manager.Properties.Image, this.ShouldUseUserLocationSettings });
        }
        public override string FormName {
            get { return "Image"; }
        }
    }
    internal class WaitFormThreadManager : ThreadManagerBase {
        public WaitFormThreadManager(SplashScreenManager manager)
            : base(manager) {
        }
        public override string FormName {
            get { return "Wait Form"; }
        }
    }
}
