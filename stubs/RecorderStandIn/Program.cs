// Stand-in for a CCTV recorder (NVR), as a program: no recorder can be had here, so this one is
// started by hand to give the drivers a recorder to log in to (Recorder.cs has the protocol).
using System;
using System.Threading;

namespace RecorderStandIn
{
    /// <summary>
    /// RecorderStandIn.exe PORT USER PASSWORD CHANNELS: serves one recorder on 127.0.0.1:PORT and
    /// prints each request. Standard input takes "alarm CHANNEL TYPE start|stop" (pushed to every
    /// logged-in connection) and "drop" (closes them all).
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port, channels;
            if (args.Length != 4 || !int.TryParse(args[0], out port) || !int.TryParse(args[3], out channels))
            {
                Console.Error.WriteLine("usage: RecorderStandIn.exe PORT USER PASSWORD CHANNELS");
                return 2;
            }
            var recorder = new Recorder(port, args[1], args[2], channels);
            recorder.RequestLogged += Console.WriteLine;
            recorder.Start();
            Console.WriteLine("recorder on 127.0.0.1:{0}, user {1}, {2} channels", port, args[1], channels);

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] words = line.Trim().Split(' ');
                int channel, type;
                if (words.Length == 4 && words[0] == "alarm" && int.TryParse(words[1], out channel) && int.TryParse(words[2], out type) && (words[3] == "start" || words[3] == "stop"))
                    recorder.PushAlarm(channel, type, words[3] == "start");
                else if (words[0] == "drop")
                    recorder.DropAll();
                else if (words[0] != "")
                    Console.WriteLine("lines: alarm CHANNEL TYPE start|stop, or drop");
            }
            // Without standard input (started in the background) it serves until it is ended.
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
