/*
 * Holds the logic shared by the product tree filters. Check rejects deleted nodes, sends groups
 * through a recursive visibility test, and sends products through the service's availability check
 * and then the subclass rule. Subclasses supply CheckProduct and RefilterNotifications.
 */
namespace IxteMex.Model.Products.Menus.ProductTreeFilters
{
	using System;
	using System.Linq;
	using System.Reactive;

	using JetBrains.Annotations;

	using Brarovo.CashServer.Services;
	using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;
	using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.Menus;

	/// <summary>
	/// Базовая реализация продуктового фильтра.
	/// </summary>
	internal abstract class BaseProductTreeFilter : IProductTreeFilter
	{
		protected abstract bool CheckProduct(IProductModel product);

		#region IProductTreeFilter Members

		public abstract IObservable<Unit> RefilterNotifications { get; }

		[Pure]
		public bool Check(IProductTreeNodeModel node)
		{
			if (node == null)
				throw new ArgumentNullException(nameof(node));

			if (node.Deleted)
				return false;

			var product = node as IProductModel;

			// A node that is not a product is treated as a group; a node of neither kind makes
			// this cast throw InvalidCastException.
			if (product == null)
				return CheckProductGroup((IProductGroupModel) node);

			return CheckProductCore(product);
		}

		#endregion

		private bool CheckProductGroup(IProductGroupModel productGroup)
		{
			// A group shows only if it is visible and at least one child passes Check, recursing
			// through subgroups; an empty group is hidden.
			return productGroup.IsVisibleInCurrentDepartment && productGroup.Children.Any(Check);
		}

		[Pure]
		private bool CheckProductCore(IProductModel product)
		{
			// The && short-circuits, so CheckProduct runs only for products the service reports as
			// available.
			return ServiceFactory.Instance.Products.IsAvailableForSelectionCore(product.BaseProduct) && CheckProduct(product);
		}
	}
}
