/*
 * Builds the main window of a configurator. Each screen in the static Device2.Screens gets a tab
 * page, and mainDevice, the screen at index 0, holds the user variables and the theme; the scheme
 * panel holds the regulator blocks. New, load and read-from-device each build a fresh main device
 * through CreateMainDevice and then call ShowScreens, which brings the tab pages in line with
 * Screens and refills the user variable grid. The old screens are disposed only after the new ones
 * are in place. The updatingForm flag marks changes made by code, so the grid and settings
 * handlers don't write them back into the device or Config; Config is saved when the window
 * closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Windows.Forms;
using DownloadTool.Controls;

namespace DownloadTool
{
    /// <summary>
    /// Main window: the device screens, the device and element grids, icons, scheme, user variables and settings
    /// </summary>
    public partial class MainForm : Form
    {
        /// <summary>
        /// Set first in the constructor, so it holds the most recently constructed form.
        /// </summary>
        public static MainForm MainF = null;
        public static readonly bool IsDesignMode = LicenseManager.UsageMode == LicenseUsageMode.Designtime;
        public static IconList IList = null;
        public static IntPtr MainHandle = IntPtr.Zero;

        /// <summary>
        /// Set and cleared by the emulate start and stop buttons.
        /// </summary>
        public bool emulateMode = false;
        private Device2 mainDevice = null;
        /// <summary>
        /// True while code itself fills the grid or the settings controls; the change handlers
        /// return early then, so nothing is written back.
        /// </summary>
        private bool updatingForm = false;

        public MainForm()
        {
            MainF = this;
            MainVar.SetLanguage(Config.Instance.ActiveLanguage);
            InitializeComponent();
            IList = iconList;
            MainVar.IconList = iconList;
            // Port names are read once, at construction; ports added later don't appear.
            cbPort.Items.AddRange(SerialPort.GetPortNames());
            SetLang();
            // Must run before UpdateForm, which calls mainDevice.SetTheme; mainDevice is still
            // null until NewConfiguration sets it.
            NewConfiguration();
            UpdateForm();
        }

        private void SetLang()
        {
            foreach (ToolStripItem it in tools.Items)
            {
                // ResourceManager.GetString gives null for a missing name, so an item with only a
                // tooltip resource (name + "Tt") uses that tooltip as its text too.
                it.Text = Properties.Resources.ResourceManager.GetString(it.Name) ?? Properties.Resources.ResourceManager.GetString(it.Name + "Tt");
                it.ToolTipText = Properties.Resources.ResourceManager.GetString(it.Name + "Tt");
            }
            foreach (Control c in new Control[] { tsDevice, tsElement, tsIcons, tsScheme, tabUserVars, tsSettings,
                rbRTU, rbTcp, lPort, btComAttributes, lSlaveAddr, cbBroadcast, lIPAddr, lIPPort, lTheme, cbTheme0, cbTheme1 })
            {
                c.Text = Properties.Resources.ResourceManager.GetString(c.Name);
            }
            foreach (ToolStripItem it in schemeMenu.Items)
                it.Text = Properties.Resources.ResourceManager.GetString(it.Name);
            colName.HeaderText = Properties.Resources.pUserVarGridHeaderName;
            colValue.HeaderText = Properties.Resources.pUserVarGridHeaderDefaultValue;
            colMode.HeaderText = Properties.Resources.pUserVarGridHeaderMode;
            colPassword.HeaderText = Properties.Resources.pUserVarGridHeaderPasswordProtection;
            colNote.HeaderText = Properties.Resources.pUserVarGridHeaderNote;
        }

        #region Screens

        /// <summary>Replaces the configuration by an empty one: one main screen with default properties</summary>
        private void NewConfiguration()
        {
            // A copy taken before CreateMainDevice builds the new screen list, so the old screens
            // can still be disposed after ShowScreens has put the new main device in their place.
            List<Device2> old = new List<Device2>(Device2.Screens);
            mainDevice = CreateMainDevice();
            ShowScreens();
            foreach (Device2 d in old)
                d.Dispose();
        }

        /// <summary>A main device with default properties, alone in Device2.Screens</summary>
        private Device2 CreateMainDevice()
        {
            Device2 d = new Device2();
            // The main device is listed as its own first screen, which is why screen index 0 is
            // always the main device.
            d.ClearScreens();
            d.AddScreen(d);
            d.Init(schemePanel);
            d.SetTheme(Config.Instance.DeviceTheme);
            return d;
        }

        /// <summary>One tab page for each screen of Device2.Screens; a screen stays on its page (under Mono a screen moved to a new page and hidden draws no more)</summary>
        private void ShowScreens()
        {
            // Tab pages are reused by index: a page is added only when i has reached the page
            // count, so page i always shows screen i.
            for (int i = 0; i < Device2.Screens.Count; i++)
            {
                Device2 d = Device2.Screens[i];
                d.propertyDev = propertyDev;
                d.propertyGrid = propertyGrid;
                if (i == tabScreens.TabPages.Count)
                    tabScreens.TabPages.Add(new TabPage());
                tabScreens.TabPages[i].Text = d.DisplayPanel.Name;
                // A screen is moved only when it is not already on its page, which keeps existing
                // screens where they are.
                if (d.Parent != tabScreens.TabPages[i])
                {
                    tabScreens.TabPages[i].Controls.Clear();
                    tabScreens.TabPages[i].Controls.Add(d);
                    d.Load += screen_Load;
                }
            }
            // Surplus pages are removed from the end: disposing a page takes it out of TabPages,
            // so the loop ends. For example, 3 pages and 2 screens dispose only the third page.
            while (tabScreens.TabPages.Count > Device2.Screens.Count)
                tabScreens.TabPages[tabScreens.TabPages.Count - 1].Dispose();
            // SelectedIndex is -1 when no page is selected; the main device then gets screen 0.
            mainDevice.CurrentScreenIdx = Math.Max(tabScreens.SelectedIndex, 0);
            propertyDev.SelectedObject = mainDevice;
            propertyGrid.SelectedObject = null;
            FillUserVarGrid();
        }

        /// <summary>A screen's first show sets its own default colours (Device2_Load): every display gets the main device's again</summary>
        private void screen_Load(object sender, EventArgs e)
        {
            // Runs each time a screen is first shown, after that screen's own Load has set its
            // defaults.
            mainDevice.UpdateAllScreens();
        }

        private void tabScreens_SelectedIndexChanged(object sender, EventArgs e)
        {
            // An index of -1, which occurs while pages are being removed, is ignored so
            // CurrentScreenIdx stays valid.
            if (tabScreens.SelectedIndex >= 0)
                mainDevice.CurrentScreenIdx = tabScreens.SelectedIndex;
        }

        private void btAddScreen_Click(object sender, EventArgs e)
        {
            // At the screen limit the button does nothing, with no message.
            if (Device2.Screens.Count >= MainVar.MAX_SCREEN_CNT)
                return;
            Device2 d = new Device2();
            d.Init(schemePanel);
            mainDevice.AddScreen(d);
            mainDevice.SetTheme(Config.Instance.DeviceTheme);
            ShowScreens();
            // Shows the page of the screen just added, which is the last one.
            tabScreens.SelectedIndex = Device2.Screens.Count - 1;
        }

        private void btDelScreen_Click(object sender, EventArgs e)
        {
            int idx = tabScreens.SelectedIndex;
            // idx < 1 refuses both no selection (-1) and the main screen (0), so the main screen
            // can't be deleted.
            if (idx < 1 || MsgBox.Show(this, Properties.Resources.qDelAuxScreen, Properties.Resources.wWarning, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;
            Device2 d = Device2.Screens[idx];
            mainDevice.RemoveScreen(d);
            d.Dispose();
            ShowScreens();
            // Selects the page before the deleted one; deleting screen 2 shows screen 1.
            tabScreens.SelectedIndex = idx - 1;
        }

        private void btOnScreenContexMenu_Click(object sender, EventArgs e)
        {
            // Relies on CurrentScreenIdx being kept in step with the tab selection by ShowScreens
            // and tabScreens_SelectedIndexChanged.
            Device2.Screens[mainDevice.CurrentScreenIdx].ShowContexMenu();
        }

        public void EmulateMode_ChangeActiveScreen(int value)
        {
            // Values outside the screen list are ignored, so an out-of-range start screen during
            // emulation leaves the current page shown.
            if (value >= 0 && value < Device2.Screens.Count)
                tabScreens.SelectedIndex = value;
        }

        #endregion

        #region Elements

        public void viewElement_Click(object sender, EventArgs e)
        {
            // The Device2 is looked for two levels up (element, its panel, the device); if that is
            // not a Device2, the click selects nothing.
            Device2 d = (sender as Control).Parent == null ? null : (sender as Control).Parent.Parent as Device2;
            if (d != null)
                d.SelectedElement = sender as ViewElement;
        }

        public void viewElement_DoubleClicked(object sender, EventArgs e)
        {
            viewElement_Click(sender, e);
        }

        public void viewElement_ElementClicked(object sender, EventArgs e)
        {
            propertyGrid.SelectedObject = sender;
        }

        private void propertyGrid_SelectedObjectsChanged(object sender, EventArgs e)
        {
            // The device tab is shown when nothing or a Device2 is selected, and the element tab
            // for anything else.
            tabProps.SelectedTab = propertyGrid.SelectedObject == null || propertyGrid.SelectedObject is Device2 ? tsDevice : tsElement;
        }

        private void propertyDev_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
        {
            // A device property edit can change a user variable, so the grid is rebuilt from the
            // device.
            FillUserVarGrid();
        }

        private void mnAddBlock_Click(object sender, EventArgs e)
        {
            // Any sender that is not one of the first four menu items adds a boolean regulator.
            BaseBlock block;
            if (sender == mnAddBlock1)
                block = new Block_InputRegulator();
            else if (sender == mnAddBlock2)
                block = new Block_OutputRegulator();
            else if (sender == mnAddBlock3)
                block = new Block_TelectricValveRegulator();
            else if (sender == mnAddBlock4)
                block = new Block_MathematicsRegulator();
            else
                block = new Block_BooleanRegulator();
            // The new block is selected only if the panel accepted it.
            if (schemePanel.AddElement(block, true))
                propertyGrid.SelectedObject = block;
        }

        #endregion

        #region User variables

        private void FillUserVarGrid()
        {
            updatingForm = true;
            gridUserVars.Rows.Clear();
            for (int i = 0; i < MainVar.UserVarCnt; i++)
            {
                // Row i stands for the Device2 property cUserVar + (i + 1); the columns come from
                // the suffix, the property value and the device's per-variable arrays.
                gridUserVars.Rows.Add(MainVar.GetUserSuffix(MainVar.cUserVar + (i + 1)), UserVar(i),
                    mainDevice.UVReadOnly[i] ? MainVar.cPermanent : MainVar.cVolatile, mainDevice.UVPasswordProtection[i], mainDevice.UVNotes[i]);
                // The header shows the 1-based number and a register 3 higher; row 0 reads "1
                // (HR4)".
                gridUserVars.Rows[i].HeaderCell.Value = (i + 1) + " (HR" + (i + 4) + ")";
                // The property descriptor is made read-only to match the mode column, so
                // propertyDev follows it.
                MainVar.SetReadOnly(TypeDescriptor.GetProperties(typeof(Device2))[MainVar.cUserVar + (i + 1)], mainDevice.UVReadOnly[i]);
            }
            updatingForm = false;
            propertyDev.Refresh();
        }

        private short UserVar(int idx)
        {
            // The user variable is read through reflection from a property named cUserVar plus a
            // 1-based number, and is cast to short, so that property must be a short.
            return (short)typeof(Device2).GetProperty(MainVar.cUserVar + (idx + 1)).GetValue(mainDevice, null);
        }

        public void RefreshUserVarGridValue(int idx, int value)
        {
            // The flag keeps gridUserVars_CellValueChanged from writing this value back to the
            // device.
            updatingForm = true;
            gridUserVars.Rows[idx].Cells[colValue.Index].Value = value;
            updatingForm = false;
        }

        private void gridUserVars_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            // Check box and combo box edits are committed right away, so CellValueChanged runs on
            // the click itself rather than when the cell is left.
            if (gridUserVars.CurrentCell is DataGridViewCheckBoxCell || gridUserVars.CurrentCell is DataGridViewComboBoxCell)
                gridUserVars.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }

        private void gridUserVars_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Skips changes made by code and the header row (-1).
            if (updatingForm || e.RowIndex < 0)
                return;
            int i = e.RowIndex;
            string prop = MainVar.cUserVar + (i + 1);
            object value = gridUserVars.Rows[i].Cells[e.ColumnIndex].Value;
            short v;
            if (e.ColumnIndex == colName.Index)
                MainVar.SetUserSuffix(prop, (value ?? "").ToString().Trim());
            else if (e.ColumnIndex == colValue.Index && short.TryParse((value ?? "").ToString(), out v))
                typeof(Device2).GetProperty(prop).SetValue(mainDevice, v, null);
            else if (e.ColumnIndex == colValue.Index)
                RefreshUserVarGridValue(i, UserVar(i));
            else if (e.ColumnIndex == colMode.Index)
            {
                // Any mode other than cPermanent counts as volatile.
                mainDevice.UVReadOnly[i] = MainVar.cPermanent.Equals(value);
                MainVar.SetReadOnly(TypeDescriptor.GetProperties(typeof(Device2))[prop], mainDevice.UVReadOnly[i]);
            }
            else if (e.ColumnIndex == colPassword.Index)
                mainDevice.UVPasswordProtection[i] = true.Equals(value);
            else if (e.ColumnIndex == colNote.Index)
                mainDevice.UVNotes[i] = (string)value;
            propertyDev.Refresh();
        }

        #endregion

        #region Files

        private void btNew_Click(object sender, EventArgs e)
        {
            using (SelNewConfigF f = new SelNewConfigF())
            {
                if (f.ShowDialog(this) != DialogResult.OK)
                    return;
            }
            // Device type and user suffixes are reset before the new configuration is built, so it
            // starts from them.
            MainVar.DevType = eDevType.Leonis;
            MainVar.UserSuffixs.Clear();
            schemePanel.Clear();
            NewConfiguration();
        }

        private void btSave_Click(object sender, EventArgs e)
        {
            using (SaveFileDialog sd = new SaveFileDialog())
            {
                sd.Filter = Properties.Resources.cConfigFiles + "|*.cfg";
                // The error shows only when WriteToFile returns false; a cancelled dialog does
                // nothing.
                if (sd.ShowDialog(this) == DialogResult.OK && !mainDevice.WriteToFile(sd.FileName, schemePanel))
                    MsgBox.Show(this, Properties.Resources.msgErrSaveConf, Properties.Resources.msgSaveErr, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void btLoad_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog od = new OpenFileDialog())
            {
                od.Filter = Properties.Resources.cConfigFiles + "|*.cfg|" + Properties.Resources.cAllFiles + " (*.*)|*.*";
                if (od.ShowDialog(this) == DialogResult.OK)
                    LoadConfiguration(od.FileName);
            }
        }

        /// <summary>Loads a configuration file in place of the current one, which stays if the file is refused</summary>
        private void LoadConfiguration(string fName)
        {
            Device2 oldMain = mainDevice;
            List<Device2> old = new List<Device2>(Device2.Screens);
            mainDevice = CreateMainDevice();
            // The new main device is put on the first page before loading; ShowScreens later finds
            // it already there and leaves it.
            tabScreens.TabPages[0].Controls.Add(mainDevice);
            // A null result means the file was refused: the new device is dropped and the old main
            // device gets its old screens back, in their old order.
            if (mainDevice.LoadFromFile(fName, schemePanel) == null)
            {
                mainDevice.Dispose();
                mainDevice = oldMain;
                mainDevice.ClearScreens();
                foreach (Device2 d in old)
                    mainDevice.AddScreen(d);
                ShowScreens();
                return;
            }
            foreach (Device2 d in old)
                d.Dispose();
            foreach (Device2 d in Device2.Screens)
                foreach (ViewElement el in d.DisplayPanel.Controls.OfType<ViewElement>())
                    el.LoadMode = false;
            ShowScreens();
        }

        #endregion

        #region Device

        private void RunWrite2Device(string binFile)
        {
            // Typed numbers go into Config first, because the dialog takes its slave id and port
            // settings from Config.
            TakeTypedNumbers();
            using (Write2DeviceF f = new Write2DeviceF(new modbus(), Config.Instance.slaveId, Config.Instance.broadcast, false, Config.Instance.isTcp, binFile, mainDevice, iconList))
                f.ShowDialog(this);
        }

        private void btWrite_Click(object sender, EventArgs e)
        {
            // Without a file system write, binFile holds the command name; otherwise it holds a
            // file under the temp folder.
            string binFile = MainVar.NoNeedWriteFS_Cmd;
            using (SelWriteDevF f = new SelWriteDevF())
            {
                if (f.ShowDialog(this) != DialogResult.OK)
                    return;
                if (f.NeedWiteFS)
                    binFile = Path.Combine(Path.GetTempPath(), "DownloadTool.bfs");
            }
            // RunWrite2Device runs only when SaveFS returns true, whichever of the two names
            // binFile holds.
            if (iconList.SaveFS(binFile, true))
                RunWrite2Device(binFile);
        }

        private void btReadDevConf_Click(object sender, EventArgs e)
        {
            if (MsgBox.Show(this, Properties.Resources.qReadDevConf, Properties.Resources.btReadDevConf, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;
            // The current configuration is wiped before the read; ShowScreens runs again after the
            // dialog so the pages match Device2.Screens as the read left it.
            MainVar.UserSuffixs.Clear();
            schemePanel.Clear();
            NewConfiguration();
            RunWrite2Device(MainVar.Read_Conf_Cmd);
            ShowScreens();
        }

        private void btEEPROMErase_Click(object sender, EventArgs e)
        {
            string question = Config.Instance.broadcast ? Properties.Resources.qEraseBroadcast : Properties.Resources.qErase;
            if (MsgBox.Show(this, question, Properties.Resources.btEEPROMErase, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                RunWrite2Device(MainVar.Eeprom_Clear_Cmd);
        }

        private void btEmulate_Click(object sender, EventArgs e)
        {
            // The grid values are copied into MainVar.USER_VAR before emulation starts.
            for (int i = 0; i < MainVar.UserVarCnt; i++)
                MainVar.USER_VAR[i] = UserVar(i);
            emulateMode = true;
            foreach (Device2 d in Device2.Screens)
            {
                d.EmulateStart();
                d.EmulateMode = true;
                d.CurrentScreen.Refresh();
            }
            btEmulate.Enabled = false;
            btEmulateStop.Enabled = true;
            // The last user variable selects the first screen shown; a value of 2 shows the third
            // page, and a value out of range is ignored.
            EmulateMode_ChangeActiveScreen(MainVar.USER_VAR[MainVar.UserVarCnt - 1]);
        }

        private void btEmulateStop_Click(object sender, EventArgs e)
        {
            emulateMode = false;
            foreach (Device2 d in Device2.Screens)
            {
                d.EmulateStop();
                d.EmulateMode = false;
            }
            btEmulate.Enabled = true;
            btEmulateStop.Enabled = false;
            // The grid is refilled from the device properties when emulation ends.
            FillUserVarGrid();
        }

        #endregion

        #region Help

        private void btFunctionsHelp_Click(object sender, EventArgs e)
        {
            using (FunctionHelpF f = new FunctionHelpF())
                f.ShowDialog(this);
        }

        private void btSpecSymbHelp_Click(object sender, EventArgs e)
        {
            using (SpecSymbolsF f = new SpecSymbolsF())
                f.ShowDialog(this);
        }

        #endregion

        #region Settings

        /// <summary>Shows the settings of Config and applies the device theme</summary>
        public void UpdateForm()
        {
            updatingForm = true;
            rbTcp.Checked = Config.Instance.isTcp;
            rbRTU.Checked = !Config.Instance.isTcp;
            cbPort.Text = Config.Instance.ComName;
            // The value is clamped into the control's range, because setting NumericUpDown.Value
            // outside Minimum..Maximum throws.
            nudSlaveAddr.Value = Math.Max(nudSlaveAddr.Minimum, Math.Min(nudSlaveAddr.Maximum, Config.Instance.slaveId));
            cbBroadcast.Checked = Config.Instance.broadcast;
            tbIPAddr.Text = Config.Instance.IpAddr;
            nudIPPort.Value = Math.Max(nudIPPort.Minimum, Math.Min(nudIPPort.Maximum, Config.Instance.IpPort));
            // Only theme 1 checks the second box; any other theme number shows theme 0.
            cbTheme1.Checked = Config.Instance.DeviceTheme == 1;
            cbTheme0.Checked = !cbTheme1.Checked;
            updatingForm = false;
            // The theme is applied after the flag is cleared, once the controls have been filled.
            mainDevice.SetTheme(Config.Instance.DeviceTheme);
        }

        private void settings_Changed(object sender, EventArgs e)
        {
            // Ignores the change events raised while UpdateForm fills the controls.
            if (updatingForm)
                return;
            Config.Instance.isTcp = rbTcp.Checked;
            Config.Instance.ComName = cbPort.Text;
            // Each change copies every setting, not only the one that changed.
            Config.Instance.slaveId = (byte)nudSlaveAddr.Value;
            Config.Instance.broadcast = cbBroadcast.Checked;
            Config.Instance.IpAddr = tbIPAddr.Text.Trim();
            Config.Instance.IpPort = (int)nudIPPort.Value;
            Config.Instance.DeviceTheme = cbTheme1.Checked ? 1 : 0;
            mainDevice.SetTheme(Config.Instance.DeviceTheme);
        }

        /// <summary>The numbers typed in the settings tab reach Config, Enter or not (Mono keeps the old value after an edit that follows Enter)</summary>
        private void TakeTypedNumbers()
        {
            foreach (NumericUpDown n in new[] { nudSlaveAddr, nudIPPort })
                typeof(UpDownBase).GetMethod("ValidateEditText", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(n, null);
        }

        private void btComAttributes_Click(object sender, EventArgs e)
        {
            using (SetupComForm f = new SetupComForm())
                f.ShowDialog(this);
        }

        #endregion

        private void MainForm_Load(object sender, EventArgs e)
        {
            // The window handle is kept in a static field once the form has loaded.
            MainHandle = Handle;
        }

        private void MainForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Typed but unconfirmed numbers are taken before Config is saved.
            TakeTypedNumbers();
            Config.Instance.Save();
        }

        protected override void WndProc(ref Message m)
        {
            // A message with Logger.WM_CH_VERS carries a version number in WParam, shown in
            // lFSVers.
            if (m.Msg == Logger.WM_CH_VERS)
                lFSVers.Text = Properties.Resources.lFSVers + " " + m.WParam.ToInt32();
            base.WndProc(ref m);
        }
    }
}
