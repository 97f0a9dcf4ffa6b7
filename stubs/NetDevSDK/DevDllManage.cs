// Stand-in for the DevDllManage namespace of the CP Plus / Uniview NetDEV SDK demo code, which the
// driver imports but does not hold. Only the login record CPPLUS_Indigo_NVR_v1_0_0 fills.
using System;
using RentaZa.ExternalRecorder.CpPlus.Model.IndigoNvr;

namespace DevDllManage
{
    /// <summary>
    /// A logged-in recorder: its login handle, address, credentials and device information.
    /// </summary>
    public class DeviceInfo
    {
        public IntPtr m_lpDevHandle;
        public string m_ip;
        public int m_port;
        public string m_userName;
        public string m_password;
        public NETDEV_DEVICE_INFO_S m_stDevInfo;
    }
}
