/*
 * Turns kitchen cooking items into builders and flattens each builder into itself followed by its
 * modifier builders. GetItems maps product items to product builders and every other item to a
 * compound builder. Each WithXxx variant passes a different modifier filter to the private
 * WithChildren walk. For a product, WithChildren walks its modifiers; for a compound, it walks
 * common modifiers, then primary-component modifiers, then secondary-component modifiers. Every
 * method is lazy, so nothing is built or checked until the result is enumerated.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Brarovo.CashServer.EntityBuilders.Kitchen;
using Brarovo.CashServer.Services.Data.Kitchen;

namespace Brarovo.CashServer.Data.Kitchen
{
	[SuppressMessage("ReSharper", "InconsistentNaming")]
	internal static class KitchenOrderCookingItemExtensions
	{
		/// <summary>
		/// Because this is an iterator, the null check on items runs only when enumeration starts,
		/// not at the call itself.
		/// </summary>
		public static IEnumerable<KitchenOrderCookingItemBuilder> GetItems(this IEnumerable<IKitchenOrderCookingItem> items)
		{
			if (items == null)
			{
				throw new ArgumentNullException("items");
			}
			foreach (var item in items)
			{
				var product = item as IKitchenOrderProductItem;
				if (product != null)
				{
					yield return new KitchenOrderProductItemBuilder(product);
				}
				else
				{
					// Any item that is not a product item is cast to a compound item, so an item
					// of a third type throws InvalidCastException mid-enumeration.
					yield return new KitchenOrderCompoundItemBuilder((IKitchenOrderCompoundItem)item);
				}
			}
		}

		/// <summary>
		/// Results are concatenated in input order, with each builder's own entry immediately
		/// followed by its children.
		/// </summary>
		public static IEnumerable<KitchenOrderItemBuilder> WithAllChildren(this IEnumerable<KitchenOrderCookingItemBuilder> items)
		{
			return items.SelectMany(i => i.WithAllChildren());
		}

		public static IEnumerable<KitchenOrderItemBuilder> WithAllChildren(this KitchenOrderCookingItemBuilder cookingItem)
		{
			return cookingItem.WithChildren(m => true);
		}

		public static IEnumerable<KitchenOrderItemBuilder> WithSeparateChildren(this IEnumerable<KitchenOrderCookingItemBuilder> items)
		{
			return items.SelectMany(i => i.WithSeparateChildren());
		}

		/// <summary>
		/// Keeps separate modifiers even when they are deleted, unlike
		/// WithIncludedSeparateChildren.
		/// </summary>
		public static IEnumerable<KitchenOrderItemBuilder> WithSeparateChildren(this KitchenOrderCookingItemBuilder cookingItem)
		{
			return cookingItem.WithChildren(mod => mod.IsSeparate);
		}

		public static IEnumerable<KitchenOrderItemBuilder> WithIncludedSeparateChildren(this KitchenOrderCookingItemBuilder cookingItem)
		{
			return cookingItem.WithChildren(mod => mod.IsSeparate && !mod.Deleted);
		}

		/// <summary>
		/// The parent is always yielded first. Example: a compound with one common modifier, two
		/// primary modifiers and no secondary component yields four entries: the compound, the
		/// common modifier, then the two primary modifiers.
		/// </summary>
		private static IEnumerable<KitchenOrderItemBuilder> WithChildren(this KitchenOrderCookingItemBuilder cookingItem, Func<KitchenOrderModifierItemBuilder, bool> filter)
		{
			if (cookingItem == null)
			{
				throw new ArgumentNullException("cookingItem");
			}
			var product = cookingItem as KitchenOrderProductItemBuilder;
			if (product != null)
			{
				yield return product;
				foreach (var modifier in product.Modifiers.Where(filter))
				{
					yield return modifier;
				}
			}
			else
			{
				var compound = (KitchenOrderCompoundItemBuilder)cookingItem;
				yield return compound;
				foreach (var modifier in compound.CommonModifiers.Where(filter))
				{
					yield return modifier;
				}
				foreach (var modifier in compound.PrimaryComponent.Modifiers.Where(filter))
				{
					yield return modifier;
				}
				// Only the secondary component may be absent; the primary component is used
				// without a null check.
				if (compound.SecondaryComponent != null)
				{
					foreach (var modifier in compound.SecondaryComponent.Modifiers.Where(filter))
					{
						yield return modifier;
					}
				}
			}
		}
	}
}
