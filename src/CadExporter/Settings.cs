/*
 * Fills each control from the repository's getters and the caller's useService flag. On OK it
 * writes the trimmed values back through the setters in a fixed order. Two settings have side
 * effects: a changed drawings root also invalidates the repository cache, and with the service on
 * and a non-empty proxy address the HTTP client is reloaded after the new address is stored. The
 * caller reads UseService after the dialog closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace CadExporter
{
    /// <summary>
    /// Edits every setting that GoodsRepository keeps in the registry. OK stores them through the
    /// repository's setters; Cancel stores nothing. Log-out is offered once an API exists.
    /// </summary>
    class Settings : Form
    {
        private readonly GoodsRepository repository;
        /// <summary>
        /// May be null; then the log-out button stays disabled, so BtnLogout_Click runs only when
        /// an API was given.
        /// </summary>
        private readonly SolmenoApi api;

        /// <summary>
        /// Whether the drawings index service is used; read back by the caller after the dialog.
        /// </summary>
        public bool UseService { get; private set; }

        private System.ComponentModel.IContainer components;
        private TableLayoutPanel mainLayout;
        private Label lblServerUrl;
        private TextBox txtServerUrl;
        private Label lblLibraryKey;
        private TextBox txtLibraryKey;
        private Label lblDrawingsRoot;
        private TextBox txtDrawingsRoot;
        private Label lblDrawingsProxy;
        private TextBox txtDrawingsProxy;
        private CheckBox chkUseService;
        private CheckBox chkGeneratePdf;
        private CheckBox chkSortByExtension;
        private CheckBox chkOverwriteDrawings;
        private Label lblDefaultConfigs;
        private TextBox txtDefaultConfigs;
        private Label lblImportFilenames;
        private TextBox txtImportFilenames;
        private Button btnLogout;
        private FlowLayoutPanel pnlButtons;
        private Button btnOk;
        private Button btnCancel;

        public Settings(GoodsRepository repository, SolmenoApi api, bool useService)
        {
            InitializeComponent();
            this.repository = repository;
            this.api = api;
            // Starts as the caller's value, so after Cancel the property still returns what was
            // passed in.
            UseService = useService;

            txtServerUrl.Text = repository.GetServerUrl();
            txtLibraryKey.Text = repository.GetLibraryKey();
            txtDrawingsRoot.Text = repository.GetDrawingsRoot();
            txtDrawingsProxy.Text = repository.GetDrawingsProxy();
            chkUseService.Checked = useService;
            chkGeneratePdf.Checked = repository.GetTryGeneratingPDFs();
            chkSortByExtension.Checked = repository.GetSortByExtension();
            chkOverwriteDrawings.Checked = repository.GetOverwriteDrawings();
            txtDefaultConfigs.Lines = repository.GetDefaultConfigNames().ToArray();
            txtImportFilenames.Lines = repository.GetImportFilenames().ToArray();
            btnLogout.Enabled = api != null;
        }

        /// <summary>
        /// One value a line; blank lines are left out.
        /// </summary>
        private static List<string> ReadLines(TextBox box)
        {
            // Trims before filtering, so whitespace-only lines are dropped too: "  .step ", "",
            // ".igs" gives [".step", ".igs"]; duplicates stay.
            return box.Lines.Select(line => line.Trim()).Where(line => line.Length > 0).ToList();
        }

        private void BtnOk_Click(object sender, EventArgs e)
        {
            UseService = chkUseService.Checked;
            repository.SetServerUrl(txtServerUrl.Text.Trim());
            repository.SetLibraryKey(txtLibraryKey.Text.Trim());
            // String Equals is ordinal and case-sensitive, so adding only spaces around the same
            // path changes nothing. Changing the letter case counts as a new root and invalidates
            // the cache.
            if (!txtDrawingsRoot.Text.Trim().Equals(repository.GetDrawingsRoot()))
            {
                repository.SetDrawingsRootFolder(txtDrawingsRoot.Text.Trim());
                repository.InvalidateCache();
            }
            repository.SetDrawingsProxyUrl(txtDrawingsProxy.Text.Trim());
            repository.SetTryGeneratingPDFs(chkGeneratePdf.Checked);
            repository.SetSortByExtension(chkSortByExtension.Checked);
            repository.SetOverwriteDrawings(chkOverwriteDrawings.Checked);
            repository.SetDefaultConfigNames(ReadLines(txtDefaultConfigs));
            // The HashSet drops repeated lines, so ".step" twice becomes one entry, but with the
            // default comparer ".STEP" and ".step" both stay.
            repository.SetImportFilenames(new HashSet<string>(ReadLines(txtImportFilenames)));
            // Reads the proxy back from the repository, so this check depends on
            // SetDrawingsProxyUrl having run above; with an empty address no client is loaded.
            if (UseService && !repository.GetDrawingsProxy().Equals(""))
            {
                repository.LoadHTTPClient();
            }
            // btnOk has no DialogResult of its own, so the dialog closes only here, after every
            // setter has run.
            this.DialogResult = DialogResult.OK;
        }

        private void BtnLogout_Click(object sender, EventArgs e)
        {
            api.Logout();
            btnLogout.Enabled = false;
        }

        // cleaning up resources
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Rows 0 to 7 are fixed at 28 pixels, the two multiline boxes split the remaining height
        /// equally, and the last row holds the buttons. With AcceptButton set and AcceptsReturn
        /// left false, Enter in a multiline box presses OK.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainLayout = new TableLayoutPanel();
            this.lblServerUrl = new Label();
            this.txtServerUrl = new TextBox();
            this.lblLibraryKey = new Label();
            this.txtLibraryKey = new TextBox();
            this.lblDrawingsRoot = new Label();
            this.txtDrawingsRoot = new TextBox();
            this.lblDrawingsProxy = new Label();
            this.txtDrawingsProxy = new TextBox();
            this.chkUseService = new CheckBox();
            this.chkGeneratePdf = new CheckBox();
            this.chkSortByExtension = new CheckBox();
            this.chkOverwriteDrawings = new CheckBox();
            this.lblDefaultConfigs = new Label();
            this.txtDefaultConfigs = new TextBox();
            this.lblImportFilenames = new Label();
            this.txtImportFilenames = new TextBox();
            this.btnLogout = new Button();
            this.pnlButtons = new FlowLayoutPanel();
            this.btnOk = new Button();
            this.btnCancel = new Button();
            this.mainLayout.SuspendLayout();
            this.pnlButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainLayout
            // 
            this.mainLayout.ColumnCount = 2;
            this.mainLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 200F));
            this.mainLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.mainLayout.Controls.Add(this.lblServerUrl, 0, 0);
            this.mainLayout.Controls.Add(this.txtServerUrl, 1, 0);
            this.mainLayout.Controls.Add(this.lblLibraryKey, 0, 1);
            this.mainLayout.Controls.Add(this.txtLibraryKey, 1, 1);
            this.mainLayout.Controls.Add(this.lblDrawingsRoot, 0, 2);
            this.mainLayout.Controls.Add(this.txtDrawingsRoot, 1, 2);
            this.mainLayout.Controls.Add(this.lblDrawingsProxy, 0, 3);
            this.mainLayout.Controls.Add(this.txtDrawingsProxy, 1, 3);
            this.mainLayout.Controls.Add(this.chkUseService, 1, 4);
            this.mainLayout.Controls.Add(this.chkGeneratePdf, 1, 5);
            this.mainLayout.Controls.Add(this.chkSortByExtension, 1, 6);
            this.mainLayout.Controls.Add(this.chkOverwriteDrawings, 1, 7);
            this.mainLayout.Controls.Add(this.lblDefaultConfigs, 0, 8);
            this.mainLayout.Controls.Add(this.txtDefaultConfigs, 1, 8);
            this.mainLayout.Controls.Add(this.lblImportFilenames, 0, 9);
            this.mainLayout.Controls.Add(this.txtImportFilenames, 1, 9);
            this.mainLayout.Controls.Add(this.btnLogout, 0, 10);
            this.mainLayout.Controls.Add(this.pnlButtons, 1, 10);
            this.mainLayout.Dock = DockStyle.Fill;
            this.mainLayout.Name = "mainLayout";
            this.mainLayout.RowCount = 11;
            for (int row = 0; row < 8; row++)
            {
                this.mainLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            }
            this.mainLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            this.mainLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            this.mainLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 35F));
            this.mainLayout.TabIndex = 0;
            // 
            // lblServerUrl
            // 
            this.lblServerUrl.Anchor = AnchorStyles.Left;
            this.lblServerUrl.AutoSize = true;
            this.lblServerUrl.Name = "lblServerUrl";
            this.lblServerUrl.Text = "Adresa serveru:";
            // 
            // txtServerUrl
            // 
            this.txtServerUrl.Dock = DockStyle.Fill;
            this.txtServerUrl.Name = "txtServerUrl";
            this.txtServerUrl.TabIndex = 0;
            // 
            // lblLibraryKey
            // 
            this.lblLibraryKey.Anchor = AnchorStyles.Left;
            this.lblLibraryKey.AutoSize = true;
            this.lblLibraryKey.Name = "lblLibraryKey";
            this.lblLibraryKey.Text = "Licenční klíč knihovny:";
            // 
            // txtLibraryKey
            // 
            this.txtLibraryKey.Dock = DockStyle.Fill;
            this.txtLibraryKey.Name = "txtLibraryKey";
            this.txtLibraryKey.TabIndex = 1;
            // 
            // lblDrawingsRoot
            // 
            this.lblDrawingsRoot.Anchor = AnchorStyles.Left;
            this.lblDrawingsRoot.AutoSize = true;
            this.lblDrawingsRoot.Name = "lblDrawingsRoot";
            this.lblDrawingsRoot.Text = "Kořenová složka výkresů:";
            // 
            // txtDrawingsRoot
            // 
            this.txtDrawingsRoot.Dock = DockStyle.Fill;
            this.txtDrawingsRoot.Name = "txtDrawingsRoot";
            this.txtDrawingsRoot.TabIndex = 2;
            // 
            // lblDrawingsProxy
            // 
            this.lblDrawingsProxy.Anchor = AnchorStyles.Left;
            this.lblDrawingsProxy.AutoSize = true;
            this.lblDrawingsProxy.Name = "lblDrawingsProxy";
            this.lblDrawingsProxy.Text = "Adresa indexovací služby:";
            // 
            // txtDrawingsProxy
            // 
            this.txtDrawingsProxy.Dock = DockStyle.Fill;
            this.txtDrawingsProxy.Name = "txtDrawingsProxy";
            this.txtDrawingsProxy.TabIndex = 3;
            // 
            // chkUseService
            // 
            this.chkUseService.AutoSize = true;
            this.chkUseService.Name = "chkUseService";
            this.chkUseService.TabIndex = 4;
            this.chkUseService.Text = "Používat indexovací službu";
            // 
            // chkGeneratePdf
            // 
            this.chkGeneratePdf.AutoSize = true;
            this.chkGeneratePdf.Name = "chkGeneratePdf";
            this.chkGeneratePdf.TabIndex = 5;
            this.chkGeneratePdf.Text = "Generovat chybějící PDF";
            // 
            // chkSortByExtension
            // 
            this.chkSortByExtension.AutoSize = true;
            this.chkSortByExtension.Name = "chkSortByExtension";
            this.chkSortByExtension.TabIndex = 6;
            this.chkSortByExtension.Text = "Řadit soubory podle přípony";
            // 
            // chkOverwriteDrawings
            // 
            this.chkOverwriteDrawings.AutoSize = true;
            this.chkOverwriteDrawings.Name = "chkOverwriteDrawings";
            this.chkOverwriteDrawings.TabIndex = 7;
            this.chkOverwriteDrawings.Text = "Přepisovat výkresy";
            // 
            // lblDefaultConfigs
            // 
            this.lblDefaultConfigs.AutoSize = true;
            this.lblDefaultConfigs.Name = "lblDefaultConfigs";
            this.lblDefaultConfigs.Text = "Výchozí konfigurace" + Environment.NewLine + "(jedna na řádek):";
            // 
            // txtDefaultConfigs
            // 
            this.txtDefaultConfigs.Dock = DockStyle.Fill;
            this.txtDefaultConfigs.Multiline = true;
            this.txtDefaultConfigs.Name = "txtDefaultConfigs";
            this.txtDefaultConfigs.ScrollBars = ScrollBars.Vertical;
            this.txtDefaultConfigs.TabIndex = 8;
            // 
            // lblImportFilenames
            // 
            this.lblImportFilenames.AutoSize = true;
            this.lblImportFilenames.Name = "lblImportFilenames";
            this.lblImportFilenames.Text = "Přípony importních souborů" + Environment.NewLine + "(jedna na řádek, např. .step):";
            // 
            // txtImportFilenames
            // 
            this.txtImportFilenames.Dock = DockStyle.Fill;
            this.txtImportFilenames.Multiline = true;
            this.txtImportFilenames.Name = "txtImportFilenames";
            this.txtImportFilenames.ScrollBars = ScrollBars.Vertical;
            this.txtImportFilenames.TabIndex = 9;
            // 
            // btnLogout
            // 
            this.btnLogout.Anchor = AnchorStyles.Left;
            this.btnLogout.Name = "btnLogout";
            this.btnLogout.Size = new System.Drawing.Size(110, 25);
            this.btnLogout.TabIndex = 12;
            this.btnLogout.Text = "Odhlásit";
            this.btnLogout.UseVisualStyleBackColor = true;
            this.btnLogout.Click += new EventHandler(this.BtnLogout_Click);
            // 
            // pnlButtons
            // 
            this.pnlButtons.Controls.Add(this.btnCancel);
            this.pnlButtons.Controls.Add(this.btnOk);
            this.pnlButtons.Dock = DockStyle.Fill;
            this.pnlButtons.FlowDirection = FlowDirection.RightToLeft;
            this.pnlButtons.Name = "pnlButtons";
            // 
            // btnOk
            // 
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(90, 25);
            this.btnOk.TabIndex = 10;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new EventHandler(this.BtnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(90, 25);
            this.btnCancel.TabIndex = 11;
            this.btnCancel.Text = "Storno";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // Settings
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(560, 440);
            this.Controls.Add(this.mainLayout);
            this.MinimizeBox = false;
            this.Name = "Settings";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Nastavení";
            this.mainLayout.ResumeLayout(false);
            this.mainLayout.PerformLayout();
            this.pnlButtons.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
