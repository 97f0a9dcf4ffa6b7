using System;

namespace RentaZa.ExternalRecorder.CpPlus.Model.IndigoNvr
{
    /// <summary>
    /// Bitrate is in kbps, so 2048 is about 256 kilobytes of video per second. Frame rate and
    /// I-frame interval share the 1 to 50 range.
    /// </summary>
    public struct NETDEV_VIDEO_ENCODE_INFO_S
    {
        public Int32 bEnableSVCMode; 		//是否支持SVC模式
        public UInt32 udwEncodeFormat;		//视频编码格式
        public UInt32 udwWidth;				//宽度
        public UInt32 udwHeight;			    //高度
        public UInt32 udwBitrate;			  	//码率kbps(一般为最低码率,实际会根据客户端性能反向流)
        public UInt32 udwBitrateType; 		//码率类型 0-定码率； 1-变码率
        public UInt32 udwFrameRate;		    //帧率,范围1~50
        public UInt32 udwGopType;			    //场景模式：0-普通，1-高清，2-标清，3-自定义
        public UInt32 udwIFrameInterval; 	//I帧间隔，范围1~50
        public UInt32 udwImageQuality; 		//图像质量等级: 0-最好1-较好 2-一般 3-较差 4-极差 5-餐厅厨房 6-车站广场 7-停车场 8-办公室 9-地铁隧道 10-高速道路 11-工厂 12-港口 13-县城小镇 14-乡村田野 15-自定义
        public UInt32 udwSmoothLevel; 		//流畅度级别0~6，0最清晰，6最流畅
        public UInt32 udwSmartEncodeMode; 	//动态编码模式)：0--定码率,1--清晰,2--流畅,3--均衡
    }
}
