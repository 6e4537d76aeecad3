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
    }
}
