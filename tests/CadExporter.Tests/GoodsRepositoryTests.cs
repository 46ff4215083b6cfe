using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace CadExporter.Tests
{
    public class GoodsRepositoryTests
    {
        /// <summary>
        /// A fixed PNG given as the assembly's first configuration preview; the test expects the
        /// same bytes back in that configuration's PngBase64.
        /// </summary>
        private static readonly byte[] Png = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNk+M9QDwADhgGAWjR9awAAAABJRU5ErkJggg==");

        [Fact]
        public void LoadsFolderOfPartsAndAssemblies()
        {
            // With Default given as a default configuration name, the assembly below keeps its
            // Default configuration beside the one named like the file; the .step setting is what
            // makes RAM-001-A01.step its one drawing file.
            Support.Settings(new Dictionary<string, object>
            {
                { GoodsRepository.DEFAULT_CONFIGS_KEY, "Default" },
                { GoodsRepository.IMPORT_FILENAMES_KEY, ".step" }
            });
            string dir = Support.NewFolder();
            Support.Doc(dir, "DESKA-001-A01.SLDPRT", new
            {
                properties = new { Popis = "Deska" },
                activeConfiguration = "Default",
                configurations = new[] { new { name = "Default", id = 1, lastUpdateStamp = 5, massKg = 2.25 } }
            });
            // Stored in a subfolder yet still listed, so the folder is read together with its
            // subfolders.
            Support.Doc(dir, "sub/SROUB-M8.SLDPRT", Support.Part("Default", null, Support.Config("Default")));
            Support.Doc(dir, "RAM-001-A01.SLDASM", new
            {
                properties = new { Popis = "Rám stroje" },
                activeConfiguration = "Default",
                configurations = new object[]
                {
                    new
                    {
                        // The configuration named like the file; Default is kept too, while Jina
                        // and RAM-001-B02 (marked delete) are expected to be left out.
                        name = "RAM-001-A01", id = 1, lastUpdateStamp = 17, massKg = 12.5, preview = Png,
                        properties = new { Material = "S235" },
                        components = new object[]
                        {
                            Support.Uses("DESKA-001-A01.SLDPRT"),
                            Support.Uses("DESKA-001-A01.SLDPRT"),
                            new { path = "sub/SROUB-M8.SLDPRT", configuration = "Default", configurationId = 1, suppressed = true },
                            new { path = "sub/SROUB-M8.SLDPRT", configuration = "Default", configurationId = 1, excludeFromBom = true }
                        }
                    },
                    new { name = "Default", id = 2, lastUpdateStamp = 3 },
                    new { name = "Jina", id = 3, lastUpdateStamp = 3 },
                    new { name = "RAM-001-B02", id = 4, lastUpdateStamp = 3, delete = true }
                }
            });
            // Files named like the assembly: the PDF becomes its PdfPath, the .step file its
            // drawing file and the .txt file an attachment URL; the plate has no such files, so
            // its PdfPath stays null.
            File.WriteAllText(Path.Combine(dir, "RAM-001-A01.PDF"), "%PDF");
            File.WriteAllText(Path.Combine(dir, "RAM-001-A01.step"), "step");
            File.WriteAllText(Path.Combine(dir, "RAM-001-A01.txt"), "poznámka");

            var repository = new GoodsRepository(new List<string> { dir });
            repository.LoadFiles();
            repository.SortFiles();

            List<Drawing> files = repository.GetFiles();
            Assert.Equal(new[] { "DESKA-001-A01", "RAM-001-A01", "SROUB-M8" }, files.Select(f => f.Name));

            Drawing part = files[0];
            Assert.Equal("sldprt", part.Extension);
            Assert.Null(part.PdfPath);
            Configuration partConfig = Assert.Single(part.Configurations);
            Assert.Equal("DESKA-001-A01", partConfig.Code);
            Assert.Equal(2.25, partConfig.weightKg);
            Assert.Null(partConfig.PngBase64);
            Assert.Empty(partConfig.Components);

            Drawing assembly = files[1];
            Assert.Equal(Path.Combine(dir, "RAM-001-A01.PDF"), assembly.PdfPath);
            Assert.Contains(assembly.CustomProperties, p => p.Key == "Popis" && p.Value == "Rám stroje");
            Assert.Equal(new[] { "RAM-001-A01", "Default" }, assembly.Configurations.Select(c => c.ConfigurationName));
            Assert.Equal(new[] { "RAM-001-A01", "RAM-001-A01" }, assembly.Configurations.Select(c => c.Code));
            // Only Default, which is also the document's active configuration, is expected to be
            // preselected for submission.
            Assert.Equal(new[] { false, true }, assembly.Configurations.Select(c => c.SelectedToSubmit));

            Configuration main = assembly.Configurations[0];
            Assert.Equal(17, main.Version);
            Assert.Equal(12.5, main.weightKg);
            Assert.Equal(Png, main.PngBase64);
            Assert.Contains(main.CustomProperties, p => p.Key == "Material" && p.Value == "S235");
            Component plate = Assert.Single(main.Components);
            Assert.Equal("DESKA-001-A01", plate.Code);
            // Two uses of the same part merge into one component with quantity 2.
            Assert.Equal(2, plate.Quantity);

            Assert.Equal("RAM-001-A01.step", Assert.Single(assembly.DrawingFiles).Name);
            Assert.Equal("file:///" + Path.Combine(dir, "RAM-001-A01.txt"), Assert.Single(assembly.AttachmentUrls));
        }

        [Fact]
        public void StlFileIsOneConfigurationAndUnreadableFileIsReported()
        {
            Support.Settings();
            string dir = Support.NewFolder();
            string good = Support.Doc(dir, "DESKA-001-A01.SLDPRT", Support.Part("Default", null, Support.Config("Default")));
            string bad = Path.Combine(dir, "VADNY.SLDPRT");
            File.WriteAllText(bad, "toto není dokument");
            string stl = Path.Combine(dir, "KRYT.STL");
            File.WriteAllText(stl, "solid kryt");

            // Given as separate paths in this order; with no SortFiles the result keeps that
            // order, without the unreadable file.
            var repository = new GoodsRepository(new List<string> { bad, good, stl });
            Support.Gui(() =>
            {
                // Set up before LoadFiles; the failure report it captures must name the bad path.
                Task<string> report = Support.Answer("OK");
                repository.LoadFiles();
                Assert.Contains("Načítání souboru selhalo|Chyba při načítání souboru: " + bad, report.Result);
            });

            Assert.Equal(new[] { "DESKA-001-A01", "KRYT" }, repository.GetFiles().Select(f => f.Name));
            Configuration stlConfig = Assert.Single(repository.GetFiles()[1].Configurations);
            Assert.Equal("KRYT", stlConfig.Code);
            // An STL file is expected as one configuration coded by its file name, with quantity
            // 1.
            Assert.Equal(1, stlConfig.Quantity);
        }

        [Fact]
        public void BoughtDropsItsPartsAndVirtualIsReplacedByItsComponents()
        {
            Support.Settings();
            string dir = Support.NewFolder();
            Support.Doc(dir, "SROUB-M8.SLDPRT", Support.Part("Default", null, Support.Config("Default")));
            Support.Doc(dir, "MATICE-M8.SLDPRT", Support.Part("Default", null, Support.Config("Default")));
            // typ Nakupovany: the bought assembly keeps no components, and SROUB-M8, used only
            // inside it, drops out of the list.
            Support.Doc(dir, "KUP-001.SLDASM", Support.Part("Default", new { typ = "Nakupovany" },
                Support.Config("Default", components: new[] { Support.Uses("SROUB-M8.SLDPRT") })));
            // typ virtualni: the virtual assembly is not listed itself, and each use of it is
            // replaced by its components.
            Support.Doc(dir, "VIRT-001.SLDASM", Support.Part("Default", new { typ = "virtualni" },
                Support.Config("Default", components: new[] { Support.Uses("MATICE-M8.SLDPRT"), Support.Uses("MATICE-M8.SLDPRT"), Support.Uses("MATICE-M8.SLDPRT") })));
            Support.Doc(dir, "HLAVNI.SLDASM", Support.Part("Default", null,
                Support.Config("Default", components: new[]
                {
                    Support.Uses("VIRT-001.SLDASM"), Support.Uses("VIRT-001.SLDASM"), Support.Uses("KUP-001.SLDASM"), Support.Uses("MATICE-M8.SLDPRT")
                })));

            var repository = new GoodsRepository(new List<string> { dir });
            repository.LoadFiles();
            repository.SortFiles();

            Assert.Equal(new[] { "HLAVNI", "KUP-001", "MATICE-M8" }, repository.GetFiles().Select(f => f.Name));
            Assert.Empty(repository.GetFiles()[1].Configurations[0].Components);
            List<Component> components = repository.GetFiles()[0].Configurations[0].Components;
            // MATICE-M8: 2 uses of VIRT-001 with 3 nuts each give 6, plus 1 direct use gives 7;
            // KUP-001 stays as one component.
            Assert.Equal(new[] { "KUP-001 1", "MATICE-M8 7" }, components.Select(c => c.Code + " " + c.Quantity));
        }

        [Theory]
        [InlineData(3, 3)]
        [InlineData(0, null)]
        public void WeldedPartIsAddedToItsWeldedAssemblyWithChosenQuantity(int chosen, int? added)
        {
            Support.Settings();
            string dir = Support.NewFolder();
            string assemblyPath = Support.Doc(dir, "SVAR-001.SLDASM", Support.Part("SVAR-001", new { typ = "svarovany" }, Support.Config("SVAR-001")));
            Support.Doc(dir, "PLECH-001-2x.SLDPRT", Support.Part("Default", new { typ = "svarovany" },
                Support.Config("Default", references: new object[]
                {
                    new { path = "SVAR-001.SLDASM", configuration = "SVAR-001", brokenStatus = 0 },
                    new { path = "SVAR-001.SLDASM", configuration = "SVAR-001", brokenStatus = 1 }
                })));

            var repository = new GoodsRepository(new List<string> { dir });
            Support.Gui(() =>
            {
                // Runs when the dialog opens: records the offered assembly and quantity, sets the
                // chosen quantity and accepts.
                Task<string> offered = Support.WhenShown<AddComponentsToAssembly>(dialog =>
                {
                    var quantity = Support.Get<System.Windows.Forms.NumericUpDown>(dialog, "quantity0");
                    string text = Support.Get<System.Windows.Forms.Label>(dialog, "lblAssembly").Text + " " + quantity.Value;
                    Assert.Empty(dialog.Controls.Find("quantity1", true));
                    quantity.Value = chosen;
                    dialog.AcceptButton.PerformClick();
                    return text;
                });
                repository.LoadFiles();
                Assert.Equal("Sestava: SVAR-001, konfigurace: SVAR-001 2", offered.Result);
            });

            Drawing assembly = repository.GetFiles().Single(f => f.Path == assemblyPath);
            // Choosing 3 adds the part with quantity 3; choosing 0 adds nothing, so
            // SingleOrDefault gives null.
            Assert.Equal(added, assembly.Configurations[0].Components.SingleOrDefault()?.Quantity);
        }

        [Fact]
        public void SortsByExtensionWhenSet()
        {
            Support.Settings(new Dictionary<string, object> { { GoodsRepository.SORT_BY_EXTENSION_KEY, true } });
            string dir = Support.NewFolder();
            foreach (string name in new[] { "A-DIL.SLDPRT", "B-SESTAVA.SLDASM", "C-DIL.SLDPRT" })
            {
                Support.Doc(dir, name, Support.Part("Default", null, Support.Config("Default")));
            }

            var repository = new GoodsRepository(new List<string> { dir });
            repository.LoadFiles();
            repository.SortFiles();

            // Assemblies (.SLDASM) come before parts (.SLDPRT), then by name.
            Assert.Equal(new[] { "B-SESTAVA", "A-DIL", "C-DIL" }, repository.GetFiles().Select(f => f.Name));
        }
    }
}
