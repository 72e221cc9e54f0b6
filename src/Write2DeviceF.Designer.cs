namespace DownloadTool
{
    partial class Write2DeviceF
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Write2DeviceF));
            this.gb1 = new System.Windows.Forms.GroupBox();
            this.lError = new System.Windows.Forms.Label();
            this.lRetries = new System.Windows.Forms.Label();
            this.lStage2 = new System.Windows.Forms.Label();
            this.lStage2Lab = new System.Windows.Forms.Label();
            this.lStage = new System.Windows.Forms.Label();
            this.labErrCnt = new System.Windows.Forms.Label();
            this.prBar = new System.Windows.Forms.ProgressBar();
            this.btStopUpdate = new System.Windows.Forms.Button();
            this.panRTU = new System.Windows.Forms.Panel();
            this.lstBaudrate = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.lstPorts = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.lstParity = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.lstStopBits = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.lstDataBits = new System.Windows.Forms.ComboBox();
            this.timerStart = new System.Windows.Forms.Timer(this.components);
            this.timBar = new System.Windows.Forms.Timer(this.components);
            this.gb1.SuspendLayout();
            this.panRTU.SuspendLayout();
            this.SuspendLayout();
            // 
            // gb1
            // 
            this.gb1.Controls.Add(this.lError);
            this.gb1.Controls.Add(this.lRetries);
            this.gb1.Controls.Add(this.lStage2);
            this.gb1.Controls.Add(this.lStage2Lab);
            this.gb1.Controls.Add(this.lStage);
            this.gb1.Controls.Add(this.labErrCnt);
            this.gb1.Controls.Add(this.prBar);
            this.gb1.Dock = System.Windows.Forms.DockStyle.Top;
            this.gb1.Location = new System.Drawing.Point(0, 0);
            this.gb1.Name = "gb1";
            this.gb1.Size = new System.Drawing.Size(617, 95);
            this.gb1.TabIndex = 0;
            this.gb1.TabStop = false;
            // 
            // lError
            // 
            this.lError.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lError.Location = new System.Drawing.Point(582, 33);
            this.lError.Name = "lError";
            this.lError.Size = new System.Drawing.Size(23, 12);
            this.lError.TabIndex = 33;
            this.lError.Text = "0";
            this.lError.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // lRetries
            // 
            this.lRetries.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lRetries.AutoSize = true;
            this.lRetries.Location = new System.Drawing.Point(513, 32);
            this.lRetries.Name = "lRetries";
            this.lRetries.Size = new System.Drawing.Size(69, 13);
            this.lRetries.TabIndex = 32;
            this.lRetries.Text = "Write retries :";
            // 
            // lStage2
            // 
            this.lStage2.AutoSize = true;
            this.lStage2.Location = new System.Drawing.Point(337, 32);
            this.lStage2.Name = "lStage2";
            this.lStage2.Size = new System.Drawing.Size(13, 13);
            this.lStage2.TabIndex = 31;
            this.lStage2.Text = "0";
            // 
            // lStage2Lab
            // 
            this.lStage2Lab.AutoSize = true;
            this.lStage2Lab.Location = new System.Drawing.Point(225, 32);
            this.lStage2Lab.Name = "lStage2Lab";
            this.lStage2Lab.Size = new System.Drawing.Size(22, 13);
            this.lStage2Lab.TabIndex = 30;
            this.lStage2Lab.Text = "--- :";
            // 
            // lStage
            // 
            this.lStage.AutoSize = true;
            this.lStage.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lStage.ForeColor = System.Drawing.Color.Navy;
            this.lStage.Location = new System.Drawing.Point(63, 32);
            this.lStage.Name = "lStage";
            this.lStage.Size = new System.Drawing.Size(11, 13);
            this.lStage.TabIndex = 29;
            this.lStage.Text = "-";
            // 
            // labErrCnt
            // 
            this.labErrCnt.AutoSize = true;
            this.labErrCnt.Location = new System.Drawing.Point(15, 32);
            this.labErrCnt.Name = "labErrCnt";
            this.labErrCnt.Size = new System.Drawing.Size(41, 13);
            this.labErrCnt.TabIndex = 28;
            this.labErrCnt.Text = "Stage :";
            // 
            // prBar
            // 
            this.prBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.prBar.Location = new System.Drawing.Point(18, 55);
            this.prBar.Name = "prBar";
            this.prBar.Size = new System.Drawing.Size(587, 21);
            this.prBar.Step = 1;
            this.prBar.TabIndex = 27;
            // 
            // btStopUpdate
            // 
            this.btStopUpdate.Enabled = false;
            this.btStopUpdate.Image = ((System.Drawing.Image)(resources.GetObject("btStopUpdate.Image")));
            this.btStopUpdate.Location = new System.Drawing.Point(421, 101);
            this.btStopUpdate.Name = "btStopUpdate";
            this.btStopUpdate.Size = new System.Drawing.Size(184, 30);
            this.btStopUpdate.TabIndex = 3;
            this.btStopUpdate.Text = "Cancel Update";
            this.btStopUpdate.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btStopUpdate.UseVisualStyleBackColor = true;
            this.btStopUpdate.Click += new System.EventHandler(this.btStopUpdate_Click);
            // 
            // panRTU
            // 
            this.panRTU.Controls.Add(this.lstBaudrate);
            this.panRTU.Controls.Add(this.label1);
            this.panRTU.Controls.Add(this.label2);
            this.panRTU.Controls.Add(this.lstPorts);
            this.panRTU.Controls.Add(this.label3);
            this.panRTU.Controls.Add(this.lstParity);
            this.panRTU.Controls.Add(this.label4);
            this.panRTU.Controls.Add(this.lstStopBits);
            this.panRTU.Controls.Add(this.label5);
            this.panRTU.Controls.Add(this.lstDataBits);
            this.panRTU.Location = new System.Drawing.Point(72, 101);
            this.panRTU.Name = "panRTU";
            this.panRTU.Size = new System.Drawing.Size(233, 141);
            this.panRTU.TabIndex = 37;
            this.panRTU.Visible = false;
            // 
            // lstBaudrate
            // 
            this.lstBaudrate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.lstBaudrate.FormattingEnabled = true;
            this.lstBaudrate.Location = new System.Drawing.Point(92, 30);
            this.lstBaudrate.Name = "lstBaudrate";
            this.lstBaudrate.Size = new System.Drawing.Size(131, 21);
            this.lstBaudrate.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(8, 7);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(29, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Port:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(8, 32);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(61, 13);
            this.label2.TabIndex = 1;
            this.label2.Text = "Baud Rate:";
            // 
            // lstPorts
            // 
            this.lstPorts.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.lstPorts.FormattingEnabled = true;
            this.lstPorts.Location = new System.Drawing.Point(92, 4);
            this.lstPorts.Name = "lstPorts";
            this.lstPorts.Size = new System.Drawing.Size(131, 21);
            this.lstPorts.TabIndex = 0;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(8, 87);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(36, 13);
            this.label3.TabIndex = 14;
            this.label3.Text = "Parity:";
            // 
            // lstParity
            // 
            this.lstParity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.lstParity.FormattingEnabled = true;
            this.lstParity.Location = new System.Drawing.Point(92, 84);
            this.lstParity.Name = "lstParity";
            this.lstParity.Size = new System.Drawing.Size(131, 21);
            this.lstParity.TabIndex = 3;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(8, 114);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(52, 13);
            this.label4.TabIndex = 16;
            this.label4.Text = "Stop Bits:";
            // 
            // lstStopBits
            // 
            this.lstStopBits.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.lstStopBits.FormattingEnabled = true;
            this.lstStopBits.Location = new System.Drawing.Point(92, 111);
            this.lstStopBits.Name = "lstStopBits";
            this.lstStopBits.Size = new System.Drawing.Size(131, 21);
            this.lstStopBits.TabIndex = 4;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(8, 60);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(53, 13);
            this.label5.TabIndex = 18;
            this.label5.Text = "Data Bits:";
            // 
            // lstDataBits
            // 
            this.lstDataBits.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.lstDataBits.FormattingEnabled = true;
            this.lstDataBits.Location = new System.Drawing.Point(92, 57);
            this.lstDataBits.Name = "lstDataBits";
            this.lstDataBits.Size = new System.Drawing.Size(131, 21);
            this.lstDataBits.TabIndex = 2;
            // 
            // timerStart
            // 
            this.timerStart.Interval = 300;
            this.timerStart.Tick += new System.EventHandler(this.timerStart_Tick);
            // 
            // timBar
            // 
            this.timBar.Interval = 300;
            // 
            // Write2DeviceF
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(617, 137);
            this.Controls.Add(this.panRTU);
            this.Controls.Add(this.btStopUpdate);
            this.Controls.Add(this.gb1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Write2DeviceF";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Write Configuration to Device";
            this.Load += new System.EventHandler(this.Write2DeviceF_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Write2DeviceF_FormClosed);
            this.gb1.ResumeLayout(false);
            this.gb1.PerformLayout();
            this.panRTU.ResumeLayout(false);
            this.panRTU.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox gb1;
        private System.Windows.Forms.Label lError;
        private System.Windows.Forms.Label lRetries;
        private System.Windows.Forms.Label lStage2;
        private System.Windows.Forms.Label lStage2Lab;
        private System.Windows.Forms.Label lStage;
        private System.Windows.Forms.Label labErrCnt;
        private System.Windows.Forms.ProgressBar prBar;
        private System.Windows.Forms.Button btStopUpdate;
        private System.Windows.Forms.Panel panRTU;
        private System.Windows.Forms.ComboBox lstBaudrate;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox lstPorts;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox lstParity;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ComboBox lstStopBits;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.ComboBox lstDataBits;
        private System.Windows.Forms.Timer timerStart;
        private System.Windows.Forms.Timer timBar;
    }
}
