/*
 * Checks the state of a newly opened main window, and that connection, theme and serial settings
 * survive closing it by being saved to Config.FileName and read into a new Config.
 */
using System.IO;
using System.Windows.Forms;
using DownloadTool;
using Xunit;

namespace DownloadTool.Tests
{
    public class MainFormTests
    {
        [Fact]
        public void MainWindowOpensWithTheMainScreen()
        {
            MainForm main = Ui.Open();
            Assert.Same(main, MainForm.MainF);
            Assert.Single(Device2.Screens);
            Assert.Same(MainVar.IconList, MainForm.IList);
            // The main screen starts with 10 keys, the device grid shows it, and the user variable
            // grid has one row per variable.
            Assert.Equal(10, Device2.Screens[0].CurrentScreen.ListKeys.Count);
            Assert.Same(Device2.Screens[0], Ui.Get<PropertyGrid>(main, "propertyDev").SelectedObject);
            Assert.Equal(MainVar.UserVarCnt, Ui.Get<DataGridView>(main, "gridUserVars").Rows.Count);
            main.Close();
        }
    
        [Fact]
        public void ConnectionSettingsAreKeptBetweenRuns()
        {
            MainForm main = Ui.Open();
            Ui.Get<TabControl>(main, "tabMain").SelectedTab = Ui.Get<TabPage>(main, "tsSettings");
            Ui.Get<RadioButton>(main, "rbTcp").Checked = true;
            Ui.Get<TextBox>(main, "tbIPAddr").Text = "127.0.0.2";
            Ui.Get<NumericUpDown>(main, "nudIPPort").Value = 1502;
            Ui.Get<NumericUpDown>(main, "nudSlaveAddr").Value = 17;
            Ui.Get<CheckBox>(main, "cbBroadcast").Checked = true;
            Ui.Get<RadioButton>(main, "cbTheme1").Checked = true;
            // Theme 1 gives the display a single-line border at once.
            Assert.Equal(BorderStyle.FixedSingle, Device2.Screens[0].CurrentScreen.BorderStyle);
            // The serial dialog is edited and closed from inside the lambda, which therefore
            // returns None.
            Ui.Answering(f =>
            {
                Ui.Get<NumericUpDown>(f, "commBaudRate").Value = 38400;
                Ui.Get<NumericUpDown>(f, "commStopBits").Value = 2;
                f.Close();
                return DialogResult.None;
            }, () => Ui.Get<Button>(main, "btComAttributes").PerformClick());
            main.Close();

            // The settings are saved as the window closes; pending messages are handled before the
            // file is checked.
            Application.DoEvents();
            Assert.True(File.Exists(Config.FileName), Config.FileName);
            Config saved = new Config();
            saved.Load();
            Assert.True(saved.isTcp);
            Assert.Equal("127.0.0.2", saved.IpAddr);
            Assert.Equal(1502, saved.IpPort);
            Assert.Equal(17, saved.slaveId);
            Assert.True(saved.broadcast);
            Assert.Equal(1, saved.DeviceTheme);
            // 38400 baud is stored as baudid 3.
            Assert.Equal(3, saved.baudid);
            Assert.Equal(2, saved.stopbits);
            // Config.Instance is shared with later tests, so TCP, broadcast and the theme are set
            // back.
            Config.Instance.isTcp = false;
            Config.Instance.broadcast = false;
            Config.Instance.DeviceTheme = 0;
        }
    }
}
