/*
 * Covers editing screens by hand: adding icons and texts from the context menu, which properties
 * the element grid shows and locks, the icon limit per screen, deleting, copying and pasting aux
 * screens, the background colour across screens and the user variable grid. Device2.Screens holds
 * the main screen at index 0 and aux screens after it, each on its own tab of tabScreens. Handlers
 * are called as the menu or mouse would call them, and confirmation dialogs are answered with OK
 * or Yes so the action goes on.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DownloadTool;
using Xunit;

namespace DownloadTool.Tests
{
    public class ScreenDesignTests
    {
        [Fact]
        public void ElementsAddedFromTheContextMenuAreNamedListedAndSelected()
        {
            MainForm main = Ui.Open();
            Device2 dev = Device2.Screens[0];
            Ui.Call(dev, "mnAddIcon_Click", null, EventArgs.Empty);
            Ui.Call(dev, "mnAddIcon_Click", null, EventArgs.Empty);
            Ui.Call(dev, "mnAddText_Click", null, EventArgs.Empty);

            DisplayPanel screen = dev.CurrentScreen;
            // Elements are named by kind with a counter: two icons become Icon_1 and Icon_2, and
            // the text becomes Text_1.
            Assert.Equal(new[] { "Icon_1", "Icon_2" }, screen.ListIcon.ConvertAll(i => i.Name));
            Assert.Equal("Text_1", Assert.Single(screen.ListText).Name);
            PropertyGrid grid = Ui.Get<PropertyGrid>(main, "propertyGrid");
            // The newest element is selected, shown in the element grid and brings the tsElement
            // tab forward; the others lose their selection.
            Assert.Same(screen.ListText[0], grid.SelectedObject);
            Assert.Same(Ui.Get<TabPage>(main, "tsElement"), Ui.Get<TabControl>(main, "tabProps").SelectedTab);
            Assert.True(screen.ListText[0].Selected);
            Assert.False(screen.ListIcon[0].Selected || screen.ListIcon[1].Selected);

            // Clicking an element moves the selection and the grid to it, and clicking the device
            // itself switches to tsDevice.
            Ui.Call(screen.ListIcon[0], "OnClick", EventArgs.Empty);
            Assert.Same(screen.ListIcon[0], grid.SelectedObject);
            Assert.True(screen.ListIcon[0].Selected);
            Assert.False(screen.ListText[0].Selected);
            Ui.Call(dev, "Device2_Click", dev, EventArgs.Empty);
            Assert.Same(Ui.Get<TabPage>(main, "tsDevice"), Ui.Get<TabControl>(main, "tabProps").SelectedTab);
            main.Close();
        }

        [Fact]
        public void ElementGridShowsOnlyTheElementsProperties()
        {
            MainForm main = Ui.Open();
            Ui.Call(Device2.Screens[0], "mnAddText_Click", null, EventArgs.Empty);
            Device2.Screens[0].CurrentScreen.ListText[0].TextType = eTextType.Number;
            // The element's converter decides the grid rows: position and type are listed,
            // BackColor is hidden, and UserVariableID uses UserVarIDConverter.
            PropertyDescriptorCollection props = TypeDescriptor.GetConverter(Device2.Screens[0].CurrentScreen.ListText[0]).GetProperties(Device2.Screens[0].CurrentScreen.ListText[0]);
            Assert.NotNull(props["PositionX"]);
            Assert.NotNull(props["TextType"]);
            Assert.Null(props["BackColor"]);
            Assert.IsType<UserVarIDConverter>(props["UserVariableID"].Converter);
            main.Close();
        }

        [Fact]
        public void TypesUnlockTheirRowsAndAPermanentUserVariableIsReadOnly()
        {
            MainForm main = Ui.Open();
            Device2 dev = Device2.Screens[0];
            Ui.Call(dev, "mnAddText_Click", null, EventArgs.Empty);
            ViewText text = dev.CurrentScreen.ListText[0];
            // props is fetched once, yet the same descriptors answer IsReadOnly differently after
            // TextType changes, so the read-only state is judged at each query.
            PropertyDescriptorCollection props = TypeDescriptor.GetConverter(text).GetProperties(text);
            // A new text has Active read-only and PositionX editable.
            Assert.True(props["Active"].IsReadOnly);
            Assert.False(props["PositionX"].IsReadOnly);
            // HR_Text unlocks Text, Indexed_Text unlocks Predefined_1 and locks Text, and Number
            // locks both.
            text.TextType = eTextType.HR_Text;
            Assert.False(props["Text"].IsReadOnly);
            Assert.True(props["Predefined_1"].IsReadOnly);
            text.TextType = eTextType.Indexed_Text;
            Assert.False(props["Predefined_1"].IsReadOnly);
            Assert.True(props["Text"].IsReadOnly);
            text.TextType = eTextType.Number;
            Assert.True(props["Text"].IsReadOnly);
            Assert.True(props["Predefined_1"].IsReadOnly);

            DataGridView grid = Ui.Get<DataGridView>(main, "gridUserVars");
            // Column 2 of row 2 sets the kind of the third user variable: cVolatile leaves
            // UserVar3 editable, and cPermanent makes it read-only.
            grid.Rows[2].Cells[2].Value = MainVar.cVolatile;
            Assert.False(TypeDescriptor.GetProperties(dev)["UserVar3"].IsReadOnly);
            grid.Rows[2].Cells[2].Value = MainVar.cPermanent;
            Assert.True(TypeDescriptor.GetProperties(dev)["UserVar3"].IsReadOnly);
            grid.Rows[2].Cells[2].Value = MainVar.cVolatile;
            // After btNew the new main screen reports UserVar3 read-only, although the row was set
            // back to cVolatile before.
            Ui.Answering(f => DialogResult.OK, () => Ui.Click(main, "btNew"));
            Assert.True(TypeDescriptor.GetProperties(Device2.Screens[0])["UserVar3"].IsReadOnly);
            main.Close();
        }

        [Fact]
        public void AtMostSixteenIconsOnAScreen()
        {
            MainForm main = Ui.Open();
            Device2 dev = Device2.Screens[0];
            var seen = Ui.Answering(f => DialogResult.OK, () =>
            {
                // Seventeen adds leave 16 icons and raise a single message.
                for (int i = 0; i < 17; i++)
                    Ui.Call(dev, "mnAddIcon_Click", null, EventArgs.Empty);
            });
            Assert.Equal(16, dev.CurrentScreen.ListIcon.Count);
            Assert.Single(seen);
            main.Close();
        }

        [Fact]
        public void DeletedAuxScreenRenumbersTheRest()
        {
            MainForm main = Ui.Open();
            for (int i = 0; i < 5; i++)
                Ui.Click(main, "btAddScreen");
            // Five adds end at MAX_SCREEN_CNT; the delete below leaves 4, so the limit is 5 and
            // one add is not taken.
            Assert.Equal(MainVar.MAX_SCREEN_CNT, Device2.Screens.Count);
            Device2 third = Device2.Screens[3];
            TabControl tabs = Ui.Get<TabControl>(main, "tabScreens");
            // Selecting tab 2 shows only that screen, and the screen at index 3 stays hidden.
            tabs.SelectedIndex = 2;
            Assert.True(Device2.Screens[2].Visible);
            Assert.False(third.Visible);

            // Yes confirms deleting the selected aux screen, and the screen after it moves down to
            // index 2.
            Ui.Answering(f => DialogResult.Yes, () => Ui.Click(main, "btDelScreen"));

            Assert.Equal(4, Device2.Screens.Count);
            Assert.Same(third, Device2.Screens[2]);
            // Each remaining aux screen is renumbered 1 to 3, and its name and tab text become
            // lAuxScreen plus that number.
            for (int i = 1; i < 4; i++)
            {
                Assert.Equal(i, Device2.Screens[i].CurrentScreen.ScreenNumber);
                Assert.Equal(Properties.Resources.lAuxScreen + i, Device2.Screens[i].CurrentScreen.Name);
                Assert.Equal(Device2.Screens[i].CurrentScreen.Name, tabs.TabPages[i].Text);
            }
            Assert.Equal(3, Device2.Screens[0].AuxScreenCount);
            tabs.SelectedIndex = 3;
            // Deleting the last tab shows the screen before it, now at index 2.
            Ui.Answering(f => DialogResult.Yes, () => Ui.Click(main, "btDelScreen"));
            Assert.True(Device2.Screens[2].Visible);
            main.Close();
        }

        [Fact]
        public void EveryScreenShowsTheMainBackgroundColourAfterAddAndLoad()
        {
            MainForm main = Ui.Open();
            TabControl tabs = Ui.Get<TabControl>(main, "tabScreens");
            Color blue = Color.FromArgb(0, 0, 248);
            // Only the main screen's DayBackColor is set; aux screens added later, and screens
            // rebuilt by a load, must show it too.
            Device2.Screens[0].DayBackColor = blue;
            // showEachScreen walks the tabs from last to first, lets each selection be handled,
            // and checks that each tab holds exactly its own Device2, that it is visible and that
            // all screens show the main colour.
            Action showEachScreen = () =>
            {
                Assert.Equal(Device2.Screens.Count, tabs.TabCount);
                for (int i = tabs.TabCount - 1; i >= 0; i--)
                {
                    tabs.SelectedIndex = i;
                    Application.DoEvents();
                    Assert.Same(Device2.Screens[i], Assert.Single(tabs.TabPages[i].Controls));
                    Assert.True(Device2.Screens[i].Visible);
                    foreach (Device2 d in Device2.Screens)
                        Assert.Equal(blue.ToArgb(), d.CurrentScreen.BackColor.ToArgb());
                }
            };
            Ui.Click(main, "btAddScreen");
            Ui.Click(main, "btAddScreen");
            Ui.Click(main, "btAddScreen");
            showEachScreen();
            tabs.SelectedIndex = 2;
            // After a delete, the design is written, cleared with btNew and loaded, and the check
            // runs again.
            Ui.Answering(f => DialogResult.Yes, () => Ui.Click(main, "btDelScreen"));
            string file = System.IO.Path.Combine(Ui.TempDir, "colour.cfg");
            Assert.True(Device2.Screens[0].WriteToFile(file, Ui.Get<SchemePanel>(main, "schemePanel")));
            Ui.Answering(f => DialogResult.OK, () => Ui.Click(main, "btNew"));
            Ui.Call(main, "LoadConfiguration", file);
            showEachScreen();
            main.Close();
        }

        [Fact]
        public void ScreenIsPastedOnlyOnAnEmptyScreen()
        {
            MainForm main = Ui.Open();
            Device2 main0 = Device2.Screens[0];
            Ui.Call(main0, "mnAddIcon_Click", null, EventArgs.Empty);
            Ui.Call(main0, "mnAddText_Click", null, EventArgs.Empty);
            Ui.Get<ViewButton>(main0, "UserKey2R").ButtonType = eButtonType.OnOff;
            main0.CurrentScreen.Text_3 = "three";
            // The main screen, with an icon, a text, an OnOff key and Text_3, is copied before two
            // aux screens are added.
            Ui.Call(main0, "mnCopyScreen_Click", null, EventArgs.Empty);
            Ui.Click(main, "btAddScreen");
            Ui.Click(main, "btAddScreen");
            Device2 aux1 = Device2.Screens[1], aux2 = Device2.Screens[2];
            Ui.Call(aux2, "mnAddText_Click", null, EventArgs.Empty);

            // Opening the context menu decides whether Paste is enabled: it is on the empty aux1
            // but not on aux2, which has a text.
            Ui.Call(aux1, "contextMenu_Opening", null, new CancelEventArgs());
            Ui.Call(aux2, "contextMenu_Opening", null, new CancelEventArgs());
            Assert.True(Ui.Get<ToolStripMenuItem>(aux1, "mnPasteScreen2").Enabled);
            Assert.False(Ui.Get<ToolStripMenuItem>(aux2, "mnPasteScreen2").Enabled);

            // The paste brings over the icon under its name, the text, Text_3 and the key type.
            Ui.Get<ToolStripMenuItem>(aux1, "mnPasteScreen2").PerformClick();
            Assert.Equal("Icon_1", Assert.Single(aux1.CurrentScreen.ListIcon).Name);
            Assert.Single(aux1.CurrentScreen.ListText);
            Assert.Equal("three", aux1.CurrentScreen.Text_3);
            Assert.Equal(eButtonType.OnOff, Ui.Get<ViewButton>(aux1, "UserKey2R").ButtonType);

            string file = System.IO.Path.Combine(Ui.TempDir, "paste.cfg");
            Assert.True(main0.WriteToFile(file, Ui.Get<SchemePanel>(main, "schemePanel")));
            // The file is loaded over the current design without btNew; a screen added afterwards
            // has Paste disabled, whereas before the load the new empty aux1 had it enabled.
            Ui.Call(main, "LoadConfiguration", file);
            Ui.Click(main, "btAddScreen");
            Device2 aux3 = Device2.Screens[3];
            Ui.Call(aux3, "contextMenu_Opening", null, new CancelEventArgs());
            Assert.False(Ui.Get<ToolStripMenuItem>(aux3, "mnPasteScreen2").Enabled);
            main.Close();
        }

        [Fact]
        public void UserVariableGridEditsReachTheDevice()
        {
            MainForm main = Ui.Open();
            Device2 dev = Device2.Screens[0];
            DataGridView grid = Ui.Get<DataGridView>(main, "gridUserVars");
            // Row 4 is the fifth user variable: column 1 sets its value, 2 its kind, 3 password
            // protection, 4 notes, and 0 the suffix used in its display name.
            grid.Rows[4].Cells[1].Value = "1234";
            grid.Rows[4].Cells[2].Value = MainVar.cVolatile;
            grid.Rows[4].Cells[3].Value = true;
            grid.Rows[4].Cells[4].Value = "fan speed";
            grid.Rows[4].Cells[0].Value = "Fan";
            // Text that is not a number leaves UserVar6 at 0, and the cell is rewritten to 0.
            grid.Rows[5].Cells[1].Value = "not a number";

            Assert.Equal(1234, dev.UserVar5);
            Assert.False(dev.UVReadOnly[4]);
            // Row 5 was given no kind, and its variable is read-only.
            Assert.True(dev.UVReadOnly[5]);
            Assert.True(dev.UVPasswordProtection[4]);
            Assert.Equal("fan speed", dev.UVNotes[4]);
            Assert.Equal("Fan", MainVar.GetUserSuffix("UserVar5"));
            // The display name ends with the number, the register and the suffix: 5 (HR8) Fan.
            Assert.EndsWith(" 5 (HR8) Fan", TypeDescriptor.GetProperties(dev)["UserVar5"].DisplayName);
            Assert.Equal(0, dev.UserVar6);
            Assert.Equal("0", grid.Rows[5].Cells[1].Value.ToString());
            main.Close();
        }
    }
}
