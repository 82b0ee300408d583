extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using System.Collections.Generic;
using System.Linq;
using IxteMexApiV6::IxteMex.Api.Data.Orders;

namespace IxteMex.Api.V6.Data.Orders {
	/// <summary>
	/// Selective discount settings
	/// </summary>
	[Serializable]
	public sealed class SelectiveDiscountItemSettings : ISelectiveDiscountItemSettings {
		/// <summary>
		/// Creates instanse of <see cref="SelectiveDiscountItemSettings" />
		/// </summary>
		/// <param name="products">Products</param>
		/// <param name="modifiers">Modifiers</param>
		/// <param name="compoundItemComponents">Compound item components</param>
		/// <exception cref="System.ArgumentNullException"><paramref name="products" />, <paramref name="modifiers" /> or <paramref name="compoundItemComponents" /> is null</exception>
		public SelectiveDiscountItemSettings(IEnumerable<IOrderProductItem> products, IEnumerable<IOrderModifierItem> modifiers, IEnumerable<IOrderCompoundItemComponent> compoundItemComponents) {
			// Nulls are rejected up front, so the three collections are never null; empty
			// sequences are allowed.
			if (products == null)
				throw new ArgumentNullException("products");
			if (modifiers == null)
				throw new ArgumentNullException("modifiers");
			if (compoundItemComponents == null)
				throw new ArgumentNullException("compoundItemComponents");

			// ToList copies each sequence, so later changes to the caller's source do not reach
			// these settings, and a lazy query is evaluated only once, here.
			Products = products.ToList();
			Modifiers = modifiers.ToList();
			CompoundItemComponents = compoundItemComponents.ToList();
		}

		/// <summary>
		/// Products
		/// </summary>
		public IReadOnlyCollection<IOrderProductItem> Products { get; }

		/// <summary>
		/// Modifiers
		/// </summary>
		public IReadOnlyCollection<IOrderModifierItem> Modifiers { get; }

		/// <summary>
		/// Compound item components
		/// </summary>
		public IReadOnlyCollection<IOrderCompoundItemComponent> CompoundItemComponents { get; }
	}
}
