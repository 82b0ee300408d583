/*
 * Converts an API route point visit record into the cash server's version. Its two parts are built
 * with the ConvertToCashServer extensions for the visit time and the expected interval.
 */
extern alias IxteMexApiV10;
using System;

using IxteMex.Api.V10Preview2.Data.Brd;

using CashServerData = Brarovo.CashServer.Services.Data;
using ApiData = IxteMexApiV10::IxteMex.Api.Data.Brd;

namespace IxteMex.Api.V10Preview2.Extensions
{
    using IxteMexApiV10::IxteMex.Api;
    static class RideVisitInfoExtensions
    {
        public static CashServerData.Deliveries.RoutePointVisitInfo ConvertToCashServer(this ApiData.RoutePointVisitInfo routePointVisitInfoApi)
        {
            if (routePointVisitInfoApi == null)
            {
                throw new ArgumentNullException(nameof(routePointVisitInfoApi));
            }
            // Both nested conversions throw ArgumentNullException on a null part, so a record
            // missing either VisitedAt or ExpectedVisitInterval fails here as a whole.
            return new CashServerData.Deliveries.RoutePointVisitInfo
            (
                visitedAt:routePointVisitInfoApi.VisitedAt.ConvertToCashServer(),
                expectedVisitInterval: routePointVisitInfoApi.ExpectedVisitInterval.ConvertToCashServer()
            );
        }
    }
}
