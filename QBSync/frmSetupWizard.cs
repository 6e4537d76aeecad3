using System;
using System.Windows.Forms;
using System.Xml;
using QBSync.QuickBooks;

namespace QBSync
{
    /// <summary>
    /// QuickBooks Setup Wizard
    /// </summary>
    public partial class frmSetupWizard : Form
    {
        /// <summary>
        /// Setup Wizard Constructor, showing the company file already chosen
        /// </summary>
        public frmSetupWizard()
        {
            InitializeComponent();
            txtCompanyFile.Text = Common.Settings.IsQuickBooksFileNull() ? "" : Common.Settings.QuickBooksFile;
        }

        /// <summary>
        /// Choose the QuickBooks company file
        /// </summary>
        /// <param name="sender">Sender Object</param>
        /// <param name="e">Event</param>
        private void btnBrowse_Click(object sender, EventArgs e)
        {
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                txtCompanyFile.Text = openFileDialog1.FileName;
            }
        }

        /// <summary>
        /// Connects to the company file and, on success, stores the file, the company name and the
        /// finished setup in the settings; a failed connection shows QuickBooks' message and the
        /// wizard stays open.
        /// </summary>
        /// <param name="sender">Sender Object</param>
        /// <param name="e">Event</param>
        private void btnConnect_Click(object sender, EventArgs e)
        {
            string strCompanyFile = txtCompanyFile.Text.Trim();
            this.Cursor = Cursors.WaitCursor;
            try
            {
                string strCompanyName;
                QBConnection.StartQBSession(strCompanyFile);
                try
                {
                    strCompanyName = GetCompanyName();
                }
                finally
                {
                    QBConnection.EndQBSession();
                }

                Common.Settings.QuickBooksFile = strCompanyFile;
                Common.Settings.QBCompanyName = strCompanyName;
                Common.Settings.QBSetupWizard = true;
                QBSync.Data.dsQBSyncTableAdapters.SettingsTableAdapter daSettings = new QBSync.Data.dsQBSyncTableAdapters.SettingsTableAdapter();
                daSettings.Update(Common.Settings);

                this.DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Common.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Reads the company name of the open session with a CompanyQueryRq
        /// </summary>
        /// <returns>CompanyRet/CompanyName, or "" when the answer has none</returns>
        private string GetCompanyName()
        {
            XmlDocument doc = new XmlDocument();
            doc.AppendChild(doc.CreateXmlDeclaration("1.0", Common.XMLEncoding, null));
            doc.AppendChild(doc.CreateProcessingInstruction("qbxml", "version=\"" + Common.QuickBookVersion + "\""));
            XmlElement outer = doc.CreateElement("QBXML");
            doc.AppendChild(outer);
            XmlElement inner = doc.CreateElement("QBXMLMsgsRq");
            outer.AppendChild(inner);
            inner.SetAttribute("onError", "stopOnError");
            inner.AppendChild(doc.CreateElement("CompanyQueryRq"));

            XmlDocument rspDoc = new XmlDocument();
            rspDoc.LoadXml(QBConnection.ProcessRequest(doc.OuterXml));
            XmlNode nameNode = rspDoc.SelectSingleNode("//CompanyRet/CompanyName");
            return nameNode == null ? "" : nameNode.InnerText;
        }
    }
}
