/*
 * Holds one recorded time span as a start and an end moment.
 */
using System;

namespace RentaZa.TimeLine
{
    public class RecordingSegment
    {
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
    }
}
