/*
 * Holds a PTZ operation area as a begin point and an end point, four Int32 coordinates in that
 * order.
 */
using System;

namespace RentaZa.ExternalRecorder.CpPlus.Model.IndigoNvr
{
    public struct NETDEV_PTZ_OPERATEAREA_S
    {
        public Int32 dwBeginPointX;
        public Int32 dwBeginPointY;
        public Int32 dwEndPointX;
        public Int32 dwEndPointY;
    }
}
