using System;
using System.Runtime.InteropServices;

namespace RentaZa.ExternalRecorder.CpPlus.Model.IndigoNvr
{
    /// <summary>
    /// 录像状态列表
    /// </summary>
    public struct NETDEV_RECORD_STATUS_LIST_S
    {
        /// <summary>
        /// 结构体大小
        /// </summary>
        public UInt32 udwSize;
        /// <summary>
        /// 录像状态
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)]
        public NETDEV_RECORD_STATUS[] astRecordStatus;
    }
}
