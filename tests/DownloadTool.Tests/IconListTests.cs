/*
 * Checks the icon list: adding pictures through its file dialog, reordering, saving and loading
 * the icon set file, the size limit and a damaged file. Picture writes a PNG in one colour except
 * the x == y diagonal, which gets a second colour, so a reload can be checked for both colour and
 * pixel position. AddIcon chooses the file in the open dialog and confirms any message box.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DownloadTool;
using Xunit;

namespace DownloadTool.Tests
{
    public class IconListTests
    {
        static string Picture(string name, int width, int height, Color color)
        {
            string file = Path.Combine(Ui.TempDir, name);
            using (Bitmap bmp = new Bitmap(width, height))
            {
                for (int y = 0; y < height; y++)
                    for (int x = 0; x < width; x++)
                        bmp.SetPixel(x, y, x == y ? Color.FromArgb(248, 252, 0) : color);
                bmp.Save(file, System.Drawing.Imaging.ImageFormat.Png);
            }
            return file;
        }

        static List<string> AddIcon(IconList list, string file)
        {
            // Forms whose type name contains MessageBox get OK; every other form gets the chosen
            // file.
            return Ui.Answering(f => !f.GetType().Name.Contains("MessageBox") ? Ui.ChooseFile(f, file) : DialogResult.OK, () => Ui.Call(list, "btAddIcon_Click", null, EventArgs.Empty));
        }

        [Fact]
        public void IconSetFileBringsBackTheSameIconsInTheSameOrder()
        {
            MainForm main = Ui.Open();
            IconList list = MainForm.IList;
            AddIcon(list, Picture("red.png", 10, 20, Color.FromArgb(248, 0, 0)));
            AddIcon(list, Picture("green.png", 32, 16, Color.FromArgb(0, 252, 0)));
            AddIcon(list, Picture("blue.png", 5, 7, Color.FromArgb(0, 0, 248)));
            Assert.Equal(3, list.Items.Count);
            list.Items[2].Selected = true;
            // Moving the selected third icon up gives red, blue, green, the order checked after
            // the reload.
            Ui.Call(list, "btMoveUpIcon_Click", null, EventArgs.Empty);
            string bfs = Path.Combine(Ui.TempDir, "icons.bfs");
            // The version set here is written into the file and read back into list.Version and
            // the status bar.
            Config.Instance.FileSystemVers = 7;
            Ui.Answering(f => Ui.ChooseFile(f, bfs), () => Ui.Call(list, "btSaveFS_Click", null, EventArgs.Empty));
            Assert.True(File.Exists(bfs));

            // Clearing first ensures that every icon checked later came from the file.
            list.Clear();
            Ui.Answering(f => Ui.ChooseFile(f, bfs), () => Ui.Call(list, "btLoadFS_Click", null, EventArgs.Empty));

            Assert.Equal(7, list.Version);
            Assert.EndsWith(" 7", Ui.Get<ToolStripStatusLabel>(main, "lFSVers").Text);
            Assert.Equal(new[] { "red.png", "blue.png", "green.png" }, list.Items.ConvertAll(i => i.IconFileName));
            Color[] colors = { Color.FromArgb(248, 0, 0), Color.FromArgb(0, 0, 248), Color.FromArgb(0, 252, 0) };
            Size[] sizes = { new Size(10, 20), new Size(5, 7), new Size(32, 16) };
            for (int i = 0; i < 3; i++)
            {
                Bitmap bmp = (Bitmap)list.GetImage(i);
                Assert.Equal(sizes[i], bmp.Size);
                Assert.Equal(colors[i].ToArgb(), bmp.GetPixel(1, 0).ToArgb());
                Assert.Equal(Color.FromArgb(248, 252, 0).ToArgb(), bmp.GetPixel(3, 3).ToArgb());
            }

            Ui.Call(Device2.Screens[0], "mnAddIcon_Click", null, EventArgs.Empty);
            ViewIcon icon = Device2.Screens[0].CurrentScreen.ListIcon[0];
            icon.IconType = eIconType.Fixed;
            // With three icons, id 2 is accepted and id 3 is refused, leaving 2, and id 2 maps to
            // the image at index 2.
            icon.Picture_Id_1 = 2;
            Assert.Equal(2, icon.Picture_Id_1);
            icon.Picture_Id_1 = 3;
            Assert.Equal(2, icon.Picture_Id_1);
            Assert.Same(list.GetImage(2), MainVar.GetIconImage(icon.Picture_Id_1));

            main.Close();
        }

        [Fact]
        public void PictureLargerThanTheDisplayIsRefused()
        {
            MainForm main = Ui.Open();
            MainForm.IList.Clear();
            // A width of 241 is refused with msgOpenError, while 240 by 320 is accepted.
            List<string> seen = AddIcon(MainForm.IList, Picture("wide.png", 241, 10, Color.Black));
            Assert.Empty(MainForm.IList.Items);
            Assert.Contains(seen, s => s.EndsWith(Properties.Resources.msgOpenError));
            AddIcon(MainForm.IList, Picture("full.png", 240, 320, Color.Black));
            Assert.Single(MainForm.IList.Items);
            main.Close();
        }

        [Fact]
        public void DamagedIconSetIsRefused()
        {
            MainForm main = Ui.Open();
            string bfs = Path.Combine(Ui.TempDir, "short.bfs");
            // LoadFS must return false on this ten-byte file and show msgLoadErr.
            File.WriteAllBytes(bfs, new byte[] { 200, 0, 0, 0, 1, 0, 0, 0, 1, 0 });
            ushort version;
            var seen = Ui.Answering(f => DialogResult.OK, () => Assert.False(MainForm.IList.LoadFS(bfs, out version)));
            Assert.Contains(seen, s => s.EndsWith(Properties.Resources.msgLoadErr));
            main.Close();
        }
    }
}
