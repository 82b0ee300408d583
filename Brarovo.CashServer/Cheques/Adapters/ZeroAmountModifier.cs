/*
 * Wraps a fixed child choice binding as a modifier line whose amount is always zero, taking name,
 * kitchen name and fast code from the bound product. The cooking place is taken from the binding,
 * unless the bound product cooks with the main dish; in that case, it falls back to the product
 * adapter's cooking place.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.CastCodes;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;

namespace Brarovo.CashServer.Cheques.Adapters
{
	/// <summary>
	/// Модификатор-нулёвка.
	/// </summary>
	internal sealed class ZeroAmountModifier : IModifierAdapter, IOrderItemAdapterBase
	{
		private readonly IFixedChildChoiceBinding choiceBinding;
		private readonly IRestaurantSection cookingPlace;

		/// <summary>
		/// Both arguments are required: a null binding or product throws ArgumentNullException
		/// before any field is assigned.
		/// </summary>
		public ZeroAmountModifier(IFixedChildChoiceBinding choiceBinding, IProductAdapter product)
		{
			if (choiceBinding == null)
			{
				throw new ArgumentNullException(nameof(choiceBinding));
			}
			if (product == null)
			{
				throw new ArgumentNullException(nameof(product));
			}
			this.choiceBinding = choiceBinding;
			this.Product = product;
			this.cookingPlace = choiceBinding.Product.CookWithMainDish ? null : choiceBinding.CookingPlace;
		}

		#region IFixedChildChoiceBindingAdapter

		/// <summary>
		/// This adapter has no base order entries, so reading this property always throws
		/// NotSupportedException.
		/// </summary>
		public IEnumerable<IDishOrderEntry> BaseOrderEntries => throw new NotSupportedException();

		public string Name => choiceBinding.Product.Name;

		public string KitchenName => choiceBinding.Product.GetKitchenNameOrDefault();

		public string Code => choiceBinding.Product.FastCode;

		public decimal Amount => Decimal.Zero;

		public IRestaurantSection CookingPlace => this.cookingPlace ?? this.Product.CookingPlace;

		public IProductAdapter Product { get; }

		public bool IsAmountAbsolute => this.choiceBinding.AmountIndependentOfParentAmount;

		#endregion
	}
}
