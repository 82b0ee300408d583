/*
 * Builds one guest's share for a split by dishes. The constructor keeps each entry's info and sums
 * the result sums of the guest's dish entries, using the payment screen model's builder, prices,
 * discounts and taxes. When the order's VAT invoice parameters mark this guest as split VAT, the
 * guest's VAT sum is subtracted.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using IxteMex.Api.Attributes.JetBrains;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Payment;
using NotNullAttribute = JetBrains.Annotations.NotNullAttribute;

namespace IxteMex.Model.Payment
{
    public sealed class SplitByDishInfo : SplitInfoBase, ISplitByDishInfo
    {
        public IReadOnlyCollection<OrderEntryInfo> Entries { get; }

        public SplitByDishInfo(
            [NotNull] IBaseOrderGuest guest,
            [NotNull] IReadOnlyCollection<(IDishOrderEntry OrderEntry, OrderEntryInfo OrderEntryInfo)> entries,
            [NotNull] IPaymentScreenModel paymentScreenModel) : base(guest, paymentScreenModel)
        {
            Entries = entries.Select(i => i.OrderEntryInfo).ToList();

            // Example: entries costing 100 and 50 give a Sum of 150.
            Sum = entries.Sum(i => Services.Orders.GetOrderEntryResultSum(
                i.OrderEntry,
                paymentScreenModel.OrderBuilder,
                paymentScreenModel.OrderPrices,
                paymentScreenModel.AppliedDiscounts,
                paymentScreenModel.OrderTaxes));

            // The == true test skips the subtraction when the parameters dictionary is null or has
            // no entry for the guest. Otherwise, 150 with a guest VAT sum of 25 leaves 125.
            if (paymentScreenModel?.Order.DetailedVatInvoiceParameters?.TryGetValue(guest.Id, out var parameters) ==
                true && parameters.IsSplitVat)
            {
                var guestsVatSum = Services.Orders.GetSplitVatSumForGuest(paymentScreenModel.Order, guest.Id, null, null, null);

                Sum -= guestsVatSum;
            }
        }
    }
}
