namespace DownloadTool
{
    partial class MainForm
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
            this.components = new System.ComponentModel.Container();
            this.tools = new System.Windows.Forms.ToolStrip();
            this.btNew = new System.Windows.Forms.ToolStripButton();
            this.btLoad = new System.Windows.Forms.ToolStripButton();
            this.btSave = new System.Windows.Forms.ToolStripButton();
            this.sep1 = new System.Windows.Forms.ToolStripSeparator();
            this.btWrite = new System.Windows.Forms.ToolStripButton();
            this.btReadDevConf = new System.Windows.Forms.ToolStripButton();
            this.btEEPROMErase = new System.Windows.Forms.ToolStripButton();
            this.sep2 = new System.Windows.Forms.ToolStripSeparator();
            this.btEmulate = new System.Windows.Forms.ToolStripButton();
            this.btEmulateStop = new System.Windows.Forms.ToolStripButton();
            this.sep3 = new System.Windows.Forms.ToolStripSeparator();
            this.btAddScreen = new System.Windows.Forms.ToolStripButton();
            this.btDelScreen = new System.Windows.Forms.ToolStripButton();
            this.btOnScreenContexMenu = new System.Windows.Forms.ToolStripButton();
            this.sep4 = new System.Windows.Forms.ToolStripSeparator();
            this.btFunctionsHelp = new System.Windows.Forms.ToolStripButton();
            this.btSpecSymbHelp = new System.Windows.Forms.ToolStripButton();
            this.status = new System.Windows.Forms.StatusStrip();
            this.lFSVers = new System.Windows.Forms.ToolStripStatusLabel();
            this.tabScreens = new System.Windows.Forms.TabControl();
            this.tabProps = new System.Windows.Forms.TabControl();
            this.tsDevice = new System.Windows.Forms.TabPage();
            this.propertyDev = new System.Windows.Forms.PropertyGrid();
            this.tsElement = new System.Windows.Forms.TabPage();
            this.propertyGrid = new System.Windows.Forms.PropertyGrid();
            this.tabMain = new System.Windows.Forms.TabControl();
            this.tsIcons = new System.Windows.Forms.TabPage();
            this.iconList = new DownloadTool.IconList();
            this.tsScheme = new System.Windows.Forms.TabPage();
            this.schemePanel = new DownloadTool.SchemePanel();
            this.schemeMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mnAddBlock1 = new System.Windows.Forms.ToolStripMenuItem();
            this.mnAddBlock2 = new System.Windows.Forms.ToolStripMenuItem();
            this.mnAddBlock3 = new System.Windows.Forms.ToolStripMenuItem();
            this.mnAddBlock4 = new System.Windows.Forms.ToolStripMenuItem();
            this.mnAddBlock5 = new System.Windows.Forms.ToolStripMenuItem();
            this.tabUserVars = new System.Windows.Forms.TabPage();
            this.gridUserVars = new System.Windows.Forms.DataGridView();
            this.colName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colMode = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.colPassword = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.colNote = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tsSettings = new System.Windows.Forms.TabPage();
            this.rbRTU = new System.Windows.Forms.RadioButton();
            this.rbTcp = new System.Windows.Forms.RadioButton();
            this.lPort = new System.Windows.Forms.Label();
            this.cbPort = new System.Windows.Forms.ComboBox();
            this.btComAttributes = new System.Windows.Forms.Button();
            this.lSlaveAddr = new System.Windows.Forms.Label();
            this.nudSlaveAddr = new System.Windows.Forms.NumericUpDown();
            this.cbBroadcast = new System.Windows.Forms.CheckBox();
            this.lIPAddr = new System.Windows.Forms.Label();
            this.tbIPAddr = new System.Windows.Forms.TextBox();
            this.lIPPort = new System.Windows.Forms.Label();
            this.nudIPPort = new System.Windows.Forms.NumericUpDown();
            this.lTheme = new System.Windows.Forms.Label();
            this.cbTheme0 = new System.Windows.Forms.RadioButton();
            this.cbTheme1 = new System.Windows.Forms.RadioButton();
            this.panTheme = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.gridUserVars)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudSlaveAddr)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudIPPort)).BeginInit();
            this.SuspendLayout();
            // 
            // tools
            // 
            this.tools.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btNew, this.btLoad, this.btSave, this.sep1,
            this.btWrite, this.btReadDevConf, this.btEEPROMErase, this.sep2,
            this.btEmulate, this.btEmulateStop, this.sep3,
            this.btAddScreen, this.btDelScreen, this.btOnScreenContexMenu, this.sep4,
            this.btFunctionsHelp, this.btSpecSymbHelp});
            this.tools.Name = "tools";
            this.btNew.Name = "btNew";
            this.btNew.Click += new System.EventHandler(this.btNew_Click);
            this.btLoad.Name = "btLoad";
            this.btLoad.Click += new System.EventHandler(this.btLoad_Click);
            this.btSave.Name = "btSave";
            this.btSave.Click += new System.EventHandler(this.btSave_Click);
            this.btWrite.Name = "btWrite";
            this.btWrite.Click += new System.EventHandler(this.btWrite_Click);
            this.btReadDevConf.Name = "btReadDevConf";
            this.btReadDevConf.Click += new System.EventHandler(this.btReadDevConf_Click);
            this.btEEPROMErase.Name = "btEEPROMErase";
            this.btEEPROMErase.Click += new System.EventHandler(this.btEEPROMErase_Click);
            this.btEmulate.Name = "btEmulate";
            this.btEmulate.Click += new System.EventHandler(this.btEmulate_Click);
            this.btEmulateStop.Enabled = false;
            this.btEmulateStop.Name = "btEmulateStop";
            this.btEmulateStop.Click += new System.EventHandler(this.btEmulateStop_Click);
            this.btAddScreen.Image = global::DownloadTool.Properties.Resources.add16;
            this.btAddScreen.Name = "btAddScreen";
            this.btAddScreen.Click += new System.EventHandler(this.btAddScreen_Click);
            this.btDelScreen.Image = global::DownloadTool.Properties.Resources.delete16;
            this.btDelScreen.Name = "btDelScreen";
            this.btDelScreen.Click += new System.EventHandler(this.btDelScreen_Click);
            this.btOnScreenContexMenu.Image = global::DownloadTool.Properties.Resources.right_click_icon;
            this.btOnScreenContexMenu.Name = "btOnScreenContexMenu";
            this.btOnScreenContexMenu.Click += new System.EventHandler(this.btOnScreenContexMenu_Click);
            this.btFunctionsHelp.Name = "btFunctionsHelp";
            this.btFunctionsHelp.Click += new System.EventHandler(this.btFunctionsHelp_Click);
            this.btSpecSymbHelp.Name = "btSpecSymbHelp";
            this.btSpecSymbHelp.Click += new System.EventHandler(this.btSpecSymbHelp_Click);
            // 
            // status
            // 
            this.status.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.lFSVers });
            this.status.Name = "status";
            this.lFSVers.Name = "lFSVers";
            // 
            // tabScreens
            // 
            this.tabScreens.Dock = System.Windows.Forms.DockStyle.Left;
            this.tabScreens.Name = "tabScreens";
            this.tabScreens.Size = new System.Drawing.Size(540, 690);
            this.tabScreens.SelectedIndexChanged += new System.EventHandler(this.tabScreens_SelectedIndexChanged);
            // 
            // tabProps
            // 
            this.tabProps.Controls.Add(this.tsDevice);
            this.tabProps.Controls.Add(this.tsElement);
            this.tabProps.Dock = System.Windows.Forms.DockStyle.Left;
            this.tabProps.Name = "tabProps";
            this.tabProps.Size = new System.Drawing.Size(380, 690);
            this.tsDevice.Controls.Add(this.propertyDev);
            this.tsDevice.Name = "tsDevice";
            this.propertyDev.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propertyDev.Name = "propertyDev";
            this.propertyDev.ToolbarVisible = false;
            this.propertyDev.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.propertyDev_PropertyValueChanged);
            this.tsElement.Controls.Add(this.propertyGrid);
            this.tsElement.Name = "tsElement";
            this.propertyGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propertyGrid.Name = "propertyGrid";
            this.propertyGrid.ToolbarVisible = false;
            this.propertyGrid.SelectedObjectsChanged += new System.EventHandler(this.propertyGrid_SelectedObjectsChanged);
            // 
            // tabMain
            // 
            this.tabMain.Controls.Add(this.tsIcons);
            this.tabMain.Controls.Add(this.tsScheme);
            this.tabMain.Controls.Add(this.tabUserVars);
            this.tabMain.Controls.Add(this.tsSettings);
            this.tabMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabMain.Name = "tabMain";
            this.tsIcons.Controls.Add(this.iconList);
            this.tsIcons.Name = "tsIcons";
            this.iconList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.iconList.Name = "iconList";
            this.tsScheme.Controls.Add(this.schemePanel);
            this.tsScheme.Name = "tsScheme";
            this.schemePanel.AutoScroll = true;
            this.schemePanel.ContextMenuStrip = this.schemeMenu;
            this.schemePanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.schemePanel.Name = "schemePanel";
            // 
            // schemeMenu
            // 
            this.schemeMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnAddBlock1, this.mnAddBlock2, this.mnAddBlock3, this.mnAddBlock4, this.mnAddBlock5});
            this.schemeMenu.Name = "schemeMenu";
            this.mnAddBlock1.Name = "mnAddBlock1";
            this.mnAddBlock1.Click += new System.EventHandler(this.mnAddBlock_Click);
            this.mnAddBlock2.Name = "mnAddBlock2";
            this.mnAddBlock2.Click += new System.EventHandler(this.mnAddBlock_Click);
            this.mnAddBlock3.Name = "mnAddBlock3";
            this.mnAddBlock3.Click += new System.EventHandler(this.mnAddBlock_Click);
            this.mnAddBlock4.Name = "mnAddBlock4";
            this.mnAddBlock4.Click += new System.EventHandler(this.mnAddBlock_Click);
            this.mnAddBlock5.Name = "mnAddBlock5";
            this.mnAddBlock5.Click += new System.EventHandler(this.mnAddBlock_Click);
            // 
            // tabUserVars
            // 
            this.tabUserVars.Controls.Add(this.gridUserVars);
            this.tabUserVars.Name = "tabUserVars";
            this.gridUserVars.AllowUserToAddRows = false;
            this.gridUserVars.AllowUserToDeleteRows = false;
            this.gridUserVars.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colName, this.colValue, this.colMode, this.colPassword, this.colNote});
            this.gridUserVars.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridUserVars.Name = "gridUserVars";
            this.gridUserVars.RowHeadersWidth = 80;
            this.gridUserVars.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.gridUserVars_CellValueChanged);
            this.gridUserVars.CurrentCellDirtyStateChanged += new System.EventHandler(this.gridUserVars_CurrentCellDirtyStateChanged);
            this.colName.Name = "colName";
            this.colValue.Name = "colValue";
            this.colValue.Width = 60;
            this.colMode.Items.AddRange(new object[] { MainVar.cPermanent, MainVar.cVolatile });
            this.colMode.Name = "colMode";
            this.colPassword.Name = "colPassword";
            this.colPassword.Width = 70;
            this.colNote.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colNote.Name = "colNote";
            // 
            // tsSettings
            // 
            this.tsSettings.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.rbRTU, this.rbTcp, this.lPort, this.cbPort, this.btComAttributes, this.lSlaveAddr, this.nudSlaveAddr,
            this.cbBroadcast, this.lIPAddr, this.tbIPAddr, this.lIPPort, this.nudIPPort, this.lTheme, this.panTheme});
            this.tsSettings.Name = "tsSettings";
            this.rbRTU.AutoSize = true;
            this.rbRTU.Location = new System.Drawing.Point(12, 12);
            this.rbRTU.Name = "rbRTU";
            this.rbTcp.AutoSize = true;
            this.rbTcp.Location = new System.Drawing.Point(160, 12);
            this.rbTcp.Name = "rbTcp";
            this.rbTcp.CheckedChanged += new System.EventHandler(this.settings_Changed);
            this.lPort.AutoSize = true;
            this.lPort.Location = new System.Drawing.Point(12, 48);
            this.lPort.Name = "lPort";
            this.cbPort.Location = new System.Drawing.Point(160, 45);
            this.cbPort.Name = "cbPort";
            this.cbPort.Size = new System.Drawing.Size(100, 21);
            this.cbPort.TextChanged += new System.EventHandler(this.settings_Changed);
            this.btComAttributes.AutoSize = true;
            this.btComAttributes.Location = new System.Drawing.Point(270, 44);
            this.btComAttributes.Name = "btComAttributes";
            this.btComAttributes.Click += new System.EventHandler(this.btComAttributes_Click);
            this.lSlaveAddr.AutoSize = true;
            this.lSlaveAddr.Location = new System.Drawing.Point(12, 82);
            this.lSlaveAddr.Name = "lSlaveAddr";
            this.nudSlaveAddr.Location = new System.Drawing.Point(160, 80);
            this.nudSlaveAddr.Maximum = new decimal(new int[] { 247, 0, 0, 0 });
            this.nudSlaveAddr.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.nudSlaveAddr.Name = "nudSlaveAddr";
            this.nudSlaveAddr.Size = new System.Drawing.Size(60, 20);
            this.nudSlaveAddr.Value = new decimal(new int[] { 1, 0, 0, 0 });
            this.nudSlaveAddr.ValueChanged += new System.EventHandler(this.settings_Changed);
            this.cbBroadcast.AutoSize = true;
            this.cbBroadcast.Location = new System.Drawing.Point(240, 81);
            this.cbBroadcast.Name = "cbBroadcast";
            this.cbBroadcast.CheckedChanged += new System.EventHandler(this.settings_Changed);
            this.lIPAddr.AutoSize = true;
            this.lIPAddr.Location = new System.Drawing.Point(12, 116);
            this.lIPAddr.Name = "lIPAddr";
            this.tbIPAddr.Location = new System.Drawing.Point(160, 113);
            this.tbIPAddr.Name = "tbIPAddr";
            this.tbIPAddr.Size = new System.Drawing.Size(120, 20);
            this.tbIPAddr.TextChanged += new System.EventHandler(this.settings_Changed);
            this.lIPPort.AutoSize = true;
            this.lIPPort.Location = new System.Drawing.Point(12, 150);
            this.lIPPort.Name = "lIPPort";
            this.nudIPPort.Location = new System.Drawing.Point(160, 148);
            this.nudIPPort.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
            this.nudIPPort.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.nudIPPort.Name = "nudIPPort";
            this.nudIPPort.Size = new System.Drawing.Size(80, 20);
            this.nudIPPort.Value = new decimal(new int[] { 502, 0, 0, 0 });
            this.nudIPPort.ValueChanged += new System.EventHandler(this.settings_Changed);
            this.panTheme.Controls.Add(this.cbTheme0);
            this.panTheme.Controls.Add(this.cbTheme1);
            this.panTheme.Location = new System.Drawing.Point(160, 180);
            this.panTheme.Name = "panTheme";
            this.panTheme.Size = new System.Drawing.Size(200, 50);
            this.lTheme.AutoSize = true;
            this.lTheme.Location = new System.Drawing.Point(12, 184);
            this.lTheme.Name = "lTheme";
            this.cbTheme0.AutoSize = true;
            this.cbTheme0.Location = new System.Drawing.Point(0, 2);
            this.cbTheme0.Name = "cbTheme0";
            this.cbTheme1.AutoSize = true;
            this.cbTheme1.Location = new System.Drawing.Point(0, 26);
            this.cbTheme1.Name = "cbTheme1";
            this.cbTheme1.CheckedChanged += new System.EventHandler(this.settings_Changed);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1380, 740);
            this.Controls.Add(this.tabMain);
            this.Controls.Add(this.tabProps);
            this.Controls.Add(this.tabScreens);
            this.Controls.Add(this.status);
            this.Controls.Add(this.tools);
            this.Icon = global::DownloadTool.Properties.Resources.gateway_icon_default_16x16;
            this.Name = "MainForm";
            this.Text = "Leonis Configurator";
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.MainForm_FormClosed);
            ((System.ComponentModel.ISupportInitialize)(this.gridUserVars)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudSlaveAddr)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudIPPort)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.ToolStrip tools;
        private System.Windows.Forms.ToolStripButton btNew;
        private System.Windows.Forms.ToolStripButton btLoad;
        private System.Windows.Forms.ToolStripButton btSave;
        private System.Windows.Forms.ToolStripSeparator sep1;
        private System.Windows.Forms.ToolStripButton btWrite;
        private System.Windows.Forms.ToolStripButton btReadDevConf;
        private System.Windows.Forms.ToolStripButton btEEPROMErase;
        private System.Windows.Forms.ToolStripSeparator sep2;
        private System.Windows.Forms.ToolStripButton btEmulate;
        private System.Windows.Forms.ToolStripButton btEmulateStop;
        private System.Windows.Forms.ToolStripSeparator sep3;
        private System.Windows.Forms.ToolStripButton btAddScreen;
        private System.Windows.Forms.ToolStripButton btDelScreen;
        private System.Windows.Forms.ToolStripButton btOnScreenContexMenu;
        private System.Windows.Forms.ToolStripSeparator sep4;
        private System.Windows.Forms.ToolStripButton btFunctionsHelp;
        private System.Windows.Forms.ToolStripButton btSpecSymbHelp;
        private System.Windows.Forms.StatusStrip status;
        private System.Windows.Forms.ToolStripStatusLabel lFSVers;
        private System.Windows.Forms.TabControl tabScreens;
        private System.Windows.Forms.TabControl tabProps;
        private System.Windows.Forms.TabPage tsDevice;
        private System.Windows.Forms.PropertyGrid propertyDev;
        private System.Windows.Forms.TabPage tsElement;
        private System.Windows.Forms.PropertyGrid propertyGrid;
        private System.Windows.Forms.TabControl tabMain;
        private System.Windows.Forms.TabPage tsIcons;
        private IconList iconList;
        private System.Windows.Forms.TabPage tsScheme;
        private SchemePanel schemePanel;
        private System.Windows.Forms.ContextMenuStrip schemeMenu;
        private System.Windows.Forms.ToolStripMenuItem mnAddBlock1;
        private System.Windows.Forms.ToolStripMenuItem mnAddBlock2;
        private System.Windows.Forms.ToolStripMenuItem mnAddBlock3;
        private System.Windows.Forms.ToolStripMenuItem mnAddBlock4;
        private System.Windows.Forms.ToolStripMenuItem mnAddBlock5;
        private System.Windows.Forms.TabPage tabUserVars;
        private System.Windows.Forms.DataGridView gridUserVars;
        private System.Windows.Forms.DataGridViewTextBoxColumn colName;
        private System.Windows.Forms.DataGridViewTextBoxColumn colValue;
        private System.Windows.Forms.DataGridViewComboBoxColumn colMode;
        private System.Windows.Forms.DataGridViewCheckBoxColumn colPassword;
        private System.Windows.Forms.DataGridViewTextBoxColumn colNote;
        private System.Windows.Forms.TabPage tsSettings;
        private System.Windows.Forms.RadioButton rbRTU;
        private System.Windows.Forms.RadioButton rbTcp;
        private System.Windows.Forms.Label lPort;
        private System.Windows.Forms.ComboBox cbPort;
        private System.Windows.Forms.Button btComAttributes;
        private System.Windows.Forms.Label lSlaveAddr;
        private System.Windows.Forms.NumericUpDown nudSlaveAddr;
        private System.Windows.Forms.CheckBox cbBroadcast;
        private System.Windows.Forms.Label lIPAddr;
        private System.Windows.Forms.TextBox tbIPAddr;
        private System.Windows.Forms.Label lIPPort;
        private System.Windows.Forms.NumericUpDown nudIPPort;
        private System.Windows.Forms.Label lTheme;
        private System.Windows.Forms.RadioButton cbTheme0;
        private System.Windows.Forms.RadioButton cbTheme1;
        private System.Windows.Forms.Panel panTheme;
    }
}
