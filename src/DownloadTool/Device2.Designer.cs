namespace DownloadTool
{
    partial class Device2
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
            if (MainVar.CopyDevice == this)
                MainVar.CopyDevice = null;
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        internal DisplayPanel DisplayPanel;
        private ViewButton UserKey4L;
        private ViewButton UserKey3L;
        private ViewButton UserKey2L;
        private ViewButton UserKey1L;
        private ViewButton UserKey1R;
        private ViewButton UserKey2R;
        private ViewButton UserKey3R;
        private ViewButton UserKey4R;
        private ViewButton viewButton29;
        private ViewButton UserKeyMinus;
        private ViewButton UserKeyPlus;
        private ViewButton viewButton212;
        private ViewSlider Slider;
        private System.Windows.Forms.ContextMenuStrip contextMenu;
        private System.Windows.Forms.ToolStripMenuItem mnAddIcon;
        private System.Windows.Forms.ToolStripMenuItem mnAddText;
        private System.Windows.Forms.ContextMenuStrip contextDevMenu;
        private System.Windows.Forms.ToolStripMenuItem mnCopyScreen;
        private System.Windows.Forms.ToolStripMenuItem mnPasteScreen;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem mnCopyScreen2;
        private System.Windows.Forms.ToolStripMenuItem mnPasteScreen2;
        private System.Windows.Forms.Timer emulateModeTimer;
        #region UI_behaviour 
        bool emulateMode = false;
        System.Drawing.Point LastLocation = new System.Drawing.Point(10, 10);
        private bool _EmulateMode = false;
        bool EmulateMode_UserButtonPressed = false;
        bool EmulateMode_UserSliderPressed = false;
        bool UI_autoincrementFlag = false;
        double EmulateMode_UserButtonPressStartTime = 0;
        double autoincrementTimeStampMS = 0;
        bool UI_fastAutoincrementFlag = false;

        struct EmulateMode_Dimmer
        {
            public int stepAndDirection;
            public ushort value;
        }
        EmulateMode_Dimmer[,] dimmers = new EmulateMode_Dimmer[MainVar.MAX_SCREEN_CNT, 10];
        int oldX = 0;
        #endregion UI_behaviour 

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.contextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mnAddIcon = new System.Windows.Forms.ToolStripMenuItem();
            this.mnAddText = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.mnCopyScreen2 = new System.Windows.Forms.ToolStripMenuItem();
            this.mnPasteScreen2 = new System.Windows.Forms.ToolStripMenuItem();
            this.contextDevMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mnCopyScreen = new System.Windows.Forms.ToolStripMenuItem();
            this.mnPasteScreen = new System.Windows.Forms.ToolStripMenuItem();
            this.DisplayPanel = new DownloadTool.DisplayPanel();
            this.Slider = new DownloadTool.ViewSlider();
            this.viewButton212 = new DownloadTool.ViewButton();
            this.UserKeyPlus = new DownloadTool.ViewButton();
            this.UserKeyMinus = new DownloadTool.ViewButton();
            this.viewButton29 = new DownloadTool.ViewButton();
            this.UserKey4R = new DownloadTool.ViewButton();
            this.UserKey3R = new DownloadTool.ViewButton();
            this.UserKey2R = new DownloadTool.ViewButton();
            this.UserKey1R = new DownloadTool.ViewButton();
            this.UserKey4L = new DownloadTool.ViewButton();
            this.UserKey3L = new DownloadTool.ViewButton();
            this.UserKey2L = new DownloadTool.ViewButton();
            this.UserKey1L = new DownloadTool.ViewButton();
            this.emulateModeTimer = new System.Windows.Forms.Timer(this.components);
            this.contextMenu.SuspendLayout();
            this.contextDevMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // contextMenu
            // 
            this.contextMenu.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.contextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnAddIcon,
            this.mnAddText,
            this.toolStripMenuItem1,
            this.mnCopyScreen2,
            this.mnPasteScreen2});
            this.contextMenu.Name = "contextMenu";
            this.contextMenu.Size = new System.Drawing.Size(141, 98);
            // 
            this.contextMenu.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenu_Opening);
            // mnAddIcon
            // 
            this.mnAddIcon.Image = global::DownloadTool.Properties.Resources.icon_add16;
            this.mnAddIcon.Name = "mnAddIcon";
            this.mnAddIcon.Size = new System.Drawing.Size(140, 22);
            this.mnAddIcon.Text = "Add Icon";
            this.mnAddIcon.Click += new System.EventHandler(this.mnAddIcon_Click);
            // mnAddText
            // 
            this.mnAddText.Image = global::DownloadTool.Properties.Resources.insert_text16;
            this.mnAddText.Name = "mnAddText";
            this.mnAddText.Size = new System.Drawing.Size(140, 22);
            this.mnAddText.Text = "Add Text";
            this.mnAddText.Click += new System.EventHandler(this.mnAddText_Click);
            // toolStripMenuItem1
            //
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(137, 6);
            // mnCopyScreen2
            //
            this.mnCopyScreen2.Image = global::DownloadTool.Properties.Resources.copy16;
            this.mnCopyScreen2.Name = "mnCopyScreen2";
            this.mnCopyScreen2.Size = new System.Drawing.Size(140, 22);
            this.mnCopyScreen2.Text = "Copy Screen";
            this.mnCopyScreen2.Click += new System.EventHandler(this.mnCopyScreen_Click);
            // mnPasteScreen2
            // 
            this.mnPasteScreen2.Image = global::DownloadTool.Properties.Resources.paste16;
            this.mnPasteScreen2.Name = "mnPasteScreen2";
            this.mnPasteScreen2.Size = new System.Drawing.Size(140, 22);
            this.mnPasteScreen2.Text = "Paste Screen";
            this.mnPasteScreen2.Click += new System.EventHandler(this.mnPasteScreen_Click);
            // contextDevMenu
            // 
            this.contextDevMenu.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.contextDevMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnCopyScreen,
            this.mnPasteScreen});
            this.contextDevMenu.Name = "contextMenu";
            this.contextDevMenu.Size = new System.Drawing.Size(141, 48);
            // 
            this.contextDevMenu.Opening += new System.ComponentModel.CancelEventHandler(this.contextDevMenu_Opening);
            // 
            // mnCopyScreen
            // 
            this.mnCopyScreen.Image = global::DownloadTool.Properties.Resources.copy16;
            this.mnCopyScreen.Name = "mnCopyScreen";
            this.mnCopyScreen.Size = new System.Drawing.Size(140, 22);
            this.mnCopyScreen.Text = "Copy Screen";
            this.mnCopyScreen.Click += new System.EventHandler(this.mnCopyScreen_Click);
            // 
            // mnPasteScreen
            // 
            this.mnPasteScreen.Image = global::DownloadTool.Properties.Resources.paste16;
            this.mnPasteScreen.Name = "mnPasteScreen";
            this.mnPasteScreen.Size = new System.Drawing.Size(140, 22);
            this.mnPasteScreen.Text = "Paste Screen";
            this.mnPasteScreen.Click += new System.EventHandler(this.mnPasteScreen_Click);
            // 
            // DisplayPanel
            // 
            this.DisplayPanel.ContextMenuStrip = this.contextMenu;
            this.DisplayPanel.Location = new System.Drawing.Point(143, 105);
            this.DisplayPanel.Name = "DisplayPanel";
            this.DisplayPanel.Size = new System.Drawing.Size(240, 320);
            this.DisplayPanel.TabIndex = 0;
            this.DisplayPanel.Text_1 = null;
            this.DisplayPanel.Text_10 = null;
            this.DisplayPanel.Text_11 = null;
            this.DisplayPanel.Text_12 = null;
            this.DisplayPanel.Text_13 = null;
            this.DisplayPanel.Text_14 = null;
            this.DisplayPanel.Text_15 = null;
            this.DisplayPanel.Text_16 = null;
            this.DisplayPanel.Text_17 = null;
            this.DisplayPanel.Text_18 = null;
            this.DisplayPanel.Text_19 = null;
            this.DisplayPanel.Text_2 = null;
            this.DisplayPanel.Text_20 = null;
            this.DisplayPanel.Text_3 = null;
            this.DisplayPanel.Text_4 = null;
            this.DisplayPanel.Text_5 = null;
            this.DisplayPanel.Text_6 = null;
            this.DisplayPanel.Text_7 = null;
            this.DisplayPanel.Text_8 = null;
            this.DisplayPanel.Text_9 = null;
            // 
            this.DisplayPanel.Enter += new System.EventHandler(this.UserKey_Click);
            // 
            this.DisplayPanel.KeyDown += new System.Windows.Forms.KeyEventHandler(this.DisplayPanel_KeyDown);
            // 
            this.DisplayPanel.MouseClick += new System.Windows.Forms.MouseEventHandler(this.displayPanel_MouseClick);
            // 
            this.DisplayPanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.displayPanel_MouseDown);
            // 
            // Slider
            // 
            this.Slider.BackColor = System.Drawing.Color.Transparent;
            this.Slider.ButtonType = DownloadTool.ViewSlider.eButtonType.Disabled;
            this.Slider.ForeColor = System.Drawing.Color.White;
            this.Slider.Location = new System.Drawing.Point(139, 472);
            this.Slider.MaxValue = 100;
            this.Slider.MinValue = 0;
            this.Slider.Name = "Slider";
            this.Slider.Size = new System.Drawing.Size(252, 26);
            this.Slider.StepSize = 1;
            this.Slider.TabIndex = 13;
            this.Slider.UserVariableID = DownloadTool.eUserVarId.User_Var_1_HR4;
            this.Slider.Click += new System.EventHandler(this.UserKey_Click);
            this.Slider.Enter += new System.EventHandler(this.UserKey_Enter);
            this.Slider.MouseDown += new System.Windows.Forms.MouseEventHandler(this.UserKey_MouseDown);
            this.Slider.MouseMove += new System.Windows.Forms.MouseEventHandler(this.UserKey_MouseMove);
            this.Slider.MouseUp += new System.Windows.Forms.MouseEventHandler(this.UserKey_MouseUp);
            // 
            // viewButton212
            // 
            this.viewButton212.AssignedDI = DownloadTool.eAssignedDI.None;
            this.viewButton212.BackColor = System.Drawing.Color.Transparent;
            this.viewButton212.ButtonType = DownloadTool.eButtonType.Disabled;
            this.viewButton212.Location = new System.Drawing.Point(397, 537);
            this.viewButton212.MaxValue = 100;
            this.viewButton212.MinValue = 0;
            this.viewButton212.Name = "viewButton212";
            this.viewButton212.Size = new System.Drawing.Size(67, 68);
            this.viewButton212.StepSize = 1;
            this.viewButton212.TabIndex = 12;
            this.viewButton212.UserVariableID = DownloadTool.eUserVarId.User_Var_1_HR4;
            // 
            // UserKeyPlus
            // 
            this.UserKeyPlus.AssignedDI = DownloadTool.eAssignedDI.None;
            this.UserKeyPlus.BackColor = System.Drawing.Color.Transparent;
            this.UserKeyPlus.ButtonType = DownloadTool.eButtonType.Disabled;
            this.UserKeyPlus.Location = new System.Drawing.Point(285, 536);
            this.UserKeyPlus.MaxValue = 100;
            this.UserKeyPlus.MinValue = 0;
            this.UserKeyPlus.Name = "UserKeyPlus";
            this.UserKeyPlus.Size = new System.Drawing.Size(67, 68);
            this.UserKeyPlus.StepSize = 1;
            this.UserKeyPlus.TabIndex = 11;
            this.UserKeyPlus.UserVariableID = DownloadTool.eUserVarId.User_Var_1_HR4;
            this.UserKeyPlus.Click += new System.EventHandler(this.UserKey_Click);
            this.UserKeyPlus.Enter += new System.EventHandler(this.UserKey_Enter);
            this.UserKeyPlus.MouseDown += new System.Windows.Forms.MouseEventHandler(this.UserKey_MouseDown);
            this.UserKeyPlus.MouseUp += new System.Windows.Forms.MouseEventHandler(this.UserKey_MouseUp);
            // 
            // UserKeyMinus
            // 
            this.UserKeyMinus.AssignedDI = DownloadTool.eAssignedDI.None;
            this.UserKeyMinus.BackColor = System.Drawing.Color.Transparent;
            this.UserKeyMinus.ButtonType = DownloadTool.eButtonType.Disabled;
            this.UserKeyMinus.Location = new System.Drawing.Point(174, 536);
            this.UserKeyMinus.MaxValue = 100;
            this.UserKeyMinus.MinValue = 0;
            this.UserKeyMinus.Name = "UserKeyMinus";
            this.UserKeyMinus.Size = new System.Drawing.Size(67, 68);
            this.UserKeyMinus.StepSize = 1;
            this.UserKeyMinus.TabIndex = 10;
            this.UserKeyMinus.UserVariableID = DownloadTool.eUserVarId.User_Var_1_HR4;
            this.UserKeyMinus.Click += new System.EventHandler(this.UserKey_Click);
            this.UserKeyMinus.Enter += new System.EventHandler(this.UserKey_Enter);
            this.UserKeyMinus.MouseDown += new System.Windows.Forms.MouseEventHandler(this.UserKey_MouseDown);
            this.UserKeyMinus.MouseUp += new System.Windows.Forms.MouseEventHandler(this.UserKey_MouseUp);
            // 
            // viewButton29
            //
            this.viewButton29.AssignedDI = DownloadTool.eAssignedDI.None;
            this.viewButton29.BackColor = System.Drawing.Color.Transparent;
            this.viewButton29.ButtonType = DownloadTool.eButtonType.Disabled;
            this.viewButton29.Location = new System.Drawing.Point(60, 536);
            this.viewButton29.MaxValue = 100;
            this.viewButton29.MinValue = 0;
            this.viewButton29.Name = "viewButton29";
            this.viewButton29.Size = new System.Drawing.Size(67, 68);
            this.viewButton29.StepSize = 1;
            this.viewButton29.TabIndex = 9;
            this.viewButton29.UserVariableID = DownloadTool.eUserVarId.User_Var_1_HR4;
            // 
            // UserKey4R
            // 
            this.UserKey4R.AssignedDI = DownloadTool.eAssignedDI.None;
            this.UserKey4R.BackColor = System.Drawing.Color.Transparent;
            this.UserKey4R.ButtonType = DownloadTool.eButtonType.Disabled;
            this.UserKey4R.Location = new System.Drawing.Point(409, 366);
            this.UserKey4R.MaxValue = 100;
            this.UserKey4R.MinValue = 0;
            this.UserKey4R.Name = "UserKey4R";
            this.UserKey4R.Size = new System.Drawing.Size(55, 56);
            this.UserKey4R.StepSize = 1;
            this.UserKey4R.TabIndex = 8;
            this.UserKey4R.UserVariableID = DownloadTool.eUserVarId.User_Var_1_HR4;
            this.UserKey4R.Click += new System.EventHandler(this.UserKey_Click);
            this.UserKey4R.Enter += new System.EventHandler(this.UserKey_Enter);
            this.UserKey4R.MouseDown += new System.Windows.Forms.MouseEventHandler(this.UserKey_MouseDown);
            this.UserKey4R.MouseUp += new System.Windows.Forms.MouseEventHandler(this.UserKey_MouseUp);
            // 
            // UserKey3R
            //
            this.UserKey3R.AssignedDI = DownloadTool.eAssignedDI.None;
            this.UserKey3R.BackColor = System.Drawing.Color.Transparent;
            this.UserKey3R.ButtonType = DownloadTool.eButtonType.Disabled;
            this.UserKey3R.Location = new System.Drawing.Point(410, 280);
            this.UserKey3R.MaxValue = 100;
            this.UserKey3R.MinValue = 0;
            this.UserKey3R.Name = "UserKey3R";
            this.UserKey3R.Size = new System.Drawing.Size(55, 56);
            this.UserKey3R.StepSize = 1;
            this.UserKey3R.TabIndex = 7;
            this.UserKey3R.UserVariableID = DownloadTool.eUserVarId.User_Var_1_HR4;
            this.UserKey3R.Click += new System.EventHandler(this.UserKey_Click);
            this.UserKey3R.Enter += new System.EventHandler(this.UserKey_Enter);
            this.UserKey3R.MouseDown += new System.Windows.Forms.MouseEventHandler(this.UserKey_MouseDown);
            this.UserKey3R.MouseUp += new System.Windows.Forms.MouseEventHandler(this.UserKey_MouseUp);
            // 
            // UserKey2R
            // 
            this.UserKey2R.AssignedDI = DownloadTool.eAssignedDI.None;
            this.UserKey2R.BackColor = System.Drawing.Color.Transparent;
            this.UserKey2R.ButtonType = DownloadTool.eButtonType.Disabled;
            this.UserKey2R.Location = new System.Drawing.Point(410, 193);
            this.UserKey2R.MaxValue = 100;
            this.UserKey2R.MinValue = 0;
            this.UserKey2R.Name = "UserKey2R";
            this.UserKey2R.Size = new System.Drawing.Size(55, 56);
            this.UserKey2R.StepSize = 1;
            this.UserKey2R.TabIndex = 6;
            this.UserKey2R.UserVariableID = DownloadTool.eUserVarId.User_Var_1_HR4;
            this.UserKey2R.Click += new System.EventHandler(this.UserKey_Click);
            this.UserKey2R.Enter += new System.EventHandler(this.UserKey_Enter);
            this.UserKey2R.MouseDown += new System.Windows.Forms.MouseEventHandler(this.UserKey_MouseDown);
            this.UserKey2R.MouseUp += new System.Windows.Forms.MouseEventHandler(this.UserKey_MouseUp);
            // 
            // UserKey1R
            // 
            this.UserKey1R.AssignedDI = DownloadTool.eAssignedDI.None;
            this.UserKey1R.BackColor = System.Drawing.Color.Transparent;
            this.UserKey1R.ButtonType = DownloadTool.eButtonType.Disabled;
            this.UserKey1R.Location = new System.Drawing.Point(410, 107);
            this.UserKey1R.MaxValue = 100;
            this.UserKey1R.MinValue = 0;
            this.UserKey1R.Name = "UserKey1R";
            this.UserKey1R.Size = new System.Drawing.Size(55, 56);
            this.UserKey1R.StepSize = 1;
            this.UserKey1R.TabIndex = 5;
            this.UserKey1R.UserVariableID = DownloadTool.eUserVarId.User_Var_1_HR4;
            this.UserKey1R.Click += new System.EventHandler(this.UserKey_Click);
            this.UserKey1R.Enter += new System.EventHandler(this.UserKey_Enter);
            this.UserKey1R.MouseDown += new System.Windows.Forms.MouseEventHandler(this.UserKey_MouseDown);
            this.UserKey1R.MouseUp += new System.Windows.Forms.MouseEventHandler(this.UserKey_MouseUp);
            // 
            // UserKey4L
            //
            this.UserKey4L.AssignedDI = DownloadTool.eAssignedDI.None;
            this.UserKey4L.BackColor = System.Drawing.Color.Transparent;
            this.UserKey4L.ButtonType = DownloadTool.eButtonType.Disabled;
            this.UserKey4L.Location = new System.Drawing.Point(60, 366);
            this.UserKey4L.MaxValue = 100;
            this.UserKey4L.MinValue = 0;
            this.UserKey4L.Name = "UserKey4L";
            this.UserKey4L.Size = new System.Drawing.Size(55, 56);
            this.UserKey4L.StepSize = 1;
            this.UserKey4L.TabIndex = 4;
            this.UserKey4L.UserVariableID = DownloadTool.eUserVarId.User_Var_1_HR4;
            this.UserKey4L.Click += new System.EventHandler(this.UserKey_Click);
            this.UserKey4L.Enter += new System.EventHandler(this.UserKey_Enter);
            this.UserKey4L.MouseDown += new System.Windows.Forms.MouseEventHandler(this.UserKey_MouseDown);
            this.UserKey4L.MouseUp += new System.Windows.Forms.MouseEventHandler(this.UserKey_MouseUp);
            // 
            // UserKey3L
            // 
            this.UserKey3L.AssignedDI = DownloadTool.eAssignedDI.None;
            this.UserKey3L.BackColor = System.Drawing.Color.Transparent;
            this.UserKey3L.ButtonType = DownloadTool.eButtonType.Disabled;
            this.UserKey3L.Location = new System.Drawing.Point(60, 279);
            this.UserKey3L.MaxValue = 100;
            this.UserKey3L.MinValue = 0;
            this.UserKey3L.Name = "UserKey3L";
            this.UserKey3L.Size = new System.Drawing.Size(55, 56);
            this.UserKey3L.StepSize = 1;
            this.UserKey3L.TabIndex = 3;
            this.UserKey3L.UserVariableID = DownloadTool.eUserVarId.User_Var_1_HR4;
            this.UserKey3L.Click += new System.EventHandler(this.UserKey_Click);
            this.UserKey3L.Enter += new System.EventHandler(this.UserKey_Enter);
            this.UserKey3L.MouseDown += new System.Windows.Forms.MouseEventHandler(this.UserKey_MouseDown);
            this.UserKey3L.MouseUp += new System.Windows.Forms.MouseEventHandler(this.UserKey_MouseUp);
            // 
            // UserKey2L
            // 
            this.UserKey2L.AssignedDI = DownloadTool.eAssignedDI.None;
            this.UserKey2L.BackColor = System.Drawing.Color.Transparent;
            this.UserKey2L.ButtonType = DownloadTool.eButtonType.Disabled;
            this.UserKey2L.Location = new System.Drawing.Point(60, 193);
            this.UserKey2L.MaxValue = 100;
            this.UserKey2L.MinValue = 0;
            this.UserKey2L.Name = "UserKey2L";
            this.UserKey2L.Size = new System.Drawing.Size(55, 56);
            this.UserKey2L.StepSize = 1;
            this.UserKey2L.TabIndex = 2;
            this.UserKey2L.UserVariableID = DownloadTool.eUserVarId.User_Var_1_HR4;
            this.UserKey2L.Click += new System.EventHandler(this.UserKey_Click);
            this.UserKey2L.Enter += new System.EventHandler(this.UserKey_Enter);
            this.UserKey2L.MouseDown += new System.Windows.Forms.MouseEventHandler(this.UserKey_MouseDown);
            this.UserKey2L.MouseUp += new System.Windows.Forms.MouseEventHandler(this.UserKey_MouseUp);
            // 
            // UserKey1L
            // 
            this.UserKey1L.AssignedDI = DownloadTool.eAssignedDI.None;
            this.UserKey1L.BackColor = System.Drawing.Color.Transparent;
            this.UserKey1L.ButtonType = DownloadTool.eButtonType.Disabled;
            this.UserKey1L.Location = new System.Drawing.Point(60, 107);
            this.UserKey1L.MaxValue = 100;
            this.UserKey1L.MinValue = 0;
            this.UserKey1L.Name = "UserKey1L";
            this.UserKey1L.Size = new System.Drawing.Size(55, 56);
            this.UserKey1L.StepSize = 1;
            this.UserKey1L.TabIndex = 1;
            this.UserKey1L.UserVariableID = DownloadTool.eUserVarId.User_Var_1_HR4;
            this.UserKey1L.Click += new System.EventHandler(this.UserKey_Click);
            this.UserKey1L.Enter += new System.EventHandler(this.UserKey_Enter);
            this.UserKey1L.MouseDown += new System.Windows.Forms.MouseEventHandler(this.UserKey_MouseDown);
            this.UserKey1L.MouseUp += new System.Windows.Forms.MouseEventHandler(this.UserKey_MouseUp);
            // 
            emulateModeTimer.Tick += new System.EventHandler(this.emulateModeTimer_Tick);
            // 
            // Device2
            // 
            this.BackgroundImage = global::DownloadTool.Properties.Resources.MainFrame;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.ContextMenuStrip = this.contextDevMenu;
            this.Controls.Add(this.DisplayPanel);
            this.Controls.Add(this.Slider);
            this.Controls.Add(this.viewButton212);
            this.Controls.Add(this.UserKeyPlus);
            this.Controls.Add(this.UserKeyMinus);
            this.Controls.Add(this.viewButton29);
            this.Controls.Add(this.UserKey4R);
            this.Controls.Add(this.UserKey3R);
            this.Controls.Add(this.UserKey2R);
            this.Controls.Add(this.UserKey1R);
            this.Controls.Add(this.UserKey4L);
            this.Controls.Add(this.UserKey3L);
            this.Controls.Add(this.UserKey2L);
            this.Controls.Add(this.UserKey1L);
            this.DoubleBuffered = true;
            this.ForeColor = System.Drawing.Color.Transparent;
            this.MinimumSize = new System.Drawing.Size(525, 655);
            this.Name = "Device2";
            this.Size = new System.Drawing.Size(525, 655);
            // 
            this.Load += new System.EventHandler(this.Device2_Load);
            this.Click += new System.EventHandler(this.Device2_Click);
            this.Enter += new System.EventHandler(this.MainDevice_Enter);
            this.contextMenu.ResumeLayout(false);
            this.contextDevMenu.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
