namespace ZalsaVel.Genealogy
{
    partial class MainForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.cmdStart = new System.Windows.Forms.Button();
            this.cmdSelectgfdb = new System.Windows.Forms.Button();
            this.txtGFDBFile = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.cmdSelecteCDRoot = new System.Windows.Forms.Button();
            this.txtCDPath = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.gfdbOpenFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.lblProgress = new System.Windows.Forms.Label();
            this.cboExportType = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // cmdStart
            // 
            this.cmdStart.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdStart.Enabled = false;
            this.cmdStart.Location = new System.Drawing.Point(568, 96);
            this.cmdStart.Name = "cmdStart";
            this.cmdStart.Size = new System.Drawing.Size(75, 23);
            this.cmdStart.TabIndex = 9;
            this.cmdStart.Text = "Begin";
            this.cmdStart.UseVisualStyleBackColor = true;
            this.cmdStart.Click += new System.EventHandler(this.cmdStart_Click);
            // 
            // cmdSelectgfdb
            // 
            this.cmdSelectgfdb.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdSelectgfdb.Location = new System.Drawing.Point(605, 12);
            this.cmdSelectgfdb.Name = "cmdSelectgfdb";
            this.cmdSelectgfdb.Size = new System.Drawing.Size(38, 23);
            this.cmdSelectgfdb.TabIndex = 2;
            this.cmdSelectgfdb.Text = "- - -";
            this.cmdSelectgfdb.UseVisualStyleBackColor = true;
            this.cmdSelectgfdb.Click += new System.EventHandler(this.cmdSelectgfdb_Click);
            // 
            // txtGFDBFile
            // 
            this.txtGFDBFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtGFDBFile.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.txtGFDBFile.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.FileSystem;
            this.txtGFDBFile.Location = new System.Drawing.Point(111, 14);
            this.txtGFDBFile.Name = "txtGFDBFile";
            this.txtGFDBFile.Size = new System.Drawing.Size(488, 20);
            this.txtGFDBFile.TabIndex = 1;
            this.txtGFDBFile.TextChanged += new System.EventHandler(this.txtGFDBFile_TextChanged);
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(12, 17);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(93, 18);
            this.label2.TabIndex = 0;
            this.label2.Text = "GFDB lêer";
            // 
            // cmdSelecteCDRoot
            // 
            this.cmdSelecteCDRoot.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cmdSelecteCDRoot.Location = new System.Drawing.Point(605, 38);
            this.cmdSelecteCDRoot.Name = "cmdSelecteCDRoot";
            this.cmdSelecteCDRoot.Size = new System.Drawing.Size(38, 23);
            this.cmdSelecteCDRoot.TabIndex = 5;
            this.cmdSelecteCDRoot.Text = "- - -";
            this.cmdSelecteCDRoot.UseVisualStyleBackColor = true;
            this.cmdSelecteCDRoot.Click += new System.EventHandler(this.cmdSelecteCDRoot_Click);
            // 
            // txtCDPath
            // 
            this.txtCDPath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtCDPath.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.txtCDPath.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.FileSystemDirectories;
            this.txtCDPath.Location = new System.Drawing.Point(111, 40);
            this.txtCDPath.Name = "txtCDPath";
            this.txtCDPath.Size = new System.Drawing.Size(488, 20);
            this.txtCDPath.TabIndex = 4;
            this.txtCDPath.TextChanged += new System.EventHandler(this.txtCDPath_TextChanged);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 43);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(93, 18);
            this.label1.TabIndex = 3;
            this.label1.Text = "CD Directory";
            // 
            // gfdbOpenFileDialog
            // 
            this.gfdbOpenFileDialog.CheckFileExists = false;
            this.gfdbOpenFileDialog.DefaultExt = "gfdb";
            this.gfdbOpenFileDialog.Filter = "GFDB files|*.gfdb";
            this.gfdbOpenFileDialog.Title = "Select GFDB file";
            // 
            // lblProgress
            // 
            this.lblProgress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblProgress.Location = new System.Drawing.Point(12, 101);
            this.lblProgress.Name = "lblProgress";
            this.lblProgress.Size = new System.Drawing.Size(550, 18);
            this.lblProgress.TabIndex = 8;
            this.lblProgress.Text = ".";
            // 
            // cboExportType
            // 
            this.cboExportType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboExportType.FormattingEnabled = true;
            this.cboExportType.Items.AddRange(new object[] {
            "Alles",
            "Persone",
            "Vanne",
            "Geboorteplekke",
            "Geboortejare",
            "Voorname",
            "Statistieke"});
            this.cboExportType.Location = new System.Drawing.Point(111, 66);
            this.cboExportType.Name = "cboExportType";
            this.cboExportType.Size = new System.Drawing.Size(488, 21);
            this.cboExportType.TabIndex = 7;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(12, 69);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(93, 18);
            this.label3.TabIndex = 6;
            this.label3.Text = "Uitvoer tipe";
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(649, 131);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.cboExportType);
            this.Controls.Add(this.lblProgress);
            this.Controls.Add(this.cmdSelecteCDRoot);
            this.Controls.Add(this.txtCDPath);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cmdStart);
            this.Controls.Add(this.cmdSelectgfdb);
            this.Controls.Add(this.txtGFDBFile);
            this.Controls.Add(this.label2);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Uitvoer na CD";
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.Button cmdStart;
        private System.Windows.Forms.Button cmdSelectgfdb;
        private System.Windows.Forms.TextBox txtGFDBFile;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button cmdSelecteCDRoot;
        private System.Windows.Forms.TextBox txtCDPath;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.OpenFileDialog gfdbOpenFileDialog;
        private System.Windows.Forms.Label lblProgress;
        private System.Windows.Forms.ComboBox cboExportType;
        private System.Windows.Forms.Label label3;
    }
}
