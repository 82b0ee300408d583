namespace IxteMex.Api.Data.Brd
{
    public class RoutePointVisitInfo
    {
    }
}
