namespace IxteMex.Api.Data.Brd
{
    public class PointVisitTime
    {
        public object Actual { get; set; }

        public object Expected { get; set; }

        public object ExpectedWaitingTimeSec { get; set; }
    }
}
