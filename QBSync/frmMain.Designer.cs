namespace QBSync
{
    partial class frmMain
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMain));
            this.lblSynchInfoMsg = new System.Windows.Forms.Label();
            this.chkCustomer = new System.Windows.Forms.CheckBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.chkVendors = new System.Windows.Forms.CheckBox();
            this.notifyIcon1 = new System.Windows.Forms.NotifyIcon(this.components);
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.chkSales = new System.Windows.Forms.CheckBox();
            this.chkBills = new System.Windows.Forms.CheckBox();
            this.lblLastSync = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.chkCOA = new System.Windows.Forms.CheckBox();
            this.chkDeposit = new System.Windows.Forms.CheckBox();
            this.txtStatus = new System.Windows.Forms.TextBox();
            this.bgWorker = new System.ComponentModel.BackgroundWorker();
            this.chkPendingSalesReceipt = new System.Windows.Forms.CheckBox();
            this.lblFileName = new System.Windows.Forms.Label();
            this.btnStopPlayTimer = new System.Windows.Forms.Button();
            this.btnQuickBooksWiz = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnMinToSystray = new System.Windows.Forms.Button();
            this.btnExport = new System.Windows.Forms.Button();
            this.picIcon = new System.Windows.Forms.PictureBox();
            this.btnLog = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.btnSynchronizeNow = new System.Windows.Forms.Button();
            this.btnSettings = new System.Windows.Forms.Button();
            this.lblSandbox = new System.Windows.Forms.Label();
            this.contextMenuStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // lblSynchInfoMsg
            // 
            this.lblSynchInfoMsg.AutoSize = true;
            this.lblSynchInfoMsg.Font = new System.Drawing.Font("Segoe UI", 18F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSynchInfoMsg.ForeColor = System.Drawing.Color.DimGray;
            this.lblSynchInfoMsg.Location = new System.Drawing.Point(142, 9);
            this.lblSynchInfoMsg.Name = "lblSynchInfoMsg";
            this.lblSynchInfoMsg.Size = new System.Drawing.Size(324, 64);
            this.lblSynchInfoMsg.TabIndex = 44;
            this.lblSynchInfoMsg.Text = "Sync Bradavo\r\n                 with QuickBooks";
            // 
            // chkCustomer
            // 
            this.chkCustomer.AutoSize = true;
            this.chkCustomer.Checked = true;
            this.chkCustomer.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkCustomer.Font = new System.Drawing.Font("Segoe UI", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkCustomer.ForeColor = System.Drawing.Color.DimGray;
            this.chkCustomer.Location = new System.Drawing.Point(153, 81);
            this.chkCustomer.Name = "chkCustomer";
            this.chkCustomer.Size = new System.Drawing.Size(120, 29);
            this.chkCustomer.TabIndex = 48;
            this.chkCustomer.Text = "Customers";
            this.chkCustomer.UseVisualStyleBackColor = true;
            // 
            // chkVendors
            // 
            this.chkVendors.AutoSize = true;
            this.chkVendors.Checked = true;
            this.chkVendors.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkVendors.Font = new System.Drawing.Font("Segoe UI", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkVendors.ForeColor = System.Drawing.Color.DimGray;
            this.chkVendors.Location = new System.Drawing.Point(153, 116);
            this.chkVendors.Name = "chkVendors";
            this.chkVendors.Size = new System.Drawing.Size(101, 29);
            this.chkVendors.TabIndex = 51;
            this.chkVendors.Text = "Vendors";
            this.chkVendors.UseVisualStyleBackColor = true;
            // 
            // notifyIcon1
            // 
            this.notifyIcon1.BalloonTipText = "Synchronize BRADAVO Data with QuickBooks";
            this.notifyIcon1.BalloonTipTitle = "BRADAVO Sync Utility is Still Running";
            this.notifyIcon1.ContextMenuStrip = this.contextMenuStrip1;
            this.notifyIcon1.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon1.Icon")));
            this.notifyIcon1.Text = "Synchronize BRADAVO Data with QuickBooks";
            this.notifyIcon1.Visible = true;
            this.notifyIcon1.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.notifyIcon1_MouseDoubleClick);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.exitToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(93, 26);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(92, 22);
            this.exitToolStripMenuItem.Text = "Exit";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // chkSales
            // 
            this.chkSales.AutoSize = true;
            this.chkSales.Checked = true;
            this.chkSales.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkSales.Font = new System.Drawing.Font("Segoe UI", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkSales.ForeColor = System.Drawing.Color.DimGray;
            this.chkSales.Location = new System.Drawing.Point(153, 186);
            this.chkSales.Name = "chkSales";
            this.chkSales.Size = new System.Drawing.Size(290, 29);
            this.chkSales.TabIndex = 52;
            this.chkSales.Text = "Sales Receipt && Journal Entries";
            this.chkSales.UseVisualStyleBackColor = true;
            // 
            // chkBills
            // 
            this.chkBills.AutoSize = true;
            this.chkBills.Checked = true;
            this.chkBills.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkBills.Font = new System.Drawing.Font("Segoe UI", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkBills.ForeColor = System.Drawing.Color.DimGray;
            this.chkBills.Location = new System.Drawing.Point(153, 221);
            this.chkBills.Name = "chkBills";
            this.chkBills.Size = new System.Drawing.Size(262, 29);
            this.chkBills.TabIndex = 53;
            this.chkBills.Text = "Item Receipt, Bills && Checks";
            this.chkBills.UseVisualStyleBackColor = true;
            // 
            // lblLastSync
            // 
            this.lblLastSync.AutoSize = true;
            this.lblLastSync.ForeColor = System.Drawing.Color.DimGray;
            this.lblLastSync.Location = new System.Drawing.Point(93, 322);
            this.lblLastSync.Name = "lblLastSync";
            this.lblLastSync.Size = new System.Drawing.Size(57, 13);
            this.lblLastSync.TabIndex = 54;
            this.lblLastSync.Text = "Date here";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.ForeColor = System.Drawing.Color.DimGray;
            this.label1.Location = new System.Drawing.Point(12, 322);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(75, 13);
            this.label1.TabIndex = 56;
            this.label1.Text = "Last Sync On:";
            // 
            // chkCOA
            // 
            this.chkCOA.AutoSize = true;
            this.chkCOA.Checked = true;
            this.chkCOA.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkCOA.Font = new System.Drawing.Font("Segoe UI", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkCOA.ForeColor = System.Drawing.Color.DimGray;
            this.chkCOA.Location = new System.Drawing.Point(153, 151);
            this.chkCOA.Name = "chkCOA";
            this.chkCOA.Size = new System.Drawing.Size(181, 29);
            this.chkCOA.TabIndex = 57;
            this.chkCOA.Text = "Chart of Accounts";
            this.chkCOA.UseVisualStyleBackColor = true;
            // 
            // chkDeposit
            // 
            this.chkDeposit.AutoSize = true;
            this.chkDeposit.Checked = true;
            this.chkDeposit.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkDeposit.Font = new System.Drawing.Font("Segoe UI", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkDeposit.ForeColor = System.Drawing.Color.DimGray;
            this.chkDeposit.Location = new System.Drawing.Point(153, 256);
            this.chkDeposit.Name = "chkDeposit";
            this.chkDeposit.Size = new System.Drawing.Size(103, 29);
            this.chkDeposit.TabIndex = 58;
            this.chkDeposit.Text = "Deposits";
            this.chkDeposit.UseVisualStyleBackColor = true;
            // 
            // txtStatus
            // 
            this.txtStatus.BackColor = System.Drawing.Color.White;
            this.txtStatus.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.txtStatus.Location = new System.Drawing.Point(470, 0);
            this.txtStatus.Multiline = true;
            this.txtStatus.Name = "txtStatus";
            this.txtStatus.ReadOnly = true;
            this.txtStatus.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtStatus.Size = new System.Drawing.Size(417, 436);
            this.txtStatus.TabIndex = 69;
            // 
            // bgWorker
            // 
            this.bgWorker.WorkerReportsProgress = true;
            this.bgWorker.WorkerSupportsCancellation = true;
            this.bgWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bgWorker_DoWork);
            this.bgWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.bgWorker_ProgressChanged);
            this.bgWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bgWorker_RunWorkerCompleted);
            // 
            // chkPendingSalesReceipt
            // 
            this.chkPendingSalesReceipt.AutoSize = true;
            this.chkPendingSalesReceipt.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkPendingSalesReceipt.ForeColor = System.Drawing.Color.DimGray;
            this.chkPendingSalesReceipt.Location = new System.Drawing.Point(185, 291);
            this.chkPendingSalesReceipt.Name = "chkPendingSalesReceipt";
            this.chkPendingSalesReceipt.Size = new System.Drawing.Size(248, 21);
            this.chkPendingSalesReceipt.TabIndex = 72;
            this.chkPendingSalesReceipt.Text = "Include Related Pending Sales Receipt";
            this.chkPendingSalesReceipt.UseVisualStyleBackColor = true;
            // 
            // lblFileName
            // 
            this.lblFileName.AutoSize = true;
            this.lblFileName.ForeColor = System.Drawing.Color.Green;
            this.lblFileName.Location = new System.Drawing.Point(12, 439);
            this.lblFileName.Name = "lblFileName";
            this.lblFileName.Size = new System.Drawing.Size(121, 13);
            this.lblFileName.TabIndex = 73;
            this.lblFileName.Text = "QuickBooks File Name";
            // 
            // btnStopPlayTimer
            // 
            this.btnStopPlayTimer.BackColor = System.Drawing.Color.Transparent;
            this.btnStopPlayTimer.BackgroundImage = global::QBSync.Properties.Resources.button_blue_play32;
            this.btnStopPlayTimer.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnStopPlayTimer.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnStopPlayTimer.FlatAppearance.BorderColor = System.Drawing.Color.White;
            this.btnStopPlayTimer.FlatAppearance.MouseDownBackColor = System.Drawing.Color.DarkGreen;
            this.btnStopPlayTimer.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnStopPlayTimer.Font = new System.Drawing.Font("Segoe UI", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnStopPlayTimer.ForeColor = System.Drawing.SystemColors.ButtonHighlight;
            this.btnStopPlayTimer.Location = new System.Drawing.Point(14, 344);
            this.btnStopPlayTimer.Name = "btnStopPlayTimer";
            this.btnStopPlayTimer.Size = new System.Drawing.Size(40, 42);
            this.btnStopPlayTimer.TabIndex = 74;
            this.toolTip1.SetToolTip(this.btnStopPlayTimer, "Start Timmer");
            this.btnStopPlayTimer.UseVisualStyleBackColor = false;
            this.btnStopPlayTimer.Click += new System.EventHandler(this.btnStopPlayTimer_Click);
            // 
            // btnQuickBooksWiz
            // 
            this.btnQuickBooksWiz.BackColor = System.Drawing.Color.White;
            this.btnQuickBooksWiz.BackgroundImage = global::QBSync.Properties.Resources.qb_48;
            this.btnQuickBooksWiz.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnQuickBooksWiz.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnQuickBooksWiz.FlatAppearance.BorderColor = System.Drawing.Color.White;
            this.btnQuickBooksWiz.FlatAppearance.MouseDownBackColor = System.Drawing.Color.DarkGreen;
            this.btnQuickBooksWiz.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnQuickBooksWiz.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnQuickBooksWiz.ForeColor = System.Drawing.SystemColors.ButtonHighlight;
            this.btnQuickBooksWiz.Location = new System.Drawing.Point(7, 268);
            this.btnQuickBooksWiz.Name = "btnQuickBooksWiz";
            this.btnQuickBooksWiz.Size = new System.Drawing.Size(33, 33);
            this.btnQuickBooksWiz.TabIndex = 71;
            this.toolTip1.SetToolTip(this.btnQuickBooksWiz, "QuickBooks Connection Wizard");
            this.btnQuickBooksWiz.UseVisualStyleBackColor = false;
            this.btnQuickBooksWiz.Click += new System.EventHandler(this.btnQuickBooksWiz_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.BackColor = System.Drawing.Color.White;
            this.btnCancel.BackgroundImage = global::QBSync.Properties.Resources.bg_top;
            this.btnCancel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnCancel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnCancel.FlatAppearance.BorderColor = System.Drawing.Color.White;
            this.btnCancel.FlatAppearance.MouseDownBackColor = System.Drawing.Color.DarkGreen;
            this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCancel.Font = new System.Drawing.Font("Segoe UI", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnCancel.ForeColor = System.Drawing.SystemColors.ButtonHighlight;
            this.btnCancel.Location = new System.Drawing.Point(12, 392);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(134, 42);
            this.btnCancel.TabIndex = 70;
            this.btnCancel.Text = "CANCEL";
            this.toolTip1.SetToolTip(this.btnCancel, "MINIMIZE APP TO SYSTRAY");
            this.btnCancel.UseVisualStyleBackColor = false;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnMinToSystray
            // 
            this.btnMinToSystray.BackColor = System.Drawing.Color.White;
            this.btnMinToSystray.BackgroundImage = global::QBSync.Properties.Resources.bg_top;
            this.btnMinToSystray.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnMinToSystray.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnMinToSystray.FlatAppearance.BorderColor = System.Drawing.Color.White;
            this.btnMinToSystray.FlatAppearance.MouseDownBackColor = System.Drawing.Color.DarkGreen;
            this.btnMinToSystray.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnMinToSystray.Font = new System.Drawing.Font("Segoe UI", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnMinToSystray.ForeColor = System.Drawing.SystemColors.ButtonHighlight;
            this.btnMinToSystray.Location = new System.Drawing.Point(152, 392);
            this.btnMinToSystray.Name = "btnMinToSystray";
            this.btnMinToSystray.Size = new System.Drawing.Size(160, 42);
            this.btnMinToSystray.TabIndex = 67;
            this.btnMinToSystray.Text = "MIN TO SYSTRAY";
            this.toolTip1.SetToolTip(this.btnMinToSystray, "MINIMIZE APP TO SYSTRAY");
            this.btnMinToSystray.UseVisualStyleBackColor = false;
            this.btnMinToSystray.Click += new System.EventHandler(this.btnMinToSystray_Click);
            // 
            // btnExport
            // 
            this.btnExport.BackColor = System.Drawing.Color.White;
            this.btnExport.BackgroundImage = global::QBSync.Properties.Resources.Excel_48;
            this.btnExport.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnExport.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnExport.FlatAppearance.BorderColor = System.Drawing.Color.White;
            this.btnExport.FlatAppearance.MouseDownBackColor = System.Drawing.Color.DarkGreen;
            this.btnExport.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnExport.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnExport.ForeColor = System.Drawing.SystemColors.ButtonHighlight;
            this.btnExport.Location = new System.Drawing.Point(7, 229);
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new System.Drawing.Size(33, 33);
            this.btnExport.TabIndex = 55;
            this.toolTip1.SetToolTip(this.btnExport, "Export existing data from QuickBooks");
            this.btnExport.UseVisualStyleBackColor = false;
            this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
            // 
            // picIcon
            // 
            this.picIcon.BackgroundImage = global::QBSync.Properties.Resources.star;
            this.picIcon.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.picIcon.Location = new System.Drawing.Point(7, 8);
            this.picIcon.Name = "picIcon";
            this.picIcon.Size = new System.Drawing.Size(129, 129);
            this.picIcon.TabIndex = 46;
            this.picIcon.TabStop = false;
            // 
            // btnLog
            // 
            this.btnLog.BackColor = System.Drawing.Color.White;
            this.btnLog.BackgroundImage = global::QBSync.Properties.Resources.ErrorIcon;
            this.btnLog.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnLog.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnLog.FlatAppearance.BorderColor = System.Drawing.Color.White;
            this.btnLog.FlatAppearance.MouseDownBackColor = System.Drawing.Color.DarkGreen;
            this.btnLog.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnLog.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnLog.ForeColor = System.Drawing.SystemColors.ButtonHighlight;
            this.btnLog.Location = new System.Drawing.Point(7, 190);
            this.btnLog.Name = "btnLog";
            this.btnLog.Size = new System.Drawing.Size(33, 33);
            this.btnLog.TabIndex = 49;
            this.toolTip1.SetToolTip(this.btnLog, "Transaction Sync History");
            this.btnLog.UseVisualStyleBackColor = false;
            this.btnLog.Click += new System.EventHandler(this.btnLog_Click);
            // 
            // btnClose
            // 
            this.btnClose.BackColor = System.Drawing.Color.White;
            this.btnClose.BackgroundImage = global::QBSync.Properties.Resources.bg_top;
            this.btnClose.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnClose.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnClose.FlatAppearance.BorderColor = System.Drawing.Color.White;
            this.btnClose.FlatAppearance.MouseDownBackColor = System.Drawing.Color.DarkGreen;
            this.btnClose.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnClose.Font = new System.Drawing.Font("Segoe UI", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnClose.ForeColor = System.Drawing.SystemColors.ButtonHighlight;
            this.btnClose.Location = new System.Drawing.Point(318, 392);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(134, 42);
            this.btnClose.TabIndex = 42;
            this.btnClose.Text = "CLOSE";
            this.toolTip1.SetToolTip(this.btnClose, "CLOSE APPLICATION");
            this.btnClose.UseVisualStyleBackColor = false;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // btnSynchronizeNow
            // 
            this.btnSynchronizeNow.BackColor = System.Drawing.Color.White;
            this.btnSynchronizeNow.BackgroundImage = global::QBSync.Properties.Resources.bg_top;
            this.btnSynchronizeNow.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnSynchronizeNow.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnSynchronizeNow.FlatAppearance.BorderColor = System.Drawing.Color.White;
            this.btnSynchronizeNow.FlatAppearance.MouseDownBackColor = System.Drawing.Color.DarkGreen;
            this.btnSynchronizeNow.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSynchronizeNow.Font = new System.Drawing.Font("Segoe UI", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnSynchronizeNow.ForeColor = System.Drawing.SystemColors.ButtonHighlight;
            this.btnSynchronizeNow.Location = new System.Drawing.Point(60, 344);
            this.btnSynchronizeNow.Name = "btnSynchronizeNow";
            this.btnSynchronizeNow.Size = new System.Drawing.Size(392, 42);
            this.btnSynchronizeNow.TabIndex = 41;
            this.btnSynchronizeNow.Text = "SYNCHRONIZE NOW";
            this.toolTip1.SetToolTip(this.btnSynchronizeNow, "SYNCHRONIZE NOW");
            this.btnSynchronizeNow.UseVisualStyleBackColor = false;
            this.btnSynchronizeNow.Click += new System.EventHandler(this.btnSynchronizeNow_Click);
            // 
            // btnSettings
            // 
            this.btnSettings.BackColor = System.Drawing.Color.White;
            this.btnSettings.BackgroundImage = global::QBSync.Properties.Resources.Settings_blue_48;
            this.btnSettings.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnSettings.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnSettings.FlatAppearance.BorderColor = System.Drawing.Color.White;
            this.btnSettings.FlatAppearance.MouseDownBackColor = System.Drawing.Color.DarkGreen;
            this.btnSettings.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSettings.Font = new System.Drawing.Font("Segoe UI", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnSettings.ForeColor = System.Drawing.SystemColors.ButtonHighlight;
            this.btnSettings.Location = new System.Drawing.Point(7, 151);
            this.btnSettings.Name = "btnSettings";
            this.btnSettings.Size = new System.Drawing.Size(33, 33);
            this.btnSettings.TabIndex = 43;
            this.toolTip1.SetToolTip(this.btnSettings, "Default Settings");
            this.btnSettings.UseVisualStyleBackColor = false;
            this.btnSettings.Click += new System.EventHandler(this.btnSettings_Click);
            // 
            // lblSandbox
            // 
            this.lblSandbox.AutoSize = true;
            this.lblSandbox.Font = new System.Drawing.Font("Segoe UI", 18F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSandbox.ForeColor = System.Drawing.Color.LightCoral;
            this.lblSandbox.Location = new System.Drawing.Point(338, 105);
            this.lblSandbox.Name = "lblSandbox";
            this.lblSandbox.Size = new System.Drawing.Size(114, 32);
            this.lblSandbox.TabIndex = 75;
            this.lblSandbox.Text = "Sandbox";
            this.lblSandbox.Visible = false;
            // 
            // frmMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(888, 461);
            this.ControlBox = false;
            this.Controls.Add(this.lblSandbox);
            this.Controls.Add(this.btnStopPlayTimer);
            this.Controls.Add(this.lblFileName);
            this.Controls.Add(this.chkPendingSalesReceipt);
            this.Controls.Add(this.btnQuickBooksWiz);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.txtStatus);
            this.Controls.Add(this.btnMinToSystray);
            this.Controls.Add(this.chkDeposit);
            this.Controls.Add(this.chkCOA);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnExport);
            this.Controls.Add(this.lblLastSync);
            this.Controls.Add(this.chkBills);
            this.Controls.Add(this.chkSales);
            this.Controls.Add(this.picIcon);
            this.Controls.Add(this.chkVendors);
            this.Controls.Add(this.chkCustomer);
            this.Controls.Add(this.btnLog);
            this.Controls.Add(this.lblSynchInfoMsg);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnSynchronizeNow);
            this.Controls.Add(this.btnSettings);
            this.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "frmMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Synchronize QuickBooks  Data";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmMain_FormClosing);
            this.Load += new System.EventHandler(this.frmMain_Load);
            this.Resize += new System.EventHandler(this.frmMain_Resize);
            this.contextMenuStrip1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picIcon)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button btnSettings;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Button btnSynchronizeNow;
        private System.Windows.Forms.Label lblSynchInfoMsg;
        private System.Windows.Forms.PictureBox picIcon;
        private System.Windows.Forms.CheckBox chkCustomer;
        private System.Windows.Forms.Button btnLog;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.CheckBox chkVendors;
        private System.Windows.Forms.NotifyIcon notifyIcon1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.CheckBox chkSales;
        private System.Windows.Forms.CheckBox chkBills;
        private System.Windows.Forms.Label lblLastSync;
        private System.Windows.Forms.Button btnExport;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox chkCOA;
        private System.Windows.Forms.CheckBox chkDeposit;
        private System.Windows.Forms.Button btnMinToSystray;
        private System.Windows.Forms.TextBox txtStatus;
        private System.Windows.Forms.Button btnCancel;
        private System.ComponentModel.BackgroundWorker bgWorker;
        private System.Windows.Forms.Button btnQuickBooksWiz;
        private System.Windows.Forms.CheckBox chkPendingSalesReceipt;
        private System.Windows.Forms.Label lblFileName;
        private System.Windows.Forms.Button btnStopPlayTimer;
        private System.Windows.Forms.Label lblSandbox;
    }
}
