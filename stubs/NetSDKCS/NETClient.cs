// Stand-in for the Dahua NetSDK C# wrapper (NetSDKCS): the native SDK and a recorder can't be had
// here, so it works against stubs/RecorderStandIn. Called members only, written from their callers
// (Dahua_NVR_v1_0_0.cs and the wrapper fragment in RentaZa/src/NetSDKCS/NetSDKCS.cs).
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using RecorderLink;

namespace NetSDKCS
{
    /// <summary>
    /// SDK entry points, talking to stubs/RecorderStandIn through RecorderLink. Calls return true
    /// for success, or a handle that is IntPtr.Zero on failure; GetLastError then says why.
    /// </summary>
    public static class NETClient
    {
        /// <summary>
        /// Fixed text lengths used by the structs in NetSDKCS.cs.
        /// </summary>
        public const int MAX_LEN_32 = 32;
        public const int MAX_LEN_128 = 128;

        private const string Sdk = "NetSDK";
        private static bool initialized;
        private static string lastError = string.Empty;
        private static fDisConnectCallBack disConnectCallBack;
        private static IntPtr disConnectUser;
        internal static fMessCallBackEx MessageCallBack;
        internal static IntPtr MessageUser;

        /// <summary>
        /// A lost connection of any login reaches cbDisConnect.
        /// </summary>
        public static bool Init(fDisConnectCallBack cbDisConnect, IntPtr dwUser)
        {
            disConnectCallBack = cbDisConnect;
            disConnectUser = dwUser;
            initialized = true;
            return true;
        }

        /// <summary>
        /// Logs out every login (stopping its videos) and ends the SDK until the next Init.
        /// </summary>
        public static void Cleanup()
        {
            Link.CloseAll(Sdk);
            initialized = false;
        }

        /// <summary>
        /// This stand-in does not log in again by itself, so the callback is never called.
        /// </summary>
        public static void SetAutoReconnect(fHaveReConnectCallBack cbAutoConnect, IntPtr dwUser)
        {
        }

        /// <summary>
        /// Alarms of the logins that called OriginalSDK.CLIENT_StartListenEx reach cbMessage.
        /// </summary>
        public static void SetDVRMessCallBackEx1(fMessCallBackEx cbMessage, IntPtr dwUser)
        {
            MessageCallBack = cbMessage;
            MessageUser = dwUser;
        }

        public static string GetLastError()
        {
            return lastError;
        }

        public static IntPtr LoginWithHighLevelSecurity(string pchDVRIP, ushort wDVRPort, string pchUserName, string pchPassword, EM_LOGIN_SPAC_CAP_TYPE emSpecCap, IntPtr pCapParam, ref NET_DEVICEINFO_Ex deviceInfo)
        {
            if (!initialized)
                return Fail("the SDK is not initialised");
            string error;
            Link link = Link.Login(Sdk, pchDVRIP, wDVRPort, pchUserName, pchPassword, 5000, 1, out error);
            if (link == null)
                return Fail(error);
            link.Dropped = () => Call(link, address => disConnectCallBack?.Invoke(link.Handle, address, link.Port, disConnectUser));
            return link.Handle;
        }

        public static bool Logout(IntPtr lLoginID)
        {
            Link link = Find<Link>(lLoginID);
            if (link != null)
                link.Logout();
            return link != null;
        }

        /// <summary>
        /// The picture is drawn on the control whose handle is hWnd.
        /// </summary>
        public static IntPtr RealPlay(IntPtr lLoginID, int nChannelID, IntPtr hWnd, EM_RealPlayType rType)
        {
            if (!Ask(lLoginID, "live " + nChannelID + " " + (int)rType))
                return IntPtr.Zero;
            return Find<Link>(lLoginID).Play(nChannelID, hWnd, DateTime.Now, DateTime.Now, true).Handle;
        }

        /// <summary>
        /// Stops a live video; a playback handle is refused (StopPlayBack stops it).
        /// </summary>
        public static bool StopRealPlay(IntPtr lRealHandle)
        {
            Video video = Find<Video>(lRealHandle);
            if (video != null && video.Live)
                video.Stop();
            return video != null && video.Live;
        }

        /// <summary>
        /// Stops a playback video; a live handle is refused.
        /// </summary>
        public static bool StopPlayBack(IntPtr lPlayHandle)
        {
            Video video = Find<Video>(lPlayHandle);
            if (video != null && !video.Live)
                video.Stop();
            return video != null && !video.Live;
        }

        /// <summary>
        /// Writes the video's current picture to the file as a JPEG.
        /// </summary>
        public static bool CapturePicture(IntPtr hPlayHandle, string pchPicFileName, EM_NET_CAPTURE_FORMATS eFormat)
        {
            Video video = Find<Video>(hPlayHandle);
            return video != null && video.Capture(pchPicFileName);
        }

        /// <summary>
        /// pValue points to the setting's value (for RECORD_STREAM_TYPE, an int EM_STREAM_TYPE).
        /// The recorder stand-in records one stream, so the setting changes nothing.
        /// </summary>
        public static bool SetDeviceMode(IntPtr lLoginID, EM_USEDEV_MODE emType, IntPtr pValue)
        {
            return Find<Link>(lLoginID) != null;
        }

        /// <summary>
        /// Searches the recorder and sets filecount to the number of records found, at most the
        /// length of nriFileinfo. The answer is awaited as long as any other (not waittime).
        /// </summary>
        public static bool QueryRecordFile(IntPtr lLoginID, int nChannelId, EM_QUERY_RECORD_TYPE nRecordFileType, DateTime tmStart, DateTime tmEnd, string pchCardid, ref NET_RECORDFILE_INFO[] nriFileinfo, ref int filecount, int waittime, bool bTime)
        {
            filecount = 0;
            if (!Ask(lLoginID, "search " + nChannelId + " " + Text(tmStart) + " " + Text(tmEnd)))
                return false;
            filecount = Math.Min(1, nriFileinfo.Length);
            return true;
        }

        /// <summary>
        /// The picture is drawn on the control whose handle is pstNetIn.hWnd.
        /// </summary>
        public static IntPtr PlayBackByTime(IntPtr lLoginID, int nChannelID, NET_IN_PLAY_BACK_BY_TIME_INFO pstNetIn, ref NET_OUT_PLAY_BACK_BY_TIME_INFO pstNetOut)
        {
            DateTime start = Time(pstNetIn.stStartTime), stop = Time(pstNetIn.stStopTime);
            if (!Ask(lLoginID, "playback " + nChannelID + " " + Text(start) + " " + Text(stop)))
                return IntPtr.Zero;
            return Find<Link>(lLoginID).Play(nChannelID, pstNetIn.hWnd, start, stop, false).Handle;
        }

        public static bool PausePlayGroup(IntPtr lPlayHandle, bool bPause)
        {
            return Playing(lPlayHandle, video => video.Pause(bPause));
        }

        /// <summary>
        /// Doubles the speed, up to 16 times.
        /// </summary>
        public static bool FastPlayGroup(IntPtr lPlayHandle)
        {
            return Playing(lPlayHandle, video => video.Rate = Math.Min(video.Rate * 2, 16));
        }

        /// <summary>
        /// Halves the speed, down to a sixteenth.
        /// </summary>
        public static bool SlowPlayGroup(IntPtr lPlayHandle)
        {
            return Playing(lPlayHandle, video => video.Rate = Math.Max(video.Rate / 2, 1.0 / 16));
        }

        public static bool NormalPlayGroup(IntPtr lPlayHandle)
        {
            return Playing(lPlayHandle, video => video.Rate = 1);
        }

        /// <summary>
        /// dwPTZCommand is an EM_PTZ_COMMAND_TYPE; dwStop true ends the movement.
        /// </summary>
        public static bool PTZControl(IntPtr lLoginID, int nChannelID, uint dwPTZCommand, int lParam1, int lParam2, int lParam3, bool dwStop, IntPtr param4)
        {
            return Ask(lLoginID, "ptz " + nChannelID + " " + (EM_PTZ_COMMAND_TYPE)dwPTZCommand + (dwStop ? " stop" : " move"));
        }

        internal static T Find<T>(IntPtr handle) where T : class
        {
            T found = Link.Find<T>(handle);
            if (found == null)
                lastError = "no such handle " + handle;
            return found;
        }

        /// <summary>
        /// Calls back with the recorder's address as a native string, as the SDK passes it.
        /// </summary>
        internal static void Call(Link link, Action<IntPtr> callBack)
        {
            IntPtr address = Marshal.StringToHGlobalAnsi(link.Host);
            try
            {
                callBack(address);
            }
            finally
            {
                Marshal.FreeHGlobal(address);
            }
        }

        private static IntPtr Fail(string error)
        {
            lastError = error;
            return IntPtr.Zero;
        }

        private static bool Ask(IntPtr lLoginID, string request)
        {
            Link link = Find<Link>(lLoginID);
            string reply;
            if (link == null || link.Ask(request, out reply))
                return link != null;
            lastError = reply;
            return false;
        }

        private static bool Playing(IntPtr lPlayHandle, Action<Video> change)
        {
            Video video = Find<Video>(lPlayHandle);
            if (video != null)
                change(video);
            return video != null;
        }

        private static DateTime Time(NET_TIME time)
        {
            return new DateTime(time.dwYear, time.dwMonth, time.dwDay, time.dwHour, time.dwMinute, time.dwSecond);
        }

        private static string Text(DateTime time)
        {
            return time.ToString("yyyy-MM-ddTHH:mm:ss");
        }
    }

    /// <summary>
    /// SDK calls the wrapper passes through unchanged.
    /// </summary>
    public static class OriginalSDK
    {
        /// <summary>
        /// Starts alarm messages for the login; they arrive at the SetDVRMessCallBackEx1 callback.
        /// The six older alarm types come with one byte per channel (index = channel number, 1 for
        /// active), holding every channel's state; the others with an event structure
        /// (NET_ALARM_MOTIONDETECT_INFO's layout).
        /// </summary>
        public static bool CLIENT_StartListenEx(IntPtr lLoginID)
        {
            Link link = NETClient.Find<Link>(lLoginID);
            if (link == null)
                return false;
            var states = new Dictionary<int, byte[]>();
            link.Alarm = (channel, type, start) =>
            {
                IntPtr buffer;
                int length;
                switch ((EM_ALARM_TYPE)type)
                {
                    case EM_ALARM_TYPE.ALARM_ALARM_EX:
                    case EM_ALARM_TYPE.MOTION_ALARM_EX:
                    case EM_ALARM_TYPE.VIDEOLOST_ALARM_EX:
                    case EM_ALARM_TYPE.SHELTER_ALARM_EX:
                    case EM_ALARM_TYPE.DISKFULL_ALARM_EX:
                    case EM_ALARM_TYPE.DISKERROR_ALARM_EX:
                        byte[] data;
                        if (!states.TryGetValue(type, out data))
                            states[type] = data = new byte[link.Channels + 1];
                        if (channel < 0 || channel >= data.Length)
                            return;
                        data[channel] = (byte)(start ? 1 : 0);
                        length = data.Length;
                        buffer = Marshal.AllocHGlobal(length);
                        Marshal.Copy(data, 0, buffer, length);
                        break;
                    default:
                        var info = new NET_ALARM_MOTIONDETECT_INFO { nChannelID = channel, nEventAction = start ? 1 : 2 };
                        length = Marshal.SizeOf(info);
                        buffer = Marshal.AllocHGlobal(length);
                        Marshal.StructureToPtr(info, buffer, false);
                        break;
                }
                NETClient.Call(link, address => NETClient.MessageCallBack?.Invoke(type, link.Handle, buffer, (uint)length, address, link.Port, false, 0, NETClient.MessageUser));
                Marshal.FreeHGlobal(buffer);
            };
            return true;
        }
    }
}
