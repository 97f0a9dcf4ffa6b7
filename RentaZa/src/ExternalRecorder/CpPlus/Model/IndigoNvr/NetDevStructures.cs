/*
 * Managed mirrors of NETDEV native structures for platform invoke. With no StructLayout attribute,
 * the structs get sequential layout and the default ANSI character set, so field order and types
 * must match the native definitions exactly. ByValTStr fields become fixed inline character
 * buffers whose SizeConst includes the terminating null, and ByValArray fields become fixed inline
 * arrays. List types pair a dwSize with such an array.
 */
using System.Runtime.InteropServices;

namespace RentaZa.ExternalRecorder.CpPlus.Model.IndigoNvr
{
    public struct NETDEV_ALARM_INFO_S
    {
        public int dwAlarmType;
        /// <summary>
        /// long is 64 bits in C#, so this field takes eight bytes.
        /// </summary>
        public long tAlarmTime;
        public int dwChannelID;
        public ushort wIndex;
        /// <summary>
        /// Without MarshalAs, this string is marshalled as a pointer to a null-terminated string,
        /// not an inline buffer.
        /// </summary>
        public string pszName;
        public int dwTotalBandWidth;
        public int dwUnusedBandwidth;
        public int dwTotalStreamNum;
        public int dwFreeStreamNum;
        public int dwMediaMode;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 10)]
        public string byRes;
    }

    public struct NETDEV_ALARM_INPUT_INFO_S
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string szName;
    }

    public struct NETDEV_ALARM_INPUT_LIST_S
    {
        public int dwSize;
        /// <summary>
        /// When marshalled to native code, the managed array must have exactly 64 elements; dwSize
        /// does not shorten what is copied.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public NETDEV_ALARM_INPUT_INFO_S[] astAlarmInputInfo;
    }

    public struct NETDEV_ALARM_OUTPUT_INFO_S
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string szName;
        public int dwChancelId;
        public int enDefaultStatus;
        public int dwDurationSec;
    }

    public struct NETDEV_ALARM_OUTPUT_LIST_S
    {
        public int dwSize;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public NETDEV_ALARM_OUTPUT_INFO_S[] astAlarmOutputInfo;
    }

    public struct NETDEV_AREA_SCOPE_S
    {
        public int dwLocateX;
        public int dwLocateY;
    }

    public struct NETDEV_CLOUD_DEV_INFO_EX_S
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
        public string szIPAddr;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string szDevUserName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string szDevName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string szDevModel;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string szDevSerialNum;
        public int dwOrgID;
        public int dwDevPort;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string byRes;
    }

    public struct NETDEV_CLOUD_DEV_LOGIN_S
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string szDeviceName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string szDevicePassword;
        public int dwT2UTimeout;
    }

    public struct NETDEV_CRUISE_INFO_S
    {
        public int dwCuriseID;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string szCuriseName;
        public int dwSize;
        /// <summary>
        /// Each cruise carries 32 inline points, and NETDEV_CRUISE_LIST_S embeds 16 cruises, so a
        /// full list holds 512 points.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public NETDEV_CRUISE_POINT_S[] astCruisePoint;
    }

    public struct NETDEV_CRUISE_LIST_S
    {
        public int dwSize;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public NETDEV_CRUISE_INFO_S[] astCruiseInfo;
    }

    public struct NETDEV_CRUISE_POINT_S
    {
        public int dwPresetID;
        public int dwStayTime;
        public int dwSpeed;
        public int dwReserve;
    }

    public struct NETDEV_DEVICE_INFO_S
    {
        public int dwDevType;
        /// <summary>
        /// short is 16 bits, so these two counts cap at 32767.
        /// </summary>
        public short wAlarmInputNum;
        public short wAlarmOutputNum;
        public int dwChannelNum;
        /// <summary>
        /// The reserved space is a raw 48-byte array rather than text.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 48)]
        public byte[] szReserve;
    }

    public struct NETDEV_DISK_INFO_LIST_S
    {
        public int dwSize;
        /// <summary>
        /// 256 disk entries are embedded by value, which makes this one of the largest structures
        /// here.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
        public NETDEV_DISK_INFO_S[] astDisksInfo;
    }

    public struct NETDEV_DISK_INFO_S
    {
        public int dwDiskCabinetIndex;
        public int dwSlotIndex;
        public int dwTotalCapacity;
        public int dwUsedCapacity;
        /// <summary>
        /// An enum field marshals as its underlying integer type.
        /// </summary>
        public NETDEV_DISK_WORK_STATUS_E enStatus;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string szManufacturer;
    }
}
