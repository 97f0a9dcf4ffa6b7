/*
 * Describes how to open one video stream: whether it is live, the recorder's address, port and
 * credentials, the channel and stream type, the on-screen player rectangle and a playback time
 * window. Both classes are serializable property bags. Their static factory methods copy each
 * argument into a new instance without validation.
 */
using System;
using System.Windows;

namespace RentaZa.ExternalRecorder
{
    [Serializable]
    public class StreamInfo
    {
        /// <summary>
        /// parentPort defaults to 0 and clientType to 1 when they are omitted. Port and channel
        /// stay as the strings given, unparsed.
        /// </summary>
        public static StreamInfo GetStreamInfoAllProperty(int isLive, string _nvtNVRType, string _iPAddress, string _port, string _userName, string _password, string _channelNo, string _streamType, PlayerLocation _playerLocation, DateTime _playBackStartTime, DateTime _playBackEndTime, int parentPort=0, int clientType = 1)
        {
            StreamInfo _objStreamInfo = new StreamInfo
            {
                IsLive = isLive,
                nvtNVRType = _nvtNVRType,
                ChannelNO = _channelNo,
                IPAddress = _iPAddress,
                ClientType = clientType,
                Port = _port,
                ParentPort = parentPort,
                StreamType = _streamType,
                userName = _userName,
                Password = _password,
                PlayBackStartTime = _playBackStartTime,
                PlayBackEndTime = _playBackEndTime,
                playerLocation = _playerLocation,
            };

            return _objStreamInfo;
        }
        public int IsLive { get; set; }

        public int ParentPort { get; set; }
        public int ClientType { get; set; }

        public string nvtNVRType { get; set; }

        public string IPAddress { get; set; }

        public string Port { get; set; }
        public string userName { get; set; }
        public string Password { get; set; }
        public string ChannelNO { get; set; }
        public string StreamType { get; set; }
        public PlayerLocation playerLocation { get; set; }

        /// <summary>
        /// Both times are always set through the factory, even when IsLive marks a live stream.
        /// </summary>
        public DateTime PlayBackStartTime { get; set; }
        public DateTime PlayBackEndTime { get; set; }

   


    }

    [Serializable]
    public class PlayerLocation
    {
        /// <summary>
        /// Arguments map in order, so (10, 20, 640, 480) gives X=10, Y=20, B=640 and H=480.
        /// </summary>
        public static PlayerLocation GetPlayerLocationAllProperty(int x, int y, int b, int h)
        {
            PlayerLocation _objPlayerLocation = new PlayerLocation(){ X = x, Y = y, B = b, H = h};

            return _objPlayerLocation;
        }
        public int X { get; set; }
        public int Y { get; set; }

        public int B { get; set; }

        public int H { get; set; }
    }
}
