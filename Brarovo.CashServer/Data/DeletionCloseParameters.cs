/*
 * Builds the close parameters used when an order is closed by deletion. No close authorization,
 * external cash drawer, taxation system or payment discounts are passed to the base. The payment
 * event it produces carries zero change and no discount data.
 */
using System;
using Brarovo.CashServer.Data.Orders.DataObjects;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.Data;
using IxteMex.Api.BaseData;
using Brarovo.Framework.Common;
using Brarovo.CashServer.Services.Data.Discounts;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;

namespace Brarovo.CashServer.Data{

internal sealed class DeletionCloseParameters : OrderCloseParameters
{
    /// <summary>
    /// The close time passed to the base is the local time at construction, and BuildPaymentEvent
    /// stamps the event again with a fresh local time.
    /// </summary>
    public DeletionCloseParameters(IBaseOrder order, IUser cashier, ICafeSession cafeSession, IOrderPrices orderPrices, IOrderTaxes orderTaxes) :
        base( cashier: cashier,
                order: order,
                closeAuth: null,
                cafeSession: cafeSession,
                externalCashDrawer: null,
                orderPrices: orderPrices,
                orderTaxes: orderTaxes,
                paymentDiscounts: Array.Empty<IAppliedDiscountItem>(),
                taxationSystem: null,
                closeTime: DateTime.Now){}

    public override IOrderPaymentEvent BuildPaymentEvent(IBaseOrder order)
    {
        var paymentEvent = PaymentEvent;
        // The stored ChangeSum is set to zero before it is written to the event, so the property
        // and the event hold the same value.
        ChangeSum = 0;
        paymentEvent.SetChangeSum(ChangeSum);
        PaymentEvent.SetPaymentByType(PaymentByType);
        // This clears discounts on the event, matching the empty payment discount list given to
        // the base.
        PaymentEvent.DiscountData = Array.Empty<IAppliedDiscountItem>();
        PaymentEvent.SetCloseTime(DateTime.Now);
        PaymentEvent.ResetGuestNum();
        return PaymentEvent;
    }
}
}
