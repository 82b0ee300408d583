/*
 * Converts past (closed) orders between the cash server's data model and the V9 API model. In the
 * outbound direction it also converts the server's storned-order summary. The API-bound methods
 * rebuild each referenced entity through a fresh Projector. In ToApiPastOrder and
 * ToApiPastOrderItem that entity is first looked up by id in
 * ServiceFactory.Instance.ServerEntities. The reverse methods build server DTOs, resolving API
 * references through EditSessionWriter. ToApiPastOrder and ToPastOrderDto delegate each item list
 * to the matching item converter.
 */
extern alias IxteMexApiV9;
using System.Linq;

using Brarovo.Common.Extensions;
using Brarovo.CashServer.Services;
using IxteMex.Api.V9.Data;
using IxteMex.Api.V9.Editors;

using PastOrder = Brarovo.Data.PastOrder;
using PastOrderItem = Brarovo.Data.PastOrderItem;

using ApiPastOrder = IxteMexApiV9::IxteMex.Api.Data.Orders.PastOrder;
using ApiPastOrderItem = IxteMexApiV9::IxteMex.Api.Data.Orders.PastOrderItem;
using ApiPastOrderPayment = IxteMexApiV9::IxteMex.Api.Data.Orders.PastOrderPayment;
using ApiPastOrderHrsTransaction = IxteMexApiV9::IxteMex.Api.Data.Orders.PastOrderHrsTransaction;
using ApiOrderIdAndNum = IxteMexApiV9::IxteMex.Api.Data.Orders.OrderIdAndNum;
using ApiStornedPastOrderInfo = IxteMexApiV9::IxteMex.Api.Data.Orders.StornedPastOrderInfo;

using SrvPastOrder = Brarovo.CashServer.Services.Data.PastOrders.PastOrderDto;
using SrvPastOrderPayment = Brarovo.CashServer.Services.Data.PastOrders.PastOrderPaymentDto;
using SrvPastOrderItem = Brarovo.CashServer.Services.Data.PastOrders.PastOrderItemDto;

using SrvStornedPastOrderInfo = Brarovo.CashServer.Services.Data.Orders.StornedPastOrderInfo;

namespace IxteMex.Api.V9.Extensions
{
	/// <summary>
	/// Extension methods for the two conversion directions; no state is shared between calls.
	/// </summary>
	static class PastOrderExtensions
	{
		/// <summary>
		/// The order's Cashier, CashRegister, Waiter and RestaurantSection are read without a null
		/// check, so all four must be set. Nested group orders are converted by calling this method
		/// recursively.
		/// </summary>
		public static ApiPastOrder ToApiPastOrder(
			this PastOrder order)
		{
			// Entity references on the order carry only an Id, so each one is fetched from
			// ServerEntities before being projected into its API form.
			IServiceFactory services = ServiceFactory.Instance;
			var projector = new Projector();

			// Nullable fields get API defaults: a missing Storned flag becomes false and a missing
			// WriteoffReason becomes an empty string. Absent group, source and order-type
			// references stay null.
			return new ApiPastOrder
			       {
				       OrderId = order.OrderId,
				       Number = order.Number,

				       GroupOrderInfo = order.GroupOrder == null ? null : new ApiOrderIdAndNum
				                                                          {
					                                                          OrderId = order.GroupOrder.OrderId,
					                                                          OrderNum = order.GroupOrder.OrderNum
				                                                          },
				       SourceOrderInfo = order.SourceOrder == null ? null : new ApiOrderIdAndNum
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
				       CafeSessionId = order.CafeSessionId,

				       FiscalChequeNumbers = order.FiscalChequeNumbers,

				       TableNumber = order.TableNumber,

				       OrderType = order.OrderType == null ? null : projector.CreateFrom(services.ServerEntities.Get<Brarovo.CashServer.Services.Data.IOrderType>(order.OrderType.Id)),

				       Cashier = projector.CreateFrom(services.ServerEntities.Get<Brarovo.CashServer.Services.Data.IUser>(order.Cashier.Id)),
				       CashRegister = projector.CreateFrom(services.ServerEntities.Get<Brarovo.CashServer.Services.Data.ICashRegister>(order.CashRegister.Id)),
				       Waiter = projector.CreateFrom(services.ServerEntities.Get<Brarovo.CashServer.Services.Data.IUser>(order.Waiter.Id)),
				       RestaurantSection = projector.CreateFrom(services.ServerEntities.Get<Brarovo.CashServer.Services.Data.IRestaurantSection>(order.RestaurantSection.Id)),

				       ExternalNumber = order.ExternalNumber,

				       Items = order.Items.Select(ToApiPastOrderItem).ToList(),
				       ItemsDeletedWithoutWriteoff = order.ItemsDeletedWithoutWriteoff.Select(ToApiPastOrderItem).ToList(),
				       ItemsDeletedWithWriteoff = order.ItemsDeletedWithWriteoff.Select(ToApiPastOrderItem).ToList(),

				       Payments = order.Payments.Select(
					       payment => new ApiPastOrderPayment
					                  {
						                  IsPrepay = payment.IsPrepay(),
						                  IsDonation = payment.IsDonation(),
						                  Sum = payment.Sum,
						                  PaymentType = projector.CreateFrom(services.ServerEntities.Get<Brarovo.CashServer.Services.Data.IPaymentType>(payment.PaymentType.Id))
					                  }).ToList(),

				       CardTransactions = order
					       .CardTransactions
					       .Select(transaction =>
						               new ApiPastOrderHrsTransaction
						               {
							               GuestHrsIdentifier = transaction.GuestHrsIdentifier,
							               GuestName = transaction.GuestName,
							               RoomNumber = transaction.RoomNumber
						               })
					       .ToList(),

				       GroupPastOrders = order.GroupPastOrders.Select(ToApiPastOrder).ToList(),

				       WriteoffReason = order.WriteoffReason ?? string.Empty,

				       PublicExternalData = order.PublicExternalData,
					   OriginName = order.OriginName
			       };
		}

		/// <summary>
		/// Converts a single past order item. ToApiPastOrder uses it for all three of its item
		/// lists (kept, deleted without writeoff, deleted with writeoff).
		/// </summary>
		public static ApiPastOrderItem ToApiPastOrderItem(this PastOrderItem item)
		{
			IServiceFactory services = ServiceFactory.Instance;
			var projector = new Projector();

			// The product reference is required. The product size is optional and stays null when
			// the item has none.
			var product = services.ServerEntities.Get<Brarovo.CashServer.Services.Data.IProduct>(item.Product.Id);
			// The resolved size is passed both to the projector and to the food value lookup
			// below.
			var productSize = item.ProductSize == null ? null : services.ServerEntities.Get<Brarovo.CashServer.Services.Data.IProductSize>(item.ProductSize.Id);

			// FoodValue receives the negated IsMainDish flag as its second argument. VatInPrice
			// falls back to the server config's IncludeNdsInDishPrice when the item stores no
			// value.
			return new ApiPastOrderItem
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
					   FoodValue = product.TryGetFoodValue(productSize, !item.IsMainDish).ToApiFoodValue(),

					   VatInPrice = item.VatInPrice ?? ServiceFactory.Instance.Config.IncludeNdsInDishPrice
				   };
		}

		/// <summary>
		/// Unlike the methods above, the server info already holds entity objects, so they are
		/// projected directly with no ServerEntities lookup. Item Id, SourceEventId and VatInPrice
		/// are left unset.
		/// </summary>
		public static ApiStornedPastOrderInfo ToApiStornedPastOrderInfo(
			this SrvStornedPastOrderInfo order)
		{
			var projector = new Projector();
			// StornedPastOrderPayment is read without a null check when building the single
			// Payment below, so it must be present.
			var stornedPayment = order.StornedPastOrderPayment;

			// PastOrderInfo may be null, but StornoOrderInfo must be set. For items, PayableAmount
			// equals Amount only when Price is positive: an item with Price 0 and Amount 2 gets
			// PayableAmount 0.
			return new ApiStornedPastOrderInfo
				   {
					   PastOrderInfo = order.PastOrderInfo == null
						   ? null
						   : new ApiOrderIdAndNum
							 {
								 OrderId = order.PastOrderInfo.OrderId,
								 OrderNum = order.PastOrderInfo.OrderNum
							 },
					   StornoOrderInfo = new ApiOrderIdAndNum
										 {
											 OrderId = order.StornoOrderInfo.OrderId,
											 OrderNum = order.StornoOrderInfo.OrderNum
										 },

					   OrderType = order.OrderType == null ? null : projector.CreateFrom(order.OrderType),
					   
					   Cashier = projector.CreateFrom(order.Cashier),
					   CashRegister = projector.CreateFrom(order.CashRegister),
					   RestaurantSection = projector.CreateFrom(order.RestaurantSection),
					   Items = order.PastOrderItemInfos.Select(
						   item => new ApiPastOrderItem
								   {
									   Amount = item.Amount,
									   PayableAmount = item.Price > 0 ? item.Amount : 0,
									   IsMainDish = item.IsMainDish,
									   Price = item.Price,
									   SumWithDiscounts = item.SumWithDiscounts,
									   SumWithoutDiscounts = item.SumWithoutDiscounts,
									   Product = projector.CreateFrom(item.Product),
									   ProductSize = item.ProductSize == null ? null : projector.CreateFrom(item.ProductSize),
									   FoodValue = item.Product.TryGetFoodValue(item.ProductSize, !item.IsMainDish).ToApiFoodValue()
								   }).ToList(),
					   Payment = new ApiPastOrderPayment
								 {
									 IsPrepay = stornedPayment.IsPrepay,
									 IsDonation = stornedPayment.IsDonation,
									 Sum = stornedPayment.Sum,
									 PaymentType = projector.CreateFrom(stornedPayment.PaymentType)
								 }
				   };
		}

		/// <summary>
		/// Builds the server DTO from an API past order. It is the reverse of ToApiPastOrder, but
		/// group orders, storno and deletion flags, and order type are not carried over.
		/// </summary>
		public static SrvPastOrder ToPastOrderDto(this ApiPastOrder order)
		{
			// Sum and TotalSum are totals over Items only; deleted items are excluded. For two
			// items with SumWithoutDiscounts 100 and 50 and SumWithDiscounts 90 and 45, Sum is 150
			// and TotalSum is 135. A missing cash register yields number -1. Payments are split by
			// IsDonation: donations go to Donations and all other payments to Payments.
			return new SrvPastOrder
				   {
					   OrderId = order.OrderId,
					   Cashier = order.Cashier == null ? null : EditSessionWriter.GetUser(order.Cashier),
					   Waiter = order.Waiter == null ? null : EditSessionWriter.GetUser(order.Waiter),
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

					   Payments = order.Payments.Where(p => !p.IsDonation).Select(payment =>
						   new SrvPastOrderPayment
						   {
							   PaymentType = EditSessionWriter.GetPaymentType(payment.PaymentType),
							   Sum = payment.Sum,
							   IsPrepay = payment.IsPrepay
						   }).ToList(),
					   Donations = order.Payments.Where(p => p.IsDonation).Select(donation =>
						   new SrvPastOrderPayment
						   {
							   PaymentType = EditSessionWriter.GetPaymentType(donation.PaymentType),
							   Sum = donation.Sum,
							   IsPrepay = donation.IsPrepay
						   }).ToList()
				   };
		}

		/// <summary>
		/// Resolves the product and, when present, the product size through EditSessionWriter. It
		/// copies amounts, prices, sums and the three VAT fields unchanged.
		/// </summary>
		public static SrvPastOrderItem ToPastOrderItemDto(this ApiPastOrderItem item)
		{
			return new SrvPastOrderItem
				   {
					   Product = EditSessionWriter.GetProduct(item.Product),
					   ProductSize = item.ProductSize == null ? null : EditSessionWriter.GetProductSize(item.ProductSize),
					   Amount = item.Amount,
					   Price = item.Price,
					   SumWithDiscounts = item.SumWithDiscounts,
					   SumWithoutDiscounts = item.SumWithoutDiscounts,
					   VatRate = item.VatRate,
					   VatSum = item.VatSum,
					   VatInPrice = item.VatInPrice
				   };
		}
	}
}
