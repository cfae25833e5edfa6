using System.IO;
using System.Windows.Forms;
using Xunit;

namespace ZalsaVel.Genealogy.Tests
{
    /// <summary>
    /// The window as a user sees it; needs a display (Xvfb in CI).
    /// </summary>
    public class MainFormTests
    {
        private static T Find<T>(Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true)[0];
        }

        [Fact]
        public void BeginIsEnabledOnlyWhenFileAndFolderExist()
        {
            string folder = Family.NewFolder();
            string file = Family.WriteFile(Family.Xml);
            using (MainForm form = new MainForm())
            {
                form.Show();
                TextBox txtGFDBFile = Find<TextBox>(form, "txtGFDBFile");
                TextBox txtCDPath = Find<TextBox>(form, "txtCDPath");
                Button cmdStart = Find<Button>(form, "cmdStart");

                Assert.Equal("Uitvoer na CD", form.Text);
                Assert.Equal("Alles", Find<ComboBox>(form, "cboExportType").SelectedItem);

                txtGFDBFile.Text = file + ".ontbreek";
                txtCDPath.Text = folder;
                Assert.False(cmdStart.Enabled);
                txtGFDBFile.Text = file;
                txtCDPath.Text = Path.Combine(folder, "ontbreek");
                Assert.False(cmdStart.Enabled);
                txtCDPath.Text = folder;
                Assert.True(cmdStart.Enabled);
            }
        }
    }
}
