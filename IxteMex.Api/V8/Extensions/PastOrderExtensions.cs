/*
 * Converts server past-order records into the plugin API's past-order types. ToApiPastOrder takes
 * a Brarovo.Data.PastOrder that carries entity ids, looks each referenced entity up in the cash
 * server's ServerEntities and passes it to a new Projector; group orders inside it are converted
 * by the same method, recursively. ToApiStornedPastOrderInfo works on a record whose entities are
 * already resolved, so it projects them directly without any lookup, and it carries one payment
 * instead of a list. Neither method keeps state between calls.
 */
extern alias IxteMexApiV8;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Brarovo.Common.Extensions;
using IxteMexApiV8::IxteMex.Api.Data.Orders;
using IxteMex.Api.V8.Data;

namespace IxteMex.Api.V8.Extensions
{
    internal static class PastOrderExtensions
    {
        /// <summary>
        /// Converts one order and, through GroupPastOrders, every nested group order under it; each
        /// recursive call creates its own Projector and reads ServiceFactory.Instance again.
        /// </summary>
        public static PastOrder ToApiPastOrder(this Brarovo.Data.PastOrder order)
        {
            // Entity ids on the order are resolved through services.ServerEntities: product and
            // restaurant section via Get, and order type, cashier, cash register, waiter, product
            // size and payment type via TryGet.
            var services = Brarovo.CashServer.Services.ServiceFactory.Instance;
            var projector = new Projector();

            // Optional references (group order, source order, order type, product size) become
            // null when absent; a null Storned becomes false and a null WriteoffReason becomes an
            // empty string. Fiscal cheque numbers are strings parsed as invariant-culture
            // integers, and unparseable ones are dropped: ["12", "x", " 7"] gives [12, 7], while a
            // null or empty list gives an empty int array. Items, payments and card transactions
            // are copied into new lists in source order.
            var apiOrder = new PastOrder
            {
                OrderId = order.OrderId,
                Number = order.Number,
                GroupOrderInfo = order.GroupOrder == null
                    ? null
                    : new OrderIdAndNum
                    {
                        OrderId = order.GroupOrder.OrderId,
                        OrderNum = order.GroupOrder.OrderNum
                    },
                SourceOrderInfo = order.SourceOrder == null
                    ? null
                    : new OrderIdAndNum
                    {
                        OrderId = order.SourceOrder.OrderId,
                        OrderNum = order.SourceOrder.OrderNum
                    },
                Storned = order.Storned ?? false,
                Deleted = order.Deleted,
                CloseTime = order.CloseTime,
                OpenTime = order.OpenTime,
                CafeSessionNumber = order.CafeSessionNumber,
                CafeSessionOpenTime = order.CafeSessionOpenTime,
                FiscalChequeNumbers = order.FiscalChequeNumbers?.Any() == true
                    ? order.FiscalChequeNumbers.Select(s => (success: int.TryParse(s,
                        NumberStyles.Integer,
                        CultureInfo.InvariantCulture,
                        out var number), number)).Where(x => x.success).Select(x => x.number).ToList()
                    : System.Array.Empty<int>(),
                TableNumber = order.TableNumber,
                OrderType = order.OrderType == null
                    ? null
                    : projector.CreateFrom(services.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IOrderType>(order.OrderType.Id)),
                Cashier = projector.CreateFrom(services.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IUser>(order.Cashier.Id)),
                CashRegister = projector.CreateFrom(services.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ICashRegister>(order.CashRegister.Id)),
                Waiter = projector.CreateFrom(services.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IUser>(order.Waiter.Id)),
                RestaurantSection = projector.CreateFrom(services.ServerEntities.Get<Brarovo.CashServer.Services.Data.IRestaurantSection>(order.RestaurantSection.Id)),
                Items = order.Items.Select(item => new PastOrderItem
                {
                    Amount = item.Amount,
                    IsMainDish = item.IsMainDish,
                    Price = item.Price,
                    SumWithDiscounts = item.SumWithDiscounts,
                    SumWithoutDiscounts = item.SumWithoutDiscounts,
                    Product = projector.CreateFrom(services.ServerEntities.Get<Brarovo.CashServer.Services.Data.IProduct>(item.Product.Id)),
                    ProductSize = item.ProductSize == null
                        ? null
                        : projector.CreateFrom(services.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductSize>(item.ProductSize.Id)),
                }).ToList(),
                Payments = order.Payments.Select(payment => new PastOrderPayment
                {
                    IsPrepay = payment.IsPrepay(),
                    Sum = payment.Sum,
                    PaymentType = projector.CreateFrom(services.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IPaymentType>(payment.PaymentType.Id)),
                }).ToList(),
                CardTransactions = order.CardTransactions.Select(transaction => new PastOrderHrsTransaction
                {
                    GuestHrsIdentifier = transaction.GuestHrsIdentifier,
                    GuestName = transaction.GuestName,
                    RoomNumber = transaction.RoomNumber,
                }).ToList(),
                GroupPastOrders = order.GroupPastOrders.Select(ToApiPastOrder).ToList(),
                WriteoffReason = order.WriteoffReason ?? string.Empty,
                PublicExternalData = order.PublicExternalData,
                OriginName = order.OriginName
            };
            return apiOrder;
        }

        /// <summary>
        /// Converts a storno record: PastOrderInfo may be null and then maps to null, while
        /// StornoOrderInfo is always built. Unlike ToApiPastOrder, the cashier, cash register,
        /// section, products and payment type are already entity objects here and go straight to
        /// the Projector.
        /// </summary>
        public static StornedPastOrderInfo ToApiStornedPastOrderInfo(this Brarovo.CashServer.Services.Data.Orders.StornedPastOrderInfo order)
        {
            var projector = new Projector();
            // Read once, because the single Payment below is built from one payment record rather
            // than a list.
            var paymentInfo = order.StornedPastOrderPayment;
            // Items come from PastOrderItemInfos and use the same PastOrderItem shape as
            // ToApiPastOrder, so both methods give API consumers the same item fields.
            var apiOrder = new StornedPastOrderInfo
            {
                PastOrderInfo = order.PastOrderInfo == null
                    ? null
                    : new OrderIdAndNum
                    {
                        OrderId = order.PastOrderInfo.OrderId,
                        OrderNum = order.PastOrderInfo.OrderNum,
                    },
                StornoOrderInfo = new OrderIdAndNum
                {
                    OrderId = order.StornoOrderInfo.OrderId,
                    OrderNum = order.StornoOrderInfo.OrderNum,
                },
                OrderType = order.OrderType == null
                    ? null
                    : projector.CreateFrom(order.OrderType),
                Cashier = projector.CreateFrom(order.Cashier),
                CashRegister = projector.CreateFrom(order.CashRegister),
                RestaurantSection = projector.CreateFrom(order.RestaurantSection),
                Items = order.PastOrderItemInfos.Select(item => new PastOrderItem
                {
                    Amount = item.Amount,
                    IsMainDish = item.IsMainDish,
                    Price = item.Price,
                    SumWithDiscounts = item.SumWithDiscounts,
                    SumWithoutDiscounts = item.SumWithoutDiscounts,
                    Product = projector.CreateFrom(item.Product),
                    ProductSize = item.ProductSize == null
                        ? null
                        : projector.CreateFrom(item.ProductSize),
                }).ToList(),
                Payment = new PastOrderPayment
                {
                    IsPrepay = paymentInfo.IsPrepay,
                    Sum = paymentInfo.Sum,
                    PaymentType = projector.CreateFrom(paymentInfo.PaymentType),
                }
            };
            return apiOrder;
        }
    }
}
