/*
 * Builds a cash server route point visit info from its API counterpart by converting the
 * visited-at time and the expected interval with the sibling extensions. A null value in either
 * nested field throws ArgumentNullException from those converters.
 */
using System;
using CashServerRoutePointVisitInfo = Brarovo.CashServer.Services.Data.Deliveries.RoutePointVisitInfo;
using ApiRoutePointVisitInfo = IxteMex.Api.Data.Brd.RoutePointVisitInfo;

namespace IxteMex.Api.V10.Extensions
{
    internal static class RideVisitInfoExtensions
    {
        public static CashServerRoutePointVisitInfo ConvertToCashServer(this ApiRoutePointVisitInfo routePointVisitInfoApi)
        {
            if (routePointVisitInfoApi == null)
                throw new ArgumentNullException(nameof(routePointVisitInfoApi));

            return new CashServerRoutePointVisitInfo(
                routePointVisitInfoApi.VisitedAt.ConvertToCashServer(),
                routePointVisitInfoApi.ExpectedVisitInterval.ConvertToCashServer());
        }
    }
}
