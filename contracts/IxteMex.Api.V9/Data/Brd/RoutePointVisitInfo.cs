using System;

namespace IxteMex.Api.Data.Brd
{
    public class RoutePointVisitInfo
    {
        public DateTime VisitedAt { get; set; }

        public ExpectedVisitInterval ExpectedVisitInterval { get; set; }
    }
}
