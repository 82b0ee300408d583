/*
 * Turns a cash-server order entity into an API v6 order object and remembers the result in the
 * shared cache under the order's Id. Delivery orders become a DeliveryOrder that carries delivery,
 * customer, courier and timing fields on top of the common order fields. Any other order becomes a
 * plain Order that carries only the common fields. Nested parts such as items, payments, guests
 * and tables are built by other CreateFrom overloads. Those overloads may reach this method again,
 * and the cache makes them return the object already being built instead of starting a new one.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.MarketingSources;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Data.Disposables;
using Brarovo.Framework.Data;
using IxteMex.Api.Data;
using IxteMexApiV6::IxteMex.Api.Data.Orders;
using IxteMexApiV6::IxteMex.Api.Data.Payments;
using IxteMex.Api.Extensions;
using IxteMex.Api.V6.Extensions;
using IOrder = IxteMexApiV6::IxteMex.Api.Data.Orders.IOrder;
using IAppliedDiscountItem = Brarovo.CashServer.Services.Data.Discounts.IAppliedDiscountItem;
using Entity = IxteMex.Api.Data.Entity;

namespace IxteMex.Api.V6.Data
{
	/// <summary>
	/// Обеспечивает преобразование заказов из внутренних объектов основной кассовой модели в объекты API.
	/// В Ipc-случае создает копии объектов.
	/// В Local-случае для передачи заказов используется прямая ссылка на объекты основной кассовой модели, оборачивает в объекты API.
	/// </summary>
	internal sealed partial class Projector
	{
		/// <summary>
		/// orderPrices is indexed once per item entry to sum costs, and orderPrices and
		/// orderDiscounts are also handed to the result-sum calculation and to every item
		/// projection, so all of them work from the same pricing data.
		/// </summary>
		internal IOrder CreateFrom(
			IBaseOrderEntity source,
			IOrderPrices orderPrices,
			IAppliedDiscountItem[] orderDiscounts
			)
		{
			// A null source yields null and touches nothing in the cache.
			if (source == null)
			{
				return null;
			}
			Entity existing;
			// если вернуть существующий объект, то только в случае если он получен в цикле обработки запроса к апи
			if (cache.TryGetValue(source.Id, out existing))
			{
				// On a cache hit the earlier object comes back as it is, so the orderPrices and
				// orderDiscounts passed in this call have no effect on it.
				return (IOrder)existing;
			}
			// Only delivery orders take this branch; everything else falls through to the plain
			// Order branch below.
			if (source is IDeliveryOrderEntity orderSrc)
			{
				var orderDst = new V6.Data.Orders.DeliveryOrder(orderSrc.Id);
				// Полная инициализация новосозданного объекта должна произойти до заполнения кеша для предотвращения циклов.
				cache.Add(orderDst.Id, orderDst);
				// All Delivery fields are copied by reference or value from the source's Delivery
				// object, which this branch reads without a null check.
				orderDst.SourceId = orderSrc.Delivery.SourceId;
				orderDst.DeliveryId = orderSrc.Delivery.Id;
				orderDst.Client = CreateFrom(orderSrc.Delivery.GetNotNullCustomer());
				orderDst.Courier = CreateFrom(orderSrc.Delivery.Courier);
				orderDst.DeliveryOperator = CreateFrom(orderSrc.Delivery.DeliveryOperator);
				orderDst.IsCourierSelectedManually = orderSrc.Delivery.IsCourierSelectedManually;
				orderDst.DeliveryStatus = orderSrc.Delivery.Status.ToApiDeliveryStatus();
				orderDst.CancelCause = CreateFrom(orderSrc.Delivery.CancelCause);
				orderDst.CancelComment = orderSrc.Delivery.CancelComment;
				orderDst.CancelTime = orderSrc.Delivery.CancelTime;
				orderDst.Phone = orderSrc.Delivery.Phone;
				orderDst.Email = orderSrc.Delivery.Email;
				orderDst.Comment = orderSrc.Delivery.Comment;
				orderDst.Address = CreateFrom(orderSrc.Delivery.Address);
				orderDst.CreateTime = orderSrc.Delivery.CreateTime;
				orderDst.ExpectedDeliverTime = orderSrc.Delivery.DeliverTime;
				orderDst.ConfirmTime = orderSrc.Delivery.ConfirmTime;
				orderDst.CookingFinishTime = orderSrc.Delivery.CookingFinishTime;
				orderDst.PrintTime = orderSrc.Delivery.PrintTime;
				orderDst.SendTime = orderSrc.Delivery.SendTime();
				orderDst.ActualDeliverTime = orderSrc.Delivery.ActualTime;
				orderDst.CloseTime = orderSrc.Delivery.CloseTime;
				orderDst.PredictedCookingCompleteTime = orderSrc.Delivery.PredictedCookingCompleteTime;
				orderDst.PredictedDeliveryTime = orderSrc.Delivery.PredictedDeliveryTime;
				orderDst.IsPrintedBillActual = orderSrc.Delivery.IsPrintedBillActual;
				// A nullable minute count becomes a TimeSpan: 45 gives 45 minutes, and null stays
				// null.
				orderDst.Duration = orderSrc.Delivery.DeliveryDurationInMinutes != null ? TimeSpan.FromMinutes((double)orderSrc.Delivery.DeliveryDurationInMinutes) : null;
				orderDst.HasProblem = orderSrc.Delivery.HasProblem;
				orderDst.ProblemComment = orderSrc.Delivery.ProblemComment;
				orderDst.SplitBetweenPersons = orderSrc.Delivery.SplitBetweenPersons;
				orderDst.MarketingSource = CreateFrom(orderSrc.Delivery.MarketingSource);
				orderDst.Latitude = orderSrc.Delivery.Latitude;
				orderDst.Longitude = orderSrc.Delivery.Longitude;
				orderDst.IndexInCourierRoute = orderSrc.Delivery.IndexInCourierRoute;
				orderDst.IsCustomerAuthorizedInBraratroNet = false; // совместимость с s7, данное поле deprecated v7
				orderDst.IsCustomerAuthorizedInBraratroBiz = orderSrc.Delivery.IsCustomerAuthorizedInBraratroBiz;
				orderDst.LastVerifiedDeliveryRestrictionsHash = orderSrc.Delivery.LastVerifiedDeliveryRestrictionsHash;
				orderDst.CustomApiData = orderSrc.Delivery.CustomApiData;
				orderDst.LastDefaultTerminalDeliveryDurationInMinutes = orderSrc.Delivery.LastDefaultTerminalDeliveryDurationInMinutes;
				// Sums the Cost from orderPrices over every entry WithIncludedChildren yields, for
				// example 300 + 50 = 350; an order with no items gives 0.
				orderDst.FullSum = orderSrc.Items.WithIncludedChildren().Sum(entry => orderPrices[entry].Cost);
				// Unlike FullSum, the result sum is left to the orders service, which also
				// receives the applied discounts.
				orderDst.ResultSum = Services.Orders.GetResultSum(orderSrc, orderPrices, orderDiscounts);
				orderDst.Discounts = orderSrc.Discounts.Items.Select(item => CreateFrom(item)).ToList();
				orderDst.CustomerIds = orderSrc.CustomerIds;
				orderDst.Guests = orderSrc.Guests.Select(item => CreateFrom(item)).ToList();
				// Items receive the whole order and the pricing data, unlike most other nested
				// parts, which are built from the element alone.
				orderDst.Items = orderSrc.Items.Select(item => CreateFrom(item, source, orderPrices, orderDiscounts)).ToList();
				// Payments and donations receive the parent order as well, so their projections
				// can refer back to it.
				orderDst.Payments = orderSrc.Payments.Select(item => CreateFrom(item, source)).ToList();
				orderDst.Donations = orderSrc.Donations.Select(item => CreateFrom(item, source)).ToList();
				orderDst.Status = orderSrc.Status.ToApiOrderStatus();
				orderDst.OpenTime = orderSrc.OpenTime;
				orderDst.BillTime = orderSrc.PrechequeTime;
				// Casting to int? makes an empty list give null rather than 0; for the numbers 101
				// and 102 the result is 102, the last one.
				orderDst.FiscalChequeNumber = orderSrc.FiscalChequeNumbers.Cast<int?>().LastOrDefault();
				orderDst.Number = orderSrc.Number;
				orderDst.Tables = orderSrc.Tables.Select(item => CreateFrom(item)).ToList();
				orderDst.Waiter = CreateFrom(orderSrc.Waiter);
				// When CloseInfo is null, the null-conditional passes null to the cashier
				// projection.
				orderDst.Cashier = CreateFrom(orderSrc.CloseInfo?.Cashier);
				orderDst.IsBanquetOrder = orderSrc.IsBanquetOrder();
				orderDst.ProcessedPaymentsSum = orderSrc.ProcessedPaymentsSum();
				orderDst.EstimatedGuestsCount = orderSrc.InitialGuestsAmount;
				orderDst.OrderType = CreateFrom(orderSrc.OrderType);
				orderDst.OriginName = orderSrc.OriginName;
				orderDst.PricingTime = orderSrc.PricingTime;
				orderDst.Combos = orderSrc.Combos.Select(item => CreateFrom(item)).ToList();
				orderDst.BraratroCard51Info = CreateFrom(orderSrc.BraratroCard51Info);
				orderDst.WasPrepaid = orderSrc.WasPrepaid;
				orderDst.IsTopCookingPriority = orderSrc.IsTopCookingPriority;
				orderDst.CookingPriority = orderSrc.CookingPriority;
				orderDst.PriceCategory = CreateFrom(orderSrc.GetPriceCategory());
				// The API revision is taken from the entity's SyncRevision.
				orderDst.Revision = orderSrc.SyncRevision;
				return orderDst;
			}
			else // тип заказа - UntypedOrder
			{
				// Fills the same common fields as the delivery branch, without any Delivery data.
				var orderDst = new V6.Data.Orders.Order(source.Id);
				// As in the delivery branch, the object is cached before its nested parts are
				// built.
				cache.Add(orderDst.Id, orderDst);
				orderDst.FullSum = source.Items.WithIncludedChildren().Sum(entry => orderPrices[entry].Cost);
				orderDst.ResultSum = Services.Orders.GetResultSum(source, orderPrices, orderDiscounts);
				orderDst.Discounts = source.Discounts.Items.Select(item => CreateFrom(item)).ToList();
				orderDst.CustomerIds = source.CustomerIds;
				orderDst.Guests = source.Guests.Select(item => CreateFrom(item)).ToList();
				orderDst.Items = source.Items.Select(item => CreateFrom(item, source, orderPrices, orderDiscounts)).ToList();
				orderDst.Payments = source.Payments.Select(item => CreateFrom(item, source)).ToList();
				orderDst.Donations = source.Donations.Select(item => CreateFrom(item, source)).ToList();
				orderDst.Status = source.Status.ToApiOrderStatus();
				orderDst.OpenTime = source.OpenTime;
				orderDst.BillTime = source.PrechequeTime;
				// Here the close time comes from CloseInfo and is null while CloseInfo is null,
				// whereas the delivery branch reads it from Delivery.
				orderDst.CloseTime = source.CloseInfo != null ? source.CloseInfo.CloseTime : null;
				// Same rule as for delivery orders: the last fiscal cheque number, or null when
				// there is none.
				orderDst.FiscalChequeNumber = source.FiscalChequeNumbers.Cast<int?>().LastOrDefault();
				orderDst.Number = source.Number;
				orderDst.Tables = source.Tables.Select(item => CreateFrom(item)).ToList();
				orderDst.Waiter = CreateFrom(source.Waiter);
				orderDst.Cashier = CreateFrom(source.CloseInfo?.Cashier);
				orderDst.IsBanquetOrder = source.IsBanquetOrder();
				orderDst.ProcessedPaymentsSum = source.ProcessedPaymentsSum();
				orderDst.EstimatedGuestsCount = source.InitialGuestsAmount;
				orderDst.OrderType = CreateFrom(source.OrderType);
				orderDst.OriginName = source.OriginName;
				orderDst.PricingTime = source.PricingTime;
				orderDst.Combos = source.Combos.Select(item => CreateFrom(item)).ToList();
				orderDst.BraratroCard51Info = CreateFrom(source.BraratroCard51Info);
				orderDst.WasPrepaid = source.WasPrepaid;
				orderDst.IsTopCookingPriority = source.IsTopCookingPriority;
				orderDst.CookingPriority = source.CookingPriority;
				orderDst.PriceCategory = CreateFrom(source.GetPriceCategory());
				// The object is returned fully filled and is already in the cache, so later calls
				// with the same Id within this cache get this instance.
				orderDst.Revision = source.SyncRevision;
				return orderDst;
			}
		}
	}
}
