namespace QBSync
{
    partial class frmExportCSV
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
            this.rdoCustomers = new System.Windows.Forms.RadioButton();
            this.rdoVendors = new System.Windows.Forms.RadioButton();
            this.btnExport = new System.Windows.Forms.Button();
            this.pgBar = new System.Windows.Forms.ProgressBar();
            this.btnClose = new System.Windows.Forms.Button();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.SuspendLayout();
            // 
            // rdoCustomers
            // 
            this.rdoCustomers.AutoSize = true;
            this.rdoCustomers.Checked = true;
            this.rdoCustomers.ForeColor = System.Drawing.Color.DimGray;
            this.rdoCustomers.Location = new System.Drawing.Point(15, 15);
            this.rdoCustomers.Name = "rdoCustomers";
            this.rdoCustomers.Size = new System.Drawing.Size(82, 17);
            this.rdoCustomers.TabIndex = 0;
            this.rdoCustomers.TabStop = true;
            this.rdoCustomers.Text = "Customers";
            this.rdoCustomers.UseVisualStyleBackColor = true;
            // 
            // rdoVendors
            // 
            this.rdoVendors.AutoSize = true;
            this.rdoVendors.ForeColor = System.Drawing.Color.DimGray;
            this.rdoVendors.Location = new System.Drawing.Point(120, 15);
            this.rdoVendors.Name = "rdoVendors";
            this.rdoVendors.Size = new System.Drawing.Size(68, 17);
            this.rdoVendors.TabIndex = 1;
            this.rdoVendors.Text = "Vendors";
            this.rdoVendors.UseVisualStyleBackColor = true;
            // 
            // btnExport
            // 
            this.btnExport.Location = new System.Drawing.Point(279, 10);
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new System.Drawing.Size(93, 28);
            this.btnExport.TabIndex = 2;
            this.btnExport.Text = "Export CSV...";
            this.btnExport.UseVisualStyleBackColor = true;
            this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
            // 
            // pgBar
            // 
            this.pgBar.Location = new System.Drawing.Point(15, 50);
            this.pgBar.Name = "pgBar";
            this.pgBar.Size = new System.Drawing.Size(258, 20);
            this.pgBar.Step = 1;
            this.pgBar.TabIndex = 3;
            // 
            // btnClose
            // 
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Location = new System.Drawing.Point(279, 46);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(93, 28);
            this.btnClose.TabIndex = 4;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            // 
            // saveFileDialog1
            // 
            this.saveFileDialog1.DefaultExt = "csv";
            this.saveFileDialog1.Filter = "CSV files (*.csv)|*.csv|All files (*.*)|*.*";
            this.saveFileDialog1.Title = "Export to CSV file";
            // 
            // frmExportCSV
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(386, 88);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.pgBar);
            this.Controls.Add(this.btnExport);
            this.Controls.Add(this.rdoVendors);
            this.Controls.Add(this.rdoCustomers);
            this.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmExportCSV";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Export existing data from QuickBooks";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(Program.ReleaseOwnedForms);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.RadioButton rdoCustomers;
        private System.Windows.Forms.RadioButton rdoVendors;
        private System.Windows.Forms.Button btnExport;
        private System.Windows.Forms.ProgressBar pgBar;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        private System.Windows.Forms.Button btnClose;
    }
}
