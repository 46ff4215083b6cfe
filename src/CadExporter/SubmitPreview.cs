/*
 * Shows a window where the user reviews CAD drawings before submitting them to a server. The user
 * picks a drawing in the left list, ticks the configurations to send, and sets a quantity and a
 * project block for each configuration. These edits go straight onto the Drawing and Configuration
 * objects held by GoodsRepository. Slow work (loading files, finding components, checking the
 * session, generating PDFs and submitting) goes through RunBackgroundTask, which runs it off the
 * UI thread and then runs a follow-up on the UI thread. LoadFiles must be called first because it
 * creates the repository, and the server client exists only after the settings are configured.
 */
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using CadExporter.Properties;
using System.Net.Http.Headers;
using Newtonsoft.Json.Serialization;
using IoPath = System.IO.Path;

namespace CadExporter
{
    public class SubmitPreview : Form
    {
        /// <summary>
        /// Created in LoadFiles; it holds the drawings whose configurations the handlers below edit
        /// in place.
        /// </summary>
        private GoodsRepository repository;
        /// <summary>
        /// Stays null until ConfigureAndLoadFiles runs, which needs a configured repository;
        /// LoadProjects returns early while it is null.
        /// </summary>
        private SolmenoApi fyApi;

        private System.ComponentModel.IContainer components;
        private TableLayoutPanel mainLayout;
        private StatusStrip status;
        private ToolStripProgressBar progressBar;
        private ToolStripStatusLabel statusLabel;
        private Button btnSubmit;
        private TableLayoutPanel tblFile;
        private Panel panel1;
        private Label lblName;
        private ListView lvConfigs;
        private PictureBox pbPng;
        private ListView lvFiles;
        private ListView lvBom;
        private ColumnHeader name;
        private ColumnHeader quantity;
        private ColumnHeader chName;
        private ColumnHeader chConfigCode;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem menuSettings;
        private Button btnFindComponents;
        private ComboBox projectList;
        private NumericUpDown quantityComponent;
        private Label quantityLabel;
        private ColumnHeader configuration;
        private ColumnHeader chConfigName;
        private ColumnHeader chExtension;
        private Label drwNameLbl;

        /// <summary>
        /// Starts with only the empty block, so the project box has a "no project" entry before any
        /// download; ShowProjects keeps that block at index 0.
        /// </summary>
        List<ProjectBlock> Projects { get; set; } = new List<ProjectBlock>(new ProjectBlock[] { ProjectBlock.EmptyBlock});

        public SubmitPreview()
        {
            InitializeComponent();
            this.SetScrollState(ScrollStateVScrollVisible, true);
            // chName is a column of lvFiles, so these two lines act on the file list and hide its
            // header.
            chName.ListView.Visible = true;
            chName.ListView.HeaderStyle = ColumnHeaderStyle.None;
        }

        /// <summary>
        /// Returns false only for an empty path list. If the repository is not configured, the
        /// settings dialog opens instead, and that dialog reloads the files when closed with OK.
        /// </summary>
        public bool LoadFiles(List<string> paths)
        {
            if (paths.Count == 0)
            {
                MessageBox.Show("Nebyl vybraný žádný soubor.", "CadExporter");
                return false;
            }
            repository = new GoodsRepository(paths);
            if (repository.IsConfigured())
            {
                ConfigureAndLoadFiles();
            }
            else
            {
                ChangeSettings();
            }
            return true;
        }

        private void ConfigureAndLoadFiles()
        {
            // A new client is built on each call, so a changed server URL takes effect after the
            // settings dialog is confirmed.
            fyApi = new SolmenoApi(repository.GetServerUrl());
            RunBackgroundTask("Načítám soubory...", () =>
            {
                repository.LoadFiles(this);
            }, UpdateFilesListView);
        }

        /// <summary>
        /// Rebuilds the file list from the sorted repository. Each item's Tag holds its Drawing,
        /// which the selection handlers read back. Selecting the first item raises
        /// LvFiles_SelectedIndexChanged, which fills the detail pane.
        /// </summary>
        private void UpdateFilesListView()
        {
            lvFiles.Items.Clear();
            repository.SortFiles();
            foreach (Drawing file in repository.GetFiles())
            {
                ListViewItem item = new ListViewItem(new string[] { file.RelativePath, file.Extension });
                item.Tag = file;
                if (file.PdfPath == null)
                {
                    // Red marks a drawing that has no PDF yet.
                    item.ForeColor = System.Drawing.Color.Red;
                }
                lvFiles.Items.Add(item);
            }
            ResizeListViewColumns(lvFiles);
            if (lvFiles.Items.Count > 0)
            {
                lvFiles.Items[0].Selected = true;
                lvFiles.Select();
            }
        }

        /// <summary>
        /// Runs action on a thread-pool thread with the buttons disabled and the status strip
        /// shown. Because of the await, the code after it resumes on the UI thread when called from
        /// a handler, so redraw may touch controls. The buttons are re-enabled even when the action
        /// fails, but redraw runs only after success.
        /// </summary>
        private async void RunBackgroundTask(string status, Action action, Action redraw)
        {
            btnSubmit.Enabled = false;
            btnFindComponents.Enabled = false;
            this.status.Visible = true;
            statusLabel.Text = status;
            bool failed = false;
            await Task.Run(() =>
            {
                try
                {
                    action.Invoke();
                }
                catch (Exception e)
                {
                    // Shown from the worker thread; the failure is only reported and redraw is
                    // skipped.
                    MessageBox.Show("Úloha selhala: " + e.Message + Environment.NewLine + e.StackTrace, "CadExporter");
                    failed = true;
                }
            });
            btnSubmit.Enabled = true;
            btnFindComponents.Enabled = true;
            this.status.Visible = false;
            if (!failed)
            {
                redraw?.Invoke();
            }
        }

        /// <summary>
        /// Expects the drawing to have at least one configuration, because the first one is shown
        /// in the bill-of-materials pane. The detail table stays hidden until a file is chosen
        /// here.
        /// </summary>
        private void ChooseFile(Drawing file)
        {
            lblName.Text = file.Name;
            lvConfigs.Items.Clear();
            foreach (Configuration config in file.Configurations)
            {
                // Items are added in the same order as file.Configurations, which
                // LvConfigs_ItemCheck relies on when it maps e.Index back to a configuration.
                ListViewItem configItem = new ListViewItem(new string[] { config.Code, config.ConfigurationName });
                configItem.Checked = config.SelectedToSubmit;
                configItem.Tag = config;
                lvConfigs.Items.Add(configItem);
            }
            ChooseConfiguration(file.Configurations[0]);
            ResizeListViewColumns(lvConfigs);
            tblFile.Visible = true;
        }
        private void ChooseConfiguration(Configuration config)
        {
            lvBom.Items.Clear();
            // Lists the components of one configuration as code, configuration name, quantity in
            // pieces and path.
            foreach (Component component in config.Components)
            {
                ListViewItem item = new ListViewItem(new string[] { component.Code, component.ConfigurationName,
                    component.Quantity.ToString()+" ks", component.Path});
                lvBom.Items.Add(item);
            }
            SetPreview(config.PngBase64);
            ResizeListViewColumns(lvBom);
            // The value must lie within the 1 to 50000 range set on the box; setting it raises
            // QuantityComponent_ValueChanged, which writes it back to GetSelectedConfig.
            quantityComponent.Value = config.Quantity;
            // Cleared first so a configuration whose block is not among the current, possibly
            // filtered, items shows no project. The change handler is detached meanwhile: a bound
            // box may select its first item when cleared, which must not be written back.
            projectList.SelectedIndexChanged -= ProjectList_SelectedIndexChanged;
            projectList.SelectedIndex = -1;
            foreach (ProjectBlock option in projectList.Items)
            {
                if (option.Id == config.goodsBlockId)
                {
                    projectList.SelectedItem = option;
                    break;
                }
            }
            projectList.SelectedIndexChanged += ProjectList_SelectedIndexChanged;
        }
        private void SetPreview(byte[] data)
        {
            // No preview data hides the picture box and leaves its previous image in place.
            if (data == null)
            {
                pbPng.Visible = false;
                return;
            }
            Bitmap bm;
            // A bitmap read from a stream needs that stream open while it lives, so a copy is
            // shown; the previous preview is released once replaced.
            using (MemoryStream stream = new MemoryStream(data))
            using (Bitmap source = new Bitmap(stream))
            {
                bm = new Bitmap(source);
            }
            Image previous = pbPng.Image;
            pbPng.Image = bm;
            previous?.Dispose();
            pbPng.Visible = true;
        }

        /// <summary>
        /// A width of -2 sizes each column to the wider of its header and its contents; the last
        /// column also fills the remaining width.
        /// </summary>
        private void ResizeListViewColumns(ListView lv)
        {
            foreach (ColumnHeader header in lv.Columns)
            {
                header.Width = -2;
            }
        }
        /// <summary>
        /// The submission runs in the background; the follow-up then reads the server's result. On
        /// success it shows the created, updated and unchanged counts plus any unrecognised
        /// components, and closes the window if the user answers Yes.
        /// </summary>
        private void SubmitDrawings(List<Drawing> drws)
        {
            RunBackgroundTask("Odevzdávám", () =>
            {
                GeneratePDFsAndSubmit(drws);
            }, () =>
            {
                ImportResult importResult = fyApi.GetLastResult();
                if (importResult.Success)
                {
                    if (ScrollableMessageBox.Show(
                            "Chcete aplikaci zavřít?" + Environment.NewLine + Environment.NewLine +
                            "Nové: " + importResult.Created + Environment.NewLine +
                            "Upravené: " + importResult.Updated + Environment.NewLine +
                            "Nezměněné: " + importResult.NotChanged + Environment.NewLine + Environment.NewLine +
                            (importResult.UnknownComponents.Count > 0 ? "Nerozpoznané komponenty: " + string.Join(Environment.NewLine, importResult.UnknownComponents) : ""),
                            "Odevzdání proběhlo úspěšně.", MessageBoxButtons.YesNo, SystemIcons.Information)
                        == DialogResult.Yes)
                    {
                        this.Close();
                    }
                }
                else
                {
                    ScrollableMessageBox.Show(importResult.Message, "Odevzdání selhalo!", MessageBoxButtons.OK, SystemIcons.Error);
                }
            });
        }

        private void GeneratePDFsAndSubmit(List<Drawing> drawings)
        {
            // Works on copies so that removing unticked configurations does not remove them from
            // the drawings shown in the lists.
            List<Drawing> drawingCopies = drawings.ConvertAll(drw => drw.ShallowCopyForSubmitting());
            drawingCopies.ForEach(drw =>
            {
                drw.Configurations.RemoveAll(cfg => cfg.SelectedToSubmit == false);
                // Every submitted configuration gets the same overwrite flag from the settings.
                drw.Configurations.ForEach(cfg => cfg.overwrite = repository.GetOverwriteDrawings());
            });
            if (repository.GetTryGeneratingPDFs())
            {
                // Only drawings without a PDF and with a drawing file beside them qualify, e.g. a
                // path "C:\p\part.SLDPRT" is checked as "C:\p\part.SLDDRW".
                var drws = drawingCopies.Where(draw => draw.PdfPath == null && File.Exists(IoPath.ChangeExtension(draw.Path, "SLDDRW"))).ToList();
                try
                {
                    SolidWorksDocumentWrapper.GenerateAndSavePDFs(drws, txt => 
                    {
                        // The progress callback runs off the UI thread, so the label is updated
                        // through Invoke.
                        drwNameLbl.Invoke(new MethodInvoker(() => { drwNameLbl.Text = txt; }));
                    });
                }
                catch (Exception e)
                {
                    // A generation failure is reported, but the submission below still goes ahead
                    // with whatever PDFs exist.
                    ScrollableMessageBox.Show("Nastala kritická chyba při generování PDF souborů. " + Environment.NewLine + " " + e.Message + " " + Environment.NewLine + " " + e.StackTrace,
                            MessageBoxButtons.OK);
                }
                // Copies generated PDF paths back to the original drawing with the same Path, so
                // the originals keep them after submitting.
                drawingCopies.ForEach(cpy =>
                {
                    if (cpy.PdfPath != null)
                    {
                        Drawing original = drawings.Find(drw => drw.Path.Equals(cpy.Path));
                        if (original != null)
                        {
                            original.PdfPath = string.Copy(cpy.PdfPath);
                        }
                    }
                });
            }
            
            fyApi.SubmitDrawings(drawingCopies);
        }

        /// <summary>
        /// Checks the session in the background. If the user is not logged in, a login dialog opens
        /// and downloads the projects after a successful login; otherwise the projects are
        /// downloaded straight away on the UI thread.
        /// </summary>
        public void LoadProjects()
        {
            if (fyApi == null)
            {
                return;
            }
            RunBackgroundTask("Načítám projekty.", () => {
                fyApi.ValidateSession();
            }, () =>
            {
                if (!fyApi.IsAuthenticated())
                {
                    using (LoginForm loginForm = new LoginForm(fyApi, () => {
                        ShowProjects(fyApi.DownloadProjects());
                    }))
                    {
                        loginForm.ShowDialog(this);
                    }
                }
                else
                {
                    ShowProjects(fyApi.DownloadProjects());
                }
            });
        }

        public void ShowProjects(List<ProjectBlock> blocks)
        {
            // Rebuilt with the empty block first, so index 0 always means no project.
            Projects = new List<ProjectBlock>(new ProjectBlock[] { ProjectBlock.EmptyBlock });
            Projects.AddRange(blocks);

            // Invoke lets this run from any thread. The change handler is detached while the list
            // is rebound, so the shown configuration keeps its project, and the box shows it.
            projectList.Invoke(new MethodInvoker(() => { 
                projectList.SelectedIndexChanged -= ProjectList_SelectedIndexChanged;
                projectList.DataSource = Projects;
                Configuration config = GetSelectedConfig();
                // FindIndex gives -1 when nothing matches or no configuration is selected, and
                // Math.Max turns that into 0, the empty block. E.g. a goodsBlockId equal to the
                // third downloaded block gives index 3.
                projectList.SelectedIndex = Math.Max(0, Projects.FindIndex(prj => config != null && prj.Id == config.goodsBlockId));
                projectList.SelectedIndexChanged += ProjectList_SelectedIndexChanged;
            }));
        }

        public void ChangeSettings()
        {
            // The last argument is true only when a proxy is enabled and its address is not empty.
            using (Settings form = new Settings(repository, fyApi, repository.UseProxy && !repository.GetDrawingsProxy().Equals("")))
            {
                DialogResult result = form.ShowDialog(this);
                // The proxy choice is stored whatever button closed the dialog, but files are
                // reloaded only on OK.
                repository.UseProxy = form.UseService;
                if (result == DialogResult.OK)
                {
                    ConfigureAndLoadFiles();
                }
            }
        }

        private void MenuSettings_Click(object sender, EventArgs e)
        {
            ChangeSettings();
        }

        private void LvFiles_SelectedIndexChanged(object sender, EventArgs e)
        {
            // MultiSelect is off, so at most one item is handled; a deselection leaves none and
            // changes nothing.
            foreach (ListViewItem item in lvFiles.SelectedItems)
            {
                ChooseFile(item.Tag as Drawing);
            }
        }

        private void LvConfigs_SelectedIndexChanged(object sender, EventArgs e)
        {
            foreach (ListViewItem item in lvConfigs.SelectedItems)
            {
                ChooseConfiguration(item.Tag as Configuration);
            }
        }

        /// <summary>
        /// Submits every drawing with at least one ticked configuration. E.g. with 3 drawings of
        /// which 1 has nothing ticked, the user is asked and, on Yes, 2 are sent; with all 3 empty
        /// nothing is sent. The session is checked before the submission, and a login is requested
        /// if needed.
        /// </summary>
        private void BtnSubmit_Click(object sender, EventArgs e)
        {
            List<Drawing> drawings = new List<Drawing>(repository.GetFiles());
            
            //checking all drawings there are some configs selected
            List<Drawing> drawingsWithoutConfigurations = FindDrawingsWithNoSelectedConfigs();
            if (drawingsWithoutConfigurations.Count > 0)
            {
                if (drawingsWithoutConfigurations.Count == drawings.Count)
                {
                    MessageBox.Show("Žádný výkres nemá zvolené konfigurace, neodevzdávám.");
                    return;
                }
                else if (ScrollableMessageBox.Show("Tyto výkresy nemají žádnou zvolenou konfiguraci, přejete si přesto pokračovat a odevzdat?" + Environment.NewLine + 
                        string.Join(Environment.NewLine, drawingsWithoutConfigurations.ConvertAll(drw => drw.Name)), 
                        "Výkresy bez vybraných konfigurací", MessageBoxButtons.YesNo)!=DialogResult.Yes)
                {
                    return;
                }
                
            }
            //removing drawings without selected configs
            drawings.RemoveAll(drw => drawingsWithoutConfigurations.Contains(drw));
            RunBackgroundTask("Ověřuji session.", () => {
                fyApi.ValidateSession();
            }, () => {
                if (!fyApi.IsAuthenticated())
                {
                    using (LoginForm form = new LoginForm(fyApi, () => {
                        SubmitDrawings(drawings);
                    }))
                    {
                        form.ShowDialog(this);
                    }
                }
                else
                {
                    SubmitDrawings(drawings);
                }
            });
        }

        private List<Drawing> FindDrawingsWithNoSelectedConfigs()
        {
            // A drawing with no configurations at all also counts as having none selected.
            return repository.GetFiles().FindAll(drw => drw.Configurations.FindAll(cfg => cfg.SelectedToSubmit).Count == 0);
        }

        /// <summary>
        /// Acts on the selected drawing only. The name is kept because UpdateFilesListView rebuilds
        /// the list and selects the first item, so the drawing must be found and selected again
        /// afterwards.
        /// </summary>
        private void BtnFindComponents_Click(object sender, EventArgs e)
        {
            if (lvFiles.SelectedItems.Count > 0)
            {
                ListViewItem selectedDrawing = lvFiles.SelectedItems[0];
                string originallySelectedDrawingName = (selectedDrawing.Tag as Drawing).Name;
                RunBackgroundTask("Hledám komponenty", () =>
                {
                    repository.FindComponents(selectedDrawing.Tag as Drawing);
                }, () =>
                {
                    repository.ProcessSpecialDrawings(this);
                    UpdateFilesListView();
                    if (!originallySelectedDrawingName.Equals(""))
                    {
                        SelectDrawingInListView(originallySelectedDrawingName);
                    }
                });
            }
        }

        /// <summary>
        /// With no configuration row selected, falls back to the first configuration of the
        /// selected file, which is the one ChooseFile shows first; returns null when there is
        /// neither.
        /// </summary>
        private Configuration GetSelectedConfig()
        {
            if (lvConfigs.SelectedItems.Count > 0)
            {
                return (lvConfigs.SelectedItems[0].Tag as Configuration);
            }
            else if (lvFiles.SelectedItems.Count > 0)
            {
                Drawing file = (lvFiles.SelectedItems[0].Tag as Drawing);
                if (file.Configurations.Count > 0)
                {
                    return file.Configurations[0];
                }
            }
            return null;
        }

        /// <summary>
        /// Throws when no file is selected.
        /// </summary>
        private Drawing GetSelectedDrawing()
        {
            if (lvFiles.SelectedItems.Count > 0)
            {
                return lvFiles.SelectedItems[0].Tag as Drawing;
            }
            else
            {
                throw new Exception("No selected drawing");
            }
        }
        /// <summary>
        /// Clears the automatic selection of the first item, then selects and shows the first
        /// drawing whose name matches; with no match, nothing stays selected.
        /// </summary>
        private void SelectDrawingInListView(string name)
        {
            if (lvFiles.Items.Count > 0)
            {
                lvFiles.Items[0].Selected = false;
            }
            for (int idx = 0; idx<lvFiles.Items.Count; idx++)
            {
                Drawing drw = lvFiles.Items[idx].Tag as Drawing;
                if (drw.Name.Equals(name))
                {
                    lvFiles.Items[idx].Selected = true;
                    lvFiles.Items[idx].Focused = true;
                    lvFiles.Select();
                    ChooseFile(drw);
                    return;
                }
            }

        }

        private void QuantityComponent_ValueChanged(object sender, EventArgs e)
        {
            NumericUpDown field = (NumericUpDown)sender;
            Configuration config = GetSelectedConfig();
            if (config != null)
            {
                config.Quantity = (int)field.Value;
            }
        }

        /// <summary>
        /// Writes the picked block onto the configuration; the empty block writes its own Id, so
        /// choosing it also records a value.
        /// </summary>
        private void ProjectList_SelectedIndexChanged(object sender, EventArgs e)
        {
            ProjectBlock selectedItem = ((ComboBox)sender).SelectedItem as ProjectBlock;
            Configuration config = GetSelectedConfig();
            if (config != null && selectedItem != null)
            {
                config.goodsBlockId = selectedItem.Id;
            }
        }

        /// <summary>
        /// Filters the project box as the user types. Each project label token can match at most
        /// one search token, in order: the search ["ab","x"] keeps a label ["cab","dx"] but drops
        /// ["dx","cab"], because "ab" must be found before "x". The empty block is always kept, and
        /// an empty search shows all projects.
        /// </summary>
        private void ProjectList_TextChanged(object sender, EventArgs e)
        {
            // A text that equals the selected item's is a pick from the list, not a search.
            if (projectList.SelectedItem != null && projectList.Text == projectList.SelectedItem.ToString())
                return;
            // Detached while the text is set again below, which would otherwise re-enter this
            // handler.
            projectList.TextChanged -= ProjectList_TextChanged;
            string search = projectList.Text;
            List<string> filter = Utils.Tokenize(search);
            ProjectBlock[] shownProjects = null;
            if(filter.Count != 0)
            {
                shownProjects = Projects.Where(prj =>
                {
                    if (prj == ProjectBlock.EmptyBlock)
                        return true;
                    int idx = 0;
                    foreach (string token in prj.TokenizedLabel)
                    {
                        if (token.Contains(filter[idx]))
                            ++idx;
                        if (idx >= filter.Count)
                            return true;
                    }
                    return false;
                }).ToArray();
            }
            else
            {
                shownProjects = Projects.ToArray();
            }
            // Rebinding replaces the typed text, so the text is restored and the caret is moved to
            // its end.
            projectList.DataSource = shownProjects;
            projectList.SelectedIndex = -1;
            projectList.Text = search;
            projectList.SelectionStart = search.Length;
            projectList.SelectionLength = 0;
            projectList.TextChanged += ProjectList_TextChanged;
        }

        /// <summary>
        /// Needs LoadFiles to have run first, since the repository is created there.
        /// </summary>
        public bool RepositoryIsEmpty()
        {
            return repository.GetFiles().Count == 0;
        }

        /// <summary>
        /// e.Index matches the configuration's position because ChooseFile adds the rows in list
        /// order; a file must be selected, or GetSelectedDrawing throws.
        /// </summary>
        private void LvConfigs_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            GetSelectedDrawing().Configurations[e.Index].SelectedToSubmit = e.NewValue == CheckState.Checked;
        }

        // cleaning up resources
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) components.Dispose();
            // The base call disposes the controls added to the form.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout: the file list in a 319-pixel left column, the file details spanning
        /// the remaining columns, and a bottom row with the status strip, the PDF progress label
        /// and the submit button. The status strip stays hidden until RunBackgroundTask shows it,
        /// and the detail table until ChooseFile runs.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SubmitPreview));
            this.mainLayout = new TableLayoutPanel();
            this.status = new StatusStrip();
            this.progressBar = new ToolStripProgressBar();
            this.statusLabel = new ToolStripStatusLabel();
            this.tblFile = new TableLayoutPanel();
            this.panel1 = new Panel();
            this.quantityLabel = new Label();
            this.quantityComponent = new NumericUpDown();
            this.projectList = new ComboBox();
            this.lblName = new Label();
            this.pbPng = new PictureBox();
            this.lvConfigs = new ListView();
            this.chConfigCode = new ColumnHeader();
            this.chConfigName = new ColumnHeader();
            this.lvBom = new ListView();
            this.name = new ColumnHeader();
            this.configuration = new ColumnHeader();
            this.quantity = new ColumnHeader();
            this.btnFindComponents = new Button();
            this.lvFiles = new ListView();
            this.chName = new ColumnHeader();
            this.chExtension = new ColumnHeader();
            this.btnSubmit = new Button();
            this.drwNameLbl = new Label();
            this.menuStrip1 = new MenuStrip();
            this.menuSettings = new ToolStripMenuItem();
            this.mainLayout.SuspendLayout();
            this.status.SuspendLayout();
            this.tblFile.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.quantityComponent)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbPng)).BeginInit();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainLayout
            // 
            this.mainLayout.ColumnCount = 3;
            this.mainLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 319F));
            this.mainLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.mainLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 119F));
            this.mainLayout.Controls.Add(this.status, 0, 1);
            this.mainLayout.Controls.Add(this.tblFile, 1, 0);
            this.mainLayout.Controls.Add(this.lvFiles, 0, 0);
            this.mainLayout.Controls.Add(this.btnSubmit, 2, 1);
            this.mainLayout.Controls.Add(this.drwNameLbl, 1, 1);
            this.mainLayout.Dock = DockStyle.Fill;
            this.mainLayout.Location = new System.Drawing.Point(0, 28);
            this.mainLayout.Name = "mainLayout";
            this.mainLayout.RowCount = 2;
            this.mainLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.mainLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 29F));
            this.mainLayout.Size = new System.Drawing.Size(930, 548);
            this.mainLayout.TabIndex = 0;
            // 
            // status
            // 
            this.status.Dock = DockStyle.Fill;
            this.status.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.status.Items.AddRange(new ToolStripItem[] {
            this.progressBar,
            this.statusLabel});
            this.status.Location = new System.Drawing.Point(0, 523);
            this.status.Name = "status";
            this.status.Size = new System.Drawing.Size(300, 29);
            this.status.TabIndex = 2;
            this.status.Text = "status";
            this.status.Visible = false;
            // 
            // progressBar
            // 
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(100, 21);
            this.progressBar.Style = ProgressBarStyle.Marquee;
            // 
            // statusLabel
            // 
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Size = new System.Drawing.Size(49, 23);
            this.statusLabel.Text = "Status";
            // 
            // tblFile
            // 
            this.tblFile.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tblFile.ColumnCount = 1;
            this.mainLayout.SetColumnSpan(this.tblFile, 2);
            this.tblFile.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tblFile.Controls.Add(this.panel1, 0, 0);
            this.tblFile.Controls.Add(this.lvBom, 0, 1);
            this.tblFile.Controls.Add(this.btnFindComponents, 0, 2);
            this.tblFile.Dock = DockStyle.Fill;
            this.tblFile.Location = new System.Drawing.Point(322, 3);
            this.tblFile.Name = "tblFile";
            this.tblFile.RowCount = 3;
            this.tblFile.RowStyles.Add(new RowStyle(SizeType.Absolute, 250F));
            this.tblFile.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tblFile.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
            this.tblFile.Size = new System.Drawing.Size(605, 513);
            this.tblFile.TabIndex = 4;
            this.tblFile.Visible = false;
            // 
            // panel1
            // 
            this.panel1.AutoSize = true;
            this.panel1.Controls.Add(this.quantityLabel);
            this.panel1.Controls.Add(this.quantityComponent);
            this.panel1.Controls.Add(this.projectList);
            this.panel1.Controls.Add(this.lblName);
            this.panel1.Controls.Add(this.pbPng);
            this.panel1.Controls.Add(this.lvConfigs);
            this.panel1.Dock = DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(3, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(599, 244);
            this.panel1.TabIndex = 0;
            // 
            // quantityLabel
            // 
            this.quantityLabel.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.quantityLabel.AutoSize = true;
            this.quantityLabel.Location = new System.Drawing.Point(3, 210);
            this.quantityLabel.Name = "quantityLabel";
            this.quantityLabel.Size = new System.Drawing.Size(41, 15);
            this.quantityLabel.TabIndex = 6;
            this.quantityLabel.Text = "Počet:";
            // 
            // quantityComponent
            // 
            this.quantityComponent.Location = new System.Drawing.Point(44, 206);
            this.quantityComponent.Maximum = new decimal(new int[] { 50000, 0, 0, 0 });
            this.quantityComponent.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.quantityComponent.Name = "quantityComponent";
            this.quantityComponent.Size = new System.Drawing.Size(75, 20);
            this.quantityComponent.TabIndex = 5;
            this.quantityComponent.Value = new decimal(new int[] { 1, 0, 0, 0 });
            this.quantityComponent.ValueChanged += new EventHandler(this.QuantityComponent_ValueChanged);
            // 
            // projectList
            // 
            this.projectList.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.projectList.Location = new System.Drawing.Point(3, 173);
            this.projectList.Name = "projectList";
            this.projectList.Size = new System.Drawing.Size(379, 21);
            this.projectList.TabIndex = 3;
            this.projectList.SelectedIndexChanged += new EventHandler(this.ProjectList_SelectedIndexChanged);
            this.projectList.TextChanged += new EventHandler(this.ProjectList_TextChanged);
            // 
            // lblName
            // 
            this.lblName.AutoSize = true;
            this.lblName.Location = new System.Drawing.Point(3, 3);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(41, 15);
            this.lblName.TabIndex = 0;
            this.lblName.Text = "Name";
            // 
            // pbPng
            // 
            this.pbPng.Dock = DockStyle.Right;
            this.pbPng.Location = new System.Drawing.Point(388, 0);
            this.pbPng.Name = "pbPng";
            this.pbPng.Size = new System.Drawing.Size(211, 244);
            this.pbPng.SizeMode = PictureBoxSizeMode.Zoom;
            this.pbPng.TabIndex = 2;
            this.pbPng.TabStop = false;
            // 
            // lvConfigs
            // 
            this.lvConfigs.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lvConfigs.CheckBoxes = true;
            this.lvConfigs.Columns.AddRange(new ColumnHeader[] {
            this.chConfigCode,
            this.chConfigName});
            this.lvConfigs.FullRowSelect = true;
            this.lvConfigs.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this.lvConfigs.HideSelection = false;
            this.lvConfigs.Location = new System.Drawing.Point(3, 19);
            this.lvConfigs.MultiSelect = false;
            this.lvConfigs.Name = "lvConfigs";
            this.lvConfigs.Size = new System.Drawing.Size(379, 148);
            this.lvConfigs.TabIndex = 1;
            this.lvConfigs.UseCompatibleStateImageBehavior = false;
            this.lvConfigs.View = View.Details;
            this.lvConfigs.ItemCheck += new ItemCheckEventHandler(this.LvConfigs_ItemCheck);
            this.lvConfigs.SelectedIndexChanged += new EventHandler(this.LvConfigs_SelectedIndexChanged);
            // 
            // chConfigCode
            // 
            this.chConfigCode.Text = "Kód";
            this.chConfigCode.Width = 50;
            // 
            // chConfigName
            // 
            this.chConfigName.Text = "Název";
            // 
            // lvBom
            // 
            this.lvBom.Columns.AddRange(new ColumnHeader[] {
            this.name,
            this.configuration,
            this.quantity});
            this.lvBom.Dock = DockStyle.Fill;
            this.lvBom.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this.lvBom.HideSelection = false;
            this.lvBom.Location = new System.Drawing.Point(3, 253);
            this.lvBom.MultiSelect = false;
            this.lvBom.Name = "lvBom";
            this.lvBom.Size = new System.Drawing.Size(599, 227);
            this.lvBom.TabIndex = 1;
            this.lvBom.UseCompatibleStateImageBehavior = false;
            this.lvBom.View = View.Details;
            // 
            // name
            // 
            this.name.Text = "Název";
            this.name.Width = 100;
            // 
            // configuration
            // 
            this.configuration.Text = "Konfigurace";
            this.configuration.Width = 100;
            // 
            // quantity
            // 
            this.quantity.Text = "Množství";
            this.quantity.TextAlign = HorizontalAlignment.Right;
            // 
            // btnFindComponents
            // 
            this.btnFindComponents.Dock = DockStyle.Left;
            this.btnFindComponents.Location = new System.Drawing.Point(3, 486);
            this.btnFindComponents.MaximumSize = new System.Drawing.Size(110, 23);
            this.btnFindComponents.MinimumSize = new System.Drawing.Size(110, 23);
            this.btnFindComponents.Name = "btnFindComponents";
            this.btnFindComponents.Size = new System.Drawing.Size(110, 23);
            this.btnFindComponents.TabIndex = 2;
            this.btnFindComponents.Text = "Najít komponenty";
            this.btnFindComponents.UseVisualStyleBackColor = true;
            this.btnFindComponents.Click += new EventHandler(this.BtnFindComponents_Click);
            // 
            // lvFiles
            // 
            this.lvFiles.CausesValidation = false;
            this.lvFiles.Columns.AddRange(new ColumnHeader[] {
            this.chName,
            this.chExtension});
            this.lvFiles.Dock = DockStyle.Fill;
            this.lvFiles.FullRowSelect = true;
            this.lvFiles.HideSelection = false;
            this.lvFiles.Location = new System.Drawing.Point(3, 3);
            this.lvFiles.MultiSelect = false;
            this.lvFiles.Name = "lvFiles";
            this.lvFiles.Size = new System.Drawing.Size(313, 513);
            this.lvFiles.TabIndex = 5;
            this.lvFiles.UseCompatibleStateImageBehavior = false;
            this.lvFiles.View = View.Details;
            this.lvFiles.SelectedIndexChanged += new EventHandler(this.LvFiles_SelectedIndexChanged);
            // 
            // chName
            // 
            this.chName.Text = "Název souboru";
            this.chName.Width = 250;
            // 
            // chExtension
            // 
            this.chExtension.Text = "Přípona";
            this.chExtension.TextAlign = HorizontalAlignment.Right;
            // 
            // btnSubmit
            // 
            this.btnSubmit.Dock = DockStyle.Right;
            this.btnSubmit.Location = new System.Drawing.Point(814, 522);
            this.btnSubmit.Margin = new Padding(3, 3, 6, 3);
            this.btnSubmit.MinimumSize = new System.Drawing.Size(110, 23);
            this.btnSubmit.Name = "btnSubmit";
            this.btnSubmit.Size = new System.Drawing.Size(110, 23);
            this.btnSubmit.TabIndex = 3;
            this.btnSubmit.Text = "Odevzdat vše";
            this.btnSubmit.UseVisualStyleBackColor = true;
            this.btnSubmit.Click += new EventHandler(this.BtnSubmit_Click);
            // 
            // drwNameLbl
            // 
            this.drwNameLbl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            this.drwNameLbl.AutoSize = true;
            this.drwNameLbl.Location = new System.Drawing.Point(322, 519);
            this.drwNameLbl.Name = "drwNameLbl";
            this.drwNameLbl.Size = new System.Drawing.Size(0, 29);
            this.drwNameLbl.TabIndex = 6;
            // 
            // menuStrip1
            // 
            this.menuStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.menuStrip1.Items.AddRange(new ToolStripItem[] {
            this.menuSettings});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(930, 28);
            this.menuStrip1.TabIndex = 1;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // menuSettings
            // 
            this.menuSettings.Name = "menuSettings";
            this.menuSettings.Size = new System.Drawing.Size(88, 24);
            this.menuSettings.Text = "Nastavení";
            this.menuSettings.Click += new EventHandler(this.MenuSettings_Click);
            // 
            // SubmitPreview
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(930, 576);
            this.Controls.Add(this.mainLayout);
            this.Controls.Add(this.menuStrip1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "SubmitPreview";
            this.Text = "Náhled před odevzdáním";
            this.mainLayout.ResumeLayout(false);
            this.mainLayout.PerformLayout();
            this.status.ResumeLayout(false);
            this.status.PerformLayout();
            this.tblFile.ResumeLayout(false);
            this.tblFile.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.quantityComponent)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbPng)).EndInit();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
