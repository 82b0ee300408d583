/*
 * Converts an API expected visit interval into the cash server's interval type by copying its From
 * and To bounds unchanged. RideVisitInfoExtensions calls it for each route point's interval, so a
 * null interval there fails at this check.
 */
using System;
using CashServerExpectedVisitInterval = Brarovo.CashServer.Services.Data.Deliveries.ExpectedVisitInterval;
using ApiExpectedVisitInterval = IxteMex.Api.Data.Brd.ExpectedVisitInterval;

namespace IxteMex.Api.V10.Extensions
{
    internal static class ExpectedVisitIntervalExtensions
    {
        public static CashServerExpectedVisitInterval ConvertToCashServer(this ApiExpectedVisitInterval expectedVisitIntervalApi)
        {
            if (expectedVisitIntervalApi == null)
                throw new ArgumentNullException(nameof(expectedVisitIntervalApi));

            return new CashServerExpectedVisitInterval(
                expectedVisitIntervalApi.From,
                expectedVisitIntervalApi.To);
        }
    }
}
