/*
 * One extended stream entry: an enable flag, a stream number, the main stream type and the nested
 * encoding settings, held inline.
 */
namespace RentaZa.ExternalRecorder.CpPlus.Model.IndigoNvr
{
    public struct NETDEV_VIDEO_STREAM_INFO_EX_S
    {
        //扩展通道码流状态
        public int bEnabled;
        //通道码流号
        public uint udwStreamID;
        //该通道的主码流类型
        public uint udwMainStreamType;
        //码流信息
        public NETDEV_VIDEO_ENCODE_INFO_S stVideoEncodeInfo;
    }
}
