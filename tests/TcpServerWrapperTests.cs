using RentaZa.Comman;
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

namespace RentaZa.Tests
{
    public class TcpServerWrapperTests
    {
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
                    Assert.Equal(((IPEndPoint)client.Client.LocalEndPoint).Port, fromPort);

                    server.SendData("to all");
                    Assert.Equal("to all", ReadText(client, 6));
                    server.SendData("to one", IPAddress.Loopback);
                    Assert.Equal("to one", ReadText(client, 6));
                }
            }
            finally
            {
                server.Dispose();
            }
        }

        [Fact]
        public void PortComesFromTheConfigFileAndFallsBackWhenOutOfRange()
        {
            string file = Path.GetTempFileName();
            try
            {
                File.WriteAllText(file, "<TcpServer>\n  <Port>7001</Port>\n  <QueueSize>10</QueueSize>\n  <BufferSize>4096</BufferSize>\n</TcpServer>");
                Assert.Equal(7001, new TcpServerWrapper(file, 5555).Port);

                File.WriteAllText(file, "<TcpServer><Port>70000</Port></TcpServer>");
                Assert.Equal(8889, new TcpServerWrapper(file, 5555).Port);
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
