/*
 * Converts past orders between the cash-server model and the API model, in both directions. Going
 * out to the API, ToApiPastOrder copies plain fields and looks up each referenced entity by id
 * through the shared ServiceFactory instance, then projects it with a new Projector. It maps its
 * item lists through ToApiPastOrderItem and handles group orders by calling itself.
 * ToApiStornedPastOrderInfo builds the API view of a storno from entities already on its input.
 * Coming back in, ToPastOrderDto and ToPastOrderItemDto resolve API references through
 * Editors.EditSessionWriter and total the sums from the items.
 */
using System.Linq;

using Brarovo.Common.Extensions;
using IxteMex.Api.Data.Orders;
using Brarovo.Framework.Data;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Api.V10.Extensions
{
	internal static class PastOrderExtensions
	{
		/// <summary>
		/// Group order, source order and order type may be null and then map to null. Cashier, cash
		/// register, waiter and restaurant section are read through .Id with no null check, so the
		/// input must carry all four. An unset Storned becomes false, and a null WriteoffReason
		/// becomes an empty string. GroupPastOrders recurse, so each nested order repeats its own
		/// entity lookups.
		/// </summary>
		public static Api.Data.Orders.PastOrder ToApiPastOrder(this Brarovo.Data.PastOrder order)
		{
			var services = ServiceFactory.Instance;
			var projector = new Data.Projector();
			return new Api.Data.Orders.PastOrder
			{
				OrderId = order.OrderId,
				Number = order.Number,
				GroupOrderInfo = order.GroupOrder == null ? null : new Api.Data.Orders.OrderIdAndNum
				{
					OrderId = order.GroupOrder.OrderId,
					OrderNum = order.GroupOrder.OrderNum
				},
				SourceOrderInfo = order.SourceOrder == null ? null : new Api.Data.Orders.OrderIdAndNum
				{
					OrderId = order.SourceOrder.OrderId,
					OrderNum = order.SourceOrder.OrderNum
				},
				Storned = order.Storned.GetValueOrDefault(),
				Deleted = order.Deleted,
				CloseTime = order.CloseTime,
				OpenTime = order.OpenTime,
				CafeSessionNumber = order.CafeSessionNumber,
				CafeSessionOpenTime = order.CafeSessionOpenTime,
				CafeSessionId = order.CafeSessionId,
				FiscalChequeNumbers = order.FiscalChequeNumbers,
				TableNumber = order.TableNumber,
				OrderType = order.OrderType == null ? null : projector.CreateFrom(services.ServerEntities.Get<IOrderType>(order.OrderType.Id)),
				Cashier = projector.CreateFrom(services.ServerEntities.Get<IUser>(order.Cashier.Id)),
				CashRegister = projector.CreateFrom(services.ServerEntities.Get<ICashRegister>(order.CashRegister.Id)),
				Waiter = projector.CreateFrom(services.ServerEntities.Get<IUser>(order.Waiter.Id)),
				RestaurantSection = projector.CreateFrom(services.ServerEntities.Get<IRestaurantSection>(order.RestaurantSection.Id)),
				ExternalNumber = order.ExternalNumber,
				Items = order.Items.Select(ToApiPastOrderItem).ToList(),
				ItemsDeletedWithoutWriteoff = order.ItemsDeletedWithoutWriteoff.Select(ToApiPastOrderItem).ToList(),
				ItemsDeletedWithWriteoff = order.ItemsDeletedWithWriteoff.Select(ToApiPastOrderItem).ToList(),
				Payments = order.Payments.Select(payment =>
					new PastOrderPayment
					{
						IsPrepay = payment.IsPrepay(),
						IsDonation = payment.IsDonation(),
						Sum = payment.Sum,
						PaymentType =
							projector.CreateFrom(
								services.ServerEntities.Get<IPaymentType>(payment.PaymentType.Id))
					}).ToList(),
				CardTransactions = order.CardTransactions.Select(transaction =>
					new PastOrderHrsTransaction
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
		}

		/// <summary>
		/// The product, and the size when there is one, are each fetched once by id. Each is then
		/// used twice: for its projection and for the food value. The third argument to
		/// TryGetFoodValue is the inverse of IsMainDish.
		/// </summary>
		public static Api.Data.Orders.PastOrderItem ToApiPastOrderItem(this Brarovo.Data.PastOrderItem item)
		{
			var services = ServiceFactory.Instance;
			var projector = new Data.Projector();
			var product = services.ServerEntities.Get<IProduct>(item.Product.Id);
			// A missing size stays null instead of being looked up, and that null is passed on to
			// both CreateFrom and TryGetFoodValue.
			var productSize = item.ProductSize == null ? null : services.ServerEntities.Get<IProductSize>(item.ProductSize.Id);
			return new Api.Data.Orders.PastOrderItem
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
		/// Unlike the other outward converters, this one projects the entities held on the input
		/// directly, with no server lookup. PastOrderInfo may be null, but StornoOrderInfo and
		/// StornedPastOrderPayment are read unchecked. The result carries a single payment, not a
		/// list.
		/// </summary>
		public static Api.Data.Orders.StornedPastOrderInfo ToApiStornedPastOrderInfo(
			this Brarovo.CashServer.Services.Data.Orders.StornedPastOrderInfo order)
		{
			var projector = new Data.Projector();
			var payment = order.StornedPastOrderPayment;
			return new Api.Data.Orders.StornedPastOrderInfo
			{
				PastOrderInfo = order.PastOrderInfo == null ? null : new Api.Data.Orders.OrderIdAndNum
				{
					OrderId = order.PastOrderInfo.OrderId,
					OrderNum = order.PastOrderInfo.OrderNum
				},
				StornoOrderInfo = new Api.Data.Orders.OrderIdAndNum
				{
					OrderId = order.StornoOrderInfo.OrderId,
					OrderNum = order.StornoOrderInfo.OrderNum
				},
				OrderType = order.OrderType == null ? null :projector.CreateFrom(order.OrderType),
				Cashier = projector.CreateFrom(order.Cashier),
				CashRegister = projector.CreateFrom(order.CashRegister),
				RestaurantSection = projector.CreateFrom(order.RestaurantSection),
				Items = order.PastOrderItemInfos.Select(item =>
					new PastOrderItem
					{
						Amount = item.Amount,
						PayableAmount = item.Price > 0.0m ? item.Amount : 0.0m,
						IsMainDish = item.IsMainDish,
						Price = item.Price,
						SumWithDiscounts = item.SumWithDiscounts,
						SumWithoutDiscounts = item.SumWithoutDiscounts,
						Product = projector.CreateFrom(item.Product),
						ProductSize = item.ProductSize == null ? null : projector.CreateFrom(item.ProductSize),
						FoodValue = item.Product.TryGetFoodValue(item.ProductSize, !item.IsMainDish).ToApiFoodValue()
					}).ToList(),
				Payment = new PastOrderPayment
				{
					IsPrepay = payment.IsPrepay,
					IsDonation = payment.IsDonation,
					Sum = payment.Sum,
					PaymentType = projector.CreateFrom(payment.PaymentType)
				}
			};
		}
		
		/// <summary>
		/// Sum and TotalSum add up Items only, so deleted items count toward neither. For example,
		/// two items with SumWithoutDiscounts 100 and 50 and SumWithDiscounts 90 and 50 give Sum
		/// 150 and TotalSum 140. A missing cash register gives number -1. Payments are split on
		/// IsDonation, so each one lands in exactly one of Payments or Donations.
		/// </summary>
		public static Brarovo.CashServer.Services.Data.PastOrders.PastOrderDto ToPastOrderDto(
			this Api.Data.Orders.PastOrder order)
		{
			return (new Brarovo.CashServer.Services.Data.PastOrders.PastOrderDto
			{
				OrderId = order.OrderId,
				Cashier = order.Cashier != null ? Editors.EditSessionWriter.GetUser(order.Cashier) : null,
				Waiter = order.Waiter != null ? Editors.EditSessionWriter.GetUser(order.Waiter) : null,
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
				Payments = order.Payments.Where(p => !p.IsDonation)
					.Select(payment => new Brarovo.CashServer.Services.Data.PastOrders.PastOrderPaymentDto
					{
						PaymentType = Editors.EditSessionWriter.GetPaymentType(payment.PaymentType),
						Sum = payment.Sum,
						IsPrepay = payment.IsPrepay
					}).ToList(),
				Donations = order.Payments.Where(p => p.IsDonation)
					.Select(donation => new Brarovo.CashServer.Services.Data.PastOrders.PastOrderPaymentDto
					{
						PaymentType = Editors.EditSessionWriter.GetPaymentType(donation.PaymentType),
						Sum = donation.Sum,
						IsPrepay = donation.IsPrepay
					}).ToList()
			});
		}

		/// <summary>
		/// Product is resolved with no null check, while ProductSize may be null. Id,
		/// SourceEventId, PayableAmount and IsMainDish are not carried into the DTO.
		/// </summary>
		public static Brarovo.CashServer.Services.Data.PastOrders.PastOrderItemDto ToPastOrderItemDto(
			this Api.Data.Orders.PastOrderItem item)
		{
			return new Brarovo.CashServer.Services.Data.PastOrders.PastOrderItemDto
			{
				Product = Editors.EditSessionWriter.GetProduct(item.Product),
				ProductSize = item.ProductSize != null ? Editors.EditSessionWriter.GetProductSize(item.ProductSize) : null,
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
