using System;
using System.Windows.Forms;
using QBSync.QuickBooks;

namespace QBSync
{
    /// <summary>
    /// Export existing data from QuickBooks to a CSV file
    /// </summary>
    public partial class frmExportCSV : Form
    {
        /// <summary>
        /// Export Form Constructor
        /// </summary>
        public frmExportCSV()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Asks for the CSV file, reads the customers or vendors from QuickBooks and writes them to it
        /// </summary>
        /// <param name="sender">Sender Object</param>
        /// <param name="e">Event</param>
        private void btnExport_Click(object sender, EventArgs e)
        {
            saveFileDialog1.FileName = rdoCustomers.Checked ? "Customers.csv" : "Vendors.csv";
            if (saveFileDialog1.ShowDialog() != DialogResult.OK)
                return;

            this.Cursor = Cursors.WaitCursor;
            pgBar.Value = 0;
            try
            {
                QBConnection.StartQBSession((Common.Settings.IsQuickBooksFileNull() ? "" : Common.Settings.QuickBooksFile).Trim());
                try
                {
                    CsvExport csv = rdoCustomers.Checked ? new Customers().ExportCustomer(pgBar) : new Vendors().ExportVendor(pgBar);
                    csv.ExportToFile(saveFileDialog1.FileName);
                }
                finally
                {
                    QBConnection.EndQBSession();
                }
                this.Cursor = Cursors.Default;
                MessageBox.Show("Export completed: " + saveFileDialog1.FileName, Common.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                this.Cursor = Cursors.Default;
                MessageBox.Show(ex.Message, Common.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
    }
}
