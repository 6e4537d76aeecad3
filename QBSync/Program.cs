using System;
using System.Windows.Forms;

namespace QBSync
{
    /// <summary>
    /// Program entry point
    /// </summary>
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// The local database is created by the table adapters on first use, when frmMain loads its settings.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new frmMain());
        }

        /// <summary>
        /// FormClosed handler of the dialogs that show message boxes. Mono keeps each closed message
        /// box as an owned form of the form that showed it; releasing them stops their finalizers
        /// from laying out the undisposed dialog at exit, after its fonts are gone.
        /// </summary>
        /// <param name="sender">The closed dialog</param>
        /// <param name="e">Event</param>
        internal static void ReleaseOwnedForms(object sender, FormClosedEventArgs e)
        {
            foreach (Form ownedForm in ((Form)sender).OwnedForms)
            {
                ownedForm.Owner = null;
            }
        }
    }
}
