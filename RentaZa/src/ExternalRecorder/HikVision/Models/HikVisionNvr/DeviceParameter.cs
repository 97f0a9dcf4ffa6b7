/*
 * Groups the device SDK structures used to query a recorder with unmanaged buffers sized for three
 * of them. The constructor creates default instances of each structure and then calls AllocMemory.
 * AllocMemory allocates global memory blocks that match the marshalled sizes and copies the
 * default picture-config and work-state structures into their blocks.
 */
using System;
using System.Runtime.InteropServices;
using static RentaZa.ExternalRecorder.HikVision.CHCNetSDK;

namespace RentaZa.ExternalRecorder.HikVision.Models.HikVisionNvr
{
    [Serializable]
    public class DeviceParameter
    {
        public IntPtr PtrDVR_WORKSTATE_V30;
        public IntPtr PtrNET_DVR_IPPARACFG;
        public IntPtr PtrNET_DVR_PICCFG_V30;
        /// <summary>
        /// Marshalled byte size of the picture-config structure, set by AllocMemory and used to
        /// size its buffer.
        /// </summary>
        public int SizeOfChannelinfo;
        public NET_DVR_FINDDATA_V30 objNET_DVR_FIND_DATA;
        public NET_DVR_IPPARACFG objNET_DVR_IPPARACFG;
        public NET_DVR_DEVICEINFO_V30 m_struDeviceInfo;
        public NET_DVR_PICCFG_V30 obj_NET_DVR_PICCFG_V30;
        public NET_DVR_FILECOND obj_NET_DVR_FILECOND;
        public NET_DVR_WORKSTATE_V30 objNET_DVR_WORKSTATE_V30;  // Device state

        public DeviceParameter()
        {
            this.objNET_DVR_FIND_DATA = new NET_DVR_FINDDATA_V30();
            this.objNET_DVR_IPPARACFG = new NET_DVR_IPPARACFG();
            this.m_struDeviceInfo = new NET_DVR_DEVICEINFO_V30();
            this.obj_NET_DVR_PICCFG_V30 = new NET_DVR_PICCFG_V30();
            this.obj_NET_DVR_FILECOND = new NET_DVR_FILECOND();
            this.objNET_DVR_WORKSTATE_V30 = new NET_DVR_WORKSTATE_V30();
            // Must come after the assignments above, because AllocMemory measures and copies these
            // instances.
            AllocMemory();
        }

        public bool AllocMemory()
        {
            this.SizeOfChannelinfo = Marshal.SizeOf(this.obj_NET_DVR_PICCFG_V30);
            this.PtrDVR_WORKSTATE_V30 = Marshal.AllocHGlobal(Marshal.SizeOf(this.objNET_DVR_WORKSTATE_V30));
            this.PtrNET_DVR_IPPARACFG = Marshal.AllocHGlobal(Marshal.SizeOf(this.objNET_DVR_IPPARACFG));
            this.PtrNET_DVR_PICCFG_V30 = Marshal.AllocHGlobal(this.SizeOfChannelinfo);
            // fDeleteOld is false because the new blocks hold no earlier structure whose fields
            // should be freed first.
            Marshal.StructureToPtr(this.obj_NET_DVR_PICCFG_V30, this.PtrNET_DVR_PICCFG_V30, false);
            Marshal.StructureToPtr(this.objNET_DVR_WORKSTATE_V30, this.PtrDVR_WORKSTATE_V30, false);
            // A failed allocation throws OutOfMemoryException, so this result is only ever true.
            return true;
        }

        public bool DeAllocMemory()
        {
            return true;
        }
    }

}
