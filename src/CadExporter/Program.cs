using System;
using System.Collections.Generic;
using System.IO.Pipes;
using System.Timers;
using System.Windows.Forms;

namespace CadExporter
{
    static class Program
    {
        /// <summary>
        /// All three timeouts are in milliseconds.
        /// </summary>
        static readonly int TIMEOUT_CLIENT = 500;
        static readonly int TIMEOUT_SERVER = 9000;
        static readonly int TIMEOUT_TIMER = 1200;
        static bool AcceptConnections = true;
        static NamedPipeServerStream PipeServer;
        static readonly object PipeLock = new object();
        static System.Timers.Timer WaitForConnectionTimer;


        /// <summary>
        /// Entry point of the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // Null means the path was handed to the running instance, so this launch exits without
            // showing a form.
            List<string> files = CheckForOtherExporterInstances(args);
            if (files == null)
            {
                return;
            }

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            var form = new SubmitPreview();
            if (!form.LoadFiles(files))
            {
                // form contains message box telling what the problem is
                return;
            }
            form.LoadProjects();

            Application.Run(form);
        }

        static List<string> CheckForOtherExporterInstances(string[] args)
        {
            if (args.Length == 0)
            {
                // Without arguments there is nothing to share, so no pipe is created and the form
                // starts empty.
                return new List<string>();
            }

            string path = args[0];

            if (SendPathToExistingInstance(path))
            {
                // batch file? or supplied more than one file?  Just exit.
                return null;
            }

            try
            {
                return CreatePipe(path);
            }
            catch (System.IO.IOException)
            {
                // An IOException here usually means another launch created the pipe first, so this
                // path is offered to that instance before falling back to handling it alone.
                if (SendPathToExistingInstance(path))
                {
                    return null;
                }

                // In any event, the current instance was about to die - use the path given to us by the command line
                return new List<string>() { path };
            }
        }

        static bool SendPathToExistingInstance(string filename)
        {
            try
            {
                // if there is already an instance, sending this request should get it.  If not, we create a new pipeServer
                using (NamedPipeClientStream nClient = new NamedPipeClientStream(".", "CadExporterOneAndOnlyPipe", PipeDirection.Out))
                {
                    // Waits at most TIMEOUT_CLIENT ms; if no server is listening, this throws and
                    // the method returns false.
                    nClient.Connect(TIMEOUT_CLIENT);

                    using (System.IO.StreamWriter nWriter = new System.IO.StreamWriter(nClient))
                    {
                        nWriter.WriteLine(filename);
                    }
                    return true;
                }
            }
            catch (Exception)
            {
                // currently this function is just used to check if there is already a client.  That said, there is no error here,
                // so we don't really need to report this.
                return false;
            }

        }

        static List<string> CreatePipe(string path)
        {
            // If the pipe isn't busy, we're the only instance running
            List<string> arguments = new List<string>() { path };
            StartTimer();

            while (AcceptConnections)
            {
                // Only one server instance may exist at a time, so a fresh one is created for each
                // sender after the previous one is disposed.
                using (PipeServer = new NamedPipeServerStream("CadExporterOneAndOnlyPipe", PipeDirection.In, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous))
                {
                    bool foundConnection = false;

                    try
                    {
                        // the callback is just to have an async call.  We don't actually take any action in that function, though.
                        // Instead, we just wait and then check to see if the result returned true, which would suggest that the pipe
                        // has a connection (i.e. the other instance has passed in a path).
                        IAsyncResult result = PipeServer.BeginWaitForConnection((IAsyncResult ar) => { }, null);
                        // The wait can last up to TIMEOUT_SERVER, but the timer normally closes
                        // the pipe after TIMEOUT_TIMER first; that makes this wait or
                        // EndWaitForConnection fail, and the catch below turns it into "no
                        // connection", ending the loop.
                        foundConnection = result.AsyncWaitHandle.WaitOne(TIMEOUT_SERVER, true);
                        PipeServer.EndWaitForConnection(result);
                    }
                    catch (Exception)
                    {
                        // The found connection will be false, so we do as we're told
                        foundConnection = false;
                    }

                    if (foundConnection)
                    {
                        // The timer closes the pipe under the same lock, so the pipe stays open while
                        // the line is read; once the timer has closed it, there is nothing to read.
                        lock (PipeLock)
                        {
                            if (AcceptConnections)
                            {
                                // Stop the timer from destroying the connection
                                RestartTimer();

                                using (System.IO.StreamReader reader = new System.IO.StreamReader(PipeServer))
                                {
                                    string arg = reader.ReadLine();
                                    // ReadLine returns null when the sender disconnected without writing a
                                    // line, so nothing is added.
                                    if (arg != null)
                                    {
                                        arguments.Add(arg);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // stop accepting connections: we're done!
                        AcceptConnections = false;
                    }
                }
            }

            return arguments;
        }

        static void StartTimer()
        {
            WaitForConnectionTimer = new System.Timers.Timer();
            WaitForConnectionTimer.Elapsed += new ElapsedEventHandler(DisposePipeServer);
            WaitForConnectionTimer.Interval = TIMEOUT_TIMER;
            WaitForConnectionTimer.Enabled = true;
        }

        /// <summary>
        /// The WaitForConnection of the pipe is thread-blocking.  Since there is only one thread of the program running, it's helpful if it gets
        /// halted during the few seconds we wait for incoming information.  We do that here.
        /// </summary>
        static void RestartTimer()
        {
            if (WaitForConnectionTimer != null)
            {
                WaitForConnectionTimer.Enabled = false;
                WaitForConnectionTimer = null;
            }
            StartTimer();
        }

        /// <summary>
        /// Terminates our wait for another instance of CadExporter to pass in a path
        /// </summary>
        static void DisposePipeServer(object sender, EventArgs e)
        {
            if (WaitForConnectionTimer != null)
            {
                // Disabling first keeps the timer from firing again while the pipe is being torn
                // down.
                WaitForConnectionTimer.Enabled = false;
            }


            lock (PipeLock)
            {
                if (AcceptConnections)
                {
                    // Elapsed fires on a thread-pool thread; the flag makes sure the pipe is closed
                    // only once and stops the loop in CreatePipe from opening a new server.
                    AcceptConnections = false;
                    if (PipeServer != null)
                    {
                        PipeServer.Close();
                        PipeServer.Dispose();
                        PipeServer = null;
                    }
                }
            }
        }
    }
}
