// The SDK stand-ins' side of the recorder stand-in (stubs/RecorderStandIn/Recorder.cs describes the
// protocol), shared by stubs/NetSDKCS, stubs/NetDevSDK and stubs/HikVision: the vendor SDKs and
// their recorders can't be had here. A login is a connection to the recorder; a video is drawn as a
// plain picture, since the recorder sends no video.
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace RecorderLink
{
    /// <summary>
    /// One logged-in connection. Its reader thread passes the recorder's alarms to Alarm and the
    /// loss of the connection to Dropped, so the SDK callbacks run on that thread.
    /// </summary>
    public class Link
    {
        private static readonly Dictionary<IntPtr, object> handles = new Dictionary<IntPtr, object>();
        private static int lastHandle = 1000;

        public readonly IntPtr Handle;
        public readonly string Sdk;
        public readonly string Host;
        public readonly int Port;
        public int Channels;
        public int ReplyMilliseconds = 5000;
        /// <summary>
        /// Channel, alarm type, and true for a start.
        /// </summary>
        public Action<int, int, bool> Alarm;
        public Action Dropped;

        private readonly TcpClient client;
        private readonly StreamWriter writer;
        private readonly BlockingCollection<string> replies = new BlockingCollection<string>();
        private readonly List<Video> videos = new List<Video>();
        private readonly object askLock = new object();
        private volatile bool closing;

        private Link(string sdk, string host, int port, TcpClient client)
        {
            Sdk = sdk;
            Host = host;
            Port = port;
            this.client = client;
            writer = new StreamWriter(client.GetStream(), new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" };
            Handle = NewHandle(this);
        }

        public static IntPtr NewHandle(object owner)
        {
            lock (handles)
            {
                IntPtr handle = (IntPtr)(++lastHandle);
                handles[handle] = owner;
                return handle;
            }
        }

        /// <summary>
        /// The login, video or search a handle stands for, or null.
        /// </summary>
        public static T Find<T>(IntPtr handle) where T : class
        {
            object owner;
            lock (handles) handles.TryGetValue(handle, out owner);
            return owner as T;
        }

        public static void Forget(IntPtr handle)
        {
            lock (handles) handles.Remove(handle);
        }

        /// <summary>
        /// Connects (waiting at most connectMilliseconds for each of tries attempts) and logs in.
        /// Null on failure, with the reason in error.
        /// </summary>
        public static Link Login(string sdk, string host, int port, string user, string password, int connectMilliseconds, int tries, out string error)
        {
            TcpClient client = null;
            for (int attempt = 0; client == null && attempt < Math.Max(tries, 1); attempt++)
            {
                var trying = new TcpClient();
                try
                {
                    if (trying.ConnectAsync(host, port).Wait(connectMilliseconds))
                        client = trying;
                }
                catch (AggregateException)
                {
                }
                if (client == null)
                    trying.Close();
            }
            if (client == null)
            {
                error = "no recorder at " + host + ":" + port;
                return null;
            }
            var link = new Link(sdk, host, port, client);
            new Thread(link.Read) { IsBackground = true }.Start();
            string reply;
            if (!link.Ask("login " + user + " " + password, out reply))
            {
                link.Close();
                error = reply;
                return null;
            }
            link.Channels = int.Parse(reply);
            error = "";
            return link;
        }

        /// <summary>
        /// Sends one request and waits for its answer. True for "ok", with the rest of the answer in
        /// reply; false with the reason in reply.
        /// </summary>
        public bool Ask(string request, out string reply)
        {
            lock (askLock)
            {
                try
                {
                    writer.WriteLine(request);
                }
                catch (Exception e) when (e is IOException || e is ObjectDisposedException)
                {
                    reply = "the link to the recorder is lost";
                    return false;
                }
                if (!replies.TryTake(out reply, ReplyMilliseconds))
                {
                    reply = "no answer from the recorder";
                    return false;
                }
            }
            bool ok = reply == "ok" || reply.StartsWith("ok ");
            reply = reply.Substring(reply.IndexOf(' ') + 1);
            return ok;
        }

        public Video Play(int channel, IntPtr window, DateTime begin, DateTime end, bool live)
        {
            var video = new Video(this, channel, window, begin, end, live);
            lock (videos) videos.Add(video);
            return video;
        }

        public void Stopped(Video video)
        {
            lock (videos) videos.Remove(video);
        }

        /// <summary>
        /// Logs out and closes the connection without reporting it dropped.
        /// </summary>
        public void Logout()
        {
            string reply;
            closing = true;
            Ask("logout", out reply);
            Close();
        }

        public void Close()
        {
            closing = true;
            Forget(Handle);
            Video[] playing;
            lock (videos) playing = videos.ToArray();
            foreach (Video video in playing)
                video.Stop();
            client.Close();
        }

        /// <summary>
        /// Closes every login of one SDK (its cleanup).
        /// </summary>
        public static void CloseAll(string sdk)
        {
            List<Link> links = new List<Link>();
            lock (handles)
                foreach (object owner in handles.Values)
                    if (owner is Link && ((Link)owner).Sdk == sdk)
                        links.Add((Link)owner);
            foreach (Link link in links)
                link.Close();
        }

        private void Read()
        {
            try
            {
                var reader = new StreamReader(client.GetStream(), Encoding.UTF8);
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    string[] words = line.Split(' ');
                    if (words[0] == "alarm" && words.Length == 4)
                        Alarm?.Invoke(int.Parse(words[1]), int.Parse(words[2]), words[3] == "start");
                    else
                        replies.Add(line);
                }
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException)
            {
            }
            replies.CompleteAdding();
            if (closing)
                return;
            Close();
            Dropped?.Invoke();
        }
    }

    /// <summary>
    /// A live, playback or download video of one channel. Its time runs from the start at the rate
    /// (live: the clock). About once a second it draws a picture of the recorder address, channel
    /// and time on the window it was given; a download writes a line of the same per second of the
    /// span to its file instead, ten seconds of video each second.
    /// </summary>
    public class Video
    {
        public readonly IntPtr Handle;
        private readonly Link link;
        private readonly int channel;
        private readonly IntPtr window;
        private readonly DateTime begin;
        private readonly DateTime end;
        private string mode;
        private DateTime at;
        private DateTime since = DateTime.UtcNow;
        private double rate = 1;
        private bool paused;
        private System.Threading.Timer timer;
        private Stream file;
        private DateTime written;
        private byte[] shown;

        public Video(Link link, int channel, IntPtr window, DateTime begin, DateTime end, bool live)
        {
            this.link = link;
            this.channel = channel;
            this.window = window;
            this.begin = at = begin;
            this.end = end;
            mode = live ? "live" : "playback";
            Handle = Link.NewHandle(this);
            timer = new System.Threading.Timer(_ => Draw(), null, 0, 1000);
        }

        public bool Live
        {
            get { return mode == "live"; }
        }

        public void Download(string path)
        {
            timer.Dispose();
            file = File.Create(path);
            written = begin.AddSeconds(-1);
            mode = "download";
            rate = 10;
            timer = new System.Threading.Timer(_ => Write(), null, 0, 100);
        }

        /// <summary>
        /// Playback time, kept between the start and the end.
        /// </summary>
        public DateTime Time
        {
            get
            {
                lock (this)
                {
                    if (mode == "live")
                        return DateTime.Now;
                    DateTime time = paused ? at : at.AddSeconds((DateTime.UtcNow - since).TotalSeconds * rate);
                    return time < begin ? begin : time > end ? end : time;
                }
            }
        }

        /// <summary>
        /// Times the normal speed; below zero plays backward.
        /// </summary>
        public double Rate
        {
            get { return rate; }
            set { lock (this) { at = Time; since = DateTime.UtcNow; rate = value; } }
        }

        public void Pause(bool pause)
        {
            lock (this)
            {
                at = Time;
                since = DateTime.UtcNow;
                paused = pause;
            }
        }

        /// <summary>
        /// Pauses and moves by frames; the picture changes once a second, so a frame is a second.
        /// </summary>
        public void Step(int frames)
        {
            lock (this)
            {
                Pause(true);
                at = Time.AddSeconds(frames);
            }
        }

        public void Stop()
        {
            timer.Dispose();
            lock (this)
            {
                if (file != null)
                    file.Dispose();
            }
            Link.Forget(Handle);
            link.Stopped(this);
        }

        /// <summary>
        /// Writes the picture last drawn to a JPEG file; false before the first.
        /// </summary>
        public bool Capture(string path)
        {
            byte[] picture = shown;
            if (picture == null)
                return false;
            File.WriteAllBytes(path, picture);
            return true;
        }

        private string Caption(DateTime time)
        {
            return link.Host + ":" + link.Port + "\nchannel " + channel + "\n" + mode + " " + time.ToString("yyyy-MM-dd HH:mm:ss");
        }

        /// <summary>
        /// Draws on the window's control on the control's own thread (libgdiplus can't draw text on
        /// two threads at once) and keeps the picture as a JPEG; the control's Text takes the
        /// caption.
        /// </summary>
        private void Draw()
        {
            Control control = Control.FromHandle(window);
            if (control == null)
                return;
            string caption = Caption(Time);
            try
            {
                control.BeginInvoke((MethodInvoker)delegate
                {
                    var picture = new Bitmap(Math.Max(control.Width, 160), Math.Max(control.Height, 120));
                    using (Graphics graphics = Graphics.FromImage(picture))
                    {
                        graphics.Clear(Color.Black);
                        graphics.DrawString(caption, control.Font, Brushes.White, 8, 8);
                    }
                    using (var jpeg = new MemoryStream())
                    {
                        picture.Save(jpeg, ImageFormat.Jpeg);
                        shown = jpeg.ToArray();
                    }
                    Image old = control.BackgroundImage;
                    control.BackgroundImageLayout = ImageLayout.Stretch;
                    control.BackgroundImage = picture;
                    control.Text = caption;
                    if (old != null)
                        old.Dispose();
                });
            }
            catch (Exception e) when (e is InvalidOperationException || e is ObjectDisposedException)
            {
                // The control has gone or has no window yet: this picture is not shown.
            }
        }

        private void Write()
        {
            lock (this)
            {
                DateTime time = Time;
                for (; written < time && file.CanWrite; written = written.AddSeconds(1))
                {
                    byte[] line = Encoding.UTF8.GetBytes(Caption(written.AddSeconds(1)).Replace('\n', ' ') + "\n");
                    file.Write(line, 0, line.Length);
                }
                if (time >= end)
                {
                    file.Dispose();
                    timer.Dispose();
                }
            }
        }
    }
}
