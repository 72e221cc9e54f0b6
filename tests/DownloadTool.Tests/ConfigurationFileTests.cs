/*
 * Builds one screen design through the same handlers a user triggers, saves it with WriteToFile
 * and checks what a reload brings back. The first test clears everything with btNew, checks the
 * defaults are back, then calls LoadConfiguration and compares the designed values, the aux
 * screen, the scheme block and the slave address. The second test edits one value in the saved
 * text and expects the load to be refused with the protection message while the open design stays
 * as it was. Design is shared with DeviceTests, which writes the same design to a device.
 */
using System;
using System.IO;
using System.Windows.Forms;
using DownloadTool;
using DownloadTool.Controls;
using Xunit;

namespace DownloadTool.Tests
{
    public class ConfigurationFileTests
    {
        /// <summary>An icon, a text, an aux screen, a key, a user variable and a block, as a user makes them</summary>
        internal static MainForm Design()
        {
            MainForm main = Ui.Open();
            Device2 dev = Device2.Screens[0];
            Ui.Call(dev, "mnAddIcon_Click", null, EventArgs.Empty);
            Ui.Call(dev, "mnAddText_Click", null, EventArgs.Empty);
            // The text added just above becomes a Number bound to the first user variable and is
            // moved to x 20, the values the reload must restore.
            ViewText text = dev.CurrentScreen.ListText[0];
            text.TextType = eTextType.Number;
            text.UserVariableID = eUserVarId.User_Var_1_HR4;
            text.PositionX = 20;
            Ui.Get<ViewButton>(dev, "UserKey1L").ButtonType = eButtonType.Increment;
            Ui.Get<ViewButton>(dev, "UserKey1L").StepSize = 5;
            dev.DayActiveBrightness = 55;
            DataGridView grid = Ui.Get<DataGridView>(main, "gridUserVars");
            // Row 2 of the user variable grid is the third variable, so the load is checked
            // through dev.UserVar3 = -7; column 0 holds the suffix that MainVar.GetUserSuffix
            // returns.
            grid.Rows[2].Cells[1].Value = "-7";
            grid.Rows[2].Cells[0].Value = "Setpoint";
            Ui.Click(main, "btAddScreen");
            Device2.Screens[1].CurrentScreen.Text_1 = "aux text";
            // mnAddBlock1 adds a Block_InputRegulator, the single block type the load checks for.
            Ui.Click(main, "mnAddBlock1");
            return main;
        }

        [Fact]
        public void SavedConfigurationComesBackAfterNew()
        {
            MainForm main = Design();
            string file = Path.Combine(Ui.TempDir, "design.cfg");
            NumericUpDown slave = Ui.Get<NumericUpDown>(main, "nudSlaveAddr");
            // The slave address belongs to the settings tab, not the screen; 9 before the write
            // and 3 after btNew show that the file carries it back.
            slave.Value = 9;
            Assert.True(Device2.Screens[0].WriteToFile(file, Ui.Get<SchemePanel>(main, "schemePanel")));

            // The lambda returns OK for any dialog btNew raises, so the reset goes ahead.
            Ui.Answering(f => DialogResult.OK, () => Ui.Click(main, "btNew"));
            slave.Value = 3;
            Assert.Single(Device2.Screens);
            Assert.Empty(Device2.Screens[0].CurrentScreen.ListIcon);
            // One screen, no icons, a zero user variable, brightness 80 and no blocks show that
            // the reset happened before the load.
            Assert.Equal(0, Device2.Screens[0].UserVar3);
            Assert.Equal(80, Device2.Screens[0].DayActiveBrightness);
            Assert.Empty(Ui.Get<SchemePanel>(main, "schemePanel").ListBlocks);

            Ui.Call(main, "LoadConfiguration", file);
            Device2 dev = Device2.Screens[0];
            Assert.Equal(2, Device2.Screens.Count);
            // Screens and tabs must grow together: two Device2 objects and two tab pages.
            Assert.Equal(2, Ui.Get<TabControl>(main, "tabScreens").TabCount);
            Assert.Equal("Icon_1", dev.CurrentScreen.ListIcon[0].Name);
            // A loaded icon must end with LoadMode false.
            Assert.False(dev.CurrentScreen.ListIcon[0].LoadMode);
            Assert.Equal(eTextType.Number, dev.CurrentScreen.ListText[0].TextType);
            Assert.Equal(20, dev.CurrentScreen.ListText[0].PositionX);
            Assert.Equal(eButtonType.Increment, Ui.Get<ViewButton>(dev, "UserKey1L").ButtonType);
            Assert.Equal(5, Ui.Get<ViewButton>(dev, "UserKey1L").StepSize);
            Assert.Equal(55, dev.DayActiveBrightness);
            Assert.Equal(-7, dev.UserVar3);
            Assert.Equal("-7", Ui.Get<DataGridView>(main, "gridUserVars").Rows[2].Cells[1].Value.ToString());
            Assert.Equal("Setpoint", MainVar.GetUserSuffix("UserVar3"));
            Assert.Equal("aux text", Device2.Screens[1].CurrentScreen.Text_1);
            Assert.IsType<Block_InputRegulator>(Assert.Single(Ui.Get<SchemePanel>(main, "schemePanel").ListBlocks));
            Assert.Equal(9, slave.Value);
            // The loaded slave address reaches both the control and Config.Instance.
            Assert.Equal(9, Config.Instance.slaveId);
            main.Close();
        }

        [Fact]
        public void ChangedFileIsRefusedAndTheWindowKeepsItsConfiguration()
        {
            MainForm main = Design();
            string file = Path.Combine(Ui.TempDir, "changed.cfg");
            Device2.Screens[0].WriteToFile(file, Ui.Get<SchemePanel>(main, "schemePanel"));
            string text = File.ReadAllText(file);
            // The saved file is text holding the line DayActiveBrightness=55; changing only that
            // value to 56 must make the load fail its check.
            File.WriteAllText(file, text.Replace("DayActiveBrightness=55", "DayActiveBrightness=56"));
            Device2 before = Device2.Screens[0];

            // seen collects the texts shown during the load, each answered with OK.
            var seen = Ui.Answering(f => DialogResult.OK, () => Ui.Call(main, "LoadConfiguration", file));

            Assert.Contains(seen, s => s.EndsWith(Properties.Resources.wCfgProtErr));
            // The refused load must leave the same Device2 object in place, with both screens, its
            // icon and brightness 55.
            Assert.Same(before, Device2.Screens[0]);
            Assert.Equal(2, Device2.Screens.Count);
            Assert.Single(before.CurrentScreen.ListIcon);
            Assert.Equal(55, before.DayActiveBrightness);
            main.Close();
        }
    }
}
