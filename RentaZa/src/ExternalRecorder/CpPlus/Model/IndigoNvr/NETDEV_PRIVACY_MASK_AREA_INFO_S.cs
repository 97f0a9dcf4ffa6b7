using System;

namespace RentaZa.ExternalRecorder.CpPlus.Model.IndigoNvr
{
    /// <summary>
    /// 隐私遮盖区域信息
    /// </summary>
    public struct NETDEV_PRIVACY_MASK_AREA_INFO_S
    {
        /// <summary>
        /// 区域是否有效
        /// </summary>
        public Int32 bIsEanbled;
        /// <summary>
        /// 区域左上角顶点X坐标
        /// </summary>
        public Int32 dwTopLeftX;
        /// <summary>
        /// 区域左上角顶点Y坐标
        /// </summary>
        public Int32 dwTopLeftY;
        /// <summary>
        /// 区域右下角顶点X坐标
        /// </summary>
        public Int32 dwBottomRightX;
        /// <summary>
        /// 区域右下角顶点Y坐标
        /// </summary>
        public Int32 dwBottomRightY;
        /// <summary>
        /// 配置隐私遮盖时所在的区域索引号[0,7]
        /// </summary>
        public Int32 dwIndex;
    }
}
