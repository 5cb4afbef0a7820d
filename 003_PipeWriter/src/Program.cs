using System;
using System.Threading.Tasks;
using System.IO;
using System.IO.Pipes;




namespace PipeWriter
{
    public class Program
    {
        static void Main(string[] args)
        {
            var t = new Task(SendRequestThroughPipe);

            t.Start();
            // Wait returns after at most 3000 ms whether or not the task finished; Main then
            // exits, so a blocked WaitForConnection is abandoned.
            t.Wait(3000);

        }

        static void SendRequestThroughPipe()
        {
            using (NamedPipeServerStream pipeServer = new NamedPipeServerStream("AntiRansomewarePipe", PipeDirection.Out))
            {

                // Blocks until a client connects; with no client the call never returns.
                pipeServer.WaitForConnection();

                try
                {
                    using (StreamWriter sw = new StreamWriter(pipeServer))
                    {
                        // AutoFlush pushes each line into the pipe immediately.
                        sw.AutoFlush = true;

                        sw.WriteLine("uninstallNow");
                    }



                }
                catch (IOException e)
                {
                    Console.WriteLine("ERROR: {0}", e.Message);
                }
            }
        }
    }
}
