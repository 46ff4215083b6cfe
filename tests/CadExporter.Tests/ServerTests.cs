/*
 * Exercises the client against the shared server fixture. It covers log-in and reuse of a stored
 * session, refusal without a session, and the counts a submission returns. It also covers how
 * missing components are found, and the preview form's log-in, project choice and submission with
 * printed PDFs. The constructor points the stored settings at the fixture before each test.
 * Several tests read the session token back through a fresh GoodsRepository, so the settings store
 * is the state shared between API objects, forms and assertions. Tests in the "server" collection
 * share one fixture instance and do not run in parallel with each other.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

namespace CadExporter.Tests
{
    [Collection("server")]
    public class ServerTests
    {
        /// <summary>
        /// Supplies the server URL and the drawings root folder used by the component search test.
        /// </summary>
        private readonly ServerFixture server;

        public ServerTests(ServerFixture server)
        {
            this.server = server;
            // xUnit builds a new instance per test, so every test starts with the fixture's URL
            // stored as the server.
            Support.Settings(new Dictionary<string, object> { { GoodsRepository.SERVER_URL_KEY, server.Url } });
        }

        /// <summary>
        /// Reads the token as persisted, through a new repository, so an assertion sees what a
        /// later start of the program would see rather than any in-memory state; the empty string
        /// is the fallback when nothing is stored.
        /// </summary>
        private static string StoredToken()
        {
            return new GoodsRepository(new List<string> { Path.GetTempPath() }).GetRegistry().GetValue("USER_SESSION_TOKEN", "").ToString();
        }

        /// <summary>
        /// Builds an assembly with one configuration of the given code and version, plus one
        /// component of quantity 1 per component code, each pointing at a part file of that name;
        /// the submission test relies on these codes and versions to drive the server's counts.
        /// </summary>
        private static Drawing Submitted(string code, int version, params string[] componentCodes)
        {
            var configuration = new Configuration { Code = code, ConfigurationName = code, Version = version };
            foreach (string component in componentCodes)
            {
                configuration.AddComponent(new Drawing { Path = component + ".SLDPRT" }, new Configuration { Code = component, ConfigurationName = "Default" }, 1);
            }
            return new Drawing { Name = code, Path = code + ".SLDASM", Configurations = new List<Configuration> { configuration } };
        }

        [Fact]
        public void LogInIsCheckedAndRefusedWithWrongPassword()
        {
            var api = new SolmenoApi(server.Url);
            // A wrong password leaves the API unauthenticated and persists no token.
            api.Login("novak", "spatne");
            Assert.False(api.IsAuthenticated());
            Assert.Equal("", StoredToken());

            api.Login("novak", "heslo123");
            Assert.True(api.IsAuthenticated());
            string token = StoredToken();
            Assert.NotEqual("", token);

            // A new instance stands for the next program start: ValidateSession restores
            // authentication from the stored token alone, shown by a project download returning
            // the fixture's ids in order.
            var nextStart = new SolmenoApi(server.Url);
            nextStart.ValidateSession();
            Assert.True(nextStart.IsAuthenticated());
            Assert.Equal(new long?[] { 3, 7, 12 }, nextStart.DownloadProjects().Select(p => p.Id));

            // Appending a character gives a token the server rejects; validating it must
            // deauthenticate and also wipe the stored token.
            Support.Settings(new Dictionary<string, object> { { "USER_SESSION_TOKEN", token + "x" } });
            var stale = new SolmenoApi(server.Url);
            stale.ValidateSession();
            Assert.False(stale.IsAuthenticated());
            Assert.Equal("", StoredToken());
        }

        [Fact]
        public void ProjectsAndSubmissionAreRefusedWithoutLogIn()
        {
            var api = new SolmenoApi(server.Url);
            // DownloadProjects reports failure in a message box, so it runs on the GUI thread with
            // a task that closes the next box and returns its text; the call itself yields an
            // empty list.
            Support.Gui(() =>
            {
                Task<string> message = Support.CloseMessageBox();
                Assert.Empty(api.DownloadProjects());
                Assert.StartsWith("Projekty nemohly být staženy. Unauthorized", message.Result);
            });

            // Submission shows no box here; the refusal is read from the last result instead.
            api.SubmitDrawings(new List<Drawing> { Submitted("ODMITNUTY-1", 1) });
            Assert.False(api.GetLastResult().Success);
            Assert.StartsWith("Unauthorized", api.GetLastResult().Message);
        }

        [Fact]
        public void SubmissionCountsNewUpdatedAndUnchangedAndUnknownComponents()
        {
            var api = new SolmenoApi(server.Url);
            api.Login("svoboda", "tajne");

            // Both assemblies are new, so two are created; NEZNAMY-1 is referenced but never
            // submitted, so it is the only unknown component, while NOSNIK-2 is submitted in the
            // same call and is not reported.
            api.SubmitDrawings(new List<Drawing> { Submitted("NOSNIK-1", 1, "NOSNIK-2", "NEZNAMY-1"), Submitted("NOSNIK-2", 1) });
            ImportResult result = api.GetLastResult();
            Assert.True(result.Success);
            Assert.Equal(new[] { 2, 0, 0 }, new[] { result.Created, result.Updated, result.NotChanged });
            Assert.Equal(new[] { "NEZNAMY-1" }, result.UnknownComponents);

            // Same codes again: NOSNIK-2 rises to version 2 and NOSNIK-1 drops its unknown
            // component, giving one updated and one unchanged; the unknown list is now empty.
            api.SubmitDrawings(new List<Drawing> { Submitted("NOSNIK-1", 1, "NOSNIK-2"), Submitted("NOSNIK-2", 2) });
            result = api.GetLastResult();
            Assert.Equal(new[] { 0, 1, 1 }, new[] { result.Created, result.Updated, result.NotChanged });
            Assert.Empty(result.UnknownComponents);

            // Same code and version as already stored, yet the overwrite flag makes the server
            // count it as updated.
            Drawing overwritten = Submitted("NOSNIK-1", 1);
            overwritten.Configurations[0].overwrite = true;
            api.SubmitDrawings(new List<Drawing> { overwritten });
            Assert.Equal(1, api.GetLastResult().Updated);
        }

        [Fact]
        public void FindsMissingComponentsThroughIndexServiceDrawingsRootAndProjectFolder()
        {
            // Both references point into a folder that does not exist, so neither resolves
            // directly and FindComponents must search; the second also differs in case from the
            // file placed under the drawings root.
            string project = Support.NewFolder();
            Support.Doc(project, "RAM.SLDASM", Support.Part("Default", null, Support.Config("Default", components: new[]
            {
                Support.Uses("stary/NOSNIK-SLUZBA.SLDPRT"), Support.Uses("stary/Deska-Slozka.SLDPRT")
            })));
            // NOSNIK-SLUZBA exists under both the drawings root and the project folder;
            // DESKA-SLOZKA exists only under a root subfolder whose name starts with an ampersand.
            Support.Doc(server.DrawingsRoot, "vykresy/NOSNIK-SLUZBA.SLDPRT", Support.Part("Default", null, Support.Config("Default")));
            Support.Doc(server.DrawingsRoot, "&archiv/DESKA-SLOZKA.SLDPRT", Support.Part("Default", null, Support.Config("Default")));
            Support.Doc(project, "dily/NOSNIK-SLUZBA.SLDPRT", Support.Part("Default", null, Support.Config("Default")));
            // Two loaded files of the same name in different folders.
            string[] loaded = { Path.Combine(project, "RAM.SLDASM"), Support.Doc(project, "a/SPONA.SLDPRT", Support.Part("Default", null, Support.Config("Default"))),
                Support.Doc(project, "b/SPONA.SLDPRT", Support.Part("Default", null, Support.Config("Default"))) };

            // With the index service, both parts are found, despite the ampersand folder and the
            // case mismatch. Without it, only NOSNIK-SLUZBA under the root is found. With no root,
            // the search falls back to the project folder. Where a root is set, its copy wins over
            // the project copy.
            foreach (var settings in new[]
            {
                new { root = server.DrawingsRoot, proxy = server.Url, useProxy = true, found = "&archiv/DESKA-SLOZKA.SLDPRT vykresy/NOSNIK-SLUZBA.SLDPRT" },
                new { root = server.DrawingsRoot, proxy = server.Url, useProxy = false, found = "vykresy/NOSNIK-SLUZBA.SLDPRT" },
                new { root = "", proxy = "", useProxy = false, found = "dily/NOSNIK-SLUZBA.SLDPRT" }
            })
            {
                Support.Settings(new Dictionary<string, object>
                {
                    { GoodsRepository.DRAWINGS_ROOT_KEY, settings.root }, { GoodsRepository.DRAWINGS_PROXY_KEY, settings.proxy }
                });
                // A new repository per setup, so it reads the settings just written.
                var repository = new GoodsRepository(loaded.ToList());
                // Set as the settings dialog does, without a trailing separator.
                repository.SetDrawingsRootFolder(settings.root);
                // UseProxy starts true exactly when a proxy URL is stored; the test then forces
                // the mode wanted for this setup.
                Assert.Equal(settings.proxy != "", repository.UseProxy);
                repository.UseProxy = settings.useProxy;
                // Loading fills positions 0 to 2 with the given files, the assembly first, so
                // anything FindComponents adds starts at index 3.
                repository.LoadFiles();
                repository.FindComponents(repository.GetFiles()[0]);

                string[] found = repository.GetFiles().Skip(3).Select(f => f.Path).OrderBy(p => p).ToArray();
                // Expected paths are rooted at the drawings root when one is set, otherwise at the
                // project folder; found paths are sorted so search order does not matter.
                string folder = settings.root == "" ? project : settings.root;
                Assert.Equal(settings.found.Split(' ').Select(p => Path.Combine(folder, p)), found);
            }
        }

        [Fact]
        public void LogsInFromPreviewAndStoresChosenProject()
        {
            string dir = Support.NewFolder();
            Support.Doc(dir, "DESKA-001-A01.SLDPRT", Support.Part("Default", null, Support.Config("Default")));

            Support.Gui(() =>
            {
                using (var form = new SubmitPreview())
                {
                    form.Show();
                    // The log-in form must appear while projects load without a session. A wrong
                    // password keeps it visible with an error label, and the accepted password
                    // then lets loading go on.
                    Task<string> refused = Support.WhenShown<Form>(login =>
                    {
                        Support.Get<TextBox>(login, "txtUsername").Text = "novak";
                        Support.Get<TextBox>(login, "txtPassword").Text = "spatne";
                        login.AcceptButton.PerformClick();
                        string said = Support.Get<Label>(login, "lblError").Text + " " + login.Visible;
                        Support.Get<TextBox>(login, "txtPassword").Text = "heslo123";
                        login.AcceptButton.PerformClick();
                        return said;
                    }, f => f.Name == "LoginForm");
                    form.LoadFiles(new List<string> { dir });
                    form.LoadProjects();
                    var projects = Support.Get<ComboBox>(form, "projectList");
                    var files = Support.Get<ListView>(form, "lvFiles");
                    // Four entries: the fixture's three projects plus the blank item the preview
                    // test also shows.
                    Support.PumpUntil(() => projects.Items.Count == 4 && files.Items.Count == 1);
                    Assert.Equal("Špatné uživatelské jméno nebo heslo. True", refused.Result);

                    // Choosing a project writes its id into the loaded drawing's first
                    // configuration.
                    projects.SelectedItem = projects.Items.Cast<ProjectBlock>().Single(p => p.Id == 7);
                    Assert.Equal(7, Support.Field<GoodsRepository>(form, "repository").GetFiles()[0].Configurations[0].goodsBlockId);
                    Assert.NotEqual("", StoredToken());

                    // Logging out from the settings dialog, opened through the first menu item,
                    // clears the stored token even though the dialog is then cancelled; the last
                    // assertion checks this outside the GUI block.
                    Task<string> loggedOut = Support.WhenShown<Form>(settings =>
                    {
                        Support.Get<Button>(settings, "btnLogout").PerformClick();
                        settings.CancelButton.PerformClick();
                        return "";
                    }, f => f.Name == "Settings");
                    ((MenuStrip)Support.Get<Control>(form, "menuStrip1")).Items[0].PerformClick();
                    loggedOut.Wait();
                }
            });
            Assert.Equal("", StoredToken());
        }

        [Fact]
        public void SubmitsCheckedDrawingsWithPrintedPdfs()
        {
            // Log-in and PDF generation are set through stored settings before the form exists, so
            // the form reads them on start.
            new SolmenoApi(server.Url).Login("novak", "heslo123");
            new GoodsRepository(new List<string> { Path.GetTempPath() }).SetTryGeneratingPDFs(true);
            string dir = Support.NewFolder();
            Support.Doc(dir, "DESKA-100.SLDPRT", Support.Part("Default", null, Support.Config("Default")));
            // DESKA-100 already has a PDF beside it; NOSNIK-100 has only a drawing file, so its
            // PDF has to be printed during submission.
            File.WriteAllText(Path.Combine(dir, "DESKA-100.PDF"), "%PDF");
            Support.Doc(dir, "NOSNIK-100.SLDPRT", Support.Part("Default", null, Support.Config("Default")));
            File.WriteAllText(Path.Combine(dir, "NOSNIK-100.SLDDRW"), "List1");

            Support.Gui(() =>
            {
                using (var form = new SubmitPreview())
                {
                    form.Show();
                    form.LoadFiles(new List<string> { dir });
                    var files = Support.Get<ListView>(form, "lvFiles");
                    var configs = Support.Get<ListView>(form, "lvConfigs");
                    var submit = Support.Get<Button>(form, "btnSubmit");
                    Support.PumpUntil(() => files.Items.Count == 2 && submit.Enabled);
                    List<Drawing> drawings = Support.Field<GoodsRepository>(form, "repository").GetFiles();
                    // Unchecks the only configuration of each file, leaving no drawing with a
                    // chosen configuration.
                    foreach (ListViewItem file in files.Items)
                    {
                        file.Selected = true;
                        Application.DoEvents();
                        configs.Items[0].Checked = false;
                    }

                    // With nothing chosen, submission is refused in a message box.
                    Task<string> refused = Support.CloseMessageBox();
                    submit.PerformClick();
                    Assert.Equal("Žádný výkres nemá zvolené konfigurace, neodevzdávám.", refused.Result);

                    // Rechecks only the file still selected, the last in the list, so the
                    // confirmation names DESKA-100 as a drawing without chosen configurations, and
                    // the test answers to go on.
                    configs.Items[0].Checked = true;
                    Task<string> asked = Support.Answer("Ano");
                    submit.PerformClick();
                    Assert.Contains("Výkresy bez vybraných konfigurací|", asked.Result);
                    Assert.EndsWith("DESKA-100", asked.Result);

                    // The success box counts one new item, the single drawing with a chosen
                    // configuration, and asks whether to close; answering no keeps the form open.
                    Task<string> answer = Support.Answer("Ne");
                    Support.PumpUntil(() => answer.IsCompleted);
                    Assert.StartsWith("Odevzdání proběhlo úspěšně.|Chcete aplikaci zavřít?", answer.Result);
                    Assert.Contains("Nové: 1\nUpravené: 0\nNezměněné: 0", answer.Result.Replace("\r", ""));
                    Assert.StartsWith("%PDF", File.ReadAllText(drawings.Single(d => d.Name == "NOSNIK-100").PdfPath));
                    Assert.True(form.Visible);
                }
            });
        }
    }
}
