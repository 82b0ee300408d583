using System;

namespace Brarovo.CashServer.Services.Data.Deliveries
{
    /// <summary>
    /// When a courier actually visited a route point, when the visit is expected and how long the
    /// courier is expected to wait there; each part may be unknown.
    /// </summary>
    public sealed class PointVisitTime
    {
        public PointVisitTime(DateTime? actual, DateTime? expected, int? expectedWaitingTimeSec)
        {
            Actual = actual;
            Expected = expected;
            ExpectedWaitingTimeSec = expectedWaitingTimeSec;
        }

        public DateTime? Actual { get; }

        public DateTime? Expected { get; }

        public int? ExpectedWaitingTimeSec { get; }

        public override string ToString()
        {
            return $"Actual = {Actual}, Expected = {Expected}, ExpectedWaitingTimeSec = {ExpectedWaitingTimeSec}";
        }
    }
}
