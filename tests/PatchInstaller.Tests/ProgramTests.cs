/*
 * Drives the PatchInstaller program in-process. Run resets the parsed-options flag and the error
 * flag, starts a WinForms timer and calls Main, and the timer handler acts on the visible top form
 * while Main blocks in its dialogs. The tests check help and usage output with their exit codes,
 * direct command-line parsing, the one-time internal error dialog, and that each form keeps its
 * controls inside its client area.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using torneTec.SetupGen.Bootstrapper.UserInterface.Forms;
using torneTec.SetupGen.PatchInstaller.CommandLine;
using torneTec.SetupGen.PatchInstaller.UserInterface.Forms;
using Xunit;
using Program = torneTec.SetupGen.PatchInstaller.PatchInstaller;

namespace PatchInstaller.Tests
{
    public class ProgramTests
    {
        /// <summary>
        /// Runs the program on this thread. A timer, which ticks inside the program's modal dialogs,
        /// hands the topmost window to onWindow, which may close it or throw.
        /// </summary>
        static int Run(Action<Form> onWindow, params string[] args)
        {
            // The command line is parsed once per process; each test starts a fresh run.
            typeof(Options).GetProperty("IsInitialized").SetValue(null, false);
            // The error flag is static, and resetting it keeps a previous test's error out of this
            // run.
            Program.MainResultErrorReported = false;
            // A Forms timer ticks on this thread's message loop, which the program's modal dialogs
            // keep running.
            using (var timer = new Timer { Interval = 200 })
            {
                timer.Tick += (s, e) =>
                {
                    // The last visible form in Application.OpenForms is taken as the top one; with
                    // none visible the tick does nothing.
                    Form top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible);
                    if (top != null)
                        onWindow(top);
                };
                timer.Start();
                return Program.Main(args);
            }
        }

        /// <summary>
        /// Yields the control, then all its descendants depth first.
        /// </summary>
        static IEnumerable<Control> All(Control c) => new[] { c }.Concat(c.Controls.Cast<Control>().SelectMany(All));

        /// <summary>
        /// Joins the Text of a control and of every descendant, one per line.
        /// </summary>
        static string Texts(Control c) => string.Join("\n", All(c).Select(x => x.Text));

        [Fact]
        public void HelpShowsTheUsageAndEndsWithoutError()
        {
            string shown = null;
            // Closing the usage window lets -h end with 0.
            int rc = Run(f => { shown = Texts(f); f.Close(); }, "-h");
            Assert.Equal(0, rc);
            Assert.Contains("Usage: ", shown);
            Assert.Contains("--install", shown);
            Assert.Contains("--ignorependingreboot", shown);
        }

        [Theory]
        [InlineData("--Install", "x")]                      // names are case-sensitive
        [InlineData("--install", "a", "--uninstall", "b")]  // the commands exclude each other
        [InlineData("--uninstall", "a")]                    // --uninstall needs --version
        public void WrongOrConflictingOptionShowsTheUsageAndFails(params string[] args)
        {
            int usages = 0;
            // Each window showing Usage: counts once; the run must show it just once and return 2.
            int rc = Run(f => { usages += Texts(f).Contains("Usage: ") ? 1 : 0; f.Close(); }, args);
            Assert.Equal(2, rc);
            Assert.Equal(1, usages);
        }

        [Fact]
        public void ValuesWithSpacesArriveWhole()
        {
            // Same reset as in Run, since the parser keeps its result for the process.
            typeof(Options).GetProperty("IsInitialized").SetValue(null, false);
            // A slash prefix is accepted like --, and a path with spaces stays one value.
            Assert.True(Options.ParseCommandLine(new[] { "/install", @"C:\Program Files\Product X", "--nogui", "--noreboot" }, false));
            Assert.Equal(@"C:\Program Files\Product X", Options.ClOptions.Install);
            Assert.True(Options.ClOptions.NoGui && Options.ClOptions.NoReboot);
        }

        [Fact]
        public void UnhandledExceptionIsShownOnceAndSetsTheErrorFlag()
        {
            var errors = new List<string>();
            int thrown = 0;
            // Throws on the first two paints it handles, then does nothing.
            PaintEventHandler broken = (s, e) => { if (thrown++ < 2) throw new InvalidOperationException("broken on purpose"); };
            int rc = Run(f =>
            {
                // On the first tick the handler is attached, after a removal so it is never
                // attached twice, and the form is repainted. The error dialog is recorded and
                // closed. After one throw the form is repainted again, and after two it is closed.
                // Only one error dialog may appear in all.
                if (f is InternalErrorDialog) { errors.Add(Texts(f)); f.Close(); }
                else if (thrown == 0) { f.Paint -= broken; f.Paint += broken; f.Invalidate(); }
                else if (thrown >= 2) f.Close();
                else f.Invalidate();
            }, "-h");
            // Only bit 2 of the result is checked.
            Assert.Equal(2, rc & 2);
            Assert.Contains("An unhandled exception occurred.", Assert.Single(errors));
            Assert.Contains("broken on purpose", errors[0]);
        }

        [Fact]
        public void EachWindowOpensReadableWithItsTexts()
        {
            var windows = new Dictionary<Form, string>
            {
                { new MainBackgroundForm(), "Current activity:" },
                { new SelectProductInstancesToPatchDialog(null), "Select installations" },
                { new InternalErrorDialog(), "Internal error" },
                { new TornetecDialogTemplateDialog(), "&Next >" },
                { new TornetecLastMinuteInfoDialog(), "Important information" },
            };
            foreach (var window in windows)
            {
                using (Form form = window.Key)
                {
                    form.Show();
                    Assert.Equal("torneTec Update", form.Text);
                    Assert.Contains(window.Value, Texts(form));
                    // Skip(1) leaves out the form itself; each visible control's rectangle, mapped
                    // into the form's client coordinates, must be non-empty and lie inside the
                    // client area.
                    foreach (Control c in All(form).Skip(1).Where(c => c.Visible))
                    {
                        Rectangle r = form.RectangleToClient(c.RectangleToScreen(c.ClientRectangle));
                        Assert.True(!r.IsEmpty && form.ClientRectangle.Contains(r), form.Name + "." + c.Name + " lies outside " + r);
                    }
                }
            }
        }
    }
}
