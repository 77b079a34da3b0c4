/*
 * Runs a MainBackgroundForm on its own STA background thread and message loop, and lets other
 * threads update its progress bar and labels through static methods. ShowBackgroundWindow starts
 * that thread and waits until the form is published in m_backgroundForm and formCreatedEvent is
 * set, or 10 seconds pass. The public update methods hand their work to the form thread with
 * Control.Invoke, which waits until the matching Async* method has run there; CloseForm closes the
 * form the same way and clears the shared field.
 */
namespace torneTec.SetupGen.PatchInstaller.UserInterface {
    using System;
    using System.Threading;
    using torneTec.SetupGen.Helpers.Logging;
    using torneTec.SetupGen.PatchInstaller.UserInterface.Forms;
    using System.Windows.Forms;

    public static class BackgroundWindow {
        private const string TimeFormat = "HH:mm:ss.ffffff";

        /// <summary>
        /// Written by the form thread and read by callers; volatile makes each read see the latest
        /// write. Null means no form has been published yet, or it was closed.
        /// </summary>
        private static volatile MainBackgroundForm m_backgroundForm = null;

        /// <summary>
        /// Set by the form thread after the field is assigned; being auto-reset, it releases one
        /// waiter and goes back to unsignalled.
        /// </summary>
        private static AutoResetEvent formCreatedEvent = new AutoResetEvent(false);

        public static MainBackgroundForm backgroundForm {
            get { return m_backgroundForm; }
            private set { m_backgroundForm = value; }
        }

        public static void ShowBackgroundWindow() {
            // Returns at once when a form has already been published.
            if (backgroundForm != null) {
                return;
            }

            Log.Logger.Trace("Creating BackgroundWindow thread. ({0})", DateTime.Now.ToString(TimeFormat));
            Thread formThread = new Thread(ShowFormThread);
            // Background, so this thread does not keep the process running once the foreground
            // threads end; STA is set before Start, as Windows Forms needs.
            formThread.IsBackground = true;
            formThread.SetApartmentState(ApartmentState.STA);
            formThread.Start();

            Log.Logger.Trace("Waiting for the thread to create the form. ({0})", DateTime.Now.ToString(TimeFormat));
            // Waits at most 10000 ms. On timeout it only logs and returns; the field stays null
            // until the thread publishes, so update calls made before then are skipped.
            if (!formCreatedEvent.WaitOne(10000, false)) {
                Log.Logger.Error("Timed out waiting for thread to create the form. ({0})", DateTime.Now.ToString(TimeFormat));
                return;
            }

            Log.Logger.Trace("Form created. ({0})", DateTime.Now.ToString(TimeFormat));
            Thread.Sleep(500);
            Log.Logger.Trace("Form created, after sleep. ({0})", DateTime.Now.ToString(TimeFormat));
        }
        
        private static void ShowFormThread() {
            Log.Logger.Trace("Thread BackgroundForm: before create form. ({0})", DateTime.Now.ToString(TimeFormat));
            MainBackgroundForm form = new MainBackgroundForm();
            Log.Logger.Trace("Thread BackgroundForm: after create form, before sleep. ({0})", DateTime.Now.ToString(TimeFormat));
            Application.DoEvents();
            Thread.Sleep(500);
            // Published only after the 500 ms pause and just before the signal, so the waiting
            // caller sees a non-null form once released.
            backgroundForm = form;
            Log.Logger.Trace("Thread BackgroundForm: form created. ({0})", DateTime.Now.ToString(TimeFormat));
            formCreatedEvent.Set();
            // Shows the form and blocks in its message loop until the form closes; this is where
            // the Async* methods passed to Invoke execute.
            Application.Run(backgroundForm);
        }
        
        public static void CloseForm() {
            // Invoke waits for AsyncCloseForm to run on the form thread, which needs the field
            // still set; only then is it cleared, letting ShowBackgroundWindow start a new form
            // later.
            backgroundForm.Invoke(new AsyncCloseDelegate(AsyncCloseForm));
            backgroundForm = null;
        }

        private static void AsyncCloseForm() {
            backgroundForm.Close();
        }
        
        public static void ShowProgressBar() {
            if (backgroundForm != null) {
                backgroundForm.Invoke(new AsyncShowProgressBarDelegate(AsyncShowProgressBar));
            }
        }

        private static void AsyncShowProgressBar() {
            if (backgroundForm != null) {
                backgroundForm.pnlProgress.Visible = true;
            }
        }
        
        public static void HideProgressBar() {
            if (backgroundForm != null) {
                backgroundForm.Invoke(new AsyncHideProgressBarDelegate(AsyncHideProgressBar));
            }
        }

        private static void AsyncHideProgressBar() {
            if (backgroundForm != null) {
                backgroundForm.pnlProgress.Visible = false;
            }
        }
        
        public static void SetProgressBarMaximum(int maxValue) {
            if (backgroundForm != null) {
                backgroundForm.Invoke(new AsyncSetProgressBarMaximumDelegate(AsyncSetProgressBarMaximum), maxValue);
            }
        }

        private static void AsyncSetProgressBarMaximum(int maxValue) {
            backgroundForm.pbarProgress.Maximum = maxValue;
            backgroundForm.lblProgressTotal.Text = maxValue.ToString();
        }
        
        public static void SetProgressBarValue(uint value) {
            if (backgroundForm != null) {
                backgroundForm.Invoke(new AsyncSetProgressBarValueDelegate(AsyncSetProgressBarValue), value);
            }
        }

        /// <summary>
        /// The uint is cast to int and must lie within the bar's Minimum and Maximum, as
        /// ProgressBar.Value rejects anything outside.
        /// </summary>
        private static void AsyncSetProgressBarValue(uint value) {
            backgroundForm.pbarProgress.Value = (int)value;
            backgroundForm.lblProgressCount.Text = value.ToString();
        }
        
        public static void ProgressBarIncrement(int increment) {
            if (backgroundForm != null) {
                backgroundForm.Invoke(new AsyncProgressBarIncrementDelegate(AsyncProgressBarIncrement), increment);
            }
        }

        private static void AsyncProgressBarIncrement(int increment) {
            ProgressBar bar = backgroundForm.pbarProgress;
            // Clamps instead of throwing: at Value 95, Maximum 100 and increment 10, the sum 105
            // is logged and cut to 100; a sum below Minimum is raised to Minimum.
            int newValue = bar.Value + increment;
            if (newValue > bar.Maximum) {
                Log.Logger.Info("Can't increment the ProgressBar from {0} to {1}. Setting value to {2}.", bar.Value, newValue, bar.Maximum);
                newValue = bar.Maximum;
            } else if (newValue < bar.Minimum) {
                Log.Logger.Info("Can't increment the ProgressBar from {0} to {1}. Setting value to {2}.", bar.Value, newValue, bar.Minimum);
                newValue = bar.Minimum;
            }
            bar.Value = newValue;
            backgroundForm.lblProgressCount.Text = newValue.ToString();
        }
        
        public static void SetBackgroundLblText(string lblText) {
            if (backgroundForm != null) {
                backgroundForm.Invoke(new AsyncSetBackgroundLblTextDelegate(AsyncSetBackgroundLblText), lblText);
            }
        }

        private static void AsyncSetBackgroundLblText(string lblText) {
            backgroundForm.lblDisplaynameSetupInfo.Text = lblText;
        }
        
        public static void SetProgressBarActivity(string activity) {
            if (backgroundForm != null) {
                backgroundForm.Invoke(new AsyncSetProgressBarActivityDelegate(AsyncSetProgressBarActivity), activity);
            }
        }

        private static void AsyncSetProgressBarActivity(string activity) {
            backgroundForm.lblActivity.Text = activity;
        }

        /// <summary>
        /// Invoke's argument array is matched against these signatures, so the boxed int, uint or
        /// string each caller passes must fit its delegate.
        /// </summary>
        private delegate void AsyncCloseDelegate();

        private delegate void AsyncHideProgressBarDelegate();
        
        private delegate void AsyncProgressBarIncrementDelegate(int increment);
        
        private delegate void AsyncSetBackgroundLblTextDelegate(string lblText);
        
        private delegate void AsyncSetProgressBarActivityDelegate(string activity);
        
        private delegate void AsyncSetProgressBarMaximumDelegate(int maxValue);
        
        private delegate void AsyncSetProgressBarValueDelegate(uint value);

        private delegate void AsyncShowProgressBarDelegate();
    }
}
