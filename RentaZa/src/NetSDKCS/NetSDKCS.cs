using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;

namespace NetSDKCS
{
    /// <summary>
    /// NETClient异常处理
    /// </summary>
    public class NETClientExcetion : System.Exception
    {
        /// <summary>
        /// 错误码
        /// </summary>
        public int ErrorCode { get; private set; }
        /// <summary>
        /// 错误信息
        /// </summary>
        public new string Message { get; private set; }
        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="errorCode">错误码</param>
        /// <param name="message">错误信息</param>
        public NETClientExcetion(int errorCode, string message)
        {
            ErrorCode = errorCode;
            // Message hides Exception.Message and is not passed to the base constructor, so read
            // it through a NETClientExcetion reference to get this text.
            Message = message;
        }
    }

    /// <summary>
    /// 设备时间结构。
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 4)]
    public struct NETDEVTIME
    {
        /// <summary>
        /// All six fields share one 32-bit value: bits 0-5 second, 6-11 minute, 12-16 hour, 17-21
        /// day, 22-25 month, 26-31 year offset. The struct size of 4 must match the native layout.
        /// </summary>
        [FieldOffset(0)]
        private uint _value;
        /// <summary>
        /// 获取或设置秒。
        /// </summary>
        public uint Second
        {
            get { return _value & 0x3F; }
            // Each setter masks its input to the field width and keeps every other bit. Too large
            // a value wraps instead of failing: a second of 70 is stored as 6.
            set { _value = (value & 0x3F) | _value & 0xFFFFFFC0; }
        }
        /// <summary>
        /// 获取或设置分。
        /// </summary>
        public uint Minute
        {
            get { return (_value >> 6) & 0x3F; }
            set { _value = ((value & 0x3F) << 6) | _value & 0xFFFFF03F; }
        }
        /// <summary>
        /// 获取或设置小时，24小时制。
        /// </summary>
        public uint Hour
        {
            get { return (_value >> 12) & 0x1F; }
            // The hour has 5 bits, so values 0-31 fit and 24-31 are stored unchecked.
            set { _value = ((value & 0x1F) << 12) | _value & 0xFFFE0FFF; }
        }
        /// <summary>
        /// 获取或设置日。
        /// </summary>
        public uint Day
        {
            get { return (_value >> 17) & 0x1F; }
            // Day has 5 bits (0-31) and month below has 4 bits (0-15). Neither is checked against
            // the calendar.
            set { _value = ((value & 0x1F) << 17) | _value & 0xFFC1FFFF; }
        }
        /// <summary>
        /// 获取或设置月。
        /// </summary>
        public uint Month
        {
            get { return (_value >> 22) & 0xF; }
            set { _value = ((value & 0xF) << 22) | _value & 0xFC3FFFFF; }
        }
        /// <summary>
        /// 获取或设置年。
        /// </summary>
        public uint Year
        {
            get { return ((_value >> 26) & 0x3F) + 2000; }
            // The year is stored as an offset from 2000 in 6 bits, so only 2000-2063 round-trip:
            // 2025 stores 25. 1999 underflows the uint, keeps 63, and reads back as 2063.
            set { _value = (((value - 2000) & 0x3F) << 26) | _value & 0x03FFFFFF; }
        }

        public override string ToString()
        {
            // This prints zero-padded fields, for example "2024-03-05 08:07:09".
            return string.Format("{0}-{1}-{2} {3}:{4}:{5}", Year.ToString("D4"),
                Month.ToString("D2"), Day.ToString("D2"),
                Hour.ToString("D2"), Minute.ToString("D2"), Second.ToString("D2"));
        }
    }

    /// <summary>
    /// 管理端操作权限管理--权限列表新结构体 对应 NET_SDK_MGR_OPR_RIGHT_NEW
    /// </summary>
    public struct NET_OPR_RIGHT_NEW
    {
        /// <summary>
        /// 权限结构体大小，外部使用时需赋值为 Marshal.SizeOf(typeof(NET_OPR_RIGHT_NEW))
        /// </summary>
        public uint dwSize;
        /// <summary>
        /// 权限ID[1-1024] 对应 dwRights[]
        /// </summary>
        public uint dwID;
        /// <summary>
        /// 权限名称
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = NETClient.MAX_LEN_32)]
        public string name;
        /// <summary>
        /// 备注
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string memo;

        /// <summary>
        /// 重写重写权名方法
        /// </summary>
        /// <returns>返回权限名</returns>
        public override string ToString()
        {
            return name;
        }
    }

    /// <summary>
    /// 用户组属性扩展2结构 对应 NET_SDK_OPR_USER_GROUP_INFO_EX2
    /// </summary>
    public struct NET_USER_GROUP_INFO_EX2
    {
        /// <summary>
        /// 结构体大小，外部使用时需赋值为 Marshal.SizeOf(typeof(NET_USER_GROUP_INFO_EX2))
        /// </summary>
        public uint dwSize;
        /// <summary>
        /// 用户组ID[1-512]
        /// </summary>
        public uint dwID;
        /// <summary>
        /// 用户组名称
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = NETClient.MAX_LEN_128)]
        public string name;
        /// <summary>
        /// 权限数组大小 0-1024
        /// </summary>
        public uint dwRightNum;
        /// <summary>
        /// 权限数组,用权限的ID表示，一个ID是一个32位整数（4个字节）
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1024)]
        public uint[] rights;
        /// <summary>
        /// 备注
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string memo;

        /// <summary>
        /// 重写重写用户组名方法
        /// </summary>
        /// <returns>返回用户组名</returns>
        public override string ToString()
        {
            return name;
        }
    }
}
