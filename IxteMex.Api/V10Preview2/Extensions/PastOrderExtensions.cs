/*
 * Converts server past-order records into API past orders, and API past orders into DTOs for the
 * edit session writer. ToApiPastOrder copies scalar fields and looks up each referenced entity by
 * Id through the shared ServerEntities service before projecting it. It maps the three item lists
 * through ToApiPastOrderItem and nested group orders through itself, recursively. ToPastOrderDto
 * takes the API form and maps its items through ToPastOrderItemDto, so a server order can reach
 * DTO form in two steps. ToApiStornedPastOrderInfo receives entities that are already resolved
 * objects, so it projects them without any lookup.
 */
extern alias IxteMexApiV10;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.PastOrders;
using Brarovo.Common.Extensions;
using IxteMexApiV10::IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Products;
using IxteMex.Api.V10Preview2.Data;
using IxteMex.Api.V10Preview2.Editors;
using Brarovo.Framework.Data;

namespace IxteMex.Api.V10Preview2.Extensions
{
    using IxteMexApiV10::IxteMex.Api;
	internal static class PastOrderExtensions
	{
		public static PastOrder ToApiPastOrder(this Brarovo.Data.PastOrder order)
		{
			// Both the service factory and a fresh Projector are taken per call, and entity
			// references are resolved by Id rather than used as they arrive.
			var services = ServiceFactory.Instance;
			var projector = new Projector();

			// OrderType is the only referenced entity that is null-checked; Cashier, CashRegister,
			// Waiter and RestaurantSection are dereferenced by Id, so the source order must carry
			// them. IsPrepay and IsDonation are called as methods on each server payment. A null
			// Storned becomes false, and a null WriteoffReason becomes an empty string.
			var res = new PastOrder
			{
				OrderId = order.OrderId,
				Number = order.Number,
				GroupOrderInfo = order.GroupOrder == null ? null : new OrderIdAndNum
					{OrderId = order.GroupOrder.OrderId, OrderNum = order.GroupOrder.OrderNum},
				SourceOrderInfo = order.SourceOrder == null ? null : new OrderIdAndNum
					{OrderId = order.SourceOrder.OrderId, OrderNum = order.SourceOrder.OrderNum},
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
					? null : projector.CreateFrom(services.ServerEntities.Get<IOrderType>(order.OrderType.Id)),
				Cashier = projector.CreateFrom(services.ServerEntities.Get<IUser>(order.Cashier.Id)),
				CashRegister = projector.CreateFrom(services.ServerEntities.Get<ICashRegister>(order.CashRegister.Id)),
				Waiter = projector.CreateFrom(services.ServerEntities.Get<IUser>(order.Waiter.Id)),
				RestaurantSection =
					projector.CreateFrom(services.ServerEntities.Get<IRestaurantSection>(order.RestaurantSection.Id)),
				ExternalNumber = order.ExternalNumber,
				Items = order.Items.Select(ToApiPastOrderItem).ToList(),
				ItemsDeletedWithoutWriteoff = order.ItemsDeletedWithoutWriteoff.Select(ToApiPastOrderItem).ToList(),
				ItemsDeletedWithWriteoff = order.ItemsDeletedWithWriteoff.Select(ToApiPastOrderItem).ToList(),
				Payments = order.Payments.Select(new System.Func<Brarovo.Data.PastOrderPayment, PastOrderPayment>(payment =>
					new PastOrderPayment
					{
						IsPrepay = payment.IsPrepay(),
						IsDonation = payment.IsDonation(),
						Sum = payment.Sum,
						PaymentType = projector.CreateFrom(services.ServerEntities.Get<IPaymentType>(payment.PaymentType.Id))
					})).ToList(),
				CardTransactions = order.CardTransactions.Select(transaction => new PastOrderHrsTransaction
				{
					GuestHrsIdentifier = transaction.GuestHrsIdentifier,
					GuestName = transaction.GuestName,
					RoomNumber = transaction.RoomNumber
				}).ToList(),
				GroupPastOrders = order.GroupPastOrders.Select(ToApiPastOrder).ToList(),
				WriteoffReason = order.WriteoffReason ?? string.Empty,
				PublicExternalData = order.PublicExternalData,
				OriginName = order.OriginName
			};
			return res;
		}

		/// <summary>
		/// Product must be present, because its Id is read and its entity is used for the food
		/// value; the size is optional.
		/// </summary>
		public static PastOrderItem ToApiPastOrderItem(this Brarovo.Data.PastOrderItem item)
		{
			var services = ServiceFactory.Instance;
			var projector = new Projector();

			var product = services.ServerEntities.Get<IProduct>(item.Product.Id);
			// A missing size stays null and is passed as null both to the projector and to
			// TryGetFoodValue.
			var productSize = item.ProductSize == null
				? null : services.ServerEntities.Get<IProductSize>(item.ProductSize.Id);

			// FoodValue is looked up with the possibly null size and the negated IsMainDish flag,
			// then converted to the API form.
			return new PastOrderItem
			{
				Id = item.Id,
				SourceEventId = item.SourceEventId,
				Amount = item.Amount,
				PayableAmount = item.PayableAmount,
				IsMainDish = item.IsMainDish,
				Price = item.Price,
				SumWithDiscounts = item.SumWithDiscounts,
				SumWithoutDiscounts = item.SumWithoutDiscounts,
				Product = projector.CreateFrom(product),
				ProductSize = projector.CreateFrom(productSize),
				FoodValue = product.TryGetFoodValue(productSize, !item.IsMainDish).ToApiFoodValue()
			};
		}

		/// <summary>
		/// Storno info carries ready entities, so each one is projected directly; PastOrderInfo and
		/// OrderType may be null, but StornoOrderInfo and the single payment must be present.
		/// </summary>
		public static StornedPastOrderInfo ToApiStornedPastOrderInfo(this Brarovo.CashServer.Services.Data.Orders.StornedPastOrderInfo order)
		{
			var projector = new Projector();
			var p = order.StornedPastOrderPayment;
			// PayableAmount is derived from the price: an item with amount 2 and price 150 gets 2,
			// while the same item at price 0 gets 0. These items get no Id or SourceEventId.
			return new StornedPastOrderInfo
			{
				PastOrderInfo = order.PastOrderInfo == null ? null
					: new OrderIdAndNum { OrderId = order.PastOrderInfo.OrderId, OrderNum = order.PastOrderInfo.OrderNum },
				StornoOrderInfo = new OrderIdAndNum { OrderId = order.StornoOrderInfo.OrderId, OrderNum = order.StornoOrderInfo.OrderNum },
				OrderType = order.OrderType == null ? null
					: projector.CreateFrom(order.OrderType),
				Cashier = projector.CreateFrom(order.Cashier),
				CashRegister =  projector.CreateFrom(order.CashRegister),
				RestaurantSection =  projector.CreateFrom(order.RestaurantSection),
				Items = order.PastOrderItemInfos.Select(item => new PastOrderItem
				{
					Amount = item.Amount,
					PayableAmount = item.Price > 0M ? item.Amount : 0M,
					IsMainDish = item.IsMainDish,
					Price = item.Price,
					SumWithDiscounts = item.SumWithDiscounts,
					SumWithoutDiscounts = item.SumWithoutDiscounts,
					Product =  projector.CreateFrom(item.Product),
					ProductSize = item.ProductSize == null ? null : projector.CreateFrom(item.ProductSize),
					FoodValue = item.Product.TryGetFoodValue(item.ProductSize, !item.IsMainDish).ToApiFoodValue()
				}).ToList(),
				Payment = new PastOrderPayment
				{
					IsPrepay = p.IsPrepay,
					IsDonation = p.IsDonation,
					Sum = p.Sum,
					PaymentType = projector.CreateFrom(p.PaymentType)
				}
			};
		}

		/// <summary>
		/// Sum and TotalSum total only the active Items, not the deleted lists. For items with
		/// 100/90 and 50/50 without/with discounts, Sum is 150 and TotalSum is 140. A missing cash
		/// register yields number -1. Payments are split on IsDonation, so each one lands in
		/// exactly one of Payments or Donations.
		/// </summary>
		public static PastOrderDto ToPastOrderDto(this PastOrder order)
		{
			return new PastOrderDto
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
				Payments = order.Payments.Where(p => !p.IsDonation).Select(payment => new PastOrderPaymentDto
				{
					PaymentType = EditSessionWriter.GetPaymentType(payment.PaymentType),
					Sum = payment.Sum,
					IsPrepay = payment.IsPrepay
				}).ToList(),
				Donations = order.Payments.Where(p => p.IsDonation).Select(donation => new PastOrderPaymentDto
				{
					PaymentType = EditSessionWriter.GetPaymentType(donation.PaymentType),
					Sum = donation.Sum,
					IsPrepay = donation.IsPrepay
				}).ToList()
			};
		}

		/// <summary>
		/// Product is required, while ProductSize is converted only when present; food value,
		/// main-dish flag and payable amount are not carried into the DTO.
		/// </summary>
		public static PastOrderItemDto ToPastOrderItemDto(this PastOrderItem item)
		{
			return new PastOrderItemDto
			{
				Product = EditSessionWriter.GetProduct(item.Product),
				ProductSize = item.ProductSize != null ? EditSessionWriter.GetProductSize(item.ProductSize) : null,
				Amount = item.Amount,
				Price = item.Price,
				SumWithDiscounts = item.SumWithDiscounts,
				SumWithoutDiscounts = item.SumWithoutDiscounts,
				VatRate = item.VatRate,
				VatSum = item.VatSum
			};
		}
	}
}
