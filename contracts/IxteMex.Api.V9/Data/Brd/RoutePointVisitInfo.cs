namespace IxteMex.Api.Data.Brd
{
    public class RoutePointVisitInfo
    {
        public object VisitedAt { get; set; }

        public object ExpectedVisitInterval { get; set; }
    }
}
