// Stand-in for the HikVision HCNetSDK C# wrapper (CHCNetSDK): the native SDK and a recorder can't
// be had here. Only the six structs DeviceParameter.cs creates, sizes and copies to unmanaged
// memory; none of their contents is read, so each keeps one field.
namespace RentaZa.ExternalRecorder.HikVision
{
    public static class CHCNetSDK
    {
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
