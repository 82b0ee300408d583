/*
 * Wraps a closed order's transfer object for cheque templates. The constructor copies the order's
 * item, deleted-item, payment and donation lists once into wrapper lists, all sharing one
 * WrapContext. Scalar properties read straight from the stored object on each access. The nested
 * item and payment wrappers keep that same context and wrap products, sizes and payment types on
 * each property read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.PastOrders;
using Brarovo.CashServer.Services.RmsEntityRazorWrappers;
using IxteMex.PrintTemplates.Cheques.Razor.TemplateModels;
using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.Views.Cheques.Razor.DataModels
{
	internal sealed class PastOrder : IPastOrder
	{
		#region Fields (6)

		private readonly PastOrderDto order;
		private readonly IReadOnlyCollection<IPastOrderItem> items;
		private readonly IReadOnlyCollection<IPastOrderItem> itemsDeletedWithoutWriteoff;
		private readonly IReadOnlyCollection<IPastOrderItem> itemsDeletedWithWriteoff;
		private readonly IReadOnlyCollection<IPastOrderPaymentItem> payments;
		private readonly IReadOnlyCollection<IPastOrderPaymentItem> donations;

		#endregion Fields

		#region Construction

		internal PastOrder(PastOrderDto order, WrapContext context)
		{
			if (order == null)
				throw new ArgumentNullException("order");
			if (context == null)
				throw new ArgumentNullException("context");

			this.order = order;
			items = order.Items.Select(poi => (IPastOrderItem)new PastOrderItem(poi, context)).ToList();
			// The two deleted-item lists may be null in the source, and the null-conditional keeps
			// them null here rather than empty, so templates must test for null. Items, Payments
			// and Donations have no such guard and are expected to be present.
			itemsDeletedWithoutWriteoff = order.ItemsDeletedWithoutWriteoff?.Select(poi => (IPastOrderItem)new PastOrderItem(poi, context)).ToList();
			itemsDeletedWithWriteoff = order.ItemsDeletedWithWriteoff?.Select(poi => (IPastOrderItem)new PastOrderItem(poi, context)).ToList();
			payments = order.Payments.Select(pop => (IPastOrderPaymentItem)new PastOrderPaymentItem(pop, false, context)).ToList();
			// Each payment wrapper is flagged by the list it came from: false for payments, true
			// for donations.
			donations = order.Donations.Select(pop => (IPastOrderPaymentItem)new PastOrderPaymentItem(pop, true, context)).ToList();
		}

		#endregion Construction

		#region IPastOrder properties

		public int Number
		{
			get { return order.Number; }
		}

		public DateTime OpenTime
		{
			get { return order.OpenTime; }
		}

		public DateTime CloseTime
		{
			get { return order.CloseTime; }
		}

		public int TableNumber
		{
			get { return order.TableNumber; }
		}

		public int? FiscalChequeNumber
		{
			// Casting to int? makes LastOrDefault return null, not 0, when there are no fiscal
			// numbers; for numbers 101 and 102 it returns 102.
			get { return order.FiscalChequeNumbers.Cast<int?>().LastOrDefault(); }
		}

		public IDictionary<string, string> PublicExternalData
		{
			get { return order.PublicExternalData; }
		}

		public IEnumerable<int> FiscalChequeNumbers
		{
			get { return order.FiscalChequeNumbers; }
		}

		public IEnumerable<IPastOrderItem> Items
		{
			get { return items; }
		}

		public IEnumerable<IPastOrderItem> ItemsDeletedWithoutWriteoff
		{
			get { return itemsDeletedWithoutWriteoff; }
		}

		public IEnumerable<IPastOrderItem> ItemsDeletedWithWriteoff
		{
			get { return itemsDeletedWithWriteoff; }
		}

		public IEnumerable<IPastOrderPaymentItem> Payments
		{
			get { return payments; }
		}

		public IEnumerable<IPastOrderPaymentItem> Donations
		{
			get { return donations; }
		}

		#endregion IPastOrder properties

		#region Nested types

		/// <summary>
		/// Wraps one order item. Amounts, prices and VAT come straight from the stored item, while
		/// product and size are wrapped through the shared context on every read.
		/// </summary>
		private sealed class PastOrderItem : IPastOrderItem
		{
			#region Fields (2)

			private readonly PastOrderItemDto orderItem;
			private readonly WrapContext context;

			#endregion Fields

			#region Construction

			internal PastOrderItem(PastOrderItemDto orderItem, WrapContext context)
			{
				if (orderItem == null)
					throw new ArgumentNullException("orderItem");
				if (context == null)
					throw new ArgumentNullException("context");

				this.orderItem = orderItem;
				this.context = context;
			}

			#endregion Construction

			#region IPastOrderItem properties

			public decimal SumWithDiscounts
			{
				get { return orderItem.SumWithDiscounts; }
			}

			public decimal SumWithoutDiscounts
			{
				get { return orderItem.SumWithoutDiscounts; }
			}

			public decimal Amount
			{
				get { return orderItem.Amount; }
			}

			public decimal Price
			{
				get { return orderItem.Price; }
			}

			public IProduct Product
			{
				get { return context.WrapOrGetWrapped(orderItem.Product); }
			}

			public IProductItemSize ProductSize
			{
				// The size may be absent, so the null-safe wrap is used here, while Product uses
				// the plain wrap.
				get { return context.NullSafeWrapOrGetWrapped(orderItem.ProductSize); }
			}

			public decimal VatRate
			{
				get { return orderItem.VatRate; }
			}

			public decimal VatSum
			{
				get { return orderItem.VatSum; }
			}

			public IFoodValue FoodValue
			{
				get
				{
					// The food value is looked up again on every read from the product and size,
					// passing the negation of IsMainDish as the third argument. A null lookup
					// yields null rather than an empty FoodValue.
					var foodValue = orderItem.Product.TryGetFoodValue(orderItem.ProductSize, !orderItem.IsMainDish);
					return foodValue != null ? new FoodValue(foodValue) : null;
				}
			}

			#endregion IPastOrderItem properties
		}

		/// <summary>
		/// Wraps one payment or donation. IsDonation is supplied by the caller at construction
		/// instead of being read from the payment object.
		/// </summary>
		private sealed class PastOrderPaymentItem : IPastOrderPaymentItem
		{
			#region Fields (2)

			private readonly PastOrderPaymentDto paymentItem;
			private readonly WrapContext context;

			#endregion Fields

			#region Construction

			internal PastOrderPaymentItem(PastOrderPaymentDto paymentItem, bool isDonation, WrapContext context)
			{
				if (paymentItem == null)
					throw new ArgumentNullException("paymentItem");
				if (context == null)
					throw new ArgumentNullException("context");

				this.paymentItem = paymentItem;
				this.context = context;
				IsDonation = isDonation;
			}

			#endregion Construction

			#region IPastOrderPaymentItem properties

			public IPaymentType Type
			{
				// The payment type is wrapped through the shared context on every read.
				get { return context.WrapOrGetWrapped(paymentItem.PaymentType); }
			}

			public decimal Sum
			{
				get { return paymentItem.Sum; }
			}

			public bool IsPrepay
			{
				get { return paymentItem.IsPrepay; }
			}

			public bool IsDonation { get; }

			#endregion IPastOrderPaymentItem properties

		}

		#endregion Nested types
	}
}
