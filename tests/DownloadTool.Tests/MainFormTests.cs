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
            Assert.Equal(10, Device2.Screens[0].CurrentScreen.ListKeys.Count);
            Assert.Same(Device2.Screens[0], Ui.Get<PropertyGrid>(main, "propertyDev").SelectedObject);
            Assert.Equal(MainVar.UserVarCnt, Ui.Get<DataGridView>(main, "gridUserVars").Rows.Count);
            main.Close();
        }
    }
}
