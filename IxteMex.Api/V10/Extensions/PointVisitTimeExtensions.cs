/*
 * Converts an API point visit time into the cash server's type by passing the actual time, the
 * expected time and the expected waiting seconds, in that order, to its constructor.
 * RideVisitInfoExtensions uses it for VisitedAt.
 */
using System;
using CashServerPointVisitTime = Brarovo.CashServer.Services.Data.Deliveries.PointVisitTime;
using ApiPointVisitTime = IxteMex.Api.Data.Brd.PointVisitTime;

namespace IxteMex.Api.V10.Extensions
{
    internal static class PointVisitTimeExtensions
    {
        public static CashServerPointVisitTime ConvertToCashServer(this ApiPointVisitTime pointVisitTimeApi)
        {
            if (pointVisitTimeApi == null)
                throw new ArgumentNullException(nameof(pointVisitTimeApi));

            return new CashServerPointVisitTime(
                pointVisitTimeApi.Actual,
                pointVisitTimeApi.Expected,
                pointVisitTimeApi.ExpectedWaitingTimeSec);
        }
    }
}
