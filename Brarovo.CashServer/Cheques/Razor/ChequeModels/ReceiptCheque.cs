/*
 * Builds the print-template model of a receipt cheque from a cheque task and, when one is given, a
 * backend order. Create checks the required arguments, makes one ConvertContext, converts the
 * common and cash cheque data, and wraps the extensions. The constructor then takes one of two
 * paths. With an order, it converts the order, the optional parent and kitchen orders and, for a
 * closed order, builds discount items for payments that act as discounts. Without an order, it
 * builds the order model from the cheque task and the cheque info. Both paths set the cheque task
 * and the extensions.
 */
namespace Brarovo.CashServer.Cheques.Razor.ChequeModels
{
using Brarovo.CashServer.Cheques.Razor.DataModels;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.FrontAgentMessages;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Utils;
    using IxteMex.PrintTemplates.Cheques.Razor.TemplateModels;
using DataModels = Brarovo.CashServer.Cheques.Razor.DataModels;
using ChequeTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.ChequeTask;
using IKitchenOrder = Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder;
using IChequeCommonInfo = IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.IChequeCommonInfo;
using ICurrencyInfo = IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.ICurrencyInfo;
using IOrder = IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.IOrder;
using IReceiptCheque = IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.IReceiptCheque;
using IReceiptChequeExtensions = IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.IReceiptChequeExtensions;
using ITemplateRootModel = IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.ITemplateRootModel;
using System;
using System.Collections.Generic;
using System.Linq;
using IDiscountItem = IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.IDiscountItem;

/// <summary>
/// Чек для фискальной машины
/// </summary>
sealed class ReceiptCheque: CashChequeBase, IReceiptCheque, ITemplateRootModel
{
    private ReceiptCheque(ConvertContext context, IChequeCommonInfo commonInfo, ICashChequeInfo chequeInfo, 
        ChequeTask chequeTask, ReceiptChequeExtensions chequeExtensions, bool isFullCheque, IBaseOrder order, IKitchenOrder kitchenOrder,
        IOrderPrices orderPrices, IOrderTaxes orderTaxes, IBaseOrder parentOrder): base(commonInfo, chequeInfo) 
    {
        this.IsFullCheque = isFullCheque;

        if(order != null)
        {
            this.Order = context.ConvertOrGetConverted(order);
            // Discount items are built only for closed orders. Any other status yields an empty
            // array, never null.
            this.DiscountItemsForPaymentsAsDiscount = order.Status == OrderStatus.CLOSED ?
                                                          CreateDiscountItemsForPaymentsAsDiscount(order, orderPrices, orderTaxes, context) :
                                                          Array.Empty<IDiscountItem>();
            // Parent and kitchen orders are used only when an order is given; without an order
            // they are ignored.
            if(parentOrder != null)
            {
                this.ParentOrder = context.ConvertOrGetConverted(parentOrder);
            }
            if(kitchenOrder != null)
            {
                // Kitchen order items are keyed by their base order item id, and ToDictionary
                // throws if two items share one id.
                this.KitchenOrder = new KitchenOrder(kitchenOrder, kitchenOrder.Items.ToDictionary(i => i.BaseOrderItemId, i => i.GetAmount()), context);
            }
        }
        else
        {
            // On this order-less path the order model is built from the cheque task and the base
            // class's ChequeInfo, which is available because the base constructor runs before this
            // body.
            this.Order = new Order(chequeTask, this.ChequeInfo, context);
            this.DiscountItemsForPaymentsAsDiscount = Array.Empty<IDiscountItem>();
        }

        this.ChequeTask = new DataModels.ChequeTask(chequeTask);
        this.Extensions = chequeExtensions;
    }

    static IDiscountItem[] CreateDiscountItemsForPaymentsAsDiscount(IBaseOrder order, IOrderPrices orderPrices, IOrderTaxes orderTaxes,
        ConvertContext context)
    {
        var discounts = new List<IDiscountItem>();
        var removingMissingDiscountSum = new List<decimal>();
        // Keeps the fixed applied discounts that are not rounding discounts. These are passed into
        // the order's payments-as-discount calculation, together with payments for which
        // IsDiscount holds.
        var roundingDiscounts = order.Discounts.FixedAppliedDiscounts.Where(discount => !discount.IsRoundDiscount()).ToList();
        var discountsForPaymentsAsDiscount = order.GetDiscountsForPaymentsAsDiscount(p => p.IsDiscount(), roundingDiscounts, orderPrices,
            orderTaxes, false);
        foreach (var discount in discountsForPaymentsAsDiscount)
        {

            // Each discount's entries are filtered against the order. The sums of removed entries
            // are collected across all discounts, so NotifyStaleDiscounts is called once, after
            // the loop.
            var discountEntries = DataModels.Order.FilterMissingDiscountEntries(discount, context, order, out var currentRemovingMissingDiscountSum);
            removingMissingDiscountSum.AddRange(currentRemovingMissingDiscountSum);
            discounts.Add(new DiscountItem(discount, context, discountEntries));
        }

        DataModels.Order.NotifyStaleDiscounts(order, removingMissingDiscountSum);
        return discounts.ToArray();
    }

    public IChequeTask ChequeTask { get; }

    public bool IsFullCheque { get; }

    public IOrder Order { get; }

    public IOrder ParentOrder { get; }

    public IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.IKitchenOrder KitchenOrder { get; }

    public IEnumerable<IDiscountItem> DiscountItemsForPaymentsAsDiscount { get; }

    public IReceiptChequeExtensions Extensions { get; }

    internal static IReceiptCheque Create(ChequeCommonData chequeCommonData, CashChequeData cashChequeData, ChequeTask chequeTask, CashRegisterChequeExtensions chequeExtensions, bool isFullCheque, IBaseOrder order, IKitchenOrder kitchenOrder,
        IOrderPrices orderPrices, IOrderTaxes orderTaxes, IBaseOrder parentOrder)
    {
        if(chequeCommonData == null)
            throw new ArgumentNullException(nameof(chequeCommonData));
        if(cashChequeData == null)
            throw new ArgumentNullException(nameof(cashChequeData));
        if(chequeTask == null)
            throw new ArgumentNullException(nameof(chequeTask));
        if(chequeExtensions == null)
            throw new ArgumentNullException(nameof(chequeExtensions));

        var context = new ConvertContext();

        // Order, kitchen order, prices, taxes and parent order are not checked here. A null order
        // selects the order-less path in the constructor.
        return new ReceiptCheque(context, context.Convert(chequeCommonData), context.Convert(cashChequeData), chequeTask, new ReceiptChequeExtensions(chequeExtensions), isFullCheque, order,
            kitchenOrder, orderPrices, orderTaxes, parentOrder);
    }
}
}
