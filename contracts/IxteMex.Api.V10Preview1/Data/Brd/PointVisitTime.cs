using System;

namespace IxteMex.Api.Data.Brd
{
    [Serializable]
    public class PointVisitTime
    {
        public DateTime Actual { get; set; }
        public DateTime Expected { get; set; }
        public int ExpectedWaitingTimeSec { get; set; }
    }
}
