/*
 * Backs the editing of an open price and comment for one order item. It reads the product and unit
 * names, works out a list price that skips any open price as DefaultPrice, and builds a money
 * input bounded by the cafe setup limits. The input starts from the absolute value of the item's
 * price in the order's price category. Price-list and dish changes for the same dish, seen on the
 * dispatcher thread, recompute DefaultPrice. Both the input and the subscription are registered
 * with AddDisposable.
 */
using System;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Windows;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ValueInput;

namespace IxteMex.Model {
	internal sealed class OrderItemProductOpenPriceEditModel : DisposableModelBase<OrderItemProductOpenPriceEditModel>,
		IOrderItemProductOpenPriceEditModel {
		/// <summary>
		/// Kept as a dependency property so that the value recomputed in the change subscription
		/// reaches bindings.
		/// </summary>
		public static readonly DependencyProperty DefaultPriceProperty =
			Register<decimal>(o => o.DefaultPrice);

		public static readonly DependencyProperty CommentProperty = Register(o => o.Comment, string.Empty);

		private readonly string productName;
		private readonly string measuringUnitName;
		private readonly bool isReadOnlyComment;
		private readonly bool isForPurchase;
		private readonly IMoneyValueInputModel priceNumpadState;

		public OrderItemProductOpenPriceEditModel(IOrderItemProductModel product, string comment, bool isReadOnlyComment, bool isForPurchase, DateTime? orderPricingTime) {
			if(product == null) { throw new ArgumentNullException("product"); }
			if(comment == null) { throw new ArgumentNullException("comment"); }

			productName = product.Name;
			measuringUnitName = product.BaseOrderEntry.Dish.MeasuringUnit.Name;

			var priceCategory = product.Order.Builder.GetPriceCategory();
			// Skipping the open price keeps this at the list price even when an open price is
			// already set.
			this.DefaultPrice = Services.PriceList.GetPriceIgnoringOpenPrice(product.ProductOrderItem, priceCategory, orderPricingTime);
			// With no pricing time given, the item's print time is used.
			var itemPrice = Services.PriceList.GetPriceWithCategory(product.BaseOrderEntry, product.ProductSize, priceCategory, orderPricingTime ?? product.BaseOrderItem.PrintTime);
			// With no configured maximum, a fixed large ceiling applies. Math.Abs turns an item
			// price of -50 into a starting value of 50.
			this.priceNumpadState = AddDisposable(ModelFactory.GetMoneyValueInput(Services.Config.CafeSetup.Instance.MaxOpenPriceLimit ?? 9999999999.999999999m,
				                                                                Services.Config.CafeSetup.Instance.MinOpenPriceLimit,
				                                                                Math.Abs(itemPrice),
				                                                                showCurrency: true));
			this.isReadOnlyComment = isReadOnlyComment;
			this.isForPurchase = isForPurchase;
			Comment = comment;
			
			// Only changes that touch this item's dish pass. Both streams map to Unit so they can
			// be merged.
			var priceListChanged = Services.PriceList.ChangesOnDispatcherThread.Where(products => products.Any(p => p.Product == product.BaseOrderEntry.Dish))
			                               .Select(_ => Unit.Default);
			var dishChanged = UiServerEntityChanged<IProduct>.UiDispatcherObservable
			                                                 .Where(e => e.Entity.Id == product.BaseOrderEntry.Dish.Id)
			                                                 .Select(_ => Unit.Default);
			// The IsDisposed check drops events that arrive once the model is disposed.
			AddDisposable(priceListChanged.Merge(dishChanged).Where(_ => !IsDisposed)
				.Subscribe(_ => {
					DefaultPrice = Services.PriceList.GetPriceIgnoringOpenPrice(product.ProductOrderItem, priceCategory, orderPricingTime);
					// The input's default follows the new list price only while no open price is
					// set, so a chosen open price is kept.
					if(product.ProductOrderItem.OpenPrice == null) {
						PriceNumpadState.DefaultValue = DefaultPrice;
					}
				}));
		}

		public string ProductName {
			get { return productName; }
		}

		public string MeasuringUnitName {
			get { return measuringUnitName; }
		}

		public bool IsReadOnlyComment {
			get { return isReadOnlyComment; }
		}

		public bool IsForPurchase {
			get { return isForPurchase; }
		}

		public IMoneyValueInputModel PriceNumpadState {
			get { return priceNumpadState; }
		}

		public decimal DefaultPrice {
			get { return (decimal)GetValue(DefaultPriceProperty); }
			set { SetValue(DefaultPriceProperty, value); }
		}

		public string Comment {
			get { return (string)GetValue(CommentProperty); }
			set { SetValue(CommentProperty, value); }
		}
	}
}
