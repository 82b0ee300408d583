/*
 * Extends the order filter for a delivery menu. It hides time-pay services, petrol, the two
 * rounding products, products flagged IsForPurchase, products without a cooking place type and
 * auto-addition products. It then asks the section menu check, passing the delivery's date and
 * time. Refiltering also fires whenever the delivery's DateTime changes, because that value feeds
 * the menu check.
 */
namespace IxteMex.Model.Products.Menus.ProductTreeFilters
{
	using System;
	using System.Linq;
	using System.Reactive;
	using System.Reactive.Linq;

	using Brarovo.CashServer.Services;
	using Brarovo.CashServer.Services.Data.PriceCalculation;
	using Brarovo.Common.Interfaces;
	using Brarovo.Data;
	using Brarovo.Framework.Common;
	using Brarovo.Framework.Common.ObjectPaths;
	using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;
	using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;
	using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.Menus;
	using IxteMex.Model.Deliveries;
	using IAutoAdditionSettings = Brarovo.CashServer.Services.Data.IAutoAdditionSettings;

	/// <summary>
	/// Продуктовый фильтр для меню доставки.
	/// </summary>
	internal sealed class DeliveryOrderProductTreeFilter : OrderProductTreeFilter
	{
		private readonly IDeliveryModel delivery;

		/// <summary>
		/// Read once when the filter is built; a null value skips the auto-addition check in
		/// CheckProduct.
		/// </summary>
		private readonly IAutoAdditionSettings autoAdditionSettings = ServiceFactory.Instance.AutoAdditionSettings.TryGetAdditionSettings();

		public DeliveryOrderProductTreeFilter(IDeliveryModel delivery)
			: base(delivery.Order)
		{
			this.delivery = delivery;

			var deliveryDateTimeChangedObservable = ObjectPath.CreateObservableFor(ObjectPath.CreatePath(DeliveryModel.DateTimeProperty), delivery).Select(_ => Unit.Default);
			// Merges with the notifications already set up by the order filter rather than
			// replacing them, so both order-driven and date-driven changes refilter the tree.
			refilterNotifications = Observable.Merge(refilterNotifications, deliveryDateTimeChangedObservable);
		}

		#region OrderProductTreeFilter Members

		protected override bool CheckProduct(IProductModel product)
		{
			if (product.BaseProduct.Type == ProductType.SERVICE && product.BaseProduct.IsTimePayProduct)
				return false;

			if (product.BaseProduct.Type == ProductType.PETROL)
				return false;

			if (product.Id.In(PredefinedGuids.PRODUCT_ROUNDING_DOWN_GUID.Id, PredefinedGuids.PRODUCT_ROUNDING_PRICE_PER_UNIT_GUID.Id))
				return false;

			if (product.BaseProduct.IsForPurchase)
				return false;

			if (product.CookingPlaceType == null)
				return false;

			if (autoAdditionSettings != null)
			{
				if (autoAdditionSettings.AutoAdditionProductIds.Contains(product.Id, GuidComparer.Default))
					return false;
			}

			// The price category falls back to the section default when none is selected; for
			// example, a null SelectedPriceCategory uses DefaultPriceCategory. The price list
			// document and the delivery DateTime are passed through, which is why a DateTime
			// change must refilter.
			return ServiceFactory.Instance.Products.IsIncludedInSectionMenu(product.BaseProduct, this.Section.RestaurantSection, this.SelectedPriceCategory ?? this.Section.RestaurantSection.DefaultPriceCategory, this.PriceListDocumentId, this.delivery.DateTime);
		}

		#endregion
	}
}
