using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Win32;
using Newtonsoft.Json;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CadExporter.Tests
{
    /// <summary>
    /// Folders of stand-in SolidWorks documents, settings in the registry, and forms driven as a
    /// user would drive them.
    /// </summary>
    static class Support
    {
        /// <summary>
        /// Each call gives a new empty folder under the temp path, unique by its GUID, and nothing
        /// here deletes it.
        /// </summary>
        public static string NewFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "cadexporter-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// Writes a stand-in document (the JSON text the Document Manager stand-in reads).
        /// </summary>
        public static string Doc(string dir, string fileName, object document)
        {
            // The file name may include subfolders, so the parent directory is created before
            // writing.
            string path = Path.Combine(dir, fileName);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonConvert.SerializeObject(document));
            return path;
        }

        public static object Config(string name, int id = 1, object[] components = null, object[] references = null)
        {
            // Null component or reference lists become empty arrays, so the JSON always holds both
            // arrays and never nulls.
            return new { name, id, lastUpdateStamp = 1, components = components ?? new object[0], externalReferences = references ?? new object[0] };
        }

        public static object Uses(string path, string configuration = "Default", int configurationId = 1)
        {
            return new { path, configuration, configurationId };
        }

        public static object Part(string active, object properties, params object[] configurations)
        {
            // Null properties become an empty JSON object, and the configurations are written in
            // the order given.
            return new { properties = properties ?? new { }, activeConfiguration = active, configurations };
        }

        /// <summary>
        /// Starts every test from no settings at all, then stores the given ones.
        /// </summary>
        public static void Settings(Dictionary<string, object> values = null)
        {
            // Passing false means a missing key is not an error, so the first run works. Deleting
            // before creating drops values left by an earlier test.
            Registry.CurrentUser.DeleteSubKeyTree(GoodsRepository.REGISTRY_KEY, false);
            RegistryKey key = Registry.CurrentUser.CreateSubKey(GoodsRepository.REGISTRY_KEY);
            foreach (var value in values ?? new Dictionary<string, object>())
            {
                // SetValue picks the registry kind from the value's runtime type: an int is stored
                // as a DWORD and a string as a string.
                key.SetValue(value.Key, value.Value);
            }
        }

        public static T Get<T>(Control parent, string name) where T : Control
        {
            // This searches all descendants. Single throws when no control or more than one
            // control has the name, so a misnamed control fails the test.
            return (T)parent.Controls.Find(name, true).Single();
        }

        /// <summary>
        /// The one UI thread of the tests: the framework posts every UI continuation to the thread
        /// that first made a WindowsFormsSynchronizationContext, as in the program.
        /// </summary>
        private static readonly BlockingCollection<Action> GuiQueue = StartGuiThread();

        /// <summary>
        /// A dialog that no test answers is closed after a while, so that its test fails instead
        /// of waiting for ever.
        /// </summary>
        static Support()
        {
            // Only the watchdog thread touches this map. Time counts from the first poll that saw
            // the form, so a dialog lives about 20 to 21 seconds.
            var seen = new Dictionary<Form, Stopwatch>();
            var watchdog = new Thread(() =>
            {
                while (true)
                {
                    Thread.Sleep(1000);
                    try
                    {
                        // ToList takes a snapshot. If other threads change OpenForms during the
                        // enumeration, the resulting InvalidOperationException is swallowed and
                        // the next second retries.
                        foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                        {
                            if (!seen.ContainsKey(form))
                            {
                                seen[form] = Stopwatch.StartNew();
                            }
                            else if (seen[form].Elapsed > TimeSpan.FromSeconds(20))
                            {
                                // BeginInvoke queues the close on the form's own thread. While the
                                // form stays open, each later poll queues it again.
                                form.BeginInvoke(new MethodInvoker(form.Close));
                            }
                        }
                    }
                    catch (InvalidOperationException)
                    {
                    }
                }
            });
            // It runs as a background thread so that the endless loop does not keep the test
            // process alive.
            watchdog.IsBackground = true;
            watchdog.Start();
        }

        private static BlockingCollection<Action> StartGuiThread()
        {
            var queue = new BlockingCollection<Action>();
            var thread = new Thread(() =>
            {
                // The context is set before any action runs, so awaits in the code under test
                // resume on this thread.
                SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                foreach (Action action in queue.GetConsumingEnumerable())
                {
                    // Actions run one at a time in the order they were added, and one that blocks
                    // holds up all later ones.
                    action();
                }
            });
            thread.IsBackground = true;
            // Windows Forms controls and modal dialogs need a single-threaded apartment.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            return queue;
        }

        /// <summary>
        /// Runs a test body on the UI thread and waits for it.
        /// </summary>
        public static void Gui(Action body)
        {
            // The UI thread writes this value and the caller reads it only after done.Wait
            // returns.
            Exception failure = null;
            using (var done = new ManualResetEventSlim())
            {
                GuiQueue.Add(() =>
                {
                    try
                    {
                        body();
                    }
                    catch (Exception e)
                    {
                        failure = e;
                    }
                    // The event is set after the catch, so the caller wakes even when the body
                    // threw.
                    done.Set();
                });
                done.Wait();
            }
            if (failure != null)
            {
                // The failure is rethrown on the test's thread with the original as the inner
                // exception, so its stack is kept.
                throw new Exception(failure.Message, failure);
            }
        }

        /// <summary>
        /// Processes the thread's messages until the condition holds.
        /// </summary>
        public static void PumpUntil(Func<bool> condition, int timeoutMs = 30000)
        {
            var watch = Stopwatch.StartNew();
            // DoEvents lets the calling thread handle its pending messages between checks. On the
            // UI thread inside Gui, this lets posted continuations and form events run while
            // waiting.
            while (!condition())
            {
                if (watch.ElapsedMilliseconds > timeoutMs)
                {
                    // The message lists each open form as type and title, showing what was left on
                    // screen.
                    throw new TimeoutException("The condition was not met in time " + string.Join(",", Application.OpenForms.Cast<Form>().Select(f => f.GetType().Name + ":" + f.Text)));
                }
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        /// <summary>
        /// Waits for a shown form that fits, whichever thread shows it, and acts on it on that
        /// form's own thread. The task ends with what the action returned.
        /// </summary>
        public static Task<string> WhenShown<T>(Func<T, string> act, Func<T, bool> fits = null) where T : Form
        {
            // Polling runs on a thread-pool thread, so the UI thread stays free to show the very
            // dialog being waited for.
            return Task.Run(() =>
            {
                var watch = Stopwatch.StartNew();
                while (watch.ElapsedMilliseconds < 60000)
                {
                    T form = null;
                    try
                    {
                        // Only visible forms with a created handle are taken, because Invoke needs
                        // a handle.
                        form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible && f.IsHandleCreated && (fits == null || fits(f)));
                    }
                    catch (InvalidOperationException)
                    {
                    }
                    if (form != null)
                    {
                        // A short pause gives the form time to finish showing before act touches
                        // it.
                        Thread.Sleep(100);
                        // Invoke runs act on the thread that owns the form and blocks until act
                        // returns its string.
                        return (string)form.Invoke(new Func<string>(() => act(form)));
                    }
                    Thread.Sleep(50);
                }
                // After 60 seconds with no matching form, the task faults with this exception.
                throw new TimeoutException(typeof(T).Name + " was not shown");
            });
        }

        /// <summary>
        /// Answers a ScrollableMessageBox with the button of that text; the task gives its text.
        /// </summary>
        public static Task<string> Answer(string button)
        {
            return WhenShown<ScrollableMessageBox>(box =>
            {
                // The result is the title and message joined by a bar, as in "Title|message".
                string text = box.Text + "|" + Get<TextBox>(box, "txtMessage").Text;
                // The button is matched by its exact text inside pnlButtons, and Single fails
                // unless exactly one button matches.
                box.Controls.Find("pnlButtons", true)[0].Controls.OfType<Button>().Single(b => b.Text == button).PerformClick();
                return text;
            });
        }

        /// <summary>
        /// Closes the framework's own message box; the task gives its message.
        /// </summary>
        public static Task<string> CloseMessageBox()
        {
            return WhenShown<Form>(box =>
            {
                // The message is read from a non-public field of the box by reflection, and the
                // box is then closed.
                string text = (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
                box.Close();
                return text;
            }, f => f.GetType().Name == "MessageBoxForm");
        }

        public static T Field<T>(object owner, string name)
        {
            // GetField with these flags finds non-public fields declared on the runtime type
            // itself, not on its base classes.
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        public static string RepositoryRoot()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "stubs", "server")))
            {
                // BaseDirectory ends with a separator. Without TrimEnd, GetDirectoryName would
                // return the same folder and the loop would not climb.
                dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            }
            return dir;
        }
    }

    /// <summary>
    /// The server replacement from stubs/server, started on 127.0.0.1 for the tests that need it,
    /// with its shipped data file and a drawings root of its own.
    /// </summary>
    public sealed class ServerFixture : IDisposable
    {
        private readonly Process server;

        public string Url { get; }
        /// <summary>
        /// The server gets a fresh temp folder as its drawings root, separate from the tests' own
        /// folders.
        /// </summary>
        public string DrawingsRoot { get; } = Support.NewFolder();

        public ServerFixture()
        {
            // Port 0 lets the system pick a free port. The listener is stopped so the server can
            // bind that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Url = "http://127.0.0.1:" + port + "/";

            string project = Path.Combine(Support.RepositoryRoot(), "stubs", "server");
            // The build runs to completion first, so the dll started on the next line exists.
            Dotnet("build -v q \"" + project + "\"").WaitForExit();
            server = Dotnet("\"" + Path.Combine(project, "bin", "Debug", "net10.0", "Server.dll") + "\" --urls " + Url + " --drawings-root \"" + DrawingsRoot + "\"");

            var watch = Stopwatch.StartNew();
            using (var client = new System.Net.Http.HttpClient())
            {
                while (true)
                {
                    // Failures are retried every half second for up to three minutes while the
                    // server process lives. After that, or once it has exited, the exception
                    // escapes and the fixture fails.
                    try
                    {
                        // The server counts as ready once the drawing endpoint returns a success
                        // status.
                        client.GetAsync(Url + "drawing?fileName=none").Result.EnsureSuccessStatusCode();
                        return;
                    }
                    catch (Exception) when (watch.Elapsed < TimeSpan.FromMinutes(3) && !server.HasExited)
                    {
                        Thread.Sleep(500);
                    }
                }
            }
        }

        private static Process Dotnet(string arguments)
        {
            var start = new ProcessStartInfo("dotnet", arguments) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            // Variables starting with MSBuild are removed from the child's environment, so values
            // set in the test host's environment do not reach the nested dotnet run.
            foreach (string name in start.EnvironmentVariables.Keys.Cast<string>().Where(n => n.StartsWith("MSBuild", StringComparison.OrdinalIgnoreCase)).ToList())
            {
                start.EnvironmentVariables.Remove(name);
            }
            Process process = Process.Start(start);
            // The handlers discard the output. Reading both streams keeps the redirected pipes
            // drained, so the child never blocks on a full pipe.
            process.OutputDataReceived += (s, e) => { };
            process.ErrorDataReceived += (s, e) => { };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            return process;
        }

        public void Dispose()
        {
            // The server is killed at disposal, which comes after the last test of the collection.
            server.Kill();
        }
    }

    /// <summary>
    /// Tests marked with the "server" collection share one ServerFixture, created before the first
    /// of them runs.
    /// </summary>
    [CollectionDefinition("server")]
    public class ServerCollection : ICollectionFixture<ServerFixture>
    {
    }
}
