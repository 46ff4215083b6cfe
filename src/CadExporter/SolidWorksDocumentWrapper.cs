/*
 * Wraps one part or assembly file opened through the SolidWorks Document Manager and turns it into
 * a Drawing record that holds document and configuration custom properties, weight, preview PNG,
 * BOM components and external references. CreateDocumentManager must run once before Open, because
 * every instance reads the shared static documentManager. Open resolves the real part or assembly
 * path and returns a wrapper, ToGoodsFile fills and returns the wrapper's Drawing, and Dispose
 * closes the document. Separately, the static GenerateAndSavePDFs drives a full SolidWorks
 * application instance to export each drawing's SLDDRW file to a temporary PDF, restarting the
 * application once per failing drawing.
 */
using Newtonsoft.Json;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace CadExporter
{
    /// <summary>
    /// Owns one open Document Manager document. The document stays open until Dispose, and
    /// ToGoodsFile accumulates its results in the single file instance.
    /// </summary>
    public class SolidWorksDocumentWrapper : IDisposable
    {
        /// <summary>
        /// The Drawing that ToGoodsFile fills and returns. The constructor sets its Path, and
        /// everything else is added later.
        /// </summary>
        private Drawing file = new Drawing();
        /// <summary>
        /// Configuration names that are always loaded, and that decide which configuration stays
        /// selected for submit.
        /// </summary>
        private List<string> defaultConfigNames = new List<string>();

        public static readonly string NewLine = Environment.NewLine;

        /// <summary>
        /// Creates the shared Document Manager application from its COM class factory using the
        /// given license key. Until this runs, documentManager is null, and Open fails: the null
        /// dereference inside its try is rethrown as an IOException.
        /// </summary>
        public static void CreateDocumentManager(string key)
        {
            SwDocumentMgr.SwDMClassFactory factory = (SwDocumentMgr.SwDMClassFactory)Microsoft.VisualBasic.Interaction.CreateObject("SwDocumentMgr.SwDMClassFactory");
            documentManager = (SwDocumentMgr.SwDMApplication4)factory.GetApplication(key);
        }

        /// <summary>
        /// Shared by all wrappers and by FillExternalReferences, so it must be initialised before
        /// any instance is created.
        /// </summary>
        private static SwDocumentMgr.SwDMApplication4 documentManager;
        /// <summary>
        /// The resolved path returned by ChoosePartOrAssembly, not necessarily the path the caller
        /// passed to Open.
        /// </summary>
        private readonly string absolutePath;
        private readonly SwDocumentMgr.ISwDMDocument18 document;
        /// <summary>
        /// Guards Dispose so that repeated calls close the document only once, and lets
        /// GetConfigurationCount return 0 after disposal.
        /// </summary>
        private bool open;

        private SolidWorksDocumentWrapper(string path, SwDocumentMgr.ISwDMDocument18 document, List<string> defaultConfigNames)
        {
            this.document = document;
            this.defaultConfigNames = defaultConfigNames;
            this.absolutePath = path;
            this.file.Path = path;
            this.open = true;
        }

        /// <summary>
        /// Picks the file to open. If the input already has a part or assembly extension, the
        /// candidate for that extension is tried first. After that the part candidate is tried,
        /// then the assembly candidate, and the first existing file wins.
        /// </summary>
        private static string ChoosePartOrAssembly(string absolutePath)
        {
            string extension = System.IO.Path.GetExtension(absolutePath).ToUpper();

            if (extension.Equals(".SLDASM") || extension.Equals(".SLDPRT"))
            {
                string candidate = PathUtils.PathToType(absolutePath, extension);

                if (File.Exists(candidate))
                {
                    return candidate;
                }
            }

            string partCandidate = PathUtils.PathToType(absolutePath, "SLDPRT");
            if (System.IO.File.Exists(partCandidate))
            {
                return partCandidate;
            }

            string assemblyCandidate = PathUtils.PathToType(absolutePath, "SLDASM");
            if (System.IO.File.Exists(assemblyCandidate))
            {
                return assemblyCandidate;
            }

            // Reached only when none of the candidates exists on disk.
            throw new System.IO.IOException("Both assembly and part file doesn't exist! (" + absolutePath + ")");
        }

        /// <summary>
        /// Opens the resolved file read-only (the third GetDocument argument is true) with the type
        /// detected from its path. COM exceptions become IOExceptions carrying the original
        /// message.
        /// </summary>
        public static SolidWorksDocumentWrapper Open(string absolutePath, List<string> defaultConfigNames)
        {
            // A null list becomes empty, so later Contains and Count calls need no null checks.
            defaultConfigNames = defaultConfigNames ?? new List<string>();

            string path = ChoosePartOrAssembly(absolutePath);

            SwDocumentMgr.SwDmDocumentType docType = PathUtils.DetermineSolidworksFileType(path);
            SwDocumentMgr.SwDmDocumentOpenError error;

            SwDocumentMgr.ISwDMDocument18 document = null;

            try
            {
                document = documentManager.GetDocument(path, docType, true, out error) as SwDocumentMgr.ISwDMDocument18;
            }
            catch (Exception ex)
            {
                if (document != null)
                    document.CloseDoc();
                throw new IOException(ex.Message);
            }

            // GetDocument can return null without throwing. The error code it reports through out
            // is then included in the message.
            if (document == null)
            {
                throw new IOException("Cannot open SolidWorks document " + path + " (GetDocument returned null). Error: " + error.ToString());
            }

            return new SolidWorksDocumentWrapper(path, document, defaultConfigNames);
        }

        /// <summary>
        /// Decided from the resolved path alone, without asking the open document.
        /// </summary>
        public bool HasConfigurations
        {
            get
            {
                return PathUtils.IsSolidWorksFileWithConfiguration(absolutePath);
            }
        }

        /// <summary>
        /// Returns a document-level custom property with surrounding whitespace trimmed.
        /// </summary>
        private string GetProperty(string propertyName)
        {
            SwDocumentMgr.SwDmCustomInfoType valueType;
            string value = document.GetCustomProperty(propertyName, out valueType);
            return string.Copy(value.Trim());
        }

        public void Dispose()
        {
            if (open)
            {
                document.CloseDoc();
                open = false;
            }
        }

        /// <summary>
        /// Builds the BOM list for one configuration, and returns it empty for parts. Equal
        /// components are merged into one entry, whose Quantity is incremented for each repeat.
        /// Merging relies on Component.Equals against the raw Document Manager component.
        /// </summary>
        private List<Component> ReadComponents(SwDocumentMgr.ISwDMConfiguration14 configuration)
        {
            List<Component> components = new List<Component>();

            // The comparison is against lowercase "sldprt", so PathUtils.GetExtension's result
            // must match that form for parts to be skipped.
            if (PathUtils.GetExtension(absolutePath) == "sldprt")
            {
                return components;
            }

            object[] configurationComponents = (object[])configuration.GetComponents();
            if (configurationComponents != null)
            {
                foreach (object item in configurationComponents)
                {
                    SwDocumentMgr.ISwDMComponent9 component = (SwDocumentMgr.ISwDMComponent9)item;

                    //Omit suppressed components and ones with exclude from bom parameter.
                    if (component.IsSuppressed() || component.ExcludeFromBOM != 0)
                    {
                        continue;
                    }

                    Component existingComponent = components.FirstOrDefault(c => c.Equals(component));
                    if (existingComponent != null)
                    {
                        existingComponent.Quantity++;
                    }
                    else
                    {
                        components.Add(new Component(component, defaultConfigNames));
                    }
                }
            }

            return components;
        }

        /// <summary>
        /// Fills the Drawing in a fixed order. Document properties come first, then Name, which
        /// must be set before the loop because the relevance checks read file.Name. Each
        /// configuration that passes LoadConfiguration and is not marked Delete is added, and
        /// selection is adjusted at the end.
        /// </summary>
        public Drawing ToGoodsFile()
        {
            this.FillDocumentProperties();

            file.Name = System.IO.Path.GetFileNameWithoutExtension(absolutePath);
            file.PdfPath = PathUtils.PathToType(absolutePath, "PDF");

            // PdfPath is kept only when a PDF with the document's name already exists, and is
            // otherwise left null for GenerateAndSavePDFs to fill.
            if (!File.Exists(file.PdfPath))
            {
                file.PdfPath = null;
            }

            if (PathUtils.IsSolidWorksFileWithConfiguration(this.document.FullName))
            {
                string[] configurationNames = (string[])this.document.ConfigurationManager.GetConfigurationNames();
                foreach (string configurationName in configurationNames)
                {
                    //Omit configurations not relevant for this document.
                    if (LoadConfiguration(configurationName))
                    {
                        SwDocumentMgr.ISwDMConfiguration14 configuration = (SwDocumentMgr.ISwDMConfiguration14)this.document.ConfigurationManager.GetConfigurationByName(configurationName);
                        if (!configuration.Delete)
                        {
                            Configuration goodsConfiguration = new Configuration();
                            this.file.Configurations.Add(goodsConfiguration);

                            goodsConfiguration.ConfigurationID = configuration.GetID();
                            goodsConfiguration.ConfigurationName = System.String.Copy(configuration.Name);
                            // Code is the configuration name when that name matches the file
                            // name's prefix rule, and otherwise the file name.
                            goodsConfiguration.Code = IsConfigurationRelevantByName(this.file.Name, goodsConfiguration.ConfigurationName) ? goodsConfiguration.ConfigurationName : this.file.Name;
                            // With exactly one configuration, Code is always the file name. For
                            // example, a file with the single configuration "Default" gets Code
                            // equal to its file name even if the prefix rule matched.
                            goodsConfiguration.Code = configurationNames.Length == 1 ? System.IO.Path.GetFileNameWithoutExtension(this.absolutePath) : goodsConfiguration.Code;
                            goodsConfiguration.Version = configuration.GetLastUpdateStamp();

                            dynamic massPropsObj;
                            SwDocumentMgr.SwDmMassPropError massPropError;
                            // Weight is taken from element 5 of the mass property array only when
                            // no error is reported. Otherwise weightKg keeps its default.
                            massPropsObj = configuration.GetMassProperties(out massPropError);
                            if (massPropError == SwDocumentMgr.SwDmMassPropError.swDmMassPropErrorNone)
                            {
                                goodsConfiguration.weightKg = (double)massPropsObj[5];
                            }
                            goodsConfiguration.PngBase64 = ReadConfigurationPreview(configuration);
                            // Components and external references are read per configuration, so
                            // each configuration gets its own BOM and reference list.
                            goodsConfiguration.Components = ReadComponents(configuration);
                            this.FillExternalReferences(goodsConfiguration);
                            string[] propertyKeys = (string[])configuration.GetCustomPropertyNames();
                            if (propertyKeys != null)
                            {
                                foreach (string propertyKey in propertyKeys)
                                {
                                    string propertyValue;
                                    SwDocumentMgr.SwDmCustomInfoType valueType;
                                    propertyValue = configuration.GetCustomProperty(propertyKey, out valueType);
                                    goodsConfiguration.CustomProperties.Add(new CustomProperty(System.String.Copy(propertyKey), System.String.Copy(propertyValue)));
                                }
                            }
                        }
                    }
                }
            }
            DeselectConfigurationsIfNeeded();
            return this.file;
        }

        /// <summary>
        /// When at least one configured default name exists among the loaded configurations, only
        /// one configuration stays selected for submit: the first name in defaultConfigNames order
        /// that is present. For example, with defaults ["A","B"] and configurations "B" and "C",
        /// both are cleared and then only "B" is set. If no default matches, selection is left
        /// untouched.
        /// </summary>
        private void DeselectConfigurationsIfNeeded()
        {
            bool defaultConfExists = defaultConfigNames.Count > 0;
            bool anyFileDefaultConfExists = file.Configurations.Any(cfg => defaultConfigNames.Contains(cfg.ConfigurationName));

            if (defaultConfExists && anyFileDefaultConfExists)
            {
                //deselect all configurations
                file.Configurations.ForEach(cfg => cfg.SelectedToSubmit = false);

                //select default config name
                foreach (string defaultCfgName in defaultConfigNames)
                {
                    Configuration defaultCfg = file.Configurations.Find(cfg => cfg.ConfigurationName.Equals(defaultCfgName));
                    if (defaultCfg != null)
                    {
                        defaultCfg.SelectedToSubmit = true;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// A configuration is loaded if it is listed as a default, is relevant by the
        /// active-configuration or name rule, or when file.IsVirtual() is true.
        /// </summary>
        private bool LoadConfiguration(string configurationName)
        {
            return defaultConfigNames.Contains(configurationName) || (this.IsConfigurationRelevant(configurationName)) || this.file.IsVirtual();
        }

        /// <summary>
        /// Queries feature-level external references for one configuration, with suppressed
        /// references included. The reference path, referenced configuration and broken status
        /// arrays are read in parallel by index, up to the returned count.
        /// </summary>
        private void FillExternalReferences(Configuration configuration)
        {
            SwDocumentMgr.SwDMExternalReferenceOption2 externalReferenceOptionObject2 = documentManager.GetExternalReferenceOptionObject2();
            externalReferenceOptionObject2.Configuration = configuration.ConfigurationName;
            externalReferenceOptionObject2.NeedSuppress = true;

            SwDocumentMgr.SwDMSearchOption searchOption = documentManager.GetSearchOptionObject();
            searchOption.SearchFilters = 18;

            externalReferenceOptionObject2.SearchOption = searchOption;

            // Fills the option object's output arrays and returns how many entries they hold.
            int referenceCount = this.document.GetExternalFeatureReferences2(externalReferenceOptionObject2);

            var ExternalReferences = (string[])externalReferenceOptionObject2.ExternalReferences;
            var ReferencedConfigurations = (string[])externalReferenceOptionObject2.ReferencedConfigurations;
            var BrokenStatus = (int[])externalReferenceOptionObject2.BrokenStatus;

            if (referenceCount > 0)
            {
                for (int index = 0; index < referenceCount; index++)
                {
                    // Entries whose broken status equals 1 are left out of the configuration's
                    // references.
                    if (BrokenStatus[index] != 1)
                    {
                        configuration.ExternalReferences.Add(new ExternalConfigurationReference(ExternalReferences[index], ReferencedConfigurations[index]));
                    }
                }
            }
        }

        private bool IsConfigurationRelevant(string configurationName)
        {
            return document.ConfigurationManager.GetActiveConfigurationName() == configurationName || IsConfigurationRelevantByName(this.file.Name, configurationName);
        }

        /// <summary>
        /// Checks whether a configuration name starts with a prefix taken from the document name.
        /// Names starting with "X_", "XX_" or "XX-" that are longer than 5 characters use their
        /// first 5 characters. Any other name longer than 8 characters drops its last 8 characters.
        /// Example: "ABC12345678" gives prefix "ABC", so "ABC-01" is relevant.
        /// </summary>
        public static bool IsConfigurationRelevantByName(string documentName, string configurationName)
        {
            // A prefixed name of 5 characters or fewer falls through to the length-8 rule, which
            // then returns false because the name is too short.
            if (documentName.StartsWith("X_") || documentName.StartsWith("XX_") || documentName.StartsWith("XX-"))
            {
                if (documentName.Length > 5)
                {
                    string name = documentName.Substring(0, 5);
                    return configurationName.StartsWith(name);
                }
            }
            // Names of 8 characters or fewer never match.
            if (documentName.Length > 8)
            {
                string name = documentName.Substring(0, documentName.Length - 8);
                return configurationName.StartsWith(name);
            }
            return false;
        }

        /// <summary>
        /// Copies every document-level custom property, untrimmed, into the Drawing. An empty or
        /// null name list adds nothing.
        /// </summary>
        private void FillDocumentProperties()
        {
            string[] propertyKeys = (string[])document.GetCustomPropertyNames();
            if (propertyKeys != null)
            {
                SwDocumentMgr.SwDmCustomInfoType valueType;
                foreach (string propertyKey in propertyKeys)
                {
                    string propertyValue;
                    propertyValue = document.GetCustomProperty(propertyKey, out valueType);
                    this.file.CustomProperties.Add(new CustomProperty(System.String.Copy(propertyKey), System.String.Copy(propertyValue)));
                }
            }
        }

        /// <summary>
        /// Returns the configuration's PNG preview bytes, or null when the preview call reports an
        /// error.
        /// </summary>
        private byte[] ReadConfigurationPreview(SwDocumentMgr.ISwDMConfiguration configuration)
        {
            SwDocumentMgr.SwDmPreviewError error;
            byte[] preview = (byte[])((SwDocumentMgr.ISwDMConfiguration14)configuration).GetPreviewPNGBitmapBytes(out error);
            return this.ProcessPreview(preview, error);
        }

        private byte[] ProcessPreview(byte[] previewByteArr, SwDocumentMgr.SwDmPreviewError previewResult)
        {
            if (previewResult == SwDocumentMgr.SwDmPreviewError.swDmPreviewErrorNone)
            {
                return previewByteArr;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Builds a separate list of trimmed document properties through GetCustomProperty2,
        /// without touching the Drawing.
        /// </summary>
        private List<CustomProperty> ReadDocumentCustomProperties()
        {
            List<CustomProperty> goodsDocumentCustomProperties = new List<CustomProperty>();

            string[] propertyKeys = (string[])document.GetCustomPropertyNames();
            if (propertyKeys != null)
            {
                foreach (string propertyKey in propertyKeys)
                {
                    CustomProperty goodsCustomProperty = new CustomProperty();
                    goodsCustomProperty.Key = System.String.Copy(propertyKey);

                    SwDocumentMgr.SwDmCustomInfoType valueType;
                    goodsCustomProperty.Value = System.String.Copy(document.GetCustomProperty2(propertyKey, out valueType).Trim());

                    goodsDocumentCustomProperties.Add(goodsCustomProperty);
                }
            }
            return goodsDocumentCustomProperties;
        }

        /// <summary>
        /// Exports a PDF for each drawing with one shared SolidWorks instance and reports progress
        /// through updateLabel. It returns false for an empty list, when the application cannot be
        /// started, when a restart fails, or on an unexpected error. Per-drawing failures are
        /// collected and shown together, and still yield true.
        /// </summary>
        public static bool GenerateAndSavePDFs(List<Drawing> drawings, Action<string> updateLabel)
        {
            if (drawings.Count == 0)
            {
                return false;
            }

            SldWorks solidworks = null;

            // If startup throws, it returns before the try/finally below, so no close is
            // attempted.
            try
            {
                solidworks = GetSolidworksApp();
            }
            catch (Exception ex)
            {
                return false;
            }

            try
            {
                List<string> ErrorMessages = new List<string>();

                int counter = 0;
                int total = drawings.Count;

                foreach (Drawing drawing in drawings)
                {
                    try
                    {
                        // The counter is increased before the label is shown, so progress reads
                        // "(1/3) name" for the first drawing.
                        counter++;
                        updateLabel($"({counter}/{total}) {drawing.Name}");
                        GenerateAndSaveMissingPDF(solidworks, drawing, ErrorMessages);
                    }
                    catch (Exception ex)
                    {
                        //retry
                        solidworks = Retry(drawing, solidworks, ErrorMessages, counter, total);

                        // A null instance from Retry means SolidWorks could not be restarted. The
                        // remaining drawings are abandoned, and finally still attempts the close.
                        if (solidworks == null)
                        {
                            return false;
                        }
                    }

                }

                // All collected messages are joined with blank lines into one scrollable dialog.
                if (ErrorMessages.Count > 0)
                {
                    ScrollableMessageBox.Show("Chyby při generování pdf souborů:" + SolidWorksDocumentWrapper.NewLine + string.Join(SolidWorksDocumentWrapper.NewLine + SolidWorksDocumentWrapper.NewLine, ErrorMessages), MessageBoxButtons.OK);
                }

                return true;

            }
            catch (Exception ex)
            {
                ScrollableMessageBox.Show("Nastala chyba při generování pdf souborů ze solidworks: " + ex.Message + NewLine + ex.StackTrace, MessageBoxButtons.OK);

                return false;
            }
            finally
            {
                // Runs on every exit from the try, including the early return after a failed
                // restart. CloseSolidworksApp swallows its own exceptions, so a null instance only
                // yields false there.
                CloseSolidworksApp(solidworks);
            }
        }

        /// <summary>
        /// Shuts down the current instance, recording any error, then starts a new one and
        /// processes the same drawing a second time. It returns the new instance even when the
        /// second attempt fails, so the caller's loop continues with it. It returns null when no
        /// instance could be created, including when GetSolidworksApp throws.
        /// </summary>
        private static SldWorks Retry(Drawing drawing, SldWorks sw, List<string> errorMessages, int counter, int total)
        {
            try
            {
                //Restart SolidWorks
                sw.CloseAllDocuments(true);
                CloseSolidworksApp(sw);
            }
            catch (Exception ex)
            {
                errorMessages.Add($"({counter}/{total}) {drawing.Path} RESTART SW: chyba {ex.Message} \r\n {ex.StackTrace}.");
            }

            //Retry
            try
            {
                // The old instance is released above, so it is not handed back if no new one starts.
                sw = null;
                // The pauses before and after startup give the old instance time to exit and the
                // new one time to come up.
                System.Threading.Thread.Sleep(500);

                sw = GetSolidworksApp();
                System.Threading.Thread.Sleep(500);

                if (sw == null)
                {
                    errorMessages.Add($"({counter}/{total}) {drawing.Path}  Nešlo restartovat solidworks.");
                    return null;
                }
                // Only one retry per drawing. An exception here is recorded instead of triggering
                // a further restart.
                GenerateAndSaveMissingPDF(sw, drawing, errorMessages);

            }
            catch (Exception ex2)
            {
                errorMessages.Add($"({counter}/{total}) retry: Nastala chyba u generace PDF pro výkres {drawing.Path}: {ex2.Message} \r\n {ex2.StackTrace}");
            }
            return sw;
        }

        /// <summary>
        /// A unique name in the temp folder, so each export writes to a new file.
        /// </summary>
        private static string GetTempFileName()
        {
            return Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        }

        /// <summary>
        /// Opens the SLDDRW file that sits beside drawing.Path, exports all sheets that can be
        /// activated to a temporary PDF, and stores that path in drawing.PdfPath on success.
        /// Failures are added to errorMessages. Exceptions from the SolidWorks calls propagate to
        /// the caller, which then restarts the application.
        /// </summary>
        private static void GenerateAndSaveMissingPDF(
            SldWorks solidworks,
            Drawing drawing,
            List<string> errorMessages)
        {
            string pdfPath = Path.ChangeExtension(GetTempFileName(), "PDF");
            string drawingPath = Path.ChangeExtension(drawing.Path, "SLDDRW");

            swDocumentTypes_e documentType = swDocumentTypes_e.swDocDRAWING;
            int error = 0;
            int warning = 0;
            int longstatus = 0;

            // No drawing file means no export and no error message.
            if (!File.Exists(drawingPath))
            {
                return;
            }

            // The option flags are combined by addition.
            int document_settings = (int)swOpenDocOptions_e.swOpenDocOptions_Silent
                + (int)swOpenDocOptions_e.swOpenDocOptions_DontLoadHiddenComponents;

            // The fifth argument, held in warning, is OpenDoc6's error output, and longstatus
            // receives its warnings. The failure message below reports warning as the ErrorCode.
            var modelDoc = solidworks.OpenDoc6(
                drawingPath,
                (int)documentType,
                document_settings,
                "",
                ref warning,
                ref longstatus);

            // One retry after a one-second pause. The second call overwrites warning, so its value
            // decides whether export proceeds.
            if (modelDoc == null)
            {
                System.Threading.Thread.Sleep(1000);
                modelDoc = solidworks.OpenDoc6(
                    drawingPath,
                    (int)documentType,
                    document_settings,
                    "",
                    ref warning,
                    ref longstatus);
            }

            // Only an opened document with warning value 0 or 2 continues to the export. Everything
            // else is recorded as an open failure.
            if (modelDoc != null && (warning == 0 || warning == 2))
            {
                var mdocExtension = modelDoc.Extension;

                ExportPdfData exportData = solidworks.GetExportFileData((int)swExportDataFileType_e.swExportPdfData);

                var drawingDocument = (IDrawingDoc)modelDoc;
                // Each sheet must be activated before GetCurrentSheet returns it. Sheets that fail
                // to activate are left out of the export. DispatchWrapper makes each Sheet pass as
                // a COM dispatch object in the array.
                List<string> sheetsNames = new List<string>((string[])drawingDocument.GetSheetNames());
                List<DispatchWrapper> sheets = new List<DispatchWrapper>();

                sheetsNames.ForEach(
                          sheet =>
                          {
                              if (drawingDocument.ActivateSheet(sheet))
                              {
                                  sheets.Add(new DispatchWrapper((Sheet)drawingDocument.GetCurrentSheet()));
                              }
                          }
                      );

                // If the sheet list is rejected, nothing is saved and the failure is recorded.
                if (exportData.SetSheets(3, sheets.ToArray()))
                {
                    exportData.ViewPdfAfterSaving = false;

                    mdocExtension.SaveAs(
                            Name: pdfPath,//Name
                            Version: (int)swSaveAsVersion_e.swSaveAsCurrentVersion,//Version
                            Options: (int)
                            (swSaveAsOptions_e.swSaveAsOptions_Silent
                            | swSaveAsOptions_e.swSaveAsOptions_UpdateInactiveViews
                            ),//Options
                            ExportData: exportData,//ExportData
                            Errors: ref error,
                            Warnings: ref longstatus);

                    // A zero error code alone is not treated as success. The PDF must also exist
                    // and be non-empty before PdfPath is set.
                    if (error == 0)
                    {
                        if (File.Exists(pdfPath) && new FileInfo(pdfPath).Length > 0)
                        {
                            drawing.PdfPath = pdfPath;
                        }
                        else
                        {
                            errorMessages.Add(drawing.Name + " - pdf se mělo nagenerovat, ale soubor neexistuje nebo má nulovou délku. errorOpenDoc: " + warning + ", error: " + error + NewLine
                                + "drawingPath: " + drawingPath + NewLine
                                + "pdfPath:" + pdfPath);
                        }
                    }
                    else
                    {
                        errorMessages.Add(drawing.Name + " - uložení pdf do souboru selhalo. ErrorCode:" + error + " ( " + drawingPath + " )");
                    }
                }
                else
                {
                    errorMessages.Add(drawing.Name + " - přidání listů do exportu selhalo. ( " + drawingPath + " )");
                }
            }
            else
            {
                errorMessages.Add(drawing.Name + " - otevírání dokumentu selhalo. ErrorCode: " + warning + " ( " + drawingPath + " )");
            }
            // Reached on every path once the drawing file exists, so a failed export still closes
            // its documents before the next drawing.
            solidworks.CloseAllDocuments(true);
        }

        /// <summary>
        /// Returns null instead of throwing when the created object is not an SldWorks instance.
        /// </summary>
        private static SldWorks GetSolidworksApp()
        {
            return Microsoft.VisualBasic.Interaction.CreateObject("SldWorks.Application") as SldWorks;
        }

        /// <summary>
        /// Closes documents, exits the application and releases the COM object. Any exception,
        /// including one from a null instance, makes it return false.
        /// </summary>
        private static bool CloseSolidworksApp(SldWorks solidWorksApp)
        {
            try
            {
                solidWorksApp.CloseAllDocuments(true);
                solidWorksApp.ExitApp();
                Marshal.FinalReleaseComObject(solidWorksApp);
                return true;
            }
            catch (Exception ex2)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns 0 after Dispose or without a document. Otherwise it counts the names reported by
        /// the configuration manager.
        /// </summary>
        public int GetConfigurationCount()
        {
            if (open && document != null)
            {
                return ((string[])document.ConfigurationManager.GetConfigurationNames()).Length;

            }
            return 0;
        }
    }
}
