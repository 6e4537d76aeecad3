using System;
using System.Windows.Forms;

namespace QBSync
{
    /// <summary>
    /// Sync Settings Form
    /// </summary>
    public partial class frmSettings : Form
    {
        /// <summary>
        /// Settings Form Constructor, showing the current settings
        /// </summary>
        public frmSettings()
        {
            InitializeComponent();

            txtMasjidKey.Text = Common.Settings.IsMasjidKeyNull() ? "" : Common.Settings.MasjidKey;
            numSyncTimeInterval.Value = Common.Settings.SyncTimeInterval;
            // Without a start date the sync reads from 2000-01-01, so that is what is shown.
            dtpSyncStartDate.Value = Common.Settings.IsSyncStartDateNull() ? Convert.ToDateTime("2000-01-01") : Common.Settings.SyncStartDate;
        }

        /// <summary>
        /// Saves the settings and closes with OK
        /// </summary>
        /// <param name="sender">Sender Object</param>
        /// <param name="e">Event</param>
        private void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                Common.Settings.MasjidKey = txtMasjidKey.Text.Trim();
                Common.Settings.SyncTimeInterval = Convert.ToInt32(numSyncTimeInterval.Value);
                Common.Settings.SyncStartDate = dtpSyncStartDate.Value.Date;

                QBSync.Data.dsQBSyncTableAdapters.SettingsTableAdapter daSettings = new QBSync.Data.dsQBSyncTableAdapters.SettingsTableAdapter();
                daSettings.Update(Common.Settings);

                this.DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Common.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
    }
}
