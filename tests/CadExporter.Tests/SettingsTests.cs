/*
 * Checks the settings dialog both as the preview form opens it when no server URL is stored and as
 * opened directly. One test fills every field, accepts, then reads each value back through a new
 * GoodsRepository to see how input is normalised. The other edits fields, cancels, and confirms
 * the stored URL is unchanged. The stored settings are the only link between the dialog and the
 * assertions.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

namespace CadExporter.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void OpensWhileNoServerIsStoredAndStoresWhatIsEdited()
        {
            // Starting with no stored server URL makes loading files open the settings dialog
            // first, which is why the handler is set up before LoadFiles.
            Support.Settings();
            string dir = Support.NewFolder();
            Support.Doc(dir, "DESKA-001-A01.SLDPRT", Support.Part("Default", null, Support.Config("Default")));
            string root = Support.NewFolder();

            Support.Gui(() =>
            {
                using (var form = new SubmitPreview())
                {
                    form.Show();
                    Task<string> edited = Support.WhenShown<Form>(settings =>
                    {
                        Support.Get<TextBox>(settings, "txtServerUrl").Text = "http://127.0.0.1:9/";
                        Support.Get<TextBox>(settings, "txtLibraryKey").Text = "klic";
                        Support.Get<TextBox>(settings, "txtDrawingsRoot").Text = root;
                        Support.Get<TextBox>(settings, "txtDrawingsProxy").Text = "http://127.0.0.1:9/";
                        // The blank middle line is dropped on storage, leaving two default
                        // configuration names.
                        Support.Get<TextBox>(settings, "txtDefaultConfigs").Text = "Default\r\n\r\nHlavni";
                        Support.Get<TextBox>(settings, "txtImportFilenames").Text = ".step\r\n.dxf";
                        foreach (string box in new[] { "chkUseService", "chkGeneratePdf", "chkSortByExtension", "chkOverwriteDrawings" })
                        {
                            Support.Get<CheckBox>(settings, box).Checked = true;
                        }
                        // Log out is disabled because no session is stored.
                        Assert.False(Support.Get<Button>(settings, "btnLogout").Enabled);
                        settings.AcceptButton.PerformClick();
                        return settings.Text;
                    }, f => f.Name == "Settings");
                    // The dialog is handled inside this call, and loading still reports success
                    // afterwards.
                    Assert.True(form.LoadFiles(new List<string> { dir }));
                    Assert.Equal("Nastavení", edited.Result);
                    var files = Support.Get<ListView>(form, "lvFiles");
                    Support.PumpUntil(() => files.Items.Count == 1);
                }
            });

            var stored = new GoodsRepository(new List<string> { Path.GetTempPath() });
            Assert.Equal("http://127.0.0.1:9/", stored.GetServerUrl());
            Assert.Equal("klic", stored.GetLibraryKey());
            // The root is stored with a trailing directory separator appended.
            Assert.Equal(root + Path.DirectorySeparatorChar, stored.GetDrawingsRoot());
            Assert.Equal("http://127.0.0.1:9/", stored.GetDrawingsProxy());
            Assert.Equal(new[] { "Default", "Hlavni" }, stored.GetDefaultConfigNames());
            // Compared after sorting, so the stored order does not matter.
            Assert.Equal(new[] { ".dxf", ".step" }, stored.GetImportFilenames().OrderBy(x => x));
            // UseProxy is read back true because a proxy URL was stored along with the service
            // box.
            Assert.True(stored.GetTryGeneratingPDFs() && stored.GetSortByExtension() && stored.GetOverwriteDrawings() && stored.UseProxy);
        }

        [Fact]
        public void CancelStoresNothing()
        {
            Support.Settings(new Dictionary<string, object> { { GoodsRepository.SERVER_URL_KEY, "http://127.0.0.1:9/" } });
            var repository = new GoodsRepository(new List<string> { Path.GetTempPath() });

            Support.Gui(() =>
            {
                // The handler changes the URL and ticks the service box, then cancels; neither
                // change may reach the dialog's UseService or the stored settings.
                Task<string> cancelled = Support.WhenShown<Form>(settings =>
                {
                    Support.Get<TextBox>(settings, "txtServerUrl").Text = "http://jinde/";
                    Support.Get<CheckBox>(settings, "chkUseService").Checked = true;
                    settings.CancelButton.PerformClick();
                    return "";
                }, f => f.Name == "Settings");
                using (var settings = new Settings(repository, null, false))
                {
                    Assert.Equal(DialogResult.Cancel, settings.ShowDialog());
                    Assert.False(settings.UseService);
                }
                cancelled.Wait();
            });

            Assert.Equal("http://127.0.0.1:9/", new GoodsRepository(new List<string> { Path.GetTempPath() }).GetServerUrl());
        }
    }
}
