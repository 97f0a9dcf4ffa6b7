// Stand-in for the HikVision HCNetSDK C# wrapper (CHCNetSDK): the native SDK and a recorder can't
// be had here, so it works against stubs/RecorderStandIn. The six structs DeviceParameter.cs
// creates, sizes and copies (none of their contents is read, so each keeps one field), and the
// calls HikVision_NVR_v1_0_0 makes, named in the structs' style and defined from that driver.
using System;
using RecorderLink;

namespace RentaZa.ExternalRecorder.HikVision
{
    /// <summary>
    /// Calls return true for success, or a login handle that is IntPtr.Zero on failure;
    /// NET_DVR_GetLastError then says why. Callbacks run on the SDK's thread for the login.
    /// </summary>
    public static class CHCNetSDK
    {
        public delegate void ALARMCALLBACK(IntPtr lUserID, ref NET_DVR_ALARMINFO pAlarmInfo, IntPtr pUser);

        public delegate void DISCONNECTCALLBACK(IntPtr lUserID, IntPtr pUser);

        private const string Sdk = "HCNetSDK";
        private static bool initialized;
        private static string lastError = string.Empty;

        /// <summary>
        /// One alarm: its type and channel. A start and a stop look alike; the type tells them
        /// apart.
        /// </summary>
        public struct NET_DVR_ALARMINFO
        {
            public int dwAlarmType;
            public int dwChannel;
        }

        public static bool NET_DVR_Init()
        {
            initialized = true;
            return true;
        }

        /// <summary>
        /// Logs out every login and ends the SDK until the next Init.
        /// </summary>
        public static bool NET_DVR_Cleanup()
        {
            Link.CloseAll(Sdk);
            initialized = false;
            return true;
        }

        public static string NET_DVR_GetLastError()
        {
            return lastError;
        }

        public static IntPtr NET_DVR_Login(string sDVRIP, ushort wDVRPort, string sUserName, string sPassword)
        {
            string error = "the SDK is not initialised";
            Link link = initialized ? Link.Login(Sdk, sDVRIP, wDVRPort, sUserName, sPassword, 5000, 1, out error) : null;
            lastError = error;
            return link == null ? IntPtr.Zero : link.Handle;
        }

        public static bool NET_DVR_Logout(IntPtr lUserID)
        {
            Link link = Find(lUserID);
            if (link != null)
                link.Logout();
            return link != null;
        }

        /// <summary>
        /// The login's alarms reach the callback from now on.
        /// </summary>
        public static bool NET_DVR_SetAlarmCallBack(IntPtr lUserID, ALARMCALLBACK fAlarmCallBack, IntPtr pUser)
        {
            Link link = Find(lUserID);
            if (link != null)
                link.Alarm = (channel, type, start) =>
                {
                    var alarm = new NET_DVR_ALARMINFO { dwAlarmType = type, dwChannel = channel };
                    fAlarmCallBack(lUserID, ref alarm, pUser);
                };
            return link != null;
        }

        /// <summary>
        /// The loss of the login's connection reaches the callback.
        /// </summary>
        public static bool NET_DVR_SetDisconnectCallBack(IntPtr lUserID, DISCONNECTCALLBACK fDisconnectCallBack, IntPtr pUser)
        {
            Link link = Find(lUserID);
            if (link != null)
                link.Dropped = () => fDisconnectCallBack(lUserID, pUser);
            return link != null;
        }

        private static Link Find(IntPtr lUserID)
        {
            Link link = Link.Find<Link>(lUserID);
            if (link == null)
                lastError = "no such login " + lUserID;
            return link;
        }

        public struct NET_DVR_DEVICEINFO_V30
        {
            public int dwSize;
        }

        public struct NET_DVR_FILECOND
        {
            public int dwSize;
        }

        public struct NET_DVR_FINDDATA_V30
        {
            public int dwSize;
        }

        public struct NET_DVR_IPPARACFG
        {
            public int dwSize;
        }

        public struct NET_DVR_PICCFG_V30
        {
            public int dwSize;
        }

        public struct NET_DVR_WORKSTATE_V30
        {
            public int dwSize;
        }
    }
}
