// Stand-in for one CCTV recorder (a user, a password and some channels): no recorder can be had
// here. The SDK stand-ins (stubs/RecorderLink) log in to it over TCP with its own protocol of
// plain text lines.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace RecorderStandIn
{
    /// <summary>
    /// A recorder on a loopback port. Each request is one line and gets one answer line:
    ///   login USER PASSWORD            ok CHANNELS, or refused REASON and the connection closes
    ///   search CH FROM TO              ok FROM TO: one continuous recording over the span asked
    ///   live CH STREAM, playback CH FROM TO, download CH FROM TO, ptz CH COMMAND...   ok
    ///   logout                         ok, and the connection closes
    /// Any other request, a channel outside 1..CHANNELS or a request before login is answered
    /// "refused REASON". Times are yyyy-MM-ddTHH:mm:ss. At any time the recorder may send every
    /// logged-in connection a line "alarm CH TYPE start|stop".
    /// </summary>
    public class Recorder
    {
        private readonly int port;
        private readonly string user;
        private readonly string password;
        private readonly int channels;
        private readonly List<string> requests = new List<string>();
        private readonly List<Connection> loggedIn = new List<Connection>();
        private TcpListener listener;

        /// <summary>
        /// Gets each request as it is logged, on the connection's thread.
        /// </summary>
        public event Action<string> RequestLogged;

        public Recorder(int port, string user, string password, int channels)
        {
            this.port = port;
            this.user = user;
            this.password = password;
            this.channels = channels;
        }

        /// <summary>
        /// What the SDKs asked, oldest first: "login USER" (with " refused" when refused) and every
        /// other request line as received after login.
        /// </summary>
        public string[] Requests
        {
            get { lock (requests) return requests.ToArray(); }
        }

        public void Start()
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Stop();
            DropAll();
        }

        public void PushAlarm(int channel, int alarmType, bool start)
        {
            foreach (Connection connection in LoggedIn())
                connection.Send("alarm " + channel + " " + alarmType + (start ? " start" : " stop"));
        }

        /// <summary>
        /// Closes every logged-in connection, as a recorder that loses its network does.
        /// </summary>
        public void DropAll()
        {
            foreach (Connection connection in LoggedIn())
                connection.Close();
        }

        private Connection[] LoggedIn()
        {
            lock (loggedIn) return loggedIn.ToArray();
        }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    var connection = new Connection(listener.AcceptTcpClient());
                    new Thread(() => Serve(connection)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException)
            {
                // Stopped.
            }
            catch (ObjectDisposedException)
            {
                // Stopped.
            }
        }

        private void Serve(Connection connection)
        {
            try
            {
                string line;
                bool close = false;
                while (!close && (line = connection.Reader.ReadLine()) != null)
                    connection.Send(Answer(connection, line.Split(' '), out close));
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            lock (loggedIn) loggedIn.Remove(connection);
            connection.Close();
        }

        private string Answer(Connection connection, string[] words, out bool close)
        {
            close = false;
            bool isLoggedIn;
            lock (loggedIn) isLoggedIn = loggedIn.Contains(connection);
            if (words[0] == "login" && !isLoggedIn)
            {
                bool right = words.Length == 3 && words[1] == user && words[2] == password;
                Log("login " + (words.Length > 1 ? words[1] : "") + (right ? "" : " refused"));
                close = !right;
                if (!right)
                    return "refused wrong user name or password";
                lock (loggedIn) loggedIn.Add(connection);
                return "ok " + channels;
            }
            if (!isLoggedIn)
                return "refused not logged in";
            Log(string.Join(" ", words));
            if (words[0] == "logout")
            {
                close = true;
                return "ok";
            }
            int channel;
            if (words.Length < 2 || !int.TryParse(words[1], out channel) || channel < 1 || channel > channels)
                return "refused no channel " + (words.Length > 1 ? words[1] : "");
            switch (words[0])
            {
                case "search":
                    return words.Length == 4 ? "ok " + words[2] + " " + words[3] : "refused no span";
                case "live":
                case "playback":
                case "download":
                case "ptz":
                    return "ok";
                default:
                    return "refused unknown request " + words[0];
            }
        }

        private void Log(string request)
        {
            lock (requests) requests.Add(request);
            RequestLogged?.Invoke(request);
        }

        private class Connection
        {
            private readonly TcpClient client;
            private readonly StreamWriter writer;
            public readonly StreamReader Reader;

            public Connection(TcpClient client)
            {
                this.client = client;
                Reader = new StreamReader(client.GetStream(), Encoding.UTF8);
                writer = new StreamWriter(client.GetStream(), new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" };
            }

            public void Send(string line)
            {
                try
                {
                    lock (writer) writer.WriteLine(line);
                }
                catch (IOException)
                {
                    // The other end has gone; its reader ends the connection.
                }
                catch (ObjectDisposedException)
                {
                }
            }

            public void Close()
            {
                client.Close();
            }
        }
    }
}
