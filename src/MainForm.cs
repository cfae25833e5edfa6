/*
 * Form that exports a GFDB genealogy database into a directory tree by driving a CDGenerator over
 * the loaded people. The two path boxes are restored from user settings, and every edit to them
 * re-runs CheckStartEnable, which enables Start only when both paths exist and no export is
 * running. A Start click saves the paths, opens and loads the database into Globals, then runs the
 * generator steps chosen in the export-type list. Progress comes back through
 * cdGenerator_ShowProgress, which throttles label updates and pumps messages.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using ZalsaVel.Serialization;

using ZalsaVel.Genealogy;
using ZalsaVel.Genealogy.Properties;

namespace ZalsaVel.Genealogy
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Time of the last label refresh. It starts at form construction, so progress arriving in
        /// the first second after that is not shown.
        /// </summary>
        DateTime lastProgressUpdate = DateTime.Now;
        /// <summary>
        /// Set while an export runs; Start stays disabled meanwhile, even if a path is edited.
        /// </summary>
        bool exporting = false;

        public MainForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Assigning the saved paths raises TextChanged, so Start is enabled at once when both
        /// remembered paths still exist. Index 0 selects the first item, which runs every export
        /// step.
        /// </summary>
        private void MainForm_Load(object sender, EventArgs e)
        {
            txtGFDBFile.Text = Settings.Default.DataBaseFilePath;
            txtCDPath.Text = Settings.Default.LastCDRootPath;
            cboExportType.SelectedIndex = 0;
        }

        /// <summary>
        /// The current path prefills the dialog only when it names an existing file. The dialog
        /// does not require the chosen file to exist, but CheckStartEnable keeps Start disabled
        /// until it does.
        /// </summary>
        private void cmdSelectgfdb_Click(object sender, EventArgs e)
        {
            if (File.Exists(txtGFDBFile.Text))
            {
                gfdbOpenFileDialog.FileName = txtGFDBFile.Text;
                gfdbOpenFileDialog.InitialDirectory = Path.GetDirectoryName(txtGFDBFile.Text);
            }
            if (gfdbOpenFileDialog.ShowDialog() == DialogResult.OK)
            {
                txtGFDBFile.Text = gfdbOpenFileDialog.FileName;
            }
        }

        private void cmdSelecteCDRoot_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog fbd = new FolderBrowserDialog();
            fbd.Description = "Specify root directory";
            fbd.SelectedPath = txtCDPath.Text;
            if (fbd.ShowDialog() == DialogResult.OK)
            {
                txtCDPath.Text = fbd.SelectedPath;
            }
        }

        private void txtGFDBFile_TextChanged(object sender, EventArgs e)
        {
            CheckStartEnable();
        }

        private void txtCDPath_TextChanged(object sender, EventArgs e)
        {
            CheckStartEnable();
        }

        /// <summary>
        /// The Trim checks make a whitespace-only path count as missing before the existence checks
        /// run.
        /// </summary>
        private void CheckStartEnable()
        {
            Boolean options = false;
            if (txtGFDBFile.Text.Trim().Length > 0 && File.Exists(txtGFDBFile.Text) &&
                txtCDPath.Text.Trim().Length > 0 && Directory.Exists(txtCDPath.Text)
                )
            {
                options = true;
            }
            cmdStart.Enabled = options && !exporting;
        }

        private void cmdStart_Click(object sender, EventArgs e)
        {
            // Names the phase in progress so the error box can say where the export failed. It is
            // updated before each group of generator calls.
            string lastStep = "Open database";
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                exporting = true;
                CheckStartEnable();
                // The paths are saved before the database is opened, so they are remembered even
                // if loading fails.
                Settings.Default.DataBaseFilePath = txtGFDBFile.Text;
                Settings.Default.LastCDRootPath = txtCDPath.Text;
                Settings.Default.Save();
                Globals.GFDBDatabase = new DataAccess.GFDBDatabase(txtGFDBFile.Text);
                Globals.LoadDatabase();

                CDGenerator cdGenerator = new CDGenerator(txtCDPath.Text);

                cdGenerator.ShowProgress += new ShowProgressDelegate(cdGenerator_ShowProgress);

                // Index 0 is the all-steps item. Otherwise the selected item's displayed text
                // picks one group, so these literals must match the list entries in the designer.
                if (cboExportType.SelectedIndex == 0 || cboExportType.SelectedItem.ToString() == "Persone")
                {
                    lastStep = "People";
                    foreach (Person p in Globals.GFDBDatabase.DataContainer.Persons)
                    {
                        cdGenerator.CreatePersonFile(p);
                    }
                }
                if (cboExportType.SelectedIndex == 0 || cboExportType.SelectedItem.ToString() == "Vanne")
                {
                    lastStep = "Surnames";
                    cdGenerator.CreateSurnameList(Globals.GFDBDatabase.DataContainer.Persons);
                    cdGenerator.CreateSurnameFiles(Globals.GFDBDatabase.DataContainer.Persons);
                }
                if (cboExportType.SelectedIndex == 0 || cboExportType.SelectedItem.ToString() == "Geboorteplekke")
                {
                    lastStep = "Birth places";
                    cdGenerator.CreateBirthPlaceList(Globals.GFDBDatabase.DataContainer.Persons);
                    cdGenerator.CreateBirthPlaceFiles(Globals.GFDBDatabase.DataContainer.Persons);
                }
                if (cboExportType.SelectedIndex == 0 || cboExportType.SelectedItem.ToString() == "Geboortejare")
                {
                    lastStep = "Birth years";
                    cdGenerator.CreateBirthYearList(Globals.GFDBDatabase.DataContainer.Persons);
                    cdGenerator.CreateBirthYearFiles(Globals.GFDBDatabase.DataContainer.Persons);
                }
                if (cboExportType.SelectedIndex == 0 || cboExportType.SelectedItem.ToString() == "Voorname")
                {
                    // The flag passed with Persons picks the men's pass (true) or the women's pass
                    // (false). Each pass builds its list before its per-name files.
                    lastStep = "First names (men)";
                    cdGenerator.CreateNamesList(Globals.GFDBDatabase.DataContainer.Persons, true);
                    cdGenerator.CreateNamesFiles(Globals.GFDBDatabase.DataContainer.Persons, true);
                    lastStep = "First names (women)";
                    cdGenerator.CreateNamesList(Globals.GFDBDatabase.DataContainer.Persons, false);
                    cdGenerator.CreateNamesFiles(Globals.GFDBDatabase.DataContainer.Persons, false);
                }
                if (cboExportType.SelectedIndex == 0 || cboExportType.SelectedItem.ToString() == "Statistieke")
                {
                    lastStep = "DB Statistics";
                    cdGenerator.CreateDatabaseStatistics(Globals.GFDBDatabase);
                    lastStep = "Top 25 statistics";
                    cdGenerator.CreateTop25Stats(Globals.GFDBDatabase);
                    lastStep = "Age difference statistics";
                    cdGenerator.CreateAgeDiffStats(Globals.GFDBDatabase);
                }
                lblProgress.Text = "Done";

            }
            catch (Exception ex)
            {
                MessageBox.Show("Last Step: " + lastStep + "\r\n" + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                lblProgress.Text = "Error";
            }
            // Reached after success or after a caught error. It restores the cursor and re-enables
            // Start from the current paths.
            Cursor.Current = Cursors.Default;
            exporting = false;
            CheckStartEnable();
        }

        void cdGenerator_ShowProgress(string message)
        {
            // Drops messages that arrive within one second of the last one shown. With the last
            // update at 10.0 s, a message at 10.6 s is skipped and one at 11.2 s is shown.
            if (lastProgressUpdate.AddSeconds(1) < DateTime.Now)
            {
                lblProgress.Text = message;
                // Lets the label repaint during the long synchronous export; Start is disabled
                // meanwhile, so a click on it cannot start a second export inside this one.
                Application.DoEvents();
                // Set again after DoEvents because processing pending messages can bring back the
                // normal cursor.
                Cursor.Current = Cursors.WaitCursor;
                lastProgressUpdate = DateTime.Now;
            }

        }
    }
}
