/*
 * Price category applied together with a card string, convertible to order payment-event info.
 */
using Brarovo.Data;

namespace Brarovo.CashServer.Services.Data
{
    public interface IAppliedPriceCategory
    {
        IClientPriceCategory PriceCategory { get; }
        string Card { get; }
        PriceCategoryInfo GetInfoForOrderPaymentEvent();
    }
}
