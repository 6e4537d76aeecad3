/*
 * Pushes records from a web service into a QB company file on a BackgroundWorker, started either
 * by a Windows Forms timer or by the Sync Now button. Load copies the first settings row into the
 * shared Common.Settings, runs the setup wizard when needed and sets up the timer. Each tick or
 * click clears the status box and calls RunWorkerAsync unless a run is already busy. Sync opens a
 * QB session and works through each checked section in a fixed order (customers, vendors,
 * accounts, sales, deposits, bills), logging every record and streaming text back through
 * ReportProgress. ConfigGet and ConfigSet keep per-key timestamps in a config table, used as
 * watermarks and as the last-sync time.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using QBSync.Data;
using QBSync.QuickBooks;
using QBSync.WebService;

namespace QBSync
{
    /// <summary>
    /// Main Service Form
    /// </summary>
    public partial class frmMain : Form
    {

        /// <summary>
        /// Define Sync Timer
        /// </summary>
        private Timer timer = new Timer();

        /// <summary>
        /// The user's auto-sync toggle. Load sets it from the stored SyncTimer setting, treating
        /// null as false. The play/stop button flips it, and StartTimer applies and saves it. The
        /// error and cancel paths read it after stopping the timer, so a run that fails or is
        /// cancelled restarts the countdown only when the user has the timer switched on.
        /// </summary>
        bool blnStartTimer = false;

        /// <summary>
        /// Main Form Constructor
        /// </summary>
        public frmMain()
        {
            // Builds the controls and wires every handler, including Load, Resize, the tray icon
            // events and the worker's DoWork, ProgressChanged and RunWorkerCompleted. Nothing may
            // touch a control before this call.
            InitializeComponent();
        }

        /// <summary>
        /// Main Form Load Method
        /// will instantiante Bradavo QuickBooks Utility in SystemTray with Service running syncing quickbooks data with Bradavo Accounting,
        /// besides, the setup wizard is displayed if the user has not done the setup before.
        /// Lastly, the last sync time is retrieved from the config table and encoded into the Last Sync label
        /// </summary>
        /// <param name="sender">Sender Object</param>
        /// <param name="e">Event</param>
        private void frmMain_Load(object sender, EventArgs e)
        {
            // An exception from loading settings, the wizard or the config read goes to
            // Common.ExceptionHandler, and the rest of Load is skipped. The timer is left in
            // whatever state it had reached.
            try
            {
                // The window title is built from Common.ApplicationName followed by
                // Common.SubVersion, with no separator added here.
                this.Text = Common.ApplicationName + Common.SubVersion;

                string strWebServiceURL = QBSync.Properties.Settings.Default.QBSync_WebService_BradavoData;
                // The sandbox label appears only when the configured web-service URL is non-empty
                // and contains the marker substring. The IsNullOrEmpty test runs first, so a
                // missing setting hides the label instead of throwing on Contains.
                if (!string.IsNullOrEmpty(strWebServiceURL) && strWebServiceURL.Contains("dtssandbox"))
                    lblSandbox.Visible = true;
                else
                    lblSandbox.Visible = false;

                dsQBSync dsQBSync = new dsQBSync();
                QBSync.Data.dsQBSyncTableAdapters.SettingsTableAdapter daSettings = new QBSync.Data.dsQBSyncTableAdapters.SettingsTableAdapter();
                // The settings table is read fresh from the local database on every load. Only its
                // first row is used below.
                daSettings.Fill(dsQBSync.Settings);

                if (dsQBSync.Settings != null && dsQBSync.Settings.Rows.Count > 0)
                {
                    // Common.Settings is shared state. Sync, ConfigGet, StartTimer and the other
                    // forms read it, and StartTimer saves its changes back through this same row
                    // object.
                    Common.Settings = dsQBSync.Settings[0];

                    // A null company name leaves the label blank instead of showing "Connected To
                    // :" with nothing after it.
                    lblFileName.Text = Common.Settings.IsQBCompanyNameNull() ? "" : "Connected To : " + Common.Settings.QBCompanyName;

                    // QBSetupWizard true marks a finished setup, so the timer is set up at once.
                    // Otherwise the wizard must return OK before any timer exists.
                    if (Common.Settings.QBSetupWizard)
                    {
                        ///Start Timer
                        timer.Tick += new EventHandler(timer_Tick);
                        // Interval is in milliseconds and the setting is in minutes. For
                        // SyncTimeInterval 15, the interval is 60000 × 15 = 900000 ms, one tick
                        // every 15 minutes. The Windows Forms timer rejects intervals below 1, so
                        // a zero setting throws here and goes to the catch.
                        timer.Interval = (60000 * Common.Settings.SyncTimeInterval);
                        // Enabling starts the countdown at once. StartTimer below stops it again
                        // when the toggle is off, so the timer ends up matching the saved
                        // SyncTimer flag.
                        timer.Enabled = true;
                        
                        // A null SyncTimer column counts as off, so a new install starts with
                        // automatic syncing stopped.
                        blnStartTimer = Common.Settings.IsSyncTimerNull() ? false : Common.Settings.SyncTimer;
                        // Besides setting the button image and starting or stopping the timer,
                        // StartTimer writes the toggle back to the settings table, so the saved
                        // row is rewritten on every load.
                        StartTimer();
                    }
                    else
                    {

                        ///Setup Wizard Display
                        frmSetupWizard formWizard = new frmSetupWizard();
                        // The wizard is modal. Only an OK result goes on to the timer setup; any
                        // other result ends the application.
                        if (formWizard.ShowDialog() == DialogResult.OK)
                        {
                            // The label is read again from Common.Settings once the wizard returns
                            // OK. The same timer setup as the configured path follows.
                            lblFileName.Text = Common.Settings.IsQBCompanyNameNull() ? "" : "Connected To : " + Common.Settings.QBCompanyName;

                            ///Start Timer
                            timer.Tick += new EventHandler(timer_Tick);
                            timer.Interval = (60000 * Common.Settings.SyncTimeInterval);
                            timer.Enabled = true;

                            blnStartTimer = Common.Settings.IsSyncTimerNull() ? false : Common.Settings.SyncTimer;
                            StartTimer();
                        }
                        else
                        {
                            // The tray icon is hidden before the exit so it does not stay in the
                            // notification area after the process ends.
                            notifyIcon1.Visible = false;

                            // Application.Exit asks the running message loop to close its forms.
                            // With no loop running, Environment.Exit(0) ends the process directly.
                            if (Application.MessageLoop)
                            {
                                Application.Exit();
                            }
                            else
                            {
                                Environment.Exit(0);
                            }
                        }
                    }

                    ///Get Last Sync Date from config table
                    DateTime lastSyncDate = ConfigGet("LastSync");
                    // A result no later than the fixed floor date leaves the label blank.
                    // ConfigGet returns that floor when there is neither a stored LastSync value
                    // nor a SyncStartDate. With no stored LastSync but a later SyncStartDate, that
                    // start date is what gets shown.
                    if (lastSyncDate > Convert.ToDateTime("2000-01-01"))
                    {
                        lblLastSync.Text = lastSyncDate.ToShortDateString() + " " + lastSyncDate.ToShortTimeString();
                    }
                    else
                        lblLastSync.Text = "";

                }
                else
                {
                    // An empty settings table ends the application. Common.Settings is never
                    // assigned in that case.
                    Application.Exit();
                }

            }
            catch (Exception ex)
            {
                Common.ExceptionHandler(ex);
            }
        }

        /// <summary>
        /// Runs on the UI thread at each interval, because the field is a Windows Forms timer. The
        /// IsBusy guard drops a tick that arrives during a running sync instead of queuing it, so
        /// two runs never overlap.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            try
            {
                if (bgWorker.IsBusy != true)
                {
                    // The wait cursor, and the disabled Close and Sync Now buttons, stay in place
                    // until RunWorkerCompleted restores them.
                    this.Cursor = Cursors.WaitCursor;

                    btnClose.Enabled = false;
                    btnSynchronizeNow.Enabled = false;
                    // The status box is cleared so it holds only this run's output.
                    // ProgressChanged appends to it from then on.
                    txtStatus.Text = "";

                    // RunWorkerAsync raises DoWork on a thread-pool thread, which calls Sync. This
                    // handler returns at once.
                    bgWorker.RunWorkerAsync();
                }
            }
            catch (Exception ex)
            {
                // When starting the run throws, the error is logged with its stack trace and the
                // timer is stopped. Unlike the Sync Now path, this catch never restarts it, so
                // automatic runs stay off until something calls timer.Start again.
                this.Cursor = Cursors.Default;
                Common.ApplicationLog(ex.Message, ex.StackTrace, "System Error");
                timer.Stop();
            }
        }

        /// <summary>
        /// Manual trigger. It starts the same way as a timer tick but first needs loaded settings
        /// and a Yes from the user.
        /// </summary>
        private void btnSynchronizeNow_Click(object sender, EventArgs e)
        {
            try
            {
                // Common.Settings is null when Load found no settings row or failed before
                // assigning it.
                if (Common.Settings != null)
                {
                    if (MessageBox.Show("Do you want to synchronize data?", Common.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        // If a timed run is already in progress, a Yes here does nothing and no
                        // message is shown.
                        if (bgWorker.IsBusy != true)
                        {
                            this.Cursor = Cursors.WaitCursor;

                            btnClose.Enabled = false;
                            btnSynchronizeNow.Enabled = false;
                            txtStatus.Text = "";

                            bgWorker.RunWorkerAsync();
                        }
                    }
                }
                else
                {
                    MessageBox.Show("Application settings are not defined.", Common.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            catch (Exception ex)
            {
                this.Cursor = Cursors.Default;
                Common.ApplicationLog(ex.Message, ex.StackTrace, "System Error");
                // Stopping and then starting the timer when the toggle is on restarts its
                // countdown from the full interval after the error box is closed.
                timer.Stop();
                MessageBox.Show(ex.Message, Common.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);

                if (blnStartTimer) timer.Start();
            }
        }

        /// <summary>
        /// Syncing Bradavo Data in SucBackGroundWorker
        /// </summary>
        private Boolean Sync(DoWorkEventArgs e)
        {
            // Becomes true once any section fetches a non-empty page or vendor list. The catch
            // resets it to false. Early returns pass back whatever value it held at that point.
            Boolean blnIsThereRecord = false;
            // Shared by all sections and reset at the start of each one. It counts only records
            // whose add or modify call returned true, so failures and voids are not included.
            int intCounter = 0;
            //******************Syncing Bradavo Customer To Quick******************

            try
            {
                //start sync
                QBSync.QuickBooks.QBConnection.StartQBSession(((Common.Settings.IsQuickBooksFileNull() ? "" : Common.Settings.QuickBooksFile).Trim()));

                // The QuickBooks session is opened before anything else, and every section below
                // posts through it. It is closed in the finally block, after a full run, an error or
                // an early return (no key, or a cancel).
                bgWorker.ReportProgress(0, "*****************  Syncing Start @ " + System.DateTime.Now.ToString() + "  *****************");

                // Every web-service call below passes MasjidKey, so a null or empty key ends the
                // run before any section starts. CancelAsync together with e.Cancel makes
                // RunWorkerCompleted treat the run as cancelled and show the cancel message.
                if (string.IsNullOrEmpty(Common.Settings.IsMasjidKeyNull() ? "" : Common.Settings.MasjidKey))
                {
                    bgWorker.ReportProgress(0, "");
                    bgWorker.ReportProgress(0, "Customer QB Key is not defined in settings, please define it first");
                    bgWorker.CancelAsync();
                    e.Cancel = true;
                    return blnIsThereRecord;
                }

                ///Import Customers to Quickbook
                if (chkCustomer.Checked == true)
                {
                    Customers clsCustomer = new Customers();
                    // The customer watermark is read from the config table. With no stored value,
                    // ConfigGet falls back to SyncStartDate or the fixed floor date, so the first
                    // run asks for every customer since then.
                    DateTime cusLastSync = ConfigGet("CustomerQuery");
                    // The start time is captured before the first fetch, so records changed while
                    // this section runs are picked up again next time.
                    DateTime cusSyncStart = DateTime.Now;
                    BradavoCustom MhdCustomer = new BradavoCustom();

                    bgWorker.ReportProgress(0, "*************************************************************************");
                    bgWorker.ReportProgress(0, "****** Importing Customer from Bradavo : " + cusLastSync + " *****");

                    intCounter = 0;
                    Boolean blnAddCustomerFlag = false;

                    int intRowIdx = 0;
                    // intRowIdx is the offset and intFrgtRow the page size. With 120 changed
                    // customers, calls at offsets 0, 50 and 100 return 50, 50 and 20 rows, and the
                    // offset grows to 150. The call at 150 returns none, which sets intFrgtRow to
                    // 0 and ends the loop. The offset grows by the page size, not by the count
                    // returned.
                    int intFrgtRow = 50;

                    while (intFrgtRow > 0)
                    {

                        // An empty array is the only end-of-data signal. A short page such as the
                        // 20 above still causes one more call.
                        WebService.Customer[] cusArrayCustomer = MhdCustomer.GetCustomersFromModifiedDateV2(Common.Settings.MasjidKey, cusLastSync, intRowIdx, intFrgtRow);

                        if (cusArrayCustomer.Length > 0)
                        {
                            blnIsThereRecord = true;
                            intRowIdx = intRowIdx + intFrgtRow;

                            foreach (WebService.Customer customer in cusArrayCustomer)
                            {
                                // The flag is reset for each record so that an earlier success is
                                // not counted again.
                                blnAddCustomerFlag = false;

                                string strCustomer = customer.display_as;
                                
                                bgWorker.ReportProgress(0, "");
                                bgWorker.ReportProgress(0, strCustomer);

                                MdlTransactionLog cusLog = new MdlTransactionLog();
                                // A positive contact_id logs the record as "Customer Donor" keyed
                                // by that id. Otherwise it is logged as "Customer" keyed by
                                // fin_customer_id.
                                if (customer.contact_id > 0)
                                {
                                    cusLog.TxnType = "Customer Donor";
                                    cusLog.BradavoId = Convert.ToString(customer.contact_id);
                                }
                                else
                                {
                                    cusLog.TxnType = "Customer";
                                    cusLog.BradavoId = Convert.ToString(customer.fin_customer_id);
                                }
                                cusLog.IsEdit = false;
                                cusLog.SyncDetail = "Customer: " + strCustomer;

                                //empty QB Reference is new 
                                if (string.IsNullOrEmpty(customer.qb_list_id))
                                {
                                    // An empty qb_list_id means the record has never been linked
                                    // to QB, so it is added with an empty edit sequence.
                                    blnAddCustomerFlag = clsCustomer.QBAddCustomer(customer, "", bgWorker, cusLog);
                                }
                                else
                                {
                                    //update
                                    string strEditSequence = clsCustomer.GetCustomerEditSequence(customer.qb_list_id);

                                    // IsEdit stays false on this fallback, so the log shows an add
                                    // even though the record carried a list id.
                                    if (string.IsNullOrEmpty(strEditSequence))
                                    {
                                        //strEditSequence empty, mean cannot get the record in quickbook, thus inserting new
                                        blnAddCustomerFlag = clsCustomer.QBAddCustomer(customer, "", bgWorker, cusLog);
                                    }
                                    else
                                    {
                                        cusLog.IsEdit = true;
                                        // The edit sequence just read is passed to the modify
                                        // call, and the log is marked as an edit.
                                        blnAddCustomerFlag = clsCustomer.QBModCustomer(customer, strEditSequence, bgWorker, cusLog);
                                    }
                                }

                                // Only a true return counts. A record whose add or modify reports
                                // failure is still logged below.
                                if (blnAddCustomerFlag) intCounter = intCounter + 1;

                                // Every record is logged, whatever the outcome. The same log
                                // object was passed to the add or modify call before it is written
                                // here.
                                Common.TransactionLog(cusLog);


                                // Cancellation is checked after every record and again after every
                                // page. A cancel request therefore takes effect at the next record
                                // or page boundary.
                                System.Threading.Thread.Sleep(30);
                                if (bgWorker.CancellationPending)
                                {
                                    e.Cancel = true;
                                    return blnIsThereRecord;
                                }
                            }

                        }
                        else
                            intFrgtRow = 0;


                        System.Threading.Thread.Sleep(50);
                        if (bgWorker.CancellationPending)
                        {
                            e.Cancel = true;
                            return blnIsThereRecord;
                        }
                    }

                    // An offset of 0 with the page size at 0 means the very first page came back
                    // empty.
                    if (intRowIdx == 0 && intFrgtRow == 0)
                    {
                        bgWorker.ReportProgress(0, "");
                        bgWorker.ReportProgress(0, "There is no record to import");
                    }
                    else
                    {
                        bgWorker.ReportProgress(0, "");
                        bgWorker.ReportProgress(0, intCounter + " record(s) synced successfully");
                    }

                    bgWorker.ReportProgress(0, "*************************************************************************");
                    // The customer watermark is moved to the section's start once all pages are
                    // processed. The next run then asks only for customers modified since that
                    // moment, including those modified while this run was processing.
                    ConfigSet("CustomerQuery", cusSyncStart);
                }

                ///Import Vendors to Quickbook
                if (chkVendors.Checked == true)
                {
                    // Vendors are not paged. One call returns every vendor changed since the
                    // watermark, and all of them are processed in order.
                    Vendors clsVendor = new Vendors();
                    DateTime vdrLastSync = ConfigGet("VendorQuery");
                    DateTime vdrSyncStart = DateTime.Now;
                    BradavoCustom MhdVendor = new BradavoCustom();

                    bgWorker.ReportProgress(0, "*************************************************************************");
                    bgWorker.ReportProgress(0, "****** Importing Vendor from Bradavo : " + vdrLastSync + " *****");

                    // The vendor watermark comes from its own config key, independent of the
                    // customer one.
                    WebService.Vendor[] vdrArrayVendor = MhdVendor.GetVendorsFromModifiedDate(Common.Settings.MasjidKey, vdrLastSync);

                    intCounter = 0;
                    Boolean blnAddVendorFlag = false;

                    if (vdrArrayVendor.Length > 0)
                    {
                        foreach (WebService.Vendor vendor in vdrArrayVendor)
                        {

                            blnAddVendorFlag = false;

                            string strVendor = vendor.display_as;
                            bgWorker.ReportProgress(0, "");
                            bgWorker.ReportProgress(0, strVendor);

                            MdlTransactionLog vdrLog = new MdlTransactionLog();
                            vdrLog.TxnType = "Vendor";
                            vdrLog.BradavoId = Convert.ToString(vendor.vendor_id);
                            vdrLog.IsEdit = false;
                            vdrLog.SyncDetail = "Vendor: " + strVendor;
                            // Set inside the loop, so an empty vendor list leaves the flag
                            // unchanged.
                            blnIsThereRecord = true;

                            //add
                            if (string.IsNullOrEmpty(vendor.qb_list_id))
                            {
                                blnAddVendorFlag = clsVendor.QBAddVendor(vendor, "", bgWorker, vdrLog);
                            }

                            else
                            {
                                // This follows the same add, fallback-to-add or modify rule as
                                // customers, based on qb_list_id and the edit sequence returned
                                // for it.
                                string strEditSequence = clsVendor.GetVendorEditSequence(vendor.qb_list_id);

                                if (string.IsNullOrEmpty(strEditSequence))
                                {
                                    //strEditSequence empty, mean cannot get the record in quickbook, thus inserting new
                                    blnAddVendorFlag = clsVendor.QBAddVendor(vendor, "", bgWorker, vdrLog);
                                }
                                else
                                {
                                    vdrLog.IsEdit = true;
                                    blnAddVendorFlag = clsVendor.QBModVendor(vendor, strEditSequence, bgWorker, vdrLog);
                                }
                            }

                            if (blnAddVendorFlag) intCounter = intCounter + 1;


                            Common.TransactionLog(vdrLog);


                            System.Threading.Thread.Sleep(30);
                            if (bgWorker.CancellationPending)
                            {
                                e.Cancel = true;
                                return blnIsThereRecord;
                            }
                        }

                        bgWorker.ReportProgress(0, "");
                        bgWorker.ReportProgress(0, intCounter + " record(s) synced successfully");
                    }
                    else
                    {
                        bgWorker.ReportProgress(0, "");
                        bgWorker.ReportProgress(0, "There is no record to import");
                    }


                    bgWorker.ReportProgress(0, "");
                    bgWorker.ReportProgress(0, "*************************************************************************");
                    // The vendor watermark is saved the same way as the customer one, at the
                    // section's start time.
                    ConfigSet("VendorQuery", vdrSyncStart);
                }

                //******************Syncing Bradavo Chart To Quick******************

                ///Download Quickbook Accounts to Bradavo
                if (chkCOA.Checked == true)
                {
                    // Accounts flow the other way: existing QB accounts are read and passed to the
                    // web service by ImportAccounts. This section keeps no counter and writes no
                    // transaction log here.
                    Accounts clsAccount = new Accounts();
                    DateTime accLastModifed = ConfigGet("AccountQuery");
                    DateTime accSyncStart = DateTime.Now;

                    bgWorker.ReportProgress(0, "*************************************************************************");
                    bgWorker.ReportProgress(0, "****** Exporting Accounts to Bradavo : " + accLastModifed + " *****");

                    // The watermark goes out in the sortable "s" format, yyyy-MM-ddTHH:mm:ss with
                    // no offset, together with the worker so progress can be reported.
                    clsAccount.ImportAccounts(accLastModifed.ToString("s"), bgWorker);

                    bgWorker.ReportProgress(0, "");
                    bgWorker.ReportProgress(0, "*************************************************************************");

                    // The account watermark moves to this section's start time only when
                    // ImportAccounts returns without throwing.
                    ConfigSet("AccountQuery", accSyncStart);
                }

                ///******************Syncing Bradavo to QuickBook sales******************
                ///SalesReceipt
                System.DateTime syncDate = Common.Settings.IsSyncStartDateNull() ? Convert.ToDateTime("2000-01-01") : Common.Settings.SyncStartDate;

                // Sales, deposits and bills all use syncDate and save no watermark, so every run
                // queries from the same configured start. Whether a transaction is added, updated
                // or voided is decided per transaction by its qb_txn_id and fin_status.
                if (chkSales.Checked == true)
                {
                    bgWorker.ReportProgress(0, "*************************************************************************");
                    bgWorker.ReportProgress(0, "****** Importing Sales Receipt from Bradavo : " + syncDate + " *****");

                    BradavoCustom MhdSales = new BradavoCustom();

                    int intRowIdx = 0;
                    // Pages of 50 rows, advanced exactly as in the customer loop.
                    int intFrgtRow = 50;
                    intCounter = 0;
                    Boolean blnSalesFlag = false;

                    while (intFrgtRow > 0)
                    {
                        WebService.Sale[] salesArray = MhdSales.GetSalesFromModifiedDate(Common.Settings.MasjidKey, syncDate, intRowIdx, intFrgtRow);

                        if (salesArray.Length > 0)
                        {
                            blnIsThereRecord = true;
                            intRowIdx = intRowIdx + intFrgtRow;

                            // A page can hold several detail lines per transaction, so the
                            // distinct transaction_master_id values give one group per
                            // transaction. For example, rows with ids 7, 7 and 9 give groups [7,
                            // 7] and [9], handled in first-seen order.
                            List<int> intTransactions = salesArray.Select(w => w.transaction_master_id).Distinct().ToList();

                            foreach (int i in intTransactions)
                            {
                                blnSalesFlag = false;
                                // The first row of each group serves as the header for type, date,
                                // reference number, qb_txn_id and fin_status.
                                List<WebService.Sale> salesDetails = salesArray.Where(w => w.transaction_master_id == i).ToList();

                                string strAccountSubType = "";
                                string strAccountType = "";
                                // Type 1 gets the JV label with its account mapping, and type 14
                                // gets the SR label with the customer name. Any other type leaves
                                // both labels empty and, further down, posts nothing, though the
                                // log is still written.
                                if (salesDetails[0].transaction_type_id == 1)
                                {
                                    strAccountSubType = " Account: " + (salesDetails[0].account_mapping == null ? "" : salesDetails[0].account_mapping);
                                    strAccountType = "JV";
                                }
                                else if (salesDetails[0].transaction_type_id == 14)
                                {
                                    strAccountSubType = " Customer: " + salesDetails[0].display_as;
                                    strAccountType = "SR";
                                }

                                int intTransactionMasterID = salesDetails[0].transaction_master_id;

                                DateTime dtTransactionDate = DateTime.Now;
                                // TryParse writes DateTime.MinValue to its out argument when
                                // parsing fails, which overwrites the Now preset. The next line
                                // puts Now back. For example, a null or "n/a" date ends up as the
                                // current time.
                                DateTime.TryParse(salesDetails[0].transaction_date, out dtTransactionDate);
                                if (dtTransactionDate.Equals(DateTime.MinValue)) dtTransactionDate = DateTime.Now;

                                // This date string appears only in the progress line and the log
                                // detail.
                                string strTransactionDate = dtTransactionDate.ToString("yyyy-MM-dd");

                                ///limit only 11 characters
                                string strDocNumber = Common.Truncate(salesDetails[0].reference_number.ToString(), 11);

                                MdlTransactionLog salesLog = new MdlTransactionLog();
                                // The log type is the service's own transaction_type text, not the
                                // JV or SR label shown in the detail.
                                salesLog.TxnType = salesDetails[0].transaction_type;
                                salesLog.BradavoId = Convert.ToString(intTransactionMasterID);
                                salesLog.IsEdit = false;
                                salesLog.SyncDetail = strAccountType + " ID: " + strDocNumber + strAccountSubType + " Date: " + strTransactionDate;

                                bgWorker.ReportProgress(0, "");
                                bgWorker.ReportProgress(0, strAccountType + " ID: " + strDocNumber + strAccountSubType + " Date: " + strTransactionDate);
                                ///Check if account mapping exist

                                var NoneAccountSaleDetail = from p in salesDetails where string.IsNullOrEmpty(p.account_mapping) select p;

                                // One detail line without an account mapping fails the whole
                                // transaction. The service is told through UpdateSaleQBTxnID with
                                // an empty txn id and the message. The failure is logged, nothing
                                // is posted, and this branch has no per-record cancellation check.
                                if (NoneAccountSaleDetail.Count() > 0)
                                {
                                    MhdSales.UpdateSaleQBTxnID(Common.Settings.MasjidKey, salesDetails[0].transaction_master_id, "", "Account mapping is not defined");
                                    salesLog.StatusCode = (int)MdlTransactionLog.StatusCodes.Failed;
                                    salesLog.StatusDesc = "Account mapping is not defined";
                                    salesLog.SyncDetail = salesLog.SyncDetail + System.Environment.NewLine + "Account mapping is not defined";
                                    bgWorker.ReportProgress(0, "Account mapping is not defined");
                                    Common.TransactionLog(salesLog);
                                }
                                else
                                {
                                    // Type 14 goes to SalesReceipts. A missing qb_txn_id adds a
                                    // new receipt; otherwise the receipt is voided or updated.
                                    if (salesDetails[0].transaction_type_id == 14)
                                    {
                                        SalesReceipts clsSR = new SalesReceipts();

                                        //add new
                                        if (string.IsNullOrEmpty(salesDetails[0].qb_txn_id))
                                        {
                                            blnSalesFlag = clsSR.AddSalesReceipt(salesDetails, bgWorker, salesLog);
                                        }
                                        else
                                        {
                                            // The status test is exact and case-sensitive, so only
                                            // "VOIDED" voids. VoidTxn's outcome never sets the
                                            // flag, so voided transactions are not counted as
                                            // synced.
                                            if (!string.IsNullOrEmpty(salesDetails[0].fin_status) && salesDetails[0].fin_status == "VOIDED")
                                                QBTransaction.VoidTxn("SalesReceipt", salesDetails[0].qb_txn_id, salesDetails[0].transaction_master_id, bgWorker, salesLog);
                                            else
                                                blnSalesFlag = clsSR.UpdateSalesReceipt(salesDetails, bgWorker, salesLog);
                                        }
                                    }
                                    else if (salesDetails[0].transaction_type_id == 1)
                                    {
                                        // Type 1 goes to JournalEntry under the same add, void or
                                        // update rule, keyed on the header row's qb_txn_id.
                                        JournalEntry clsJournal = new JournalEntry();

                                        if (string.IsNullOrEmpty(salesDetails[0].qb_txn_id))
                                            blnSalesFlag = clsJournal.AddJournalEntry(salesDetails, bgWorker, salesLog);
                                        else
                                        {
                                            if (!string.IsNullOrEmpty(salesDetails[0].fin_status) && salesDetails[0].fin_status == "VOIDED")
                                                QBTransaction.VoidTxn("JournalEntry", salesDetails[0].qb_txn_id, salesDetails[0].transaction_master_id, bgWorker, salesLog);
                                            else
                                                blnSalesFlag = clsJournal.UpdateJournalEntry(salesDetails, bgWorker, salesLog);
                                        }
                                    }

                                    // Types other than 1 and 14 leave the flag false, so they are
                                    // logged but not counted.
                                    if (blnSalesFlag) intCounter = intCounter + 1;

                                    Common.TransactionLog(salesLog);


                                    System.Threading.Thread.Sleep(30);
                                    // The cancel check runs after each posted transaction,
                                    // following a 30 ms pause. Another 50 ms pause and check
                                    // follow each page.
                                    if (bgWorker.CancellationPending)
                                    {
                                        e.Cancel = true;
                                        return blnIsThereRecord;
                                    }
                                }

                            }
                        }
                        else
                            intFrgtRow = 0;

                        System.Threading.Thread.Sleep(50);
                        if (bgWorker.CancellationPending)
                        {
                            e.Cancel = true;
                            return blnIsThereRecord;
                        }
                    }

                    // Here too, an offset of 0 with the page size at 0 means the first page was
                    // empty.
                    if (intRowIdx == 0 && intFrgtRow == 0)
                    {
                        bgWorker.ReportProgress(0, "");
                        bgWorker.ReportProgress(0, "There is no record to import");
                    }
                    else
                    {
                        bgWorker.ReportProgress(0, "");
                        bgWorker.ReportProgress(0, intCounter + " record(s) synced successfully");
                    }
                    bgWorker.ReportProgress(0, "*************************************************************************");
                }


                //*********************************Syncing Bradavo to QuickBook Deposit*********************************

                if (chkDeposit.Checked == true)
                {
                    BradavoCustom MhdDeposit = new BradavoCustom();

                    int intRowIdx = 0;
                    // Both deposit loops use pages of 100 rows instead of 50.
                    int intFrgtRow = 100;

                    //import all sales receipt debit account deposit
                    if(chkPendingSalesReceipt.Checked == true)
                    {
                        // The related pending sales receipts are fetched and posted before any
                        // deposit rows are fetched, under the same mapping, type and void rules as
                        // the sales section.
                        bgWorker.ReportProgress(0, "*************************************************************************");
                        bgWorker.ReportProgress(0, "****** Importing Deposit Related Sales Receipt *****");

                        intRowIdx = 0;
                        intFrgtRow = 100;
                        intCounter = 0;
                        Boolean blnSalesFlag = false;

                        while (intFrgtRow > 0)
                        {
                            // This is a separate service query from GetSalesFromModifiedDate,
                            // using the same syncDate and paging.
                            WebService.Sale[] salesArray = MhdDeposit.GetRelatedSalesFromModifiedDate(Common.Settings.MasjidKey, syncDate, intRowIdx, intFrgtRow);
                            if (salesArray.Length > 0)
                            {
                                blnIsThereRecord = true;
                                intRowIdx = intRowIdx + intFrgtRow;

                                List<int> intTransactions = salesArray.Select(w => w.transaction_master_id).Distinct().ToList();

                                foreach (int i in intTransactions)
                                {
                                    blnSalesFlag = false;
                                    List<WebService.Sale> salesDetails = salesArray.Where(w => w.transaction_master_id == i).ToList();

                                    string strAccountSubType = "";
                                    string strAccountType = "";
                                    if (salesDetails[0].transaction_type_id == 1)
                                    {
                                        strAccountSubType = " Account: " + (salesDetails[0].account_mapping == null ? "" : salesDetails[0].account_mapping);
                                        strAccountType = "JV";
                                    }
                                    else if (salesDetails[0].transaction_type_id == 14)
                                    {
                                        strAccountSubType = " Customer: " + salesDetails[0].display_as;
                                        strAccountType = "SR";
                                    }

                                    int intTransactionMasterID = salesDetails[0].transaction_master_id;

                                    DateTime dtTransactionDate = DateTime.Now;
                                    DateTime.TryParse(salesDetails[0].transaction_date, out dtTransactionDate);
                                    if (dtTransactionDate.Equals(DateTime.MinValue)) dtTransactionDate = DateTime.Now;

                                    string strTransactionDate = dtTransactionDate.ToString("yyyy-MM-dd");

                                    ///limit only 11 characters
                                    string strDocNumber = Common.Truncate(salesDetails[0].reference_number.ToString(), 11);

                                    MdlTransactionLog salesLog = new MdlTransactionLog();
                                    salesLog.TxnType = salesDetails[0].transaction_type;
                                    salesLog.BradavoId = Convert.ToString(intTransactionMasterID);
                                    salesLog.IsEdit = false;
                                    salesLog.SyncDetail = strAccountType + " ID: " + strDocNumber + strAccountSubType + " Date: " + strTransactionDate;

                                    bgWorker.ReportProgress(0, "");
                                    bgWorker.ReportProgress(0, strAccountType + " ID: " + strDocNumber + strAccountSubType + " Date: " + strTransactionDate);
                                    ///Check if account mapping exist

                                    var NoneAccountSaleDetail = from p in salesDetails where string.IsNullOrEmpty(p.account_mapping) select p;

                                    if (NoneAccountSaleDetail.Count() > 0)
                                    {
                                        MhdDeposit.UpdateSaleQBTxnID(Common.Settings.MasjidKey, salesDetails[0].transaction_master_id, "", "Account mapping is not defined");
                                        salesLog.StatusCode = (int)MdlTransactionLog.StatusCodes.Failed;
                                        salesLog.StatusDesc = "Account mapping is not defined";
                                        salesLog.SyncDetail = salesLog.SyncDetail + System.Environment.NewLine + "Account mapping is not defined";
                                        bgWorker.ReportProgress(0, "Account mapping is not defined");
                                        Common.TransactionLog(salesLog);
                                    }
                                    else
                                    {
                                        if (salesDetails[0].transaction_type_id == 14)
                                        {
                                            SalesReceipts clsSR = new SalesReceipts();

                                            //add new
                                            if (string.IsNullOrEmpty(salesDetails[0].qb_txn_id))
                                            {
                                                blnSalesFlag = clsSR.AddSalesReceipt(salesDetails, bgWorker, salesLog);
                                            }
                                            else
                                            {
                                                if (!string.IsNullOrEmpty(salesDetails[0].fin_status) && salesDetails[0].fin_status == "VOIDED")
                                                    QBTransaction.VoidTxn("SalesReceipt", salesDetails[0].qb_txn_id, salesDetails[0].transaction_master_id, bgWorker, salesLog);
                                                else
                                                    blnSalesFlag = clsSR.UpdateSalesReceipt(salesDetails, bgWorker, salesLog);
                                            }
                                        }
                                        else if (salesDetails[0].transaction_type_id == 1)
                                        {
                                            JournalEntry clsJournal = new JournalEntry();

                                            if (string.IsNullOrEmpty(salesDetails[0].qb_txn_id))
                                                blnSalesFlag = clsJournal.AddJournalEntry(salesDetails, bgWorker, salesLog);
                                            else
                                            {
                                                if (!string.IsNullOrEmpty(salesDetails[0].fin_status) && salesDetails[0].fin_status == "VOIDED")
                                                    QBTransaction.VoidTxn("JournalEntry", salesDetails[0].qb_txn_id, salesDetails[0].transaction_master_id, bgWorker, salesLog);
                                                else
                                                    blnSalesFlag = clsJournal.UpdateJournalEntry(salesDetails, bgWorker, salesLog);
                                            }
                                        }

                                        if (blnSalesFlag) intCounter = intCounter + 1;

                                        Common.TransactionLog(salesLog);


                                        System.Threading.Thread.Sleep(30);
                                        if (bgWorker.CancellationPending)
                                        {
                                            e.Cancel = true;
                                            return blnIsThereRecord;
                                        }
                                    }
                                }
                            }
                            else
                                intFrgtRow = 0;

                            System.Threading.Thread.Sleep(50);
                            if (bgWorker.CancellationPending)
                            {
                                e.Cancel = true;
                                return blnIsThereRecord;
                            }
                        }

                        bgWorker.ReportProgress(0, "");
                        // Only a non-zero count is reported. An empty result prints no "no record"
                        // line in this block.
                        if (intCounter>0) bgWorker.ReportProgress(0, intCounter + " pending record(s) synced successfully");
                        bgWorker.ReportProgress(0, "*************************************************************************");
                    }
                   
                    ///import deposit

                    bgWorker.ReportProgress(0, "*************************************************************************");
                    bgWorker.ReportProgress(0, "****** Importing Deposit Entries from Bradavo : " + syncDate + " *****");

                    intRowIdx= 0;
                    intFrgtRow = 100;
                    intCounter = 0;
                    Boolean blnDepositFlag = false;

                    // tmpDeposit is a local staging table. Every deposit page is stored there
                    // before anything is posted, so rows that belong together can be grouped
                    // across pages.
                    QBSync.Data.dsQBSyncTableAdapters.tmpDepositTableAdapter tmpDepositTableAdapter = new QBSync.Data.dsQBSyncTableAdapters.tmpDepositTableAdapter();
                    dsQBSync dsDeposit = new dsQBSync();
                    // Turning off the DataSet's constraint checks keeps row and fill operations
                    // from throwing ConstraintException over nulls or duplicate keys.
                    dsDeposit.EnforceConstraints = false;
                    // The staging table is emptied first, so only rows fetched in this run are
                    // grouped.
                    tmpDepositTableAdapter.DeleteAll();

                    while (intFrgtRow > 0)
                    {
                        WebService.Deposit[] depositArray = MhdDeposit.GetDepositsFromModifiedDate(Common.Settings.MasjidKey, syncDate, intRowIdx, intFrgtRow);

                        if (depositArray.Length > 0)
                        {
                            blnIsThereRecord = true;
                            intRowIdx = intRowIdx + intFrgtRow;
                            // A fresh dataset per page keeps the in-memory table to this page's
                            // rows, so each Update sends just those rows.
                            dsDeposit = new dsQBSync();

                            foreach (WebService.Deposit deposit in depositArray)
                            {
                                QBSync.Data.dsQBSync.tmpDepositRow newDepositRow = dsDeposit.tmpDeposit.NewtmpDepositRow();

                                newDepositRow.Id = deposit.id;
                                newDepositRow.transaction_type_id = deposit.transaction_type_id;
                                newDepositRow.transaction_type = deposit.transaction_type;
                                newDepositRow.transaction_master_id = deposit.transaction_master_id;
                                newDepositRow.transaction_date = deposit.transaction_date;
                                newDepositRow.reference_number = deposit.reference_number;
                                newDepositRow.cr = deposit.cr;
                                newDepositRow.dr = deposit.dr;
                                newDepositRow.other_reference_of_detail = deposit.other_reference_of_detail;
                                newDepositRow.memo_of_detail = deposit.memo_of_detail;
                                newDepositRow.payment_method = deposit.payment_method;
                                newDepositRow.account_name = deposit.account_name;
                                newDepositRow.account_mapping = deposit.account_mapping;
                                newDepositRow.account_subtype = deposit.account_subtype;
                                newDepositRow.account_type = deposit.account_type;
                                newDepositRow.account_head = deposit.account_head;
                                newDepositRow.display_as = deposit.display_as;
                                newDepositRow.first_name = deposit.first_name;
                                newDepositRow.last_name = deposit.last_name;
                                newDepositRow.address1 = deposit.address1;
                                newDepositRow.address2 = deposit.address2;
                                newDepositRow.city = deposit.city;
                                newDepositRow.zipcode = deposit.zipcode;
                                newDepositRow.state = deposit.state;
                                newDepositRow.phone = deposit.phone;
                                newDepositRow.email = deposit.email;
                                newDepositRow.qb_txn_id = deposit.qb_txn_id;
                                newDepositRow.qb_customer_id = deposit.qb_customer_id;
                                newDepositRow.fin_status = deposit.fin_status;
                                // The service field only_record_purpose is stored in the
                                // only_record column, which later forms part of the grouping key.
                                newDepositRow.only_record = deposit.only_record_purpose;
                                newDepositRow.class_name = deposit.class_name;
                                newDepositRow.contact_id = deposit.contact_id;
                                newDepositRow.customer_id = deposit.customer_id;
                                
                                dsDeposit.tmpDeposit.AddtmpDepositRow(newDepositRow);
                            }

                            // Update inserts the rows added for this page into the local staging
                            // table.
                            tmpDepositTableAdapter.Update(dsDeposit.tmpDeposit);
                        }
                        else
                            intFrgtRow = 0;

                    };

                    Deposits clsDeposit = new Deposits();

                    dsDeposit = new dsQBSync();
                    dsDeposit.EnforceConstraints = false;

                    // Each row this fill returns drives one group. Its date, account name,
                    // only_record and payment method are the values used to load that group's
                    // rows.
                    tmpDepositTableAdapter.FillTransactionDates(dsDeposit.tmpDeposit);

                    foreach (dsQBSync.tmpDepositRow drow in dsDeposit.tmpDeposit)
                    {

                        // Rows without a date or account name are skipped, because the group query
                        // needs both.
                        if (drow.Istransaction_dateNull() || drow.Isaccount_nameNull()) continue;

                        blnDepositFlag = false;

                        dsQBSync dsDepositDetail = new dsQBSync();
                        dsDepositDetail.EnforceConstraints = false;

                        // A null only_record is passed as "" and a null payment method as 0, so
                        // these are the values the group query matches on.
                        tmpDepositTableAdapter.FillByTransactionDate(dsDepositDetail.tmpDeposit, drow.transaction_date, drow.account_name, drow.Isonly_recordNull() ? "" : drow.only_record, drow.Ispayment_methodNull() ? 0 : drow.payment_method);

                        string strAccountName = drow.Isaccount_nameNull() ? "" : drow.account_name;
                        // The staged date is converted for display. A null value is replaced by
                        // the current time.
                        DateTime dtTransactionDate = Convert.ToDateTime(drow.transaction_date == null ? DateTime.Now.ToString() : drow.transaction_date);
                        int intPaymentMethod = drow.Ispayment_methodNull() ? 0 : drow.payment_method;
                        string strOnlyRecord = drow.Isonly_recordNull() ? "" : drow.only_record;

                        bgWorker.ReportProgress(0, "");
                        bgWorker.ReportProgress(0, "Depsoit Date: " + dtTransactionDate.ToString("yyyy-MM-dd") + " Deposit to Account: " + strAccountName);

                        MdlTransactionLog depositLog = new MdlTransactionLog();
                        depositLog.TxnType = "Deposit";
                        // The log is keyed by the first detail row's transaction_master_id, even
                        // when the group combines several transactions.
                        depositLog.BradavoId = Convert.ToString(dsDepositDetail.tmpDeposit[0].transaction_master_id);
                        depositLog.IsEdit = false;
                        depositLog.SyncDetail = "Depsoit Date: " + dtTransactionDate.ToString("yyyy-MM-dd") + " Deposit to Account: " + strAccountName;

                        var NoneAccountSaleDetail = from p in dsDepositDetail.tmpDeposit where string.IsNullOrEmpty(p.account_mapping) select p;

                        // Any unmapped row fails the whole group. Every row's transaction is
                        // flagged at the service, one call per row, and the failure is logged.
                        if (NoneAccountSaleDetail.Count() > 0)
                        {
                            foreach (dsQBSync.tmpDepositRow ddrow in dsDepositDetail.tmpDeposit)
                            {
                                MhdDeposit.UpdateSaleQBTxnID(Common.Settings.MasjidKey, ddrow.transaction_master_id, "", "Account mapping is not defined");
                            }
                            
                            depositLog.StatusCode = (int)MdlTransactionLog.StatusCodes.Failed;
                            depositLog.StatusDesc = "Account mapping is not defined";
                            depositLog.SyncDetail = depositLog.SyncDetail + System.Environment.NewLine + "Account mapping is not defined";
                            bgWorker.ReportProgress(0, "Account mapping is not defined");
                            Common.TransactionLog(depositLog);
                        }
                        else
                        {

                            // The first row with a positive dr is taken as the debit side, and its
                            // qb_txn_id alone decides whether the group is added.
                            dsQBSync.tmpDepositRow debitRowDeposit = dsDepositDetail.tmpDeposit.FirstOrDefault(a => a.dr > 0);

                            if (debitRowDeposit != null)
                            {
                                // A debit row that already has a qb_txn_id posts nothing. The flag
                                // stays false and the log is still written, since deposits have no
                                // update or void path here.
                                if (string.IsNullOrEmpty(debitRowDeposit.qb_txn_id))
                                {
                                    //add new
                                    blnDepositFlag = clsDeposit.AddBatchDeposit(dsDepositDetail.tmpDeposit, bgWorker, depositLog);
                                }
                            }
                            else
                            {
                                // A group without any positive dr row is logged as failed and
                                // nothing is posted.
                                depositLog.StatusCode = (int)MdlTransactionLog.StatusCodes.Failed;
                                depositLog.StatusDesc = "Debit lines not exist";
                                depositLog.SyncDetail = depositLog.SyncDetail + System.Environment.NewLine + "Debit lines not exist";
                                bgWorker.ReportProgress(0, "Debit lines not exist");
                            }

                            if (blnDepositFlag) intCounter = intCounter + 1;

                            Common.TransactionLog(depositLog);

                            System.Threading.Thread.Sleep(30);
                            // Deposits are checked for cancellation only here, after each posted
                            // or rejected group. Groups that fail the mapping test skip this
                            // check.
                            if (bgWorker.CancellationPending)
                            {
                                e.Cancel = true;
                                return blnIsThereRecord;
                            }
                        }
                    }
                        
                    bgWorker.ReportProgress(0, "");
                    // As with pending receipts, a zero count prints nothing.
                    if (intCounter>0) bgWorker.ReportProgress(0, intCounter + " record(s) synced successfully");

                    bgWorker.ReportProgress(0, "*************************************************************************");

                }

                //*********************************Syncing Bradavo to QuickBook Bills & Check*********************************

                if (chkBills.Checked == true)
                {
                    bgWorker.ReportProgress(0, "*************************************************************************");
                    bgWorker.ReportProgress(0, "****** Importing Bills from Bradavo : " + syncDate + " *****");

                    BradavoCustom MhdBills = new BradavoCustom();

                    int intRowIdx = 0;
                    // Bills, checks and item receipts share one paged query of 50 rows per page,
                    // grouped by transaction_master_id like the sales section.
                    int intFrgtRow = 50;
                    intCounter = 0;
                    Boolean blnBillsFlag = false;

                    while (intFrgtRow > 0)
                    {
                        WebService.Bill[] billsArray = MhdBills.GetBillsFromModifiedDate(Common.Settings.MasjidKey, syncDate, intRowIdx, intFrgtRow);

                        if (billsArray.Length > 0)
                        {
                            blnIsThereRecord = true;
                            intRowIdx = intRowIdx + intFrgtRow;

                            List<int> intTransactions = billsArray.Select(w => w.transaction_master_id).Distinct().ToList();

                            foreach (int i in intTransactions)
                            {
                                blnBillsFlag = false;
                                List<WebService.Bill> billDetails = billsArray.Where(w => w.transaction_master_id == i).ToList();

                                // For these transactions the header row's display_as is used as
                                // the vendor name in the progress line and log.
                                string strVendorName = billDetails[0].display_as;
                                int intTransactionMasterID = billDetails[0].transaction_master_id;

                                DateTime dtTransactionDate = DateTime.Now;
                                DateTime.TryParse(billDetails[0].transaction_date, out dtTransactionDate);
                                if (dtTransactionDate.Equals(DateTime.MinValue)) dtTransactionDate = DateTime.Now;

                                ///limit only 11 characters
                                string strDocNumber = Common.Truncate(billDetails[0].reference_number.ToString(), 11);

                                //add txn thpe
                                string strType = (billDetails[0].transaction_type_id == 7 ? "IR" : billDetails[0].transaction_type);

                                // Type 7 is labelled "IR". Every other type uses the service's
                                // transaction_type text, and that label becomes the log's TxnType.
                                bgWorker.ReportProgress(0, "");
                                bgWorker.ReportProgress(0, strType+" ID: " + strDocNumber + " Vendor: " + strVendorName + " Date: " + dtTransactionDate.ToString("yyyy-MM-dd"));

                                MdlTransactionLog billLog = new MdlTransactionLog();
                                billLog.TxnType = strType;
                                billLog.BradavoId = Convert.ToString(intTransactionMasterID);
                                billLog.IsEdit = false;
                                billLog.SyncDetail = strType+" ID: " + strDocNumber + " Vendor: " + strVendorName + " Date: " + dtTransactionDate.ToString("yyyy-MM-dd");

                                var NoneAccountSaleDetail = from p in billDetails where string.IsNullOrEmpty(p.account_mapping) select p;

                                if (NoneAccountSaleDetail.Count() > 0)
                                {
                                    // Unmapped bill lines are reported through UpdateBillQBTxnID
                                    // rather than the sale variant, with an empty txn id and the
                                    // message.
                                    MhdBills.UpdateBillQBTxnID(Common.Settings.MasjidKey, billDetails[0].transaction_master_id, "", "Account mapping is not defined");
                                    billLog.StatusCode = (int)MdlTransactionLog.StatusCodes.Failed;
                                    billLog.StatusDesc = "Account mapping is not defined";
                                    billLog.SyncDetail = billLog.SyncDetail + System.Environment.NewLine + "Account mapping is not defined";
                                    bgWorker.ReportProgress(0, "Account mapping is not defined");
                                    Common.TransactionLog(billLog);
                                }
                                else
                                {
                                    // Type 2 posts a Check, type 4 a Bill and type 7 an
                                    // ItemReceipt. Any other type posts nothing but is still
                                    // logged.
                                    if (billDetails[0].transaction_type_id == 2)
                                    {
                                        //Check
                                        Checks clsCheck = new Checks();

                                        //add new
                                        if (string.IsNullOrEmpty(billDetails[0].qb_txn_id))
                                        {
                                            blnBillsFlag = clsCheck.AddCheck(billDetails, bgWorker, billLog);
                                        }
                                        else
                                        {
                                            // The void rule is the same as for sales: an existing
                                            // qb_txn_id with fin_status exactly "VOIDED" voids the
                                            // Check and is not counted.
                                            if (!string.IsNullOrEmpty(billDetails[0].fin_status) && billDetails[0].fin_status == "VOIDED")
                                                QBTransaction.VoidTxn("Check", billDetails[0].qb_txn_id, billDetails[0].transaction_master_id, bgWorker, billLog);
                                            else
                                                blnBillsFlag = clsCheck.UpdateCheck(billDetails, bgWorker, billLog);
                                        }
                                    }
                                    else if (billDetails[0].transaction_type_id == 4)
                                    {
                                        //Bills
                                        QBBill clsBills = new QBBill();

                                        //add new
                                        if (string.IsNullOrEmpty(billDetails[0].qb_txn_id))
                                        {
                                            blnBillsFlag = clsBills.AddBill(billDetails, bgWorker, billLog);
                                        }
                                        else
                                        {
                                            // An existing Bill is voided or updated by the same
                                            // rule. Voids are not counted.
                                            if (!string.IsNullOrEmpty(billDetails[0].fin_status) && billDetails[0].fin_status == "VOIDED")
                                                QBTransaction.VoidTxn("Bill", billDetails[0].qb_txn_id, billDetails[0].transaction_master_id, bgWorker, billLog);
                                            else
                                                blnBillsFlag = clsBills.UpdateBill(billDetails, bgWorker, billLog);
                                        }
                                    }
                                    else if (billDetails[0].transaction_type_id == 7)
                                    {
                                        //ItemReceipts
                                        ItemReceipts clsBills = new ItemReceipts();

                                        //add new
                                        if (string.IsNullOrEmpty(billDetails[0].qb_txn_id))
                                        {
                                            blnBillsFlag = clsBills.AddItemReceipt(billDetails, bgWorker, billLog);
                                        }
                                        else
                                        {
                                            // Item receipts follow the same rule, voided under the
                                            // "ItemReceipt" name passed to VoidTxn.
                                            if (!string.IsNullOrEmpty(billDetails[0].fin_status) && billDetails[0].fin_status == "VOIDED")
                                                QBTransaction.VoidTxn("ItemReceipt", billDetails[0].qb_txn_id, billDetails[0].transaction_master_id, bgWorker, billLog);
                                            else
                                                blnBillsFlag = clsBills.UpdateItemReceipt(billDetails, bgWorker, billLog);
                                        }
                                    }

                                    if (blnBillsFlag) intCounter = intCounter + 1;


                                    Common.TransactionLog(billLog);


                                    System.Threading.Thread.Sleep(30);
                                    // This is the same per-transaction cancel check as in the
                                    // sales section. Unmapped transactions skip it.
                                    if (bgWorker.CancellationPending)
                                    {
                                        e.Cancel = true;
                                        return blnIsThereRecord;
                                    }
                                }
                            }
                        }
                        else
                            intFrgtRow = 0;

                        System.Threading.Thread.Sleep(50);
                        if (bgWorker.CancellationPending)
                        {
                            e.Cancel = true;
                            return blnIsThereRecord;
                        }
                    }

                    if (intRowIdx == 0 && intFrgtRow == 0)
                    {
                        bgWorker.ReportProgress(0, "");
                        bgWorker.ReportProgress(0, "There is no record to import");
                    }
                    else
                    {
                        bgWorker.ReportProgress(0, "");
                        bgWorker.ReportProgress(0, intCounter + " record(s) synced successfully");
                    }
                    bgWorker.ReportProgress(0, "*************************************************************************");
                }
            }
            catch (Exception ex)
            {
                // After an error the run reports that nothing was synced. The timer is stopped and
                // restarted only when the user's timer toggle is on, so the countdown starts afresh.
                // The timer belongs to the UI thread, so both run there.
                this.Invoke(new Action(timer.Stop));
                blnIsThereRecord = false;

                // The error text becomes part of the status box output. ApplicationLog also
                // records the stack trace.
                bgWorker.ReportProgress(0, "Error:");
                bgWorker.ReportProgress(0, ex.Message);

                Common.ApplicationLog(ex.Message, ex.StackTrace, "System Error");
                if (blnStartTimer) this.Invoke(new Action(timer.Start));
            }
            finally
            {
                //end session
                QBSync.QuickBooks.QBConnection.EndQBSession();
            }

            // A cancelled or failed run still reaches this return only after the finally has ended
            // the QB session.
            return blnIsThereRecord;
        }

        /// <summary>
        /// Retrieve data from config table
        /// </summary>
        /// <param name="strKey">record key</param>
        /// <returns>datetime value</returns>
        public DateTime ConfigGet(string strKey)
        {
            // Each call builds its own dataset and adapter, so nothing is cached between calls and
            // every read sees the latest saved value.
            DateTime dtValue;

            dsQBSync dsQBSync = new dsQBSync();
            QBSync.Data.dsQBSyncTableAdapters.QBConfigTableAdapter daConfig = new QBSync.Data.dsQBSyncTableAdapters.QBConfigTableAdapter();
            daConfig.Fill(dsQBSync.QBConfig, strKey);

            if (dsQBSync.QBConfig.Rows.Count > 0)
            {
                dsQBSync.QBConfigRow drConfig = dsQBSync.QBConfig[0];
                // A null stored value falls back to SyncStartDate, or to the fixed floor date when
                // that is null too. So a key that exists but was never filled reads the same as a
                // missing one.
                dtValue = drConfig.IsConfig_valueNull() ? (Common.Settings.IsSyncStartDateNull() ? Convert.ToDateTime("2000-01-01") : Common.Settings.SyncStartDate) : drConfig.Config_value;
            }
            else
            {
                // With no row for the key, the result is the same fallback. For example, a first
                // run with no "VendorQuery" row and SyncStartDate set asks for vendors changed
                // since that start date.
                dtValue = Common.Settings.IsSyncStartDateNull() ? Convert.ToDateTime("2000-01-01") : Common.Settings.SyncStartDate;
            }

            return dtValue;
        }

        /// <summary>
        /// Upsert data into config table
        /// </summary>
        /// <param name="strKey">record key</param>
        /// <param name="dtValue">value to store; the current time when not given</param>
        public void ConfigSet(string strKey, DateTime? dtValue = null)
        {
            dsQBSync dsQBSync = new dsQBSync();
            QBSync.Data.dsQBSyncTableAdapters.QBConfigTableAdapter daConfig = new QBSync.Data.dsQBSyncTableAdapters.QBConfigTableAdapter();
            // The adapter fills by key, so at most the matching row is loaded. The upsert below
            // depends on the key identifying one row.
            daConfig.Fill(dsQBSync.QBConfig, strKey);

            if (dsQBSync.QBConfig.Rows.Count > 0)
            {
                //Update
                QBSync.Data.dsQBSync.QBConfigRow drConfig = dsQBSync.QBConfig[0];
                // The watermark is stored as the given local time, or the moment of saving. The
                // update branch and the insert branch store the same value, so this works as an
                // upsert per key.
                drConfig.Config_value = dtValue ?? DateTime.Now;
                // Update on the single changed row writes just that row back.
                daConfig.Update(drConfig);
            }
            else
            {
                //Insert
                QBSync.Data.dsQBSync.QBConfigRow drConfig = dsQBSync.QBConfig.NewQBConfigRow();
                drConfig.Config_key = strKey;
                drConfig.Config_value = dtValue ?? DateTime.Now;
                dsQBSync.QBConfig.AddQBConfigRow(drConfig);
                // Adding the new row to the table first is needed so that Update sees it as Added
                // and inserts it.
                daConfig.Update(drConfig);
            }
        }

        /// <summary>
        /// Settings Form
        /// </summary>
        /// <param name="sender">Sender Object</param>
        /// <param name="e">Event</param>
        private void btnSettings_Click(object sender, EventArgs e)
        {
            // The settings dialog works on its own data. Nothing in this form reloads
            // Common.Settings after it closes.
            frmSettings frmSyncSettings = new frmSettings();

            this.Cursor = Cursors.WaitCursor;

            if (frmSyncSettings.ShowDialog() == DialogResult.OK)
            {
                // The cursor is reset before the restart prompt so it does not stay busy over the
                // message box.
                this.Cursor = Cursors.Default;
                // The prompt offers only OK, so confirming Settings leads to Application.Restart.
                // The new process reads the saved settings again in Load.
                if (MessageBox.Show("You must restart application! Click 'OK' to restart",
                                    Common.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Question) == DialogResult.OK)
                {
                    Application.Restart();
                }
            }
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Transaction Log Form
        /// </summary>
        /// <param name="sender">Sender Object</param>
        /// <param name="e">Event</param>
        private void btnLog_Click(object sender, EventArgs e)
        {
            // The log form is modal. The wait cursor covers its loading and is reset once it
            // closes.
            frmTransactionLog sysLog = new frmTransactionLog();
            this.Cursor = Cursors.WaitCursor;
            sysLog.ShowDialog();
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Form Close Events
        /// </summary>
        /// <param name="sender">Sender Object</param>
        /// <param name="e">Event</param>
        private void frmMain_FormClosing(object sender, FormClosingEventArgs e)
        {
        }

        /// <summary>
        /// Double-clicking the tray icon shows the form again. Setting Normal raises Resize, which
        /// hides the tray icon.
        /// </summary>
        private void notifyIcon1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            this.Show();
            WindowState = FormWindowState.Normal;
        }

        /// <summary>
        /// Together with the double-click handler, this keeps the form in one of two places:
        /// minimized means hidden from view with the tray icon shown, and normal means the icon is
        /// hidden.
        /// </summary>
        private void frmMain_Resize(object sender, EventArgs e)
        {
            if (WindowState == System.Windows.Forms.FormWindowState.Minimized)
            {
                notifyIcon1.Visible = true;
                // The balloon text and title come from the designer. 500 is the requested display
                // time in milliseconds.
                notifyIcon1.ShowBalloonTip(500);
                // Hiding the form takes it off the taskbar, so the tray icon becomes the way back.
                this.Hide();
            }
            else if (WindowState == System.Windows.Forms.FormWindowState.Normal)
            {
                notifyIcon1.Visible = false;
            }
        }

        /// <summary>
        /// The designer turns off the title-bar control box, so this button and the tray menu's
        /// Exit are the form's own exit paths. Exceptions here are swallowed.
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            try
            {
                if (MessageBox.Show("Do you want to close application?", Common.ApplicationName, MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    // The tray icon is hidden first so it does not linger after the process ends.
                    notifyIcon1.Visible = false;

                    if (Application.MessageLoop)
                    {
                        Application.Exit();
                    }
                    else
                    {
                        Environment.Exit(0);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The tray menu's Exit asks the same question and exits the same way as the Close button.
        /// </summary>
        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                if (MessageBox.Show("Do you want to close application?", Common.ApplicationName, MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    notifyIcon1.Visible = false;

                    if (Application.MessageLoop)
                    {
                        Application.Exit();
                    }
                    else
                    {
                        Environment.Exit(0);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Export Form
        /// </summary>
        /// <param name="sender">Sender Object</param>
        /// <param name="e">Event</param>
        private void btnExport_Click(object sender, EventArgs e)
        {
            // This is the same modal pattern as the log form, with the wait cursor covering the
            // dialog's time on screen.
            frmExportCSV frmExportCSV = new frmExportCSV();
            this.Cursor = Cursors.WaitCursor;
            frmExportCSV.ShowDialog();
            this.Cursor = Cursors.Default;
        }

        private void btnMinToSystray_Click(object sender, EventArgs e)
        {
            // Setting Minimized raises Resize, which hides the form and shows the tray icon.
            WindowState = System.Windows.Forms.FormWindowState.Minimized;
        }

        /// <summary>
        /// Runs on the worker thread. Sync reports its own errors and sets e.Cancel itself; this
        /// catch handles whatever still escapes, such as a failure while ending the session.
        /// </summary>
        private void bgWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                Sync(e);
            }
            catch (Exception ex)
            {
                // Marking the run cancelled makes RunWorkerCompleted show the cancel message
                // instead of treating the run as an ordinary finish.
                e.Cancel = true;
                bgWorker.ReportProgress(0, ex.Message);
            }
        }

        /// <summary>
        /// The worker marshals each ReportProgress call to the UI thread, so the status box is
        /// updated only here. The percentage is always 0 and only the text in UserState is used.
        /// </summary>
        private void bgWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            try
            {
                // Each message becomes one line. An empty string gives a blank separator line.
                txtStatus.Text += e.UserState + System.Environment.NewLine;
                txtStatus.Focus();
                // Moving the caret to the end and scrolling to it keeps the newest line in view as
                // text is added.
                txtStatus.SelectionStart = txtStatus.Text.Length;
                txtStatus.ScrollToCaret();
            }
            catch(Exception ex)
            {
                Common.ExceptionHandler(ex);
            }
        }

        /// <summary>
        /// Runs on the UI thread once DoWork returns, whether the run finished, was cancelled or
        /// stopped on an error inside Sync.
        /// </summary>
        private void bgWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                if (e.Error == null)
                {
                    this.Cursor = Cursors.Default;

                    // This re-enables the buttons that the tick and Sync Now handlers disabled
                    // before starting the run.
                    btnClose.Enabled = true;
                    btnSynchronizeNow.Enabled = true;

                    // With no value given, ConfigSet stores the current time as LastSync. This
                    // happens for cancelled runs too.
                    ConfigSet("LastSync");

                    // The label is read back through ConfigGet, so it shows exactly what was
                    // stored.
                    DateTime dtSyncDatelog = ConfigGet("LastSync");
                    lblLastSync.Text = dtSyncDatelog.ToShortDateString() + " " + dtSyncDatelog.ToShortTimeString();

                    // Cancelled covers the user's Cancel button, a missing MasjidKey and
                    // exceptions caught in DoWork. Stopping and restarting the timer gives a full
                    // interval before the next automatic run.
                    if (e.Cancelled)
                    {
                        timer.Stop();
                        MessageBox.Show("Export has been cancelled!", Common.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);

                        if (blnStartTimer) timer.Start();
                    }
                    else if (e.Error != null)
                    {
                        timer.Stop();
                        MessageBox.Show("Error. Details: " + e.Error.ToString(), Common.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);

                        if (blnStartTimer) timer.Start();
                    }
                    else
                    {
                        this.Cursor = Cursors.Default;
                    }

                    this.Cursor = Cursors.Default;
                }
            }
            catch(Exception ex)
            {
                // If anything in this handler throws, the cursor is still restored and the
                // exception goes to Common.ExceptionHandler.
                this.Cursor = Cursors.Default;
                Common.ExceptionHandler(ex);
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // CancelAsync only sets CancellationPending. Sync sees it at its next record or page
            // check and returns, so the run can continue briefly after the click.
            bgWorker.CancelAsync();
        }

        private void btnQuickBooksWiz_Click(object sender, EventArgs e)
        {
            // The wizard can be reopened at any time. Only its OK result refreshes the company
            // label; the timer is left as it is.
            frmSetupWizard frmWizard = new frmSetupWizard();

            this.Cursor = Cursors.WaitCursor;
            if (frmWizard.ShowDialog() == DialogResult.OK)
            {
                lblFileName.Text = Common.Settings.IsQBCompanyNameNull() ? "" : "Connected To : " + Common.Settings.QBCompanyName;
            }
            this.Cursor = Cursors.Default;

        }

        private void btnStopPlayTimer_Click(object sender, EventArgs e)
        {
            // The toggle is flipped and StartTimer applies the new state and saves it, so the
            // choice survives a restart.
            blnStartTimer = blnStartTimer ? false : true;

            StartTimer();
        }

        /// <summary>
        /// This is the one place that matches the button's image and tooltip to the toggle, starts
        /// or stops the timer, and saves SyncTimer.
        /// </summary>
        private void StartTimer()
        {
            if (blnStartTimer)
            {
                toolTip1.SetToolTip(btnStopPlayTimer, "Stop Timer");
                btnStopPlayTimer.BackgroundImage = QBSync.Properties.Resources.button_blue_stop32;

                // Common.Settings is shared, so this change is also seen in memory by anything
                // that reads SyncTimer later.
                Common.Settings.SyncTimer = true;
                // Start on a timer that is already running keeps its current countdown. The catch
                // paths call Stop first to reset it.
                timer.Start();
            }
            else
            {
                toolTip1.SetToolTip(btnStopPlayTimer, "Start Timer");
                btnStopPlayTimer.BackgroundImage = QBSync.Properties.Resources.button_blue_play32;

                Common.Settings.SyncTimer = false;
                timer.Stop();
            }
            
            QBSync.Data.dsQBSyncTableAdapters.SettingsTableAdapter daSettings = new QBSync.Data.dsQBSyncTableAdapters.SettingsTableAdapter();
            // The settings row is saved every time the toggle is applied, including the call made
            // during Load.
            daSettings.Update(Common.Settings);
        }
    }
}
