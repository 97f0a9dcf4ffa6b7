using System.Runtime.InteropServices;

namespace RentaZa.ExternalRecorder.CpPlus.Model.IndigoNvr
{
    /// <summary>
    /// 触发报警信息
    /// </summary>
    public struct NETDEV_TRIGGER_ALARM_OUTPUT_S
    {
        /// <summary>
        /// 报警输出名称
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string szName;
        /// <summary>
        /// 报警输出状态,capability里S_M_700 uiGetRelayOutputState返回该字段状态
        /// </summary>
        public NETDEV_RELAYOUTPUT_STATE_E enOutputState;
    }
}
