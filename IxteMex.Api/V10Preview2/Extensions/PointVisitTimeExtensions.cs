/*
 * Copies an API point visit time into the cash server's delivery type. Actual, Expected and
 * ExpectedWaitingTimeSec pass to the constructor as they are, with no unit or range conversion.
 */
extern alias IxteMexApiV10;
using System;

using IxteMex.Api.V10Preview2.Data.Brd;

using CashServerData = Brarovo.CashServer.Services.Data;
using ApiData = IxteMexApiV10::IxteMex.Api.Data.Brd;

namespace IxteMex.Api.V10Preview2.Extensions
{
    using IxteMexApiV10::IxteMex.Api;
    static class PointVisitTimeExtensions
    {
        public static CashServerData.Deliveries.PointVisitTime ConvertToCashServer(this ApiData.PointVisitTime pointVisitTimeApi)
        {
            // A null argument throws ArgumentNullException rather than yielding null, which also
            // aborts any enclosing conversion.
            if (pointVisitTimeApi == null)
            {
                throw new ArgumentNullException(nameof(pointVisitTimeApi));
            }
            return new CashServerData.Deliveries.PointVisitTime(
                actual: pointVisitTimeApi.Actual,
                expected: pointVisitTimeApi.Expected,
                expectedWaitingTimeSec: pointVisitTimeApi.ExpectedWaitingTimeSec
            );
        }
    }
}
