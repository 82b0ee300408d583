using System;

namespace IxteMex.Api.Data.Brd
{
    public class RoutePointVisitInfo
    {
        public PointVisitTime VisitedAt { get; set; }

        public ExpectedVisitInterval ExpectedVisitInterval { get; set; }
    }
}
