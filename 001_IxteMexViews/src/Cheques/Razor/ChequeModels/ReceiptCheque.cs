/*
 * Builds the printable receipt cheque model. Create checks the required inputs, converts the
 * common and cash cheque data through one ConvertContext, and wraps the register extensions. The
 * private constructor then takes one of two paths. With an order, it converts the order, collects
 * discount items for payments processed as discounts, and converts the parent order. Without an
 * order, it builds a substitute order model from the cheque task and the cheque info.
 */
using System;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMex.PrintTemplates.Cheques.Razor.TemplateModels;

namespace IxteMex.Views.Cheques.Razor.ChequeModels {
    internal sealed class ReceiptCheque : CashChequeBase, IReceiptCheque {
        public IChequeTask ChequeTask { get; }

        public bool IsFullCheque { get; }

        public IOrder Order { get; }

        public IOrder ParentOrder { get; }

        public System.Collections.Generic.IEnumerable<IDiscountItem> DiscountItemsForPaymentsAsDiscount { get; }

        public IReceiptChequeExtensions Extensions { get; }

        private ReceiptCheque(ConvertContext context, IChequeCommonInfo commonInfo, ICashChequeInfo chequeInfo, ChequeTask chequeTask, DataModels.ReceiptChequeExtensions chequeExtensions, bool isFullCheque, IBaseOrder order, IOrderPrices orderPrices, IBaseOrder parentOrder) : base(commonInfo, chequeInfo) {
            IsFullCheque = isFullCheque;
            // A null order is a valid input; Create does not check order, orderPrices or
            // parentOrder.
            if (order != null) {
                Order = context.ConvertOrGetConverted(order);
                // Discount items are computed only for orders in BILL status; any other status
                // gives an empty array. The predicate keeps payments for which
                // IsProcessedAsDiscount is true. Each resulting item is wrapped in a
                // DataModels.DiscountItem that shares this cheque's context.
                DiscountItemsForPaymentsAsDiscount = order.Status == OrderStatus.BILL ? DiscountHelper.GetDiscountsForPaymentsAsDiscount(order, p => p.IsProcessedAsDiscount(), order.Discounts.FixedAppliedDiscounts, orderPrices, false).Select(discountItem => new DataModels.DiscountItem(discountItem, context)).ToArray() : Array.Empty<IDiscountItem>();
                // The parent order is read only on this branch, so ParentOrder stays null whenever
                // order is null, even if a parent order was passed.
                if (parentOrder != null) {
                    ParentOrder = context.ConvertOrGetConverted(parentOrder);
                }
            } else {
                // This runs after the base constructor, so the inherited ChequeInfo is already
                // available to the substitute order.
                Order = new DataModels.Order(chequeTask, ChequeInfo, context);
                DiscountItemsForPaymentsAsDiscount = Array.Empty<IDiscountItem>();
            }

            ChequeTask = new DataModels.ChequeTask(chequeTask);
            Extensions = chequeExtensions;
        }

        internal static IReceiptCheque Create(
            ChequeCommonData chequeCommonData,
            CashChequeData cashChequeData, 
            ChequeTask chequeTask, 
            CashRegisterChequeExtensions chequeExtensions, 
            bool isFullCheque,
            IBaseOrder order,
            IOrderPrices orderPrices,
            IBaseOrder parentOrder) {
            if (chequeCommonData == null) throw new ArgumentNullException(nameof(chequeCommonData));
            if (cashChequeData == null) throw new ArgumentNullException(nameof(cashChequeData));
            if (chequeTask == null) throw new ArgumentNullException(nameof(chequeTask));
            if (chequeExtensions == null) throw new ArgumentNullException(nameof(chequeExtensions));

            var context = new ConvertContext();
            return new ReceiptCheque(context, 
                context.Convert(chequeCommonData), 
                context.Convert(cashChequeData), 
                chequeTask, 
                new DataModels.ReceiptChequeExtensions(chequeExtensions),
                isFullCheque,
                order,
                orderPrices,
                parentOrder);
        }
    }
}
