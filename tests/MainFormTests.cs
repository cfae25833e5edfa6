/*
 * Drives MainForm the way a user would: it fills the file and folder text boxes, picks an export
 * type and clicks Begin. One test checks that Begin is enabled only when both paths exist. The
 * other records Begin's state on every progress change during a full export, then checks the
 * output folder for every section's pages.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace ZalsaVel.Genealogy.Tests
{
    /// <summary>
    /// The window as a user sees it; needs a display (Xvfb in CI).
    /// </summary>
    public class MainFormTests
    {
        /// <summary>
        /// Controls.Find with searchAllChildren set to true also finds nested controls, and
        /// indexing [0] throws when no control has that name.
        /// </summary>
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

                // Setting Text raises TextChanged, and the assertions right after it expect
                // Enabled to be updated already.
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

        [Fact]
        public void AllesWritesEverySectionWhenBeginIsClicked()
        {
            string folder = Family.NewFolder();
            string file = Family.WriteFile(Family.Xml);
            using (MainForm form = new MainForm())
            {
                form.Show();
                Find<TextBox>(form, "txtGFDBFile").Text = file;
                Find<TextBox>(form, "txtCDPath").Text = folder;
                Find<ComboBox>(form, "cboExportType").SelectedItem = "Alles";
                Button cmdStart = Find<Button>(form, "cmdStart");
                Label lblProgress = Find<Label>(form, "lblProgress");
                List<bool> beginEnabledWhileRunning = new List<bool>();
                // The handler runs for each progress message and records whether Begin was enabled
                // at that moment, skipping the final "Done".
                lblProgress.TextChanged += (s, e) => { if (lblProgress.Text != "Done") beginEnabledWhileRunning.Add(cmdStart.Enabled); };
                // Progress is first shown a second after the window is made.
                Thread.Sleep(1100);
                // The assertions right after the click expect the export to have finished when
                // PerformClick returns.
                cmdStart.PerformClick();
                Assert.Equal("Done", lblProgress.Text);
                Assert.NotEmpty(beginEnabledWhileRunning);
                // Begin must stay disabled for every progress message and be enabled again once
                // the run is done.
                Assert.DoesNotContain(true, beginEnabledWhileRunning);
                Assert.True(cmdStart.Enabled);
            }

            // One person page for each of the fixture's nine p elements.
            Assert.Equal(9, Directory.GetFiles(Path.Combine(folder, "persone"), "*p.htm", SearchOption.AllDirectories).Length);
            // Each statistics page is written in both an Afrikaans and an English version.
            foreach (string page in new[] { "persone/1/2/123p.htm", "vanne/vannelys.htm", "vanne/(Onbekend).htm", "vanne/b.htm",
                "gebplekke/gebpleklys.htm", "gebplekke/p.htm", "gebjare/gebjarelys.htm", "gebjare/1905.htm",
                "mansname/mansname.htm", "mansname/j.htm", "vrouename/vrouename.htm", "vrouename/a.htm",
                "dbstatistieke.htm", "dbstatistics.htm", "top25statistieke.htm", "top25statistics.htm",
                "ouderdomverskilstatistieke.htm", "agedifferenceStatistics.htm" })
                Assert.True(File.Exists(Path.Combine(folder, page)), page);
        }
    }
}
