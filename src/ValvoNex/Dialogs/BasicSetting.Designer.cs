namespace DownloadTool
{
    partial class BasicSettings
    {
        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は true を、破棄しない場合は false を渡す</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナで生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.buttonOk = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.tabControlSettings = new System.Windows.Forms.TabControl();
            this.tabPageColorSetting = new System.Windows.Forms.TabPage();
            this.art_ButtonsSetting = new DownloadTool.Controls.Art_ButtonsSetting();
            this.art_ColorGrid = new DownloadTool.Controls.Art_ColorGrid();
            this.tabPageDeviceSettings = new System.Windows.Forms.TabPage();
            this.tabPageGridSetting = new System.Windows.Forms.TabPage();
            this.art_GridSetting = new DownloadTool.Controls.Art_GridSetting();
            this.tabControlSettings.SuspendLayout();
            this.tabPageColorSetting.SuspendLayout();
            this.tabPageDeviceSettings.SuspendLayout();
            this.tabPageGridSetting.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonOk
            // 
            this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOk.Location = new System.Drawing.Point(195, 3);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(75, 23);
            this.buttonOk.TabIndex = 0;
            this.buttonOk.Text = "OK";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(276, 3);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 1;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // tabControlSettings
            // 
            this.tabControlSettings.Controls.Add(this.tabPageColorSetting);
            this.tabControlSettings.Controls.Add(this.tabPageDeviceSettings);
            this.tabControlSettings.Controls.Add(this.tabPageGridSetting);
            this.tabControlSettings.Dock = System.Windows.Forms.DockStyle.Top;
            this.tabControlSettings.Location = new System.Drawing.Point(0, 0);
            this.tabControlSettings.Name = "tabControlSettings";
            this.tabControlSettings.SelectedIndex = 0;
            this.tabControlSettings.Size = new System.Drawing.Size(369, 413);
            this.tabControlSettings.TabIndex = 2;
            this.tabControlSettings.Selecting += new System.Windows.Forms.TabControlCancelEventHandler(this.tabControlSettings_Selecting);
            // 
            // tabPageColorSetting
            // 
            this.tabPageColorSetting.Controls.Add(this.art_ButtonsSetting);
            this.tabPageColorSetting.Controls.Add(this.art_ColorGrid);
            this.tabPageColorSetting.Location = new System.Drawing.Point(4, 22);
            this.tabPageColorSetting.Name = "tabPageColorSetting";
            this.tabPageColorSetting.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageColorSetting.Size = new System.Drawing.Size(361, 387);
            this.tabPageColorSetting.TabIndex = 0;
            this.tabPageColorSetting.Text = "Color\'s setting";
            this.tabPageColorSetting.UseVisualStyleBackColor = true;
            // 
            // art_ButtonsSetting
            // 
            this.art_ButtonsSetting.Location = new System.Drawing.Point(3, 189);
            this.art_ButtonsSetting.Name = "art_ButtonsSetting";
            this.art_ButtonsSetting.Size = new System.Drawing.Size(338, 172);
            this.art_ButtonsSetting.TabIndex = 2;
            // 
            // art_ColorGrid
            // 
            this.art_ColorGrid.Location = new System.Drawing.Point(3, 3);
            this.art_ColorGrid.Name = "art_ColorGrid";
            this.art_ColorGrid.Size = new System.Drawing.Size(338, 172);
            this.art_ColorGrid.TabIndex = 0;
            // 
            // tabPageDeviceSettings
            // 
            this.tabPageDeviceSettings.Controls.Add(this.buttonOk);
            this.tabPageDeviceSettings.Controls.Add(this.buttonCancel);
            this.tabPageDeviceSettings.Location = new System.Drawing.Point(4, 22);
            this.tabPageDeviceSettings.Name = "tabPageDeviceSettings";
            this.tabPageDeviceSettings.Size = new System.Drawing.Size(361, 387);
            this.tabPageDeviceSettings.TabIndex = 2;
            this.tabPageDeviceSettings.Text = "Device\'s settings";
            this.tabPageDeviceSettings.UseVisualStyleBackColor = true;
            // 
            // tabPageGridSetting
            // 
            this.tabPageGridSetting.Controls.Add(this.art_GridSetting);
            this.tabPageGridSetting.Location = new System.Drawing.Point(4, 22);
            this.tabPageGridSetting.Name = "tabPageGridSetting";
            this.tabPageGridSetting.Size = new System.Drawing.Size(361, 387);
            this.tabPageGridSetting.TabIndex = 3;
            this.tabPageGridSetting.Text = "Grid and Font\'s settings";
            this.tabPageGridSetting.UseVisualStyleBackColor = true;
            // 
            // art_GridSetting
            // 
            this.art_GridSetting.Location = new System.Drawing.Point(3, 3);
            this.art_GridSetting.Name = "art_GridSetting";
            this.art_GridSetting.Size = new System.Drawing.Size(338, 111);
            this.art_GridSetting.TabIndex = 1;
            // 
            // BasicSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(369, 413);
            this.Controls.Add(this.tabControlSettings);
            this.Name = "BasicSettings";
            this.Text = "Setting";
            this.tabControlSettings.ResumeLayout(false);
            this.tabPageColorSetting.ResumeLayout(false);
            this.tabPageDeviceSettings.ResumeLayout(false);
            this.tabPageGridSetting.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button buttonOk;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.TabControl tabControlSettings;
        private System.Windows.Forms.TabPage tabPageColorSetting;
        private System.Windows.Forms.TabPage tabPageDeviceSettings;
        private DownloadTool.Controls.Art_ColorGrid art_ColorGrid;
        private Controls.Art_ButtonsSetting art_ButtonsSetting;
        private System.Windows.Forms.TabPage tabPageGridSetting;
        private Controls.Art_GridSetting art_GridSetting;
    }
}
