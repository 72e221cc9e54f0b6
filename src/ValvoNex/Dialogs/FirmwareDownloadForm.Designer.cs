namespace DownloadTool
{
    partial class DeviceBasicDataForm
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
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.downloader1 = new DownloadTool.Controls.SoftwareDownloader();
            this.treeViewDevice = new ValvoNex.Controls.Pelterel_DevTree();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.label_busAddress = new System.Windows.Forms.Label();
            this.homePage2 = new ValvoNex.HomePage();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).BeginInit();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.downloader1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.label_busAddress);
            this.splitContainer1.Panel2.Controls.Add(this.splitContainer2);
            this.splitContainer1.Size = new System.Drawing.Size(538, 452);
            this.splitContainer1.SplitterDistance = 177;
            this.splitContainer1.TabIndex = 3;
            // 
            // downloader1
            // 
            this.downloader1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.downloader1.Location = new System.Drawing.Point(0, 0);
            this.downloader1.Name = "downloader1";
            this.downloader1.Size = new System.Drawing.Size(538, 177);
            this.downloader1.TabIndex = 0;
            this.downloader1.fwStreamRead_Complete += new DownloadTool.Controls.SoftwareDownloader.fwStreamRead_CompleteEventHandler(this.downloader1_fwStreamRead_Complete);
            this.downloader1.fwDownloadAllocate_Complete += new DownloadTool.Controls.SoftwareDownloader.fwDownloadAllocate_CompleteEventHandler(this.downloader1_fwDownloadAllocate_Complete);
            this.downloader1.Load += new System.EventHandler(this.downloader1_Load);
            // 
            // treeViewDevice
            // 
            this.treeViewDevice.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeViewDevice.Location = new System.Drawing.Point(0, 0);
            this.treeViewDevice.Name = "treeViewDevice";
            this.treeViewDevice.Size = new System.Drawing.Size(70, 267);
            this.treeViewDevice.TabIndex = 0;
            this.treeViewDevice.UseHiddenSelect = true;
            // 
            // splitContainer2
            // 
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.Location = new System.Drawing.Point(0, 17);
            this.splitContainer2.Name = "splitContainer2";
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.Controls.Add(this.treeViewDevice);
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.Controls.Add(this.homePage2);
            this.splitContainer2.Size = new System.Drawing.Size(538, 267);
            this.splitContainer2.SplitterDistance = 70;
            this.splitContainer2.TabIndex = 4;
            // 
            // label_busAddress
            // 
            this.label_busAddress.AutoSize = true;
            this.label_busAddress.Dock = System.Windows.Forms.DockStyle.Top;
            this.label_busAddress.Location = new System.Drawing.Point(0, 0);
            this.label_busAddress.Name = "label_busAddress";
            this.label_busAddress.Size = new System.Drawing.Size(86, 17);
            this.label_busAddress.TabIndex = 3;
            this.label_busAddress.Text = "Bus Address:";
            this.label_busAddress.Click += new System.EventHandler(this.label_busAddress_Click);
            // 
            // homePage2
            // 
            this.homePage2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.homePage2.Location = new System.Drawing.Point(0, 0);
            this.homePage2.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
            this.homePage2.Name = "homePage2";
            this.homePage2.Size = new System.Drawing.Size(464, 267);
            this.homePage2.TabIndex = 0;
            // 
            // DeviceBasicDataForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(538, 452);
            this.Controls.Add(this.splitContainer1);
            this.HelpButton = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DeviceBasicDataForm";
            this.ShowInTaskbar = false;
            this.Text = "DeviceInformation";
            this.Load += new System.EventHandler(this.CommForm_Load);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).EndInit();
            this.splitContainer2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.SplitContainer splitContainer1;
        private ValvoNex.Controls.Pelterel_DevTree treeViewDevice;
        private System.Windows.Forms.SplitContainer splitContainer2;
        private ValvoNex.HomePage homePage2;
        private DownloadTool.Controls.SoftwareDownloader downloader1;
        private System.Windows.Forms.Label label_busAddress;
    }
}
