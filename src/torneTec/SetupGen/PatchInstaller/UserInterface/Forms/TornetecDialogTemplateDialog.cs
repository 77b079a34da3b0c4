using System;
using System.Windows.Forms;

namespace torneTec.SetupGen.PatchInstaller.UserInterface.Forms
{
    /// <summary>
    /// Form reuseable template for torneTec dialogs with additional wizard buttons. Provides an easy
    /// replacement for intended Save-/ Cancel buttons using a set of buttons for navigation.
    /// Alignment of buttons is next to each other on the bottom bar. The top bar provides
    /// templates for:
    ///     - left image
    ///     - headline 
    ///     - headline text
    /// If the layout doesn't fit the use-case must draw the missing UI-Elements on its own.
    /// Designed for VS-Visual Studios Designer
    /// </summary>
    public partial class TornetecDialogTemplateDialog : Form
    {
        public TornetecDialogTemplateDialog()
        {
            InitializeComponent();
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            // Next is the AcceptButton, so Enter also ends the dialog with OK.
            DialogResult = DialogResult.OK;
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            // Back is reported as Retry, so callers of ShowDialog must read Retry as a step
            // backwards. Assigning DialogResult closes the modal form.
            DialogResult = DialogResult.Retry;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Esc reaches this result as well, since this button is the CancelButton.
            DialogResult = DialogResult.Cancel;
        }
    }
}
