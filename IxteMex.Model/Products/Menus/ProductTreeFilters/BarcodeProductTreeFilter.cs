/*
 * Decides which products show in the product tree for a barcode model. The local terminal's
 * section is looked up once at construction and reused for every check. The tree is asked to
 * refilter each time the model's ShowAllProductsInMenu value changes.
 */
namespace IxteMex.Model.Products.Menus.ProductTreeFilters
{
	using System;
	using System.Reactive;
	using System.Reactive.Linq;

	using Brarovo.CashServer.Services;
	using Brarovo.CashServer.Services.Data.PriceCalculation;
	using Brarovo.Data;
	using Brarovo.Framework.Common;
	using Brarovo.Framework.Common.ObjectPaths;
	using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
	using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;
	using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.Menus;
	using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Sections;

	/// <summary>
	/// Продуктовый фильтр для штрихкодов.
	/// </summary>
	internal sealed class BarcodeProductTreeFilter : BaseProductTreeFilter
	{
		private readonly IBarcodeModel barcodeModel;

		private readonly ISectionModel section;

		internal BarcodeProductTreeFilter(IBarcodeModel barcodeModel)
		{
			if (barcodeModel == null)
				throw new ArgumentNullException(nameof(barcodeModel));

			this.barcodeModel = barcodeModel;
			// Each change of ShowAllProductsInMenu becomes a bare Unit, so subscribers rerun Check
			// over the tree.
			RefilterNotifications = ObjectPath.CreateObservableFor(ObjectPath.CreatePath(BarcodeModel.ShowAllProductsInMenuProperty), barcodeModel).Select(_ => Unit.Default);

			// Resolved once, here, from the local terminal; CheckProduct reuses this value on
			// every call.
			section = ModelFactoryBase.Instance.GetSection(ServiceFactory.Instance.LocalDevices.GetSectionForLocalTerminal());
		}

		#region BaseProductTreeFilter Members

		public override IObservable<Unit> RefilterNotifications { get; }

		protected override bool CheckProduct(IProductModel product)
		{
			if (product.BaseProduct.Type == ProductType.SERVICE && product.BaseProduct.IsTimePayProduct)
				return false;

			if (product.Id.In(PredefinedGuids.PRODUCT_ROUNDING_DOWN_GUID.Id, PredefinedGuids.PRODUCT_ROUNDING_PRICE_PER_UNIT_GUID.Id))
				return false;

			// Show-all bypasses only the cooking-place and section-menu checks below; time-pay
			// services and the two predefined rounding products stay hidden.
			if (barcodeModel.ShowAllProductsInMenu)
				return true;

			if (product.CookingPlaceType == null)
				return false;

			// Always checks against the section's default price category, with null for the two
			// trailing arguments.
			return ServiceFactory.Instance.Products.IsIncludedInSectionMenu(product.BaseProduct, section.RestaurantSection, section.RestaurantSection.DefaultPriceCategory, null, null);
		}

		#endregion
	}
}
