using System;
using System.Windows.Forms;
using QBSync.Data;

namespace QBSync
{
    /// <summary>
    /// Transaction Sync History Form
    /// </summary>
    public partial class frmTransactionLog : Form
    {
        /// <summary>
        /// Transaction Log Form Constructor
        /// </summary>
        public frmTransactionLog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Lists the transaction log, newest first
        /// </summary>
        /// <param name="sender">Sender Object</param>
        /// <param name="e">Event</param>
        private void frmTransactionLog_Load(object sender, EventArgs e)
        {
            try
            {
                dsQBSync dsQBSync = new dsQBSync();
                QBSync.Data.dsQBSyncTableAdapters.TransactionLogTableAdapter daLog = new QBSync.Data.dsQBSyncTableAdapters.TransactionLogTableAdapter();
                daLog.Fill(dsQBSync.TransactionLog);
                dgvLog.DataSource = dsQBSync.TransactionLog;
            }
            catch (Exception ex)
            {
                Common.ExceptionHandler(ex);
            }
        }
    }
}
