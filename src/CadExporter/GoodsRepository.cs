/*
 * Loads SolidWorks parts and assemblies and STL files from the chosen paths into one shared list
 * of Drawing objects, keeps its settings in a current-user registry key, and finds the files that
 * loaded assemblies refer to. The constructor reads the registry and builds an HttpClient for the
 * proxy only when both the drawings root and the proxy are set. LoadFiles fills the list and then
 * runs ProcessSpecialDrawings. That step drops drawings reached through bought drawings, expands
 * virtual components into their children, and asks the user about welded components.
 * FindComponents later follows component references breadth-first and appends newly found files to
 * the same list. It finds them through the proxy, a cached index of the drawings root, or the
 * selected root folder. DrawingNameToPath caches those name-to-path lookups until InvalidateCache
 * clears them.
 */
using CadExporter.transport;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using CadExporter.file_handling;

namespace CadExporter
{
    public class GoodsRepository
    {
        /// <summary>
        /// Subkey under HKEY_CURRENT_USER; GetRegistry opens it with CreateSubKey, so reads and
        /// writes work even before anything has been saved.
        /// </summary>
        public static readonly string REGISTRY_KEY = @"SOFTWARE\CadExporter";
        public static readonly string DRAWINGS_ROOT_KEY = "DRAWINGS_ROOT";
        public static readonly string DRAWINGS_PROXY_KEY = "DRAWINGS_PROXY";
        public static readonly string LIBRARY_KEY = "LIBRARY_KEY";
        public static readonly string SERVER_URL_KEY = "SERVER_URL";
        public static readonly string GENERATE_PDF_KEY = "GENERATE_PDF";
        public static readonly string DEFAULT_CONFIGS_KEY = "DEFAULT_CONFIGS_KEY";
        public static readonly string IMPORT_FILENAMES_KEY = "IMPORT_FILENAMES_KEY";
        public static readonly string SORT_BY_EXTENSION_KEY = "SORT_BY_EXTENSION_KEY";
        /// <summary>
        /// Settings are read and written under this exact value name, so changing the string leaves
        /// values already saved under it unread.
        /// </summary>
        public static readonly string OVERWRITE_DRAWINGS_KEY = "OVERWRITE_DRAWINGS_KEY_2";
        /// <summary>
        /// Shared by both the default configuration names and the import filename list when they
        /// are joined into, or split from, one registry string.
        /// </summary>
        public static readonly string DEFAULT_CONFIGS_SEPARATOR = ";";

        /// <summary>
        /// Set in the constructor to whether both proxy and drawings root are configured;
        /// FindComponentFile asks the proxy only when this is true and client is non-null.
        /// </summary>
        public bool UseProxy { get; set; }

        /// <summary>
        /// The user's selection; QueueComponentsDrawing appends each component file it finds, so a
        /// later LoadFiles also reloads those.
        /// </summary>
        private List<string> paths;
        /// <summary>
        /// True only for a single existing folder; QueueComponentsDrawing clears it so LoadFiles
        /// switches to per-path loading once files were added.
        /// </summary>
        private bool directory;
        /// <summary>
        /// The single chosen folder, or the parent of the first path; sibling attachments are
        /// looked up here and it is the fallback search tree.
        /// </summary>
        private string rootDirectory;

        /// <summary>
        /// Lazy-walk flags: each tree is indexed into DrawingNameToPath at most once until
        /// InvalidateCache resets them.
        /// </summary>
        private bool rootDirectoryWalked;
        private bool drawingsRootDirectoryTreeWalked;
        /// <summary>
        /// Filled by LoadSolidWorksFile and LoadStlFile, pruned by ProcessSpecialDrawings and
        /// handed out live by GetFiles.
        /// </summary>
        private List<Drawing> files = new List<Drawing>();
        /// <summary>
        /// Lowercase file name to full path; when a name occurs twice, the file with the newer
        /// last-write time wins.
        /// </summary>
        private Dictionary<string, string> DrawingNameToPath = new Dictionary<string, string>();

        private HttpClient client;

        private string serverUrl;
        private string libraryKey;
        private string drawingsRoot;
        private string drawingsProxy;
        private bool tryGeneratingPDFs;
        private bool sortByExtension;
        private List<string> defaultConfigNames;
        /// <summary>
        /// Lowercase extensions with a leading dot, matched against sibling files in
        /// LoadSolidWorksFile.
        /// </summary>
        private HashSet<string> importFilenames;
        private bool overwriteDrawings;

        /// <summary>
        /// Example: two files in C:\A give directory false and rootDirectory C:\A; a single
        /// existing folder C:\A gives directory true and rootDirectory C:\A.
        /// </summary>
        public GoodsRepository(List<string> paths)
        {
            // An empty list is rejected before any registry access, since paths[0] is needed
            // below.
            if (paths.Count == 0)
            {
                throw new ArgumentException("Paths can't be emtpy");
            }
            this.paths = paths;
            directory = paths.Count == 1 && Directory.Exists(paths[0]);
            if (directory)
            {
                rootDirectory = paths[0];
            }
            else
            {
                rootDirectory = Path.GetDirectoryName(paths[0]);
            }

            // The client is built only when both proxy and root are set; otherwise client stays
            // null and lookups use the folder index.
            if (LoadRegistry())
            {
                LoadHTTPClient();
            }
            
            UseProxy = AreRegistryLoaded();
        }

        /// <summary>
        /// An empty registry string gives an empty set, not a set holding one empty entry as Split
        /// would produce. Example: ".dxf;.step" gives {".dxf", ".step"}, and repeated entries
        /// collapse.
        /// </summary>
        private HashSet<string> LoadSetFromRegistry(string registryValue)
        {
            HashSet<string> set = new HashSet<string>();

            if (registryValue.Length > 0)
            {
                set = new HashSet<string>(registryValue.Split(DEFAULT_CONFIGS_SEPARATOR.ToCharArray()));
            }

            return set;
        }

        /// <summary>
        /// Missing values read as empty strings or false. The return value tells whether both
        /// drawings proxy and drawings root are non-empty.
        /// </summary>
        private bool LoadRegistry()
        {
            using RegistryKey key = GetRegistry();
            serverUrl = key.GetValue(SERVER_URL_KEY, "") as string;
            libraryKey = key.GetValue(LIBRARY_KEY, "") as string;
            drawingsRoot = key.GetValue(DRAWINGS_ROOT_KEY, "") as string;
            // Done here as well as in SetDrawingsRootFolder, because the registry holds the root
            // as typed.
            drawingsRoot = WithTrailingSeparator(drawingsRoot);
            drawingsProxy = key.GetValue(DRAWINGS_PROXY_KEY, "") as string;
            // Convert.ToBoolean accepts both the text form that SetValue writes for a bool and a
            // numeric DWORD value.
            tryGeneratingPDFs = Convert.ToBoolean(key.GetValue(GENERATE_PDF_KEY, false));
            sortByExtension = Convert.ToBoolean(key.GetValue(SORT_BY_EXTENSION_KEY, false));
            overwriteDrawings = Convert.ToBoolean(key.GetValue(OVERWRITE_DRAWINGS_KEY, false));

            string configNamesRegistryValue = key.GetValue(DEFAULT_CONFIGS_KEY, "") as string;

            // Same splitting as LoadSetFromRegistry, but a list keeps order and duplicates.
            if (configNamesRegistryValue.Length > 0)
            {
                defaultConfigNames = new List<string>(configNamesRegistryValue.Split(DEFAULT_CONFIGS_SEPARATOR.ToCharArray()));
            }
            else
            {
                defaultConfigNames = new List<string>();
            }

            string importFilenamesRegistryValue = key.GetValue(IMPORT_FILENAMES_KEY, "") as string;
            importFilenames = LoadSetFromRegistry(importFilenamesRegistryValue);

            return AreRegistryLoaded();
        }

        private bool AreRegistryLoaded()
        {
            return IsDrawingsProxyLoaded() && IsDrawingsRootLoaded();
        }

        private bool IsDrawingsRootLoaded()
        {
            return drawingsRoot != null && !drawingsRoot.Equals("");
        }

        private bool IsDrawingsProxyLoaded()
        {
            return drawingsProxy != null && !drawingsProxy.Equals("");
        }

        public void LoadHTTPClient()
        {
            drawingsProxy = drawingsProxy.EndsWith("/") ? drawingsProxy : drawingsProxy + "/";
            if (drawingsProxy == null || drawingsProxy.Equals(""))
            {
                client = null;
                return;
            }

            // A malformed URI leaves client null after the message, so FindComponentFile skips the
            // proxy for this instance.
            try
            {
                client = new HttpClient
                {
                    BaseAddress = new Uri(drawingsProxy)
                };
            }
            catch (Exception ex)
            {
                client = null;
                System.Windows.Forms.MessageBox.Show(
                    "Invalidní adresa pro službu vracející výkresy ze síťového disku" + Environment.NewLine + "Error: " +
                    ex.Message, "CadExporter");
            }
        }

        /// <summary>
        /// The document manager is created with the library key before any file is opened. Chosen
        /// folders are scanned recursively and plain paths are loaded one by one; both add to
        /// files.
        /// </summary>
        public void LoadFiles(SubmitPreview mainForm = null)
        {
            files.Clear();
            SolidWorksDocumentWrapper.CreateDocumentManager(libraryKey);

            if (directory)
            {
                LoadDirectory(paths[0]);
            }
            else
            {
                paths.ForEach(path =>
                {
                    if (Directory.Exists(path))
                    {
                        LoadDirectory(path);
                        return;
                    }

                    LoadFile(path);
                });
            }

            ProcessSpecialDrawings(mainForm);
        }

        /// <summary>
        /// Bought drawings are handled first, so their cleared components are never expanded as
        /// virtual ones. Both passes only collect what to delete and removal happens afterwards,
        /// because ReplaceAndRemoveVirtualDrawings iterates files.
        /// </summary>
        public void ProcessSpecialDrawings(SubmitPreview mainForm = null)
        {
            List<Drawing> deleted = new List<Drawing>();
            deleted.AddRange(RemoveBoughtDrawings());
            deleted.AddRange(ReplaceAndRemoveVirtualDrawings());

            deleted.ForEach(drawing =>
            {
                files.Remove(drawing);
            });

            if (files.Count == 0)
            {
                System.Windows.Forms.MessageBox.Show(
                    "Počet souborů pro odevzdání je 0 (je možné, že všechny soubory byly virtuální a neměly čím být nahrazeny)");
                System.Windows.Forms.Application.Exit();
            }

            // Welded linking runs on what remains after both removals, and each preview found is
            // then confirmed with the user.
            List<AssemblyWithWeldedComponentsPreview> weldedComponentsPreviews =
                WeldedComponentsHandler.LinkWeldedDrawings(files);
            ConfirmAddingWeldedComponents(weldedComponentsPreviews, mainForm);
        }

        /// <summary>
        /// Shows one modal dialog per preview, in order. With a main form, the dialog is marshalled
        /// onto that form's UI thread through Invoke and owned by it; without one, it is shown
        /// directly. After the dialog closes, every component left with a positive quantity is
        /// added to the assembly configuration.
        /// </summary>
        private void ConfirmAddingWeldedComponents(List<AssemblyWithWeldedComponentsPreview> weldedComponentsPreviews,
            SubmitPreview mainForm)
        {
            foreach (AssemblyWithWeldedComponentsPreview preview in weldedComponentsPreviews)
            {
                if (mainForm == null)
                {
                    using (AddComponentsToAssembly addComponents = new AddComponentsToAssembly(preview))
                    {
                        addComponents.ShowDialog();
                    }
                }
                else
                {
                    mainForm.Invoke((System.Windows.Forms.MethodInvoker)delegate
                    {
                        using (AddComponentsToAssembly addComponents = new AddComponentsToAssembly(preview))
                        {
                            addComponents.ShowDialog(mainForm);
                        }
                    });
                }

                // Components the user left at zero are not added.
                foreach (ComponentPreview componentPreview in preview.Components.FindAll(componentPreview =>
                             componentPreview.Quantity > 0))
                {
                    preview.AssemblyConfiguration.AddComponent(componentPreview.Drw, componentPreview.Cfg, componentPreview.Quantity);
                }
            }
        }

        /// <summary>
        /// Drawings are sorted by extension, case-insensitively, and then by Name, or by Name
        /// alone. Inside every configuration, components are then sorted by lowercase file name.
        /// </summary>
        public void SortFiles()
        {
            if (sortByExtension)
            {
                files.Sort((drw1, drw2) =>
                {
                    int res = string.Compare(drw1.Extension, drw2.Extension, StringComparison.OrdinalIgnoreCase);
                    if (res == 0)
                    {
                        return drw1.Name.CompareTo(drw2.Name);
                    }

                    return res;
                });
            }
            else
            {
                files.Sort((drw1, drw2) => drw1.Name.CompareTo(drw2.Name));
            }

            files.ForEach(drw =>
                drw.Configurations.ForEach(conf =>
                    conf.Components.Sort((component1, component2) =>
                        GetFileName(component1).CompareTo(GetFileName(component2))
                    )
                )
            );
        }

        /// <summary>
        /// The four patterns run separately and each searches recursively. On Windows the case
        /// variants match the same files, so Distinct drops the repeats. Hidden files are skipped
        /// and the sort keeps the loading order stable.
        /// </summary>
        private void LoadDirectory(string path)
        {
            List<string> filePaths = GetFilePathsWithPatterns(path, new List<string> {"*.sldasm", "*.sldprt", "*.SLDASM", "*.SLDPRT"});
            List<string> visibleFiles = filePaths.Where(f => !(new FileInfo(f).Attributes).HasFlag(FileAttributes.Hidden))
                .ToList();
            visibleFiles.Sort((s1, s2) => s1.CompareTo(s2));
            foreach (string file in visibleFiles.Distinct())
            {
                LoadFile(file);
            }
        }

        /// <summary>
        /// Bought drawings stay in the list but lose their components. Each removed component, and
        /// recursively every loaded drawing whose file name matches it, is returned for deletion.
        /// Example: bought B contains A.sldasm, which contains P.sldprt; the drawings for A and P
        /// are returned, and B is not.
        /// </summary>
        private List<Drawing> RemoveBoughtDrawings()
        {
            Queue<Component> findAndDelete = new Queue<Component>();
            GetBoughtDrawings(files).ForEach(draw =>
                draw.Configurations.ForEach(conf =>
                {
                    conf.Components.ForEach(comp => { findAndDelete.Enqueue(comp); });
                    conf.Components.Clear();
                })
            );

            List<Drawing> toDelete = new List<Drawing>();
            List<Component> deleted = new List<Component>();

            // The allDeleted list inside DeleteComponentsDrawing stops repeated or cyclic
            // references from being followed twice.
            while (!findAndDelete.Count.Equals(0))
            {
                DeleteComponentsDrawing(findAndDelete.Dequeue(), toDelete, deleted);
            }

            return toDelete;
        }

        /// <summary>
        /// In every configuration, each component whose file matches a virtual drawing is replaced
        /// by copies of that drawing's components. Passes repeat until none match, so virtual
        /// drawings nested in virtual ones are also expanded. The virtual drawings themselves are
        /// returned so the caller removes them.
        /// </summary>
        private List<Drawing> ReplaceAndRemoveVirtualDrawings()
        {
            List<Drawing> virtualDrawings = GetVirtualDrawings(files);

            foreach (Drawing drw in files)
            {
                foreach (Configuration conf in drw.Configurations)
                {
                    while (true)
                    {
                        // Replacements are collected first because conf.Components cannot be
                        // changed while the foreach enumerates it.
                        Queue<KeyValuePair<Component, List<Component>>> changed =
                            new Queue<KeyValuePair<Component, List<Component>>>();

                        foreach (Component component in conf.Components)
                        {
                            List<Component> newComponents = FindConfigurationComponents(virtualDrawings, component);
                            if (newComponents != null)
                            {
                                changed.Enqueue(
                                    new KeyValuePair<Component, List<Component>>(component, newComponents));
                            }
                        }

                        if (changed.Count.Equals(0))
                        {
                            break;
                        }

                        foreach (KeyValuePair<Component, List<Component>> pair in changed)
                        {
                            Component componentToReplace = pair.Key;
                            List<Component> replacement = pair.Value;
                            conf.Components.Remove(componentToReplace);
                            replacement.ForEach(replacementComponent =>
                            {
                                // Example: virtual V used 3 times, containing P twice, gives P
                                // with quantity 6. The copies from CopyComponents keep V's own
                                // list unchanged.
                                replacementComponent.Quantity *= componentToReplace.Quantity;
                            });

                            for (int i = 0; i < replacement.Count; i++)
                            {
                                Component replacementComponent = replacement[i];
                                // A replacement equal, by Component.Equals, to an existing entry
                                // is merged into it: existing P×1 plus replacement P×6 gives P×7.
                                // The i-- keeps the index on the next item after RemoveAt.
                                Component comp =
                                    conf.Components.FirstOrDefault(c => c.Equals(replacementComponent));
                                if (comp != null)
                                {
                                    replacement.RemoveAt(i--);
                                    comp.Quantity += replacementComponent.Quantity;
                                }
                            }

                            conf.Components.AddRange(replacement);
                        }
                    }
                }
            }

            return virtualDrawings;
        }

        /// <summary>
        /// Results from all patterns are concatenated without removing duplicates; callers handle
        /// that.
        /// </summary>
        private List<string> GetFilePathsWithPatterns(string path, List<string> patterns)
        {
            List<string> result = new List<string>();
            patterns.ForEach(singlePattern =>
                result.AddRange(Directory.EnumerateFiles(path, singlePattern, SearchOption.AllDirectories))
            );
            return result;
        }

        /// <summary>
        /// Unsupported types show a message and yield null. Successful loads have already been
        /// added to files by the specific loader.
        /// </summary>
        private Drawing LoadFile(string file)
        {
            switch (DocumentTypeResolver.Resolve(file))
            {
                case DocumentType.SOLIDWORKS:
                    return LoadSolidWorksFile(file);
                case DocumentType.STL:
                    return LoadStlFile(file);
                default:
                    System.Windows.Forms.MessageBox.Show("Nepodporovaný soubor " + file, "CadExporter");
                    break;
            }

            return null;
        }

        private Drawing LoadSolidWorksFile(string file)
        {
            Drawing drw = null;
            try
            {
                using (SolidWorksDocumentWrapper doc = SolidWorksDocumentWrapper.Open(file, defaultConfigNames))
                {
                    drw = doc.ToGoodsFile();
                    files.Add(drw);
                    drw.RelativePath = Path.GetFileNameWithoutExtension(file);
                    drw.Extension = PathUtils.GetExtension(file);
                    foreach (string siblingFile in Directory.EnumerateFiles(rootDirectory,
                                 drw.RelativePath + ".*"))
                    {
                        string ext = Path.GetExtension(siblingFile).ToLower();
                        if (!ext.StartsWith(".sld") && !ext.Equals(".pdf"))
                        {
                            if (importFilenames.Contains(ext))
                            {
                                drw.DrawingFiles.Add(new DrawingFile(Path.GetFileName(siblingFile), siblingFile));
                            }
                            else
                            {
                                drw.AttachmentUrls.Add("file:///" + siblingFile);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                drw = null;
                ScrollableMessageBox.Show("Chyba při načítání souboru: " + file + Environment.NewLine + "Error:" +
                                          e.Message + Environment.NewLine + e.StackTrace,
                    "Načítání souboru selhalo",
                    System.Windows.Forms.MessageBoxButtons.OK);
            }

            return drw;
        }

        /// <summary>
        /// No catch here: a failure while reading the STL goes to the caller.
        /// </summary>
        private Drawing LoadStlFile(string file)
        {
            Drawing drw = new StlFileWrapper(file).Load();
            files.Add(drw);
            return drw;
        }

        /// <summary>
        /// Recursive. allDeleted records components already visited so that each is followed once.
        /// A component with no matching loaded drawing ends its branch.
        /// </summary>
        public void DeleteComponentsDrawing(Component component, List<Drawing> toDelete, List<Component> allDeleted)
        {
            if (allDeleted.Contains(component))
            {
                return;
            }

            allDeleted.Add(component);
            Drawing drw = FindLoadedDrawing(component);
            if (drw != null)
            {
                toDelete.Add(drw);
                drw.Configurations.ForEach(conf =>
                    conf.Components.ForEach(comp => { DeleteComponentsDrawing(comp, toDelete, allDeleted); })
                );
            }
        }

        /// <summary>
        /// Matches only by lowercase file name, ignoring the folder, and returns the first loaded
        /// drawing with that name.
        /// </summary>
        private Drawing FindLoadedDrawing(Component component)
        {
            foreach (Drawing drw in files)
            {
                if (GetFileName(component).Equals(GetFileName(drw)))
                {
                    return drw;
                }
            }

            return null;
        }

        private List<Drawing> GetBoughtDrawings(List<Drawing> drawings)
        {
            List<Drawing> bought = new List<Drawing>();

            drawings.ForEach(drawing =>
            {
                if (drawing.IsBought())
                {
                    bought.Add(drawing);
                }
            });

            return bought;
        }

        /// <summary>
        /// Drawings match by file name, case-insensitively. A configuration matches by exact name,
        /// or any one matches when the drawing has a single configuration. Copies are returned so
        /// callers may change quantities. Null means no virtual match, whereas an empty list
        /// removes the component without replacement.
        /// </summary>
        private List<Component> FindConfigurationComponents(List<Drawing> drawings, Component component)
        {
            foreach (Drawing drw in drawings)
            {
                if (Path.GetFileName(drw.Path).ToLower().Equals(Path.GetFileName(component.Path).ToLower()))
                {
                    foreach (Configuration conf in drw.Configurations)
                    {
                        if (conf.ConfigurationName.Equals(component.ConfigurationName) ||
                            drw.Configurations.Count == 1)
                        {
                            return CopyComponents(conf.Components);
                        }
                    }
                }
            }

            return null;
        }

        private List<Component> CopyComponents(List<Component> components)
        {
            List<Component> newComponents = new List<Component>();
            components.ForEach(component => newComponents.Add(new Component(component)));
            return newComponents;
        }

        /// <summary>
        /// Breadth-first: starting from originalDrawing, every component whose file name is not
        /// among loaded drawings is located and loaded. The new drawing is then queued so that its
        /// own components are searched too.
        /// </summary>
        public void FindComponents(Drawing originalDrawing)
        {
            Queue<Drawing> drawingsToFindComponentsFor = new Queue<Drawing>();
            drawingsToFindComponentsFor.Enqueue(originalDrawing);

            Dictionary<string, Drawing> loadedDrawings = new Dictionary<string, Drawing>();

            foreach (Drawing drw in files)
            {
                // Keyed by lowercase file name, so of two loaded files with the same name in
                // different folders the later one stands for both.
                loadedDrawings[GetFileName(drw)] = drw;
            }

            while (drawingsToFindComponentsFor.Count > 0)
            {
                Drawing drw = drawingsToFindComponentsFor.Dequeue();
                drw.Configurations.ForEach(conf =>
                    {
                        conf.Components.ForEach(comp =>
                            {
                                if (!loadedDrawings.TryGetValue(GetFileName(comp), out Drawing _))
                                {
                                    QueueComponentsDrawing(comp, drawingsToFindComponentsFor, loadedDrawings);
                                }
                            }
                        );
                    }
                );
            }
        }

        /// <summary>
        /// An empty path means not found and nothing happens. A found file is added to the map
        /// right away, so later components naming the same file do not load it again.
        /// </summary>
        private void QueueComponentsDrawing(Component component, Queue<Drawing> toAppend,
            Dictionary<string, Drawing> loadedDrawings)
        {
            string filePath = FindComponentFile(component);

            if (!filePath.Equals(""))
            {
                // Recorded in paths and with directory cleared, so a later LoadFiles reloads
                // exactly these files instead of rescanning the folder.
                paths.Add(filePath);
                directory = false;
                Drawing dr = LoadFile(filePath);
                if (dr != null)
                {
                    toAppend.Enqueue(dr);
                    loadedDrawings.Add(GetFileName(dr), dr);
                }
            }
        }

        private List<Drawing> GetVirtualDrawings(List<Drawing> drawings)
        {
            List<Drawing> virtualDrawings = new List<Drawing>();

            drawings.ForEach(draw =>
            {
                if (draw.IsVirtual())
                {
                    virtualDrawings.Add(draw);
                }
            });

            return virtualDrawings;
        }

        /// <summary>
        /// Lookup order: with no drawings root, use only the selected folder tree. With the proxy
        /// enabled, ask the proxy. Otherwise index the drawings root once, then fall back to the
        /// selected folder. Both walks feed one dictionary, so after both have run the newest file
        /// of a name from either tree wins.
        /// </summary>
        private string FindComponentFile(Component component)
        {
            string componentFileName = GetFileName(component);

            if (!IsDrawingsRootLoaded())
            {
                return GetCurrentDirectoryFile(componentFileName);
            }

            if (UseProxy && client != null)
            {
                return GetFilePathFromProxy(componentFileName);
            }

            if (!drawingsRootDirectoryTreeWalked)
            {
                WalkDirectoryTree(new DirectoryInfo(drawingsRoot));
                drawingsRootDirectoryTreeWalked = true;
            }

            if (DrawingNameToPath.TryGetValue(componentFileName, out string newPath))
            {
                return newPath;
            }

            return GetCurrentDirectoryFile(componentFileName);
        }

        /// <summary>
        /// Sends GET drawing?fileName=&lt;escaped name&gt;, and a success body is read as a JSON
        /// string holding a path relative to drawingsRoot. An empty string returns "" without a
        /// local fallback, while a non-success status falls through to the local lookup. The call
        /// blocks on .Result.
        /// </summary>
        private string GetFilePathFromProxy(string fileName)
        {
            try
            {
                HttpResponseMessage response = client.GetAsync("drawing?fileName=" + Uri.EscapeDataString(fileName)).Result;
                if (response.IsSuccessStatusCode)
                {
                    string result = response.Content.ReadAsAsync<string>().Result;
                    return result.Equals("") ? "" : drawingsRoot + result;
                }
            }
            catch (Exception e)
            {
                System.Windows.Forms.MessageBox.Show("Připojení k indexovací službě se nezdařilo. (pro soubor " +
                                                     fileName + ")" + Environment.NewLine +
                                                     "(je možné, že máte špatně url, služba neběží, nebo se ještě nenačetla)" +
                                                     Environment.NewLine + e.Message,
                    "Připojení selhalo");
                // After a connection failure the client is dropped, so later lookups in this
                // instance skip the proxy and go straight to the folder index.
                client = null;
            }

            return GetCurrentDirectoryFile(fileName);
        }

        /// <summary>
        /// Walks rootDirectory once and returns "" when the name is unknown, which
        /// QueueComponentsDrawing treats as not found.
        /// </summary>
        private string GetCurrentDirectoryFile(string componentFileName)
        {
            if (!rootDirectoryWalked)
            {
                WalkDirectoryTree(new DirectoryInfo(rootDirectory));
                rootDirectoryWalked = true;
            }

            if (DrawingNameToPath.TryGetValue(componentFileName, out string newPath))
            {
                return newPath;
            }

            return "";
        }

        /// <summary>
        /// Recursive depth-first walk. A folder whose files or subfolders cannot be listed is
        /// skipped silently, and subfolders whose names start with ~, . or &amp; are not entered.
        /// </summary>
        private void WalkDirectoryTree(DirectoryInfo root)
        {
            FileInfo[] files = null;
            DirectoryInfo[] subDirs = null;

            // First, process all the files directly under this folder 
            try
            {
                files = root.GetFiles("*.*");
            }
            catch (Exception e)
            {
            }

            if (files != null)
            {
                foreach (FileInfo fi in files)
                {
                    TryInsertIntoDictionary(fi);
                }
            }

            try
            {
                subDirs = root.GetDirectories();
            }
            catch (Exception e)
            {
            }

            if (subDirs != null)
            {
                foreach (DirectoryInfo dirInfo in subDirs)
                {
                    if (!dirInfo.Name.StartsWith("~") && !dirInfo.Name.StartsWith(".") &&
                        !dirInfo.Name.StartsWith("&"))
                    {
                        WalkDirectoryTree(dirInfo);
                    }
                }
            }
        }

        /// <summary>
        /// Only .sldprt and .sldasm names are indexed, and names starting with ., ~ or $ are
        /// skipped. Example: two shaft.sldprt files in different folders keep the one with the
        /// later write time; with equal times the first one seen stays.
        /// </summary>
        private void TryInsertIntoDictionary(string filePath)
        {
            string filename = Path.GetFileName(filePath).ToLower();
            if (filename.StartsWith(".") || filename.StartsWith("~") || filename.StartsWith("$") ||
                !PathUtils.IsPartOrAssembly(filename))
            {
                return;
            }

            if (DrawingNameToPath.TryGetValue(filename, out string existing))
            {
                // last change
                if (File.GetLastWriteTime(filePath) > File.GetLastWriteTime(existing))
                {
                    DrawingNameToPath[filename] = filePath;
                }
            }
            else
            {
                DrawingNameToPath[filename] = filePath;
            }
        }

        /// <summary>
        /// Clears the index and both walk flags, so the next lookup walks the trees again and sees
        /// files added since.
        /// </summary>
        public void InvalidateCache()
        {
            DrawingNameToPath.Clear();
            rootDirectoryWalked = drawingsRootDirectoryTreeWalked = false;
        }

        private void TryInsertIntoDictionary(FileInfo file)
        {
            TryInsertIntoDictionary(file.FullName);
        }

        /// <summary>
        /// Lowercased bare file name; every match in this class between components, drawings and
        /// the index uses this key.
        /// </summary>
        private string GetFileName(string p)
        {
            return Path.GetFileName(p).ToLower();
        }

        private string GetFileName(Drawing drawing)
        {
            return GetFileName(drawing.Path);
        }

        private string GetFileName(Component component)
        {
            return GetFileName(component.Path);
        }

        /// <summary>
        /// Returns the live list, so changes by the caller affect this repository.
        /// </summary>
        public List<Drawing> GetFiles()
        {
            return files;
        }

        public string GetServerUrl()
        {
            return serverUrl;
        }

        public string GetLibraryKey()
        {
            return libraryKey;
        }

        public string GetDrawingsProxy()
        {
            return drawingsProxy;
        }

        public string GetDrawingsRoot()
        {
            return drawingsRoot;
        }

        public bool GetTryGeneratingPDFs()
        {
            return tryGeneratingPDFs;
        }

        public List<string> GetDefaultConfigNames()
        {
            return defaultConfigNames;
        }

        public HashSet<string> GetImportFilenames()
        {
            return importFilenames;
        }

        public bool GetSortByExtension()
        {
            return sortByExtension;
        }

        /// <summary>
        /// CreateSubKey opens the key writable or creates it; each caller disposes the returned
        /// key.
        /// </summary>
        public RegistryKey GetRegistry()
        {
            return Registry.CurrentUser.CreateSubKey(REGISTRY_KEY);
        }

        public bool GetOverwriteDrawings()
        {
            return overwriteDrawings;
        }

        public void SetLibraryKey(string value)
        {
            libraryKey = value;
            using RegistryKey key = GetRegistry();
            key.SetValue(LIBRARY_KEY, value);
        }

        public void SetServerUrl(string value)
        {
            serverUrl = value;
            using RegistryKey key = GetRegistry();
            key.SetValue(SERVER_URL_KEY, value);
        }

        /// <summary>
        /// The registry keeps the root as given, while the field gets the trailing separator that
        /// LoadRegistry also adds on the next start.
        /// </summary>
        public void SetDrawingsRootFolder(string root)
        {
            drawingsRoot = WithTrailingSeparator(root);
            using RegistryKey key = GetRegistry();
            key.SetValue(DRAWINGS_ROOT_KEY, root);
        }

        /// <summary>
        /// A trailing directory separator is added so the relative paths returned by the proxy
        /// can be appended directly; an empty root stays empty, because empty means unset.
        /// </summary>
        private static string WithTrailingSeparator(string root)
        {
            // Example: "C:\Drawings" becomes "C:\Drawings\" on Windows, and "C:\Drawings\" stays
            // unchanged.
            return root.EndsWith(Path.DirectorySeparatorChar.ToString()) || root.Equals("") ? root : root + Path.DirectorySeparatorChar;
        }

        /// <summary>
        /// Only the stored URL changes; the HttpClient and UseProxy keep their values until
        /// LoadHTTPClient runs or a new repository is built.
        /// </summary>
        public void SetDrawingsProxyUrl(string url)
        {
            drawingsProxy = url;
            using RegistryKey key = GetRegistry();
            key.SetValue(DRAWINGS_PROXY_KEY, url);
        }

        public void SetTryGeneratingPDFs(bool val)
        {
            tryGeneratingPDFs = val;
            using RegistryKey key = GetRegistry();
            key.SetValue(GENERATE_PDF_KEY, val);
        }

        /// <summary>
        /// Joined with the same separator that LoadRegistry splits on; an empty list is stored as
        /// an empty string, which reads back as an empty list.
        /// </summary>
        public void SetDefaultConfigNames(List<string> names)
        {
            defaultConfigNames = names;
            string namesString = names.Count > 0 ? string.Join(DEFAULT_CONFIGS_SEPARATOR, names) : "";
            using RegistryKey key = GetRegistry();
            key.SetValue(DEFAULT_CONFIGS_KEY, namesString);
        }

        /// <summary>
        /// The set is stored in its own enumeration order, which LoadSetFromRegistry does not
        /// depend on.
        /// </summary>
        public void SetImportFilenames(HashSet<string> importFilenames)
        {
            this.importFilenames = importFilenames;
            string namesString = importFilenames.Count > 0
                ? string.Join(DEFAULT_CONFIGS_SEPARATOR, importFilenames)
                : "";
            using RegistryKey key = GetRegistry();
            key.SetValue(IMPORT_FILENAMES_KEY, namesString);
        }

        public void SetSortByExtension(bool sortByExtension)
        {
            this.sortByExtension = sortByExtension;
            using RegistryKey key = GetRegistry();
            key.SetValue(SORT_BY_EXTENSION_KEY, sortByExtension);
        }
        
        public void SetOverwriteDrawings(bool overwriteDrawings)
        {
            this.overwriteDrawings = overwriteDrawings;
            using RegistryKey key = GetRegistry();
            key.SetValue(OVERWRITE_DRAWINGS_KEY, overwriteDrawings);
        }

        /// <summary>
        /// Only a non-empty server URL counts; drawings root and proxy are not checked here.
        /// </summary>
        public bool IsConfigured()
        {
            return !string.IsNullOrEmpty(serverUrl);
        }
    }
}
