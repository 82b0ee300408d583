/*
 * Decides which product tree nodes appear in the assembly chart view. A product passes only if the
 * shared base checks pass and its type is dish, modifier or prepared. One lazily created instance
 * is shared, and it never asks the tree to refilter.
 */
namespace IxteMex.Model.Products.Menus.ProductTreeFilters
{
	using System;
	using System.Reactive;
	using System.Reactive.Linq;

	using Brarovo.Data;
	using Brarovo.Framework.Common;

	using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;
	using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.Menus;

	/// <summary>
	/// Продуктовый вид дерева для карты комплектования.
	/// </summary>
	internal sealed class AssemblyChartProductTreeFilter : BaseProductTreeFilter
	{
		private static IProductTreeFilter instance;

		private AssemblyChartProductTreeFilter()
		{
		}

		public static IProductTreeFilter Instance => instance ?? (instance = new AssemblyChartProductTreeFilter());

		#region BaseProductTreeFilter Members

		public override IObservable<Unit> RefilterNotifications => Observable.Empty<Unit>();

		protected override bool CheckProduct(IProductModel product)
		{
			// Every other product type is rejected.
			return product.BaseProduct.Type.In(ProductType.DISH, ProductType.MODIFIER, ProductType.PREPARED);
		}

		#endregion
	}
}
