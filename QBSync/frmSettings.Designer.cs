namespace QBSync
{
    partial class frmSettings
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
            this.lblMasjidKey = new System.Windows.Forms.Label();
            this.txtMasjidKey = new System.Windows.Forms.TextBox();
            this.lblSyncTimeInterval = new System.Windows.Forms.Label();
            this.numSyncTimeInterval = new System.Windows.Forms.NumericUpDown();
            this.lblSyncStartDate = new System.Windows.Forms.Label();
            this.dtpSyncStartDate = new System.Windows.Forms.DateTimePicker();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.numSyncTimeInterval)).BeginInit();
            this.SuspendLayout();
            // 
            // lblMasjidKey
            // 
            this.lblMasjidKey.AutoSize = true;
            this.lblMasjidKey.ForeColor = System.Drawing.Color.DimGray;
            this.lblMasjidKey.Location = new System.Drawing.Point(12, 18);
            this.lblMasjidKey.Name = "lblMasjidKey";
            this.lblMasjidKey.Size = new System.Drawing.Size(94, 13);
            this.lblMasjidKey.TabIndex = 0;
            this.lblMasjidKey.Text = "Organisation Key:";
            // 
            // txtMasjidKey
            // 
            this.txtMasjidKey.Location = new System.Drawing.Point(160, 15);
            this.txtMasjidKey.Name = "txtMasjidKey";
            this.txtMasjidKey.Size = new System.Drawing.Size(220, 22);
            this.txtMasjidKey.TabIndex = 1;
            // 
            // lblSyncTimeInterval
            // 
            this.lblSyncTimeInterval.AutoSize = true;
            this.lblSyncTimeInterval.ForeColor = System.Drawing.Color.DimGray;
            this.lblSyncTimeInterval.Location = new System.Drawing.Point(12, 50);
            this.lblSyncTimeInterval.Name = "lblSyncTimeInterval";
            this.lblSyncTimeInterval.Size = new System.Drawing.Size(142, 13);
            this.lblSyncTimeInterval.TabIndex = 2;
            this.lblSyncTimeInterval.Text = "Sync Interval (minutes):";
            // 
            // numSyncTimeInterval
            // 
            this.numSyncTimeInterval.Location = new System.Drawing.Point(160, 47);
            this.numSyncTimeInterval.Maximum = new decimal(new int[] {
            1440,
            0,
            0,
            0});
            this.numSyncTimeInterval.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numSyncTimeInterval.Name = "numSyncTimeInterval";
            this.numSyncTimeInterval.Size = new System.Drawing.Size(80, 22);
            this.numSyncTimeInterval.TabIndex = 3;
            this.numSyncTimeInterval.Value = new decimal(new int[] {
            15,
            0,
            0,
            0});
            // 
            // lblSyncStartDate
            // 
            this.lblSyncStartDate.AutoSize = true;
            this.lblSyncStartDate.ForeColor = System.Drawing.Color.DimGray;
            this.lblSyncStartDate.Location = new System.Drawing.Point(12, 82);
            this.lblSyncStartDate.Name = "lblSyncStartDate";
            this.lblSyncStartDate.Size = new System.Drawing.Size(90, 13);
            this.lblSyncStartDate.TabIndex = 4;
            this.lblSyncStartDate.Text = "Sync Start Date:";
            // 
            // dtpSyncStartDate
            // 
            this.dtpSyncStartDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtpSyncStartDate.Location = new System.Drawing.Point(160, 79);
            this.dtpSyncStartDate.Name = "dtpSyncStartDate";
            this.dtpSyncStartDate.Size = new System.Drawing.Size(120, 22);
            this.dtpSyncStartDate.TabIndex = 5;
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(212, 120);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(81, 28);
            this.btnSave.TabIndex = 6;
            this.btnSave.Text = "Save";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(299, 120);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(81, 28);
            this.btnCancel.TabIndex = 7;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // frmSettings
            // 
            this.AcceptButton = this.btnSave;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(396, 162);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.dtpSyncStartDate);
            this.Controls.Add(this.lblSyncStartDate);
            this.Controls.Add(this.numSyncTimeInterval);
            this.Controls.Add(this.lblSyncTimeInterval);
            this.Controls.Add(this.txtMasjidKey);
            this.Controls.Add(this.lblMasjidKey);
            this.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmSettings";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Default Settings";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(Program.ReleaseOwnedForms);
            ((System.ComponentModel.ISupportInitialize)(this.numSyncTimeInterval)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblMasjidKey;
        private System.Windows.Forms.TextBox txtMasjidKey;
        private System.Windows.Forms.Label lblSyncTimeInterval;
        private System.Windows.Forms.NumericUpDown numSyncTimeInterval;
        private System.Windows.Forms.Label lblSyncStartDate;
        private System.Windows.Forms.DateTimePicker dtpSyncStartDate;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.Button btnCancel;
    }
}
