/*
 * Converts past orders between three forms: server database records, the versioned API contract
 * types, and the DTOs used by edit sessions. ToApiPastOrder builds the API order from a database
 * order. It looks up each referenced entity by Id through the ServerEntities of
 * ServiceFactory.Instance and projects it with a Projector, converts items through
 * ToApiPastOrderItem, and converts group orders by calling itself. ToApiStornedPastOrderInfo maps
 * a storno record, projecting entities already held on the record instead of looking them up.
 * ToPastOrderDto and ToPastOrderItemDto go the other way, resolving entities through
 * EditSessionWriter. ToPastOrderDto takes Sum and TotalSum as the item totals without and with
 * discounts, splits payments by IsDonation into Payments and Donations, and uses -1 as the cash
 * register number when none is set.
 */
extern alias IxteMexApiV10Preview1;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.Common.Extensions;
using IxteMex.Api.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
using IxteMex.Api.V10Preview1.Data;
using IxteMex.Api.V10Preview1.Editors;
using PastOrder = Brarovo.Data.PastOrder;
using PastOrderHrsTransaction = Brarovo.Data.PastOrderHrsTransaction;
using PastOrderItem = Brarovo.Data.PastOrderItem;
using PastOrderPayment = Brarovo.Data.PastOrderPayment;
using StornedPastOrderInfo = Brarovo.CashServer.Services.Data.Orders.StornedPastOrderInfo;
using StornedPastOrderItemInfo = Brarovo.CashServer.Services.Data.Orders.StornedPastOrderItemInfo;

namespace IxteMex.Api.V10Preview1.Extensions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    internal static class PastOrderExtensions
    {
        /// <summary>
        /// Конвертирует серверный заказ из базы в API заказ.
        /// </summary>
        /// <param name="order">Серверный заказ из базы.</param>
        /// <returns>Прошлый заказ</returns>
        public static IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.PastOrder ToApiPastOrder(this PastOrder order)
        {
            // Every entity lookup in this method goes through the ServerEntities of this factory,
            // keyed by the Id stored on the database order.
            var services = ServiceFactory.Instance;
            // The Projector turns the server entity interfaces returned by the lookups into their
            // API counterparts; each conversion call creates its own.
            var projector = new Projector();
            return new IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.PastOrder
            {
                // Group and source references are optional, and a null on the database order stays
                // null rather than becoming an empty OrderIdAndNum.
                OrderId = order.OrderId,
                Number = order.Number,
                GroupOrderInfo = order.GroupOrder == null
                    ? null
                    : new OrderIdAndNum {OrderId = order.GroupOrder.OrderId, OrderNum = order.GroupOrder.OrderNum},
                SourceOrderInfo = order.SourceOrder == null
                    ? null
                    : new OrderIdAndNum {OrderId = order.SourceOrder.OrderId, OrderNum = order.SourceOrder.OrderNum},
                Storned = order.Storned ?? false,
                Deleted = order.Deleted,
                CloseTime = order.CloseTime,
                OpenTime = order.OpenTime,
                CafeSessionNumber = order.CafeSessionNumber,
                CafeSessionOpenTime = order.CafeSessionOpenTime,
                CafeSessionId = order.CafeSessionId,
                FiscalChequeNumbers = order.FiscalChequeNumbers,
                TableNumber = order.TableNumber,
                OrderType = order.OrderType == null
                    ? null
                    : projector.CreateFrom(
                        services.ServerEntities.Get<Brarovo.CashServer.Services.Data.IOrderType>(
                            order.OrderType.Id)),
                Cashier = projector.CreateFrom(
                    services.ServerEntities.Get<Brarovo.CashServer.Services.Data.IUser>(
                        order.Cashier.Id)),
                CashRegister = projector.CreateFrom(
                    services.ServerEntities.Get<Brarovo.CashServer.Services.Data.ICashRegister>(
                        order.CashRegister.Id)),
                Waiter = projector.CreateFrom(
                    services.ServerEntities.Get<Brarovo.CashServer.Services.Data.IUser>(
                        order.Waiter.Id)),
                RestaurantSection = projector.CreateFrom(
                    services.ServerEntities.Get<Brarovo.CashServer.Services.Data.IRestaurantSection>(
                        order.RestaurantSection.Id)),
                ExternalNumber = order.ExternalNumber,
                Items = order.Items.Select(ToApiPastOrderItem).ToList(),
                ItemsDeletedWithoutWriteoff = order.ItemsDeletedWithoutWriteoff.Select(ToApiPastOrderItem).ToList(),
                ItemsDeletedWithWriteoff = order.ItemsDeletedWithWriteoff.Select(ToApiPastOrderItem).ToList(),
                Payments = order.Payments.Select(payment => new IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.PastOrderPayment
                {
                    // The prepay and donation flags are computed by extension methods on the
                    // database payment rather than copied from fields, unlike the storno mapping
                    // below, which copies them.
                    IsPrepay = payment.IsPrepay(),
                    IsDonation = payment.IsDonation(),
                    Sum = payment.Sum,
                    PaymentType = projector.CreateFrom(
                        services.ServerEntities.Get<Brarovo.CashServer.Services.Data.IPaymentType>(
                            payment.PaymentType.Id))
                }).ToList(),
                CardTransactions = order.CardTransactions.Select(transaction => new IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.PastOrderHrsTransaction
                {
                    // Card transactions keep only the guest identifier, guest name and room
                    // number.
                    GuestHrsIdentifier = transaction.GuestHrsIdentifier,
                    GuestName = transaction.GuestName,
                    RoomNumber = transaction.RoomNumber
                }).ToList(),
                GroupPastOrders = order.GroupPastOrders.Select(ToApiPastOrder).ToList(),
                WriteoffReason = order.WriteoffReason ?? string.Empty,
                PublicExternalData = order.PublicExternalData,
                OriginName = order.OriginName,
            };
        }

        /// <summary>
        /// Конвертирует элемент серверного заказа из базы в API элемент заказа.
        /// </summary>
        /// <param name="item">Элемент серверного заказа из базы.</param>
        /// <returns>Элемент прошлого заказа.</returns>
        public static IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.PastOrderItem ToApiPastOrderItem(this PastOrderItem item)
        {
            // ToApiPastOrderItem is called once per item in each of the three item lists, so it
            // does its own product and size lookups for every item.
            var services = ServiceFactory.Instance;
            var projector = new Projector();
            // The product reference is required. The size is optional and, when absent, null is
            // passed to both the projector and the food-value lookup.
            var product = services.ServerEntities.Get<Brarovo.CashServer.Services.Data.IProduct>(item.Product.Id);
            var size = item.ProductSize == null
                ? null
                : services.ServerEntities.Get<Brarovo.CashServer.Services.Data.IProductSize>(item.ProductSize.Id);
            
            return new IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.PastOrderItem
            {
                // The API item keeps the database item's Id and SourceEventId, which the storno
                // mapping cannot supply.
                Id = item.Id,
                SourceEventId = item.SourceEventId,
                Amount = item.Amount,
                PayableAmount = item.PayableAmount,
                IsMainDish = item.IsMainDish,
                Price = item.Price,
                SumWithDiscounts = item.SumWithDiscounts,
                SumWithoutDiscounts = item.SumWithoutDiscounts,
                Product = projector.CreateFrom(product),
                ProductSize = projector.CreateFrom(size),
                FoodValue = product.TryGetFoodValue(size, !item.IsMainDish).ToApiFoodValue()
            };
        }

        /// <summary>
        /// Maps a storno record to its API form. The entities already on the record are projected
        /// directly, without ServerEntities lookups, and the items it produces carry no Id or
        /// SourceEventId.
        /// </summary>
        public static IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.StornedPastOrderInfo ToApiStornedPastOrderInfo(this StornedPastOrderInfo order)
        {
            // The payment info is read once here and used for the single Payment at the end. Like
            // StornoOrderInfo, it is dereferenced without a null check, so both must be present.
            var projector = new Projector();
            var stornedPastOrderPaymentInfo = order.StornedPastOrderPayment;

            return new IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.StornedPastOrderInfo
            {
                // Only the reference to the original order may be missing; in that case
                // PastOrderInfo is null.
                PastOrderInfo = order.PastOrderInfo != null
                    ? new OrderIdAndNum {OrderId = order.PastOrderInfo.OrderId, OrderNum = order.PastOrderInfo.OrderNum}
                    : null,
                StornoOrderInfo = new OrderIdAndNum
                {
                    OrderId = order.StornoOrderInfo.OrderId,
                    OrderNum = order.StornoOrderInfo.OrderNum
                },
                OrderType = order.OrderType == null ? null : projector.CreateFrom(order.OrderType),
                Cashier = projector.CreateFrom(order.Cashier),
                CashRegister = projector.CreateFrom(order.CashRegister),
                RestaurantSection = projector.CreateFrom(order.RestaurantSection),
                Items = order.PastOrderItemInfos.Select(item => new IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.PastOrderItem
                {
                    // The items are built inline rather than through ToApiPastOrderItem, because
                    // the storno item infos already hold product and size entities.
                    Amount = item.Amount,
                    PayableAmount = item.Price > decimal.Zero ? item.Amount : decimal.Zero,
                    IsMainDish = item.IsMainDish,
                    Price = item.Price,
                    SumWithDiscounts = item.SumWithDiscounts,
                    SumWithoutDiscounts = item.SumWithoutDiscounts,
                    Product = projector.CreateFrom(item.Product),
                    ProductSize = item.ProductSize == null ? null : projector.CreateFrom(item.ProductSize),
                    FoodValue = item.Product.TryGetFoodValue(item.ProductSize, !item.IsMainDish).ToApiFoodValue()
                }).ToList(),
                Payment = new IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.PastOrderPayment
                {
                    // The storno record carries exactly one payment, so the result has a single
                    // Payment object rather than a list.
                    IsPrepay = stornedPastOrderPaymentInfo.IsPrepay,
                    IsDonation = stornedPastOrderPaymentInfo.IsDonation,
                    Sum = stornedPastOrderPaymentInfo.Sum,
                    PaymentType = projector.CreateFrom(stornedPastOrderPaymentInfo.PaymentType)
                }
            };
        }

        /// <summary>
        /// Конвертирует заказ из API в orderDto для использования в EditSession-ах.
        /// </summary>
        /// <param name="order">Прошлый заказ из API.</param>
        /// <returns>orderDto для EditSession.</returns>
        public static Brarovo.CashServer.Services.Data.PastOrders.PastOrderDto ToPastOrderDto(this IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.PastOrder order) =>
            new Brarovo.CashServer.Services.Data.PastOrders.PastOrderDto
            {
                OrderId = order.OrderId,
                Cashier = order.Cashier != null ? EditSessionWriter.GetUser(order.Cashier) : null,
                Waiter = order.Waiter != null ? EditSessionWriter.GetUser(order.Waiter) : null,
                Number = order.Number,
                TableNumber = order.TableNumber,
                OpenTime = order.OpenTime,
                CloseTime = order.CloseTime,
                CafeSessionNumber = order.CafeSessionNumber,
                CafeSessionId = order.CafeSessionId,
                CafeSessionOpenTime = order.CafeSessionOpenTime,
                Sum = order.Items.Sum(item => item.SumWithoutDiscounts),
                TotalSum = order.Items.Sum(item => item.SumWithDiscounts),
                CashRegisterNumber = order.CashRegister?.Number ?? -1,
                ExternalNumber = order.ExternalNumber,
                FiscalChequeNumbers = order.FiscalChequeNumbers,
                PublicExternalData = order.PublicExternalData,
                Items = order.Items.Select(ToPastOrderItemDto).ToList(),
                ItemsDeletedWithoutWriteoff = order.ItemsDeletedWithoutWriteoff.Select(ToPastOrderItemDto).ToList(),
                ItemsDeletedWithWriteoff = order.ItemsDeletedWithWriteoff.Select(ToPastOrderItemDto).ToList(),
                Payments = order.Payments
                    .Where(p => !p.IsDonation)
                    .Select(payment => new Brarovo.CashServer.Services.Data.PastOrders.PastOrderPaymentDto
                    {
                        PaymentType = EditSessionWriter.GetPaymentType(payment.PaymentType),
                        Sum = payment.Sum,
                        IsPrepay = payment.IsPrepay
                    }).ToList(),
                Donations = order.Payments
                    .Where(p => p.IsDonation)
                    .Select(donation => new Brarovo.CashServer.Services.Data.PastOrders.PastOrderPaymentDto
                    {
                        PaymentType = EditSessionWriter.GetPaymentType(donation.PaymentType),
                        Sum = donation.Sum,
                        IsPrepay = donation.IsPrepay
                    }).ToList(),
            };

        /// <summary>
        /// Конвертирует элемент заказа из API в orderItemDto для использования в EditSession-ах.
        /// </summary>
        /// <param name="item">Элемент прошлого заказа из API.</param>
        /// <returns>orderItemDto для EditSession.</returns>
        public static Brarovo.CashServer.Services.Data.PastOrders.PastOrderItemDto ToPastOrderItemDto(this IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.PastOrderItem item) =>
            new Brarovo.CashServer.Services.Data.PastOrders.PastOrderItemDto
            {
                Product = EditSessionWriter.GetProduct(item.Product),
                ProductSize = item.ProductSize != null ? EditSessionWriter.GetProductSize(item.ProductSize) : null,
                Amount = item.Amount,
                Price = item.Price,
                SumWithDiscounts = item.SumWithDiscounts,
                SumWithoutDiscounts = item.SumWithoutDiscounts,
                VatRate = item.VatRate,
                VatSum = item.VatSum,
            };
    }
}
