/*
 * Pairs an additional currency with a rate and a sum for templates. The values are stored as
 * given, with no null check or range check.
 */
using IxteMex.PrintTemplates.Cheques.Razor.TemplateModels;
using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace Brarovo.CashServer.Cheques.Razor.DataModels
{
    internal sealed class CurrencyInfo : ICurrencyInfo
    {
        internal CurrencyInfo(IAdditionalCurrency currency, decimal rate, decimal sum)
        {
            Currency = currency;
            Rate = rate;
            Sum = sum;
        }

        public decimal Sum { get; }
        public decimal Rate { get; }
        public IAdditionalCurrency Currency { get; }
    }
}
