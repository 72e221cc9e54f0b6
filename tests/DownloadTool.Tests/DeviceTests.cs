/*
 * Drives the write, read and erase buttons against a device object that listens on a local TCP
 * port with slave address 5. xUnit builds a new class instance for each test, so each test gets
 * its own device, started in the constructor and stopped in Dispose. Run supplies a dialog result
 * for each form type so the operations complete without a user. The asserts inspect the device's
 * holding registers and stored image, then the design rebuilt from a read. Further tests call the
 * modbus and modbus_hw classes directly over TCP and check the messages for a wrong slave address
 * and a stopped device.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using DeviceStandIn;
using DownloadTool;
using Xunit;

namespace DownloadTool.Tests
{
    public class DeviceTests : IDisposable
    {
        /// <summary>
        /// Slave address 5 must match the value given to Connect; the wrong-slave test uses 6 to
        /// fail.
        /// </summary>
        readonly LeonisStandIn device = new LeonisStandIn(0, 5);

        public DeviceTests()
        {
            device.Start();
        }

        public void Dispose()
        {
            device.Stop();
        }

        /// <summary>Points the settings tab at the stand-in, as a user does</summary>
        static void Connect(MainForm main, int port, int slave)
        {
            Ui.Get<RadioButton>(main, "rbTcp").Checked = true;
            Ui.Get<TextBox>(main, "tbIPAddr").Text = "127.0.0.1";
            Ui.Get<NumericUpDown>(main, "nudIPPort").Value = port;
            Ui.Get<NumericUpDown>(main, "nudSlaveAddr").Value = slave;
            Ui.Get<CheckBox>(main, "cbBroadcast").Checked = false;
        }

        static List<string> Run(MainForm main, string button)
        {
            // Write2DeviceF gets None, SelWriteDevF gets OK and any other form Yes; callers join
            // the returned strings and search them for resource messages.
            return Ui.Answering(f => f is Write2DeviceF ? DialogResult.None : f is SelWriteDevF ? DialogResult.OK : DialogResult.Yes, () => Ui.Click(main, button));
        }

        [Fact]
        public void ConfigurationWrittenToTheDeviceIsReadBackAndErased()
        {
            MainForm main = ConfigurationFileTests.Design();
            Connect(main, device.Port, 5);
            Assert.True(Config.Instance.isTcp);
            Assert.Equal(device.Port, Config.Instance.IpPort);
            ViewIcon icon = Device2.Screens[0].CurrentScreen.ListIcon[0];
            // Three icons of widths 4, 5 and 6 are added so that the icon set written and read
            // back can be checked by width at the end.
            for (int i = 0; i < 3; i++)
                MainForm.IList.AddItem(new Bitmap(4 + i, 3, System.Drawing.Imaging.PixelFormat.Format24bppRgb), "icon" + i);
            icon.IconType = eIconType.Fixed;
            // Picture id 2 is checked at register IconsStartReg + 4 and again after the read.
            icon.Picture_Id_1 = 2;
            icon.PositionY = 44;
            // The aux screen gets its own Time text so that the second screen's registers can be
            // told apart from the first's.
            Ui.Call(Device2.Screens[1], "mnAddText_Click", null, EventArgs.Empty);
            Device2.Screens[1].CurrentScreen.ListText[0].TextType = eTextType.Time;

            string written = string.Join("|", Run(main, "btWrite"));
            Assert.True(written.Contains(Properties.Resources.msgSuccess), written);

            Assert.Equal(1500, device.Holding[300]);
            Assert.Equal(1, device.Holding[318]);
            Assert.Equal((ushort)eButtonType.Increment, device.Holding[319]);
            // Register 4434 + 2 holds the third user variable, the -7 from Design, stored as its
            // 16-bit pattern 65529.
            Assert.Equal(unchecked((ushort)-7), device.Holding[4434 + 2]);
            Assert.Equal(2, device.Holding[MainVar.IconsStartReg + 4]);
            // The aux screen's first text sits one screen block further on, at TextsStartReg +
            // ScreenRegsCnt.
            Assert.Equal((ushort)eTextType.Time, device.Holding[MainVar.TextsStartReg + MainVar.ScreenRegsCnt]);
            // The device image must equal the DownloadTool.bfs file in the temp folder byte for
            // byte.
            Assert.Equal(File.ReadAllBytes(Path.Combine(Path.GetTempPath(), "DownloadTool.bfs")), device.Image);

            Ui.Answering(f => DialogResult.OK, () => Ui.Click(main, "btNew"));
            // After btNew clears the design, reading must ask the qReadDevConf question and show
            // no exception message.
            string read = string.Join("|", Run(main, "btReadDevConf"));
            Assert.Contains(Properties.Resources.qReadDevConf, read);
            // Split('{')[0] keeps the text before the first format placeholder, so the check
            // matches the message whatever arguments it was formatted with.
            Assert.DoesNotContain(Properties.Resources.logReadDevEx.Split('{')[0], read);

            Device2 dev = Device2.Screens[0];
            Assert.Equal(2, Device2.Screens.Count);
            Assert.Equal(2, Ui.Get<TabControl>(main, "tabScreens").TabCount);
            Assert.Equal(55, dev.DayActiveBrightness);
            Assert.Equal(eButtonType.Increment, Ui.Get<ViewButton>(dev, "UserKey1L").ButtonType);
            Assert.Equal(-7, dev.UserVar3);
            Assert.Equal("-7", Ui.Get<DataGridView>(main, "gridUserVars").Rows[2].Cells[1].Value.ToString());
            icon = Assert.Single(dev.CurrentScreen.ListIcon);
            Assert.Equal(2, icon.Picture_Id_1);
            Assert.Equal(44, icon.PositionY);
            Assert.Equal(eTextType.Number, dev.CurrentScreen.ListText[0].TextType);
            Assert.Equal(eTextType.Time, Device2.Screens[1].CurrentScreen.ListText[0].TextType);
            Assert.Equal("aux text", Device2.Screens[1].CurrentScreen.Text_1);
            // The icon set comes back from the device too: widths 4, 5, 6 in the order they were
            // added.
            Assert.Equal(new[] { 4, 5, 6 }, MainForm.IList.Items.ConvertAll(i => i.IconWidth).ToArray());

            byte[] image = device.Image;
            // Erasing clears the configuration registers but leaves the stored image untouched, so
            // the next read gives an empty design and still three icons.
            Assert.Contains(Properties.Resources.logEraseOk, string.Join("|", Run(main, "btEEPROMErase")));
            Assert.Equal(0, device.Holding[300]);
            Assert.Equal(0, device.Holding[4434 + 2]);
            Assert.Equal(image, device.Image);
            ReadsAnEmptyConfiguration(main, 3);
            main.Close();
        }

        /// <summary>
        /// Reads from the device and expects one empty main screen, a disabled first key and
        /// exactly icons entries in the icon list.
        /// </summary>
        static void ReadsAnEmptyConfiguration(MainForm main, int icons)
        {
            string read = string.Join("|", Run(main, "btReadDevConf"));
            Assert.DoesNotContain(Properties.Resources.msgFSLoadErr.Split('{')[0], read);
            Assert.DoesNotContain(Properties.Resources.logReadDevEx.Split('{')[0], read);
            Assert.Single(Device2.Screens);
            Assert.Empty(Device2.Screens[0].CurrentScreen.ListIcon);
            Assert.Equal(eButtonType.Disabled, Ui.Get<ViewButton>(Device2.Screens[0], "UserKey1L").ButtonType);
            Assert.Equal(icons, MainForm.IList.Items.Count);
        }

        [Fact]
        public void DeviceWithoutAnIconSetReadsBackEmpty()
        {
            MainForm main = Ui.Open();
            // This device was never written, so reading it must drop the icon added here and leave
            // the list at 0.
            MainForm.IList.AddItem(new Bitmap(4, 3, System.Drawing.Imaging.PixelFormat.Format24bppRgb), "icon");
            Connect(main, device.Port, 5);
            ReadsAnEmptyConfiguration(main, 0);
            main.Close();
        }

        [Fact]
        public void TcpReadsTakeTheValuesPastTheHeaderAndAFailedSendIsAnError()
        {
            // Both registers are set directly on the device; 0xBEEF has its top bit set, so both
            // clients must return it as a negative short.
            device.Holding[300] = 1234;
            device.Holding[301] = 0xBEEF;
            modbus mb = new modbus { OverTcp = true };
            modbus_hw hw = new modbus_hw { OverTcp = true };
            short[] values = new short[2], hwValues = new short[2];
            Assert.True(mb.OpenTcp("127.0.0.1", device.Port) && mb.SendFc3(5, 300, 2, ref values));
            Assert.True(hw.OpenTcp("127.0.0.1", device.Port) && hw.SendFc3(5, 300, 2, ref hwValues));
            Assert.Equal(new short[] { 1234, unchecked((short)0xBEEF) }, values);
            Assert.Equal(values, hwValues);
            mb.Close();
            hw.Close();

            // A listener on port 0 gets a free port; the accepted connection is closed with linger
            // zero, which resets it, and the listener then stops.
            TcpListener peer = new TcpListener(IPAddress.Loopback, 0);
            peer.Start();
            Assert.True(mb.OpenTcp("127.0.0.1", ((IPEndPoint)peer.LocalEndpoint).Port));
            using (TcpClient reset = peer.AcceptTcpClient())
                reset.Client.LingerState = new LingerOption(true, 0);
            peer.Stop();
            // The pause lets the reset reach the client socket before the writes.
            Thread.Sleep(100);
            byte[] answer = null;
            // On the reset connection both write forms must return a count above RepeatCntOnError,
            // the value this test takes as a failed send.
            Assert.True(mb.WriteMultipleRegisters(5, 300, 1, new ushort[] { 1 }, 8) > Config.Instance.RepeatCntOnError);
            Assert.True(mb.WriteMultipleRegistersWithAnswer(5, 300, 1, new ushort[] { 1 }, 8, ref answer) > Config.Instance.RepeatCntOnError);
            mb.Close();
        }

        [Fact]
        public void WrongSlaveOrStoppedDeviceEndsInAnErrorMessage()
        {
            MainForm main = Ui.Open();
            // Slave 6 does not match the device's 5, so the write ends with msgHWReadErr naming 6
            // and register 300 stays 0.
            Connect(main, device.Port, 6);
            List<string> seen = Run(main, "btWrite");
            Assert.Contains(string.Format(Properties.Resources.msgHWReadErr, 6), string.Join("|", seen));
            Assert.Equal(0, device.Holding[300]);

            // The port is kept before Stop so that the second attempt targets the closed port and
            // ends with msgOpenError.
            int port = device.Port;
            device.Stop();
            Connect(main, port, 5);
            seen = Run(main, "btWrite");
            Assert.Contains(Properties.Resources.msgOpenError, string.Join("|", seen));
            main.Close();
        }
    }
}
