using System.IO;
using System.IO.Pipes;

namespace AntiRansomware.Shared
{
    public class PipeHelper
    {
        public const string bringToFront = "BringToFront";
        public const string AntiRansomwarePipeName = "ARPipe";
        public const string AntiRansomwareWatcherPipeName = "ARWPipe";


        public static void SendBringToFrontSignal()
        {
            // Connect() with no timeout blocks until the main app's pipe server accepts, so this
            // call hangs if that app is not running.
            using NamedPipeClientStream pipeClient = new NamedPipeClientStream(AntiRansomwarePipeName);
            pipeClient.Connect();            
            using var sw = new StreamWriter(pipeClient);
            sw.WriteLine(bringToFront);
            sw.Flush();
        }

        public static void SendStopSignal(string stopCode, string pid)
        {
            using NamedPipeClientStream pipeClient = new NamedPipeClientStream(AntiRansomwareWatcherPipeName);
            pipeClient.Connect();            
            using var sw = new StreamWriter(pipeClient);
            // The watcher receives the pid immediately followed by the stop code on one line, with
            // no separator between them.
            sw.WriteLine(pid + stopCode);
            sw.Flush();
        }
    }
}
