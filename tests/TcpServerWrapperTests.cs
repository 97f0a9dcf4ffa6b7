/*
 * Tests TcpServerWrapper over loopback: receiving from a client, sending to everyone or to one
 * address, admitting only registered addresses, broadcasting while clients come and go, closing
 * every client on Dispose, and reading the port from an XML file. Each test takes a free port and
 * waits for ConnectionStatusChanged to report listening before it connects. The server is disposed
 * in finally.
 */
using RentaZa.Comman;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

namespace RentaZa.Tests
{
    public class TcpServerWrapperTests
    {
        /// <summary>
        /// Reads exactly length bytes, looping because one Read may return fewer. The five-second
        /// ReceiveTimeout turns a send that never comes into an exception instead of a hang.
        /// </summary>
        private static string ReadText(TcpClient client, int length)
        {
            var buffer = new byte[length];
            int read = 0;
            client.ReceiveTimeout = 5000;
            while (read < length)
                read += client.GetStream().Read(buffer, read, length - read);
            return Encoding.ASCII.GetString(buffer);
        }

        [Fact]
        public void ReceivesFromAClientAndSendsToOneOrAll()
        {
            int port = Ui.FreePort();
            var server = new TcpServerWrapper(port);
            var received = new ManualResetEvent(false);
            string text = null;
            int fromPort = 0;
            // The handler sets text and fromPort before signalling received, so the test reads
            // them only after WaitOne returns.
            server.DataReceived += (s, e) => { text = Encoding.ASCII.GetString(e.Data); fromPort = e.Port; received.Set(); };
            var listening = new ManualResetEvent(false);
            server.ConnectionStatusChanged += isListening => { if (isListening) listening.Set(); };
            server.Start();
            Assert.True(listening.WaitOne(5000));
            try
            {
                using (var client = new TcpClient())
                {
                    client.Connect(IPAddress.Loopback, port);
                    client.GetStream().Write(Encoding.ASCII.GetBytes("alarm"), 0, 5);
                    Assert.True(received.WaitOne(5000));
                    Assert.Equal("alarm", text);
                    // The port reported with the data is this client's own local port.
                    Assert.Equal(((IPEndPoint)client.Client.LocalEndPoint).Port, fromPort);

                    server.SendData("to all");
                    Assert.Equal("to all", ReadText(client, 6));
                    // Sending to the loopback address reaches this client, the only one connected.
                    server.SendData("to one", IPAddress.Loopback);
                    Assert.Equal("to one", ReadText(client, 6));
                }
            }
            finally
            {
                server.Dispose();
            }
        }

        /// <summary>
        /// A server listening with its client list, started.
        /// </summary>
        private static TcpServerWrapper Listening(int port, Action<TcpServerWrapper> before = null)
        {
            var server = new TcpServerWrapper(port);
            // before runs ahead of Start, so settings and handlers are in place before any client
            // can connect.
            before?.Invoke(server);
            var listening = new ManualResetEvent(false);
            server.ConnectionStatusChanged += isListening => { if (isListening) listening.Set(); };
            server.Start();
            Assert.True(listening.WaitOne(5000));
            return server;
        }

        [Fact]
        public void ClientAddressesRegisteredBeforeTheStartAreLetIn()
        {
            int port = Ui.FreePort();
            var received = new ManualResetEvent(false);
            TcpServerWrapper server = Listening(port, before =>
            {
                before.ListenOnlyForRegisteredClientIp = true;
                before.RegisterClientIps(new List<string> { "127.0.0.1" });
                before.DataReceived += (s, e) => received.Set();
            });
            try
            {
                using (var client = new TcpClient())
                {
                    client.Connect(IPAddress.Loopback, port);
                    client.GetStream().Write(Encoding.ASCII.GetBytes("alarm"), 0, 5);
                    Assert.True(received.WaitOne(5000));
                }
            }
            finally
            {
                server.Dispose();
            }
        }

        /// <summary>
        /// Clients come and go while everyone is sent to, and a stop closes every client still
        /// connected.
        /// </summary>
        [Fact]
        public void BroadcastsGoOnWhileClientsComeAndGoAndAStopClosesEveryClient()
        {
            int port = Ui.FreePort();
            TcpServerWrapper server = Listening(port);
            var clients = new List<TcpClient>();
            try
            {
                // 200 clients connect and close on another thread while this thread keeps
                // broadcasting, so sends meet a client list that changes under them.
                var churn = new Thread(() =>
                {
                    for (int i = 0; i < 200; i++)
                        using (var passing = new TcpClient())
                            passing.Connect(IPAddress.Loopback, port);
                });
                churn.Start();
                while (churn.IsAlive)
                    server.SendData("x");

                for (int i = 0; i < 10; i++)
                {
                    var client = new TcpClient();
                    client.Connect(IPAddress.Loopback, port);
                    clients.Add(client);
                }
                // Every client is in the server's list once a broadcast reaches it.
                Assert.True(SpinWait.SpinUntil(() => { server.SendData("r"); Thread.Sleep(20); return clients.All(c => c.Available > 0); }, 5000));
                server.Dispose();
                foreach (TcpClient client in clients)
                {
                    client.ReceiveTimeout = 5000;
                    var buffer = new byte[64];
                    // Each loop ends only when Read returns 0 because Dispose closed the
                    // connection. The timeout makes a client left open fail the test.
                    while (client.GetStream().Read(buffer, 0, buffer.Length) > 0)
                    {
                    }
                }
            }
            finally
            {
                // Dispose runs a second time here on the normal path, so a repeated Dispose must
                // not throw.
                server.Dispose();
                clients.ForEach(c => c.Close());
            }
        }

        [Fact]
        public void PortComesFromTheConfigFileAndFallsBackWhenOutOfRange()
        {
            string file = Path.GetTempFileName();
            try
            {
                File.WriteAllText(file, "<TcpServer>\n  <Port>7001</Port>\n  <QueueSize>10</QueueSize>\n  <BufferSize>4096</BufferSize>\n</TcpServer>");
                // The port is taken from the file, not from the 5555 passed in.
                Assert.Equal(7001, new TcpServerWrapper(file, 5555).Port);

                File.WriteAllText(file, "<TcpServer><Port>70000</Port></TcpServer>");
                // 70000 is above the highest TCP port, 65535, so the port falls back to 8889
                // rather than to the 5555 passed in.
                Assert.Equal(8889, new TcpServerWrapper(file, 5555).Port);
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
