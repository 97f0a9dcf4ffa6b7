using System.Runtime.InteropServices;

namespace RentaZa.ExternalRecorder.CpPlus.Model.IndigoNvr
{
    /// <summary>
    /// The unsigned count comes first, ahead of the array of 16 stream information entries.
    /// </summary>
    public struct NETDEV_VIDEO_STREAM_INFO_LIST_S
    {
        //扩展通道码流列表
        public uint udwNum;
        //码流信息列表
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public NETDEV_VIDEO_STREAM_INFO_EX_S[] astVideoStreamInfoList;
    }
}
