/*
 * Decides which products the EgaisMarkUnseal menu shows. After the base checks, it hides time-pay
 * services, petrol and the two predefined rounding products, and passes everything else. One
 * eagerly created instance is shared, and it never asks for refiltering.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;

using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.Menus;
using Brarovo.Framework.Common.ObjectPaths;

namespace IxteMex.Model.Products.Menus.ProductTreeFilters
{
	/// <summary>
	/// Продуктовый фильтр для меню "Переклассификация ЕГАИС-марок".
	/// </summary>
	internal sealed class EgaisMarkUnsealProductTreeFilter : BaseProductTreeFilter
	{
		public static readonly IProductTreeFilter Instance = new EgaisMarkUnsealProductTreeFilter();

		private EgaisMarkUnsealProductTreeFilter()
		{
		}

		#region BaseProductTreeFilter Members

		public override IObservable<Unit> RefilterNotifications => Observable.Empty<Unit>();

		/// <summary>
		/// Unlike the correction cheque filter, this one keeps outer products visible and hides
		/// time-pay services.
		/// </summary>
		protected override bool CheckProduct(IProductModel product)
		{
			if (product.BaseProduct.Type == ProductType.SERVICE && product.BaseProduct.IsTimePayProduct)
				return false;

			if (product.BaseProduct.Type == ProductType.PETROL)
				return false;

			if (product.Id.In(PredefinedGuids.PRODUCT_ROUNDING_DOWN_GUID.Id, PredefinedGuids.PRODUCT_ROUNDING_PRICE_PER_UNIT_GUID.Id))
				return false;

			return true;
		}

		#endregion
	}
}
