/*
 * Checks keys, the slider and user variable 40 while the design is emulated, and the two help
 * windows. Press passes one left-button MouseEventArgs at (x, 5) to OnMouseDown and then
 * OnMouseUp, and Key sets a key's type, variable and step. During emulation MainVar.USER_VAR holds
 * the live values, with index 0 for the first user variable, while Device2 keeps the designed
 * ones, which are shown again when emulation stops.
 */
using System.Drawing;
using System.Windows.Forms;
using DownloadTool;
using Xunit;

namespace DownloadTool.Tests
{
    public class EmulationTests
    {
        static void Press(Control key, int x = 5)
        {
            MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 1, x, 5, 0);
            Ui.Call(key, "OnMouseDown", e);
            Ui.Call(key, "OnMouseUp", e);
        }

        static ViewButton Key(Device2 dev, string name, eButtonType type, eUserVarId var, ushort step)
        {
            ViewButton key = Ui.Get<ViewButton>(dev, name);
            key.ButtonType = type;
            key.UserVariableID = var;
            key.StepSize = step;
            return key;
        }

        [Fact]
        public void KeysAndSliderChangeTheirUserVariablesWhileEmulating()
        {
            MainForm main = Ui.Open();
            Device2 dev = Device2.Screens[0];
            // The keys and the slider each get their own user variable, so one press changes one
            // USER_VAR slot.
            ViewButton inc = Key(dev, "UserKey1L", eButtonType.Increment, eUserVarId.User_Var_1_HR4, 3);
            ViewButton dec = Key(dev, "UserKey2L", eButtonType.Decrement, eUserVarId.User_Var_1_HR4, 1);
            ViewButton onOff = Key(dev, "UserKey3L", eButtonType.OnOff, eUserVarId.User_Var_2_HR5, 1);
            ViewButton scroll = Key(dev, "UserKey4L", eButtonType.Scroll, eUserVarId.User_Var_3_HR6, 1);
            // With MaxValue 2 the scroll key counts 0, 1, 2 and wraps back to 0 on the third
            // press.
            scroll.MaxValue = 2;
            ViewButton during = Key(dev, "UserKey1R", eButtonType.OnDuringPress, eUserVarId.User_Var_4_HR7, 1);
            ViewSlider slider = Ui.Get<ViewSlider>(dev, "Slider");
            slider.ButtonType = ViewSlider.eButtonType.Dimming;
            slider.UserVariableID = eUserVarId.User_Var_5_HR8;
            System.EventArgs none = System.EventArgs.Empty;
            Ui.Call(dev, "mnAddText_Click", null, none);
            ViewText text = dev.CurrentScreen.ListText[0];
            text.TextType = eTextType.Number;
            // The design value 97 is the live start: one press of +3 gives 100, a second press
            // leaves 100, and one -1 gives 99.
            dev.UserVar1 = 97;
            short before = MainVar.USER_VAR[0];
            // Before btEmulate a press must not change the live value.
            Press(inc);
            Assert.Equal(before, MainVar.USER_VAR[0]);

            Ui.Click(main, "btEmulate");
            Assert.True(main.emulateMode);
            Assert.True(dev.EmulateMode);
            Press(inc);
            Assert.Equal(100, MainVar.USER_VAR[0]);
            Press(inc);
            Assert.Equal(100, MainVar.USER_VAR[0]);
            Press(dec);
            Assert.Equal(99, MainVar.USER_VAR[0]);
            // The Number text and the grid row both show the live value.
            Assert.Equal("99", text.Text);
            DataGridView grid = Ui.Get<DataGridView>(main, "gridUserVars");
            Assert.Equal("99", grid.Rows[0].Cells[1].Value.ToString());
            Press(onOff);
            Assert.Equal(1, MainVar.USER_VAR[1]);
            Press(onOff);
            Assert.Equal(0, MainVar.USER_VAR[1]);
            for (int i = 0; i < 3; i++)
                Press(scroll);
            Assert.Equal(0, MainVar.USER_VAR[2]);
            Ui.Call(during, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
            Assert.Equal(1, MainVar.USER_VAR[3]);
            Ui.Call(during, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
            Assert.Equal(0, MainVar.USER_VAR[3]);
            // A press at x 126 on the dimming slider sets its variable to 50.
            Press(slider, 126);
            Assert.Equal(50, MainVar.USER_VAR[4]);

            Ui.Click(main, "btEmulateStop");
            Assert.False(main.emulateMode);
            Assert.False(dev.EmulateMode);
            Assert.False(Ui.Get<bool>(dev, "emulateMode"));
            // After stopping, the device and the grid show the design value 97 again.
            Assert.Equal(97, dev.UserVar1);
            Assert.Equal("97", grid.Rows[0].Cells[1].Value.ToString());
            main.Close();
        }

        [Fact]
        public void UserVariable40ShowsTheActiveScreenWhenInRange()
        {
            MainForm main = Ui.Open();
            Ui.Click(main, "btAddScreen");
            TabControl tabs = Ui.Get<TabControl>(main, "tabScreens");
            tabs.SelectedIndex = 0;
            // This press comes before emulation, so the variable does not move and the first tab
            // stays selected.
            Press(Key(Device2.Screens[0], "UserKeyPlus", eButtonType.Increment, eUserVarId.User_Var_40_HR43, 1));
            Ui.Click(main, "btEmulate");
            Assert.Equal(0, tabs.SelectedIndex);

            Press(Ui.Get<ViewButton>(Device2.Screens[0], "UserKeyPlus"));
            // +1 makes the variable 1, which selects the second tab and shows that screen instead
            // of the main one.
            Assert.Equal(1, tabs.SelectedIndex);
            Assert.True(Device2.Screens[1].Visible);
            Assert.False(Device2.Screens[0].Visible);

            // Step 3 moves the variable from 1 to 4; with only two screens 4 is out of range, so
            // the selected tab stays 1.
            Press(Key(Device2.Screens[1], "UserKeyPlus", eButtonType.Increment, eUserVarId.User_Var_40_HR43, 3));
            Assert.Equal(4, MainVar.USER_VAR[39]);
            Assert.Equal(1, tabs.SelectedIndex);
            Ui.Click(main, "btEmulateStop");
            main.Close();
        }

        [Fact]
        public void HelpWindowsOpenAndClose()
        {
            MainForm main = Ui.Open();
            string help = null;
            // The functions help text is read and the window is dismissed with Cancel.
            Ui.Answering(f =>
            {
                help = Ui.Get<RichTextBox>(f, "richTxtBoxFunctionsHelp").Text;
                return DialogResult.Cancel;
            }, () => Ui.Click(main, "btFunctionsHelp"));
            Assert.Contains("Mathematics", help);

            int rows = 0;
            Ui.Answering(f =>
            {
                rows = Ui.Get<DataGridView>(f, "gr").Rows.Count;
                f.Size = new Size(400, 500);
                f.Location = new Point(30, 40);
                return DialogResult.OK;
            }, () => Ui.Click(main, "btSpecSymbHelp"));
            // The special symbol table has 96 rows, and the size and place given to its window are
            // kept in Config.Instance.
            Assert.Equal(96, rows);
            Assert.Equal(new Size(400, 500), Config.Instance.wSizeSF);
            Assert.Equal(new Point(30, 40), Config.Instance.wPointSF);
            main.Close();
        }
    }
}
