/*
 * Starts a background thread that connects as a client to a local named pipe, reads it line by
 * line and publishes UninstallAntiRansomwareWatcherEvent whenever a line reads "uninstallNow".
 * When the application exits, the thread is aborted.
 */
using AntiRansomware.Events;
using Caliburn.Micro;
using System;
using System.IO.Pipes;
using System.Threading;
using System.Windows;

namespace AntiRansomware.Service
{
    public class PipeWatchService : IDisposable
    {
        private Thread _pipeWatchThread;
        private readonly IEventAggregator _eventAggregator;

        public PipeWatchService(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
        }

        public void Initialise()
        {
            Application.Current.Exit += Current_Exit;
            PipeWatch();
        }

        private void Current_Exit(object sender, ExitEventArgs e)
        {
            _pipeWatchThread?.Abort();
        }

        private void PipeWatch()
        {
            _pipeWatchThread = new Thread(() =>
            {
                using (var pipe = new NamedPipeClientStream(".", "AntiRansomewarePipe", PipeDirection.In))
                {
                    // Connect has no timeout, so the thread waits here until a server opens the
                    // pipe.
                    pipe.Connect();

                    using (var reader = new System.IO.StreamReader(pipe))
                    {
                        string line;
                        // ReadLine returns null once the server closes its end, which ends the
                        // loop and the thread. Any line other than the command is ignored.
                        while ((line = reader.ReadLine()) != null)
                        {
                            if (line == "uninstallNow")
                            {
                                // PublishOnCurrentThread runs the handlers on this pipe thread,
                                // not on the UI thread.
                                _eventAggregator.PublishOnCurrentThread(new UninstallAntiRansomwareWatcherEvent());
                            }
                        }
                    }
                }
            });

            _pipeWatchThread.Start();
        }

        public void Dispose()
        {
            Application.Current.Exit -= Current_Exit;
        }
    }
}
