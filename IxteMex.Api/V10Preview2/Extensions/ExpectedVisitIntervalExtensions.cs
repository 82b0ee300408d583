/*
 * Copies an API expected visit interval into the cash server's delivery type. From and To pass to
 * the constructor's from and to arguments unchanged, with no check of their order or values here.
 */
extern alias IxteMexApiV10;
using System;
using System.Linq;

using IxteMex.Api.V10Preview2.Data.Brd;

using CashServerData = Brarovo.CashServer.Services.Data;
using ApiData = IxteMexApiV10::IxteMex.Api.Data.Brd;

namespace IxteMex.Api.V10Preview2.Extensions
{
    using IxteMexApiV10::IxteMex.Api;
    static class ExpectedVisitIntervalExtensions
    {
        public static CashServerData.Deliveries.ExpectedVisitInterval ConvertToCashServer(this ApiData.ExpectedVisitInterval expectedVisitIntervalApi)
        {
            // A null argument throws rather than returning null, so a caller converting nested
            // data stops at the missing part.
            if (expectedVisitIntervalApi == null)
            {
                throw new ArgumentNullException(nameof(expectedVisitIntervalApi));
            }
            return new CashServerData.Deliveries.ExpectedVisitInterval(
                from: expectedVisitIntervalApi.From,
                to: expectedVisitIntervalApi.To
            );
        }
    }
}
