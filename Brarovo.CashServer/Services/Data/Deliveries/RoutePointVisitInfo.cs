namespace Brarovo.CashServer.Services.Data.Deliveries
{
    /// <summary>
    /// The last known visit of a ride's route point (source or destination) and the interval in
    /// which it is expected.
    /// </summary>
    public sealed class RoutePointVisitInfo
    {
        public RoutePointVisitInfo(PointVisitTime visitedAt, ExpectedVisitInterval expectedVisitInterval)
        {
            VisitedAt = visitedAt;
            ExpectedVisitInterval = expectedVisitInterval;
        }

        public PointVisitTime VisitedAt { get; }

        public ExpectedVisitInterval ExpectedVisitInterval { get; }

        public override string ToString()
        {
            return $"VisitedAt = ({VisitedAt}), ExpectedVisitInterval = ({ExpectedVisitInterval})";
        }
    }
}
