/*
 * Decides which products the correction cheque tree shows. After the base checks, it hides petrol
 * products, outer products and the two predefined rounding products, and lets every other product
 * through. One eagerly created instance is shared, and it never asks for refiltering.
 */
namespace IxteMex.Model.Products.Menus.ProductTreeFilters
{
	using System;
	using System.Reactive;
	using System.Reactive.Linq;

	using Brarovo.CashServer.Services.Data;
	using Brarovo.CashServer.Services.Extensions;
	using Brarovo.Data;
	using Brarovo.Framework.Common;
	using Brarovo.Framework.Common.ObjectPaths;
	using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.DocumentsCirculation;
	using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;
	using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.Menus;

	/// <summary>
	/// Продуктовый фильтр для документа коррекции чека.
	/// </summary>
	internal sealed class CorrectionChequeProductTreeFilter : BaseProductTreeFilter
	{
		public static readonly IProductTreeFilter Instance = new CorrectionChequeProductTreeFilter();

		private CorrectionChequeProductTreeFilter()
		{
		}

		#region BaseProductTreeFilter Members

		/// <summary>
		/// Observable.Empty completes at once without emitting a value, so this filter never
		/// triggers a refilter.
		/// </summary>
		public override IObservable<Unit> RefilterNotifications => Observable.Empty<Unit>();

		protected override bool CheckProduct(IProductModel product)
		{
			if (product.BaseProduct.Type.In(ProductType.PETROL, ProductType.OUTER))
				return false;

			if (product.Id.In(PredefinedGuids.PRODUCT_ROUNDING_DOWN_GUID.Id, PredefinedGuids.PRODUCT_ROUNDING_PRICE_PER_UNIT_GUID.Id))
				return false;

			return true;
		}

		#endregion
	}
}
