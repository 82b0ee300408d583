/*
 * Keeps a shared updater that fetches currency rates for the front and hands them to the
 * CurrencyRates service.
 */
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;

namespace Brarovo.CashServer.UpdateManager
{
    internal sealed class CurrencyRatesUpdateManager : BaseDataUpdateManager<ICollection<CurrencyRateDto>>
    {
        internal static readonly CurrencyRatesUpdateManager Instance = new CurrencyRatesUpdateManager();

        protected override string ErrorMessage
        {
            get { return "Can't get currency rates from server."; }
        }

        protected override IServiceMethodCall<ICollection<CurrencyRateDto>> CreateMethodCall()
        {
            return ServiceClientFactory.CurrencyRateService.GetRatesForFront();
        }

        protected override void ProcessResult(ICollection<CurrencyRateDto> result)
        {
            // A null reply is replaced by an empty list, so Update always gets a collection. An
            // empty collection goes through to Update like any other.
            Services.CurrencyRates.Update(result ?? new List<CurrencyRateDto>());
        }
    }
}
