/*
 * Holds one colored span of time, from Start to End.
 */
using System;

namespace RentaZa.Comman
{
    public class TimelineSegment
    {
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public TimelineColor Color { get; set; }
    }
}
