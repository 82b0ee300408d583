/*
 * Answers questions about one combo group: which sizes a product may take in it, what price change
 * applies, and which modifiers are forbidden. Most queries group the combo's entries by product
 * and take the group whose key equals the given product; an entry with no size then serves as the
 * rule for every size of that product. Compound items with two components run the single-product
 * query once per component, then intersect the sizes, average the costs or check each component's
 * modifiers in turn. The validation methods return a formatted localized error message, or null
 * when the item passes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Localization.Resources;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Services
{
    public sealed class ComboGroupResrictions
	{
		/// <summary>
		/// Every query reads this group's entries; the constructor rejects null, so it is never
		/// null afterwards.
		/// </summary>
		private readonly ComboGroup comboGroup;
		public Guid Id => this.comboGroup.Id;

		public ComboGroupResrictions(ComboGroup comboGroup)
		{
			if (comboGroup == null)
			{
				throw new ArgumentNullException("comboGroup");
			}
			this.comboGroup = comboGroup;
		}

		/// <summary>
		/// Returns the sizes the product may take in this group. In RMS mode a known combo size
		/// decides the result, and the group's own size takes precedence over the argument.
		/// Otherwise the offered sizes are narrowed by the product's sized entries.
		/// </summary>
		public List<IProductSize> GetAvailableSizesForComboGroup(IEnumerable<IProductSize> availableSizesForProduct, IProduct product, bool isRmsCombo, IProductSize comboSize = null)
		{
			if (availableSizesForProduct == null)
			{
				throw new ArgumentNullException("availableSizesForProduct");
			}
			if (product == null)
			{
				throw new ArgumentNullException("product");
			}
			if (isRmsCombo)
			{
				ComboProduct comboProduct = this.comboGroup.Products.FirstOrDefault<ComboProduct>((ComboProduct p) => p.Product.Equals(product));
				if (comboProduct != null)
				{
					// If no combo size is known, or the product has no entry, the RMS case falls
					// through to the plain filtering below.
					IProductSize productSize = this.comboGroup.ComboSize ?? comboSize;
					if (productSize != null)
					{
						// When Sizes is null this comparison is null rather than false, so the
						// code goes on to the next check, which then yields an empty list.
						if (comboProduct.Sizes?.ContainsKey(productSize) == false)
						{
							return new List<IProductSize>();
						}
						if (comboProduct.Sizes?[productSize] != null)
						{
							return comboProduct.Sizes[productSize].ToList<IProductSize>();
						}
						return new List<IProductSize>();
					}
				}
			}
			List<IProductSize> availableSizes = new List<IProductSize>(availableSizesForProduct);
			IGrouping<IProduct, ComboProduct> grouping = this.comboGroup.Products.GroupBy((ComboProduct p) => p.Product).SingleOrDefault((IGrouping<IProduct, ComboProduct> g) => g.Key.Equals(product));
			// A product with no entries, or with any sizeless entry, keeps every offered size.
			if (grouping == null || grouping.Any((ComboProduct p) => p.ProductSize == null))
			{
				return availableSizes;
			}
			List<IProductSize> newAvailableSizes = new List<IProductSize>();
			// Entries are taken in order and only those whose size was offered are kept, so an
			// entry size that was not offered is dropped.
			grouping.Where((ComboProduct cobmoProduct) => cobmoProduct.ProductSize != null).ForEach(delegate (ComboProduct comboProduct)
			{
				if (availableSizes.Contains(comboProduct.ProductSize))
				{
					newAvailableSizes.Add(comboProduct.ProductSize);
				}
			});
			// If no entry size matches, the method falls back to every offered size rather than
			// none. Example: offered S, M, L with entries M and XL gives [M]; an XL entry alone
			// gives [S, M, L].
			if (!newAvailableSizes.Any<IProductSize>())
			{
				return availableSizes;
			}
			return newAvailableSizes;
		}

		public decimal? GetAdditionalCostForProductWithSize(IProduct product, IProductSize size)
		{
			if (product == null)
			{
				throw new ArgumentNullException("product");
			}
			if (size == null)
			{
				throw new ArgumentNullException("size");
			}
			// An entry for the exact size wins, then a sizeless entry; the result is null when
			// neither exists or the product is not in the group.
			IGrouping<IProduct, ComboProduct> grouping = this.comboGroup.Products.GroupBy((ComboProduct p) => p.Product).SingleOrDefault((IGrouping<IProduct, ComboProduct> g) => g.Key.Equals(product));
			if (grouping == null)
			{
				return null;
			}
			ComboProduct comboProduct = grouping.FirstOrDefault((ComboProduct cobmoProduct) => size.Equals(cobmoProduct.ProductSize));
			if (comboProduct != null)
			{
				return new decimal?(comboProduct.PriceModificationAmount);
			}
			ComboProduct comboProduct2 = grouping.FirstOrDefault((ComboProduct p) => p.ProductSize == null);
			if (comboProduct2 != null)
			{
				return new decimal?(comboProduct2.PriceModificationAmount);
			}
			return null;
		}

		public decimal? GetAdditionalCostForCompoundProductWithSize(IProduct primaryComponent, IProduct secondaryComponent, IProductSize size)
		{
			if (primaryComponent == null)
			{
				throw new ArgumentNullException("primaryComponent");
			}
			if (size == null)
			{
				throw new ArgumentNullException("size");
			}
			decimal? additionalCostForProductWithSize = this.GetAdditionalCostForProductWithSize(primaryComponent, size);
			if (secondaryComponent == null)
			{
				return additionalCostForProductWithSize;
			}
			decimal? additionalCostForProductWithSize2 = this.GetAdditionalCostForProductWithSize(secondaryComponent, size);
			// A missing cost counts as zero before averaging. Primary 1.00 with secondary null
			// gives 0.50, and two nulls give 0 instead of null.
			decimal valueOrDefault = (additionalCostForProductWithSize ?? 0m) + (additionalCostForProductWithSize2 ?? 0m);
			return new decimal?(valueOrDefault / 2m);
		}

		public decimal? GetAdditionalCostForProduct(IProduct product)
		{
			// Takes the cheapest modification among all of the product's entries, whatever their
			// size.
			IGrouping<IProduct, ComboProduct> grouping = this.comboGroup.Products.GroupBy((ComboProduct p) => p.Product).SingleOrDefault((IGrouping<IProduct, ComboProduct> g) => g.Key.Equals(product));
			if (grouping == null)
			{
				return null;
			}
			return new decimal?(grouping.Min((ComboProduct p) => p.PriceModificationAmount));
		}

		public List<IProductSize> GetAvailableSizesForCompoundInComboGroup(List<IProductSize> availableSizesForCompound, IProduct firstProduct, IProduct secondProduct, IProductSize comboSize = null)
		{
			if (availableSizesForCompound == null)
			{
				throw new ArgumentNullException("availableSizesForCompound");
			}
			if (firstProduct == null)
			{
				throw new ArgumentNullException("firstProduct");
			}
			// RMS mode is inferred here from any entry having a Sizes map; in the single-product
			// method the caller supplies it.
			bool isRmsCombo = this.comboGroup.Products.Any((ComboProduct p) => p.Sizes != null);
			List<IProductSize> result = this.GetAvailableSizesForComboGroup(availableSizesForCompound, firstProduct, isRmsCombo, comboSize);
			if (secondProduct == null)
			{
				return result;
			}
			List<IProductSize> first = this.GetAvailableSizesForComboGroup(availableSizesForCompound, secondProduct, isRmsCombo, comboSize);
			// Only sizes allowed for both components survive.
			return result.Intersect(first).ToList<IProductSize>();
		}

		public bool IsValidProductForComboGroup(IProduct product)
		{
			if (product == null)
			{
				throw new ArgumentNullException("product");
			}
			return this.comboGroup.Products.Select((ComboProduct p) => p.Product).Contains(product);
		}

		public string CheckIsValidProductItemForComboGroup(IProductOrderItem orderItem)
		{
			// The item's own check runs first and its error is returned unchanged; modifiers are
			// checked only if it passes.
			return orderItem.CheckProductOrderItem() ?? this.CheckIsValidItemModifiersForComboGroup(orderItem.Dish, orderItem.ProductSize, orderItem.ChoiceBindingEntries);
		}

		public string CheckIsValidCompoundItemForComboGroup(ICompoundOrderItem orderItem)
		{
			string error = orderItem.CheckCompoundOrderItem(orderItem.FixedCommonGroupModifiers, orderItem.FixedSplittableGroupModifiers);
			if (error != null)
			{
				return error;
			}
			// Each component is checked with the common modifiers plus its own, under the item's
			// single size.
			List<IChoiceBindingEntry> modifiers = orderItem.CommonModifiers.Concat(orderItem.PrimaryComponent.Modifiers).ToList<IChoiceBindingEntry>();
			error = this.CheckIsValidItemModifiersForComboGroup(orderItem.PrimaryComponent.Dish, orderItem.ProductSize, modifiers);
			if (error != null)
			{
				return error;
			}
			if (orderItem.SecondaryComponent == null)
			{
				return null;
			}
			List<IChoiceBindingEntry> modifiers2 = orderItem.CommonModifiers.Concat(orderItem.SecondaryComponent.Modifiers).ToList<IChoiceBindingEntry>();
			return this.CheckIsValidItemModifiersForComboGroup(orderItem.SecondaryComponent.Dish, orderItem.ProductSize, modifiers2);
		}

		private string CheckIsValidItemModifiersForComboGroup(IProduct componentProduct, IProductSize size, IEnumerable<IChoiceBindingEntry> modifiers)
		{
			if (componentProduct == null)
			{
				throw new ArgumentNullException("componentProduct");
			}
			// Keeps the forbidden products that the join matched to a chosen modifier's Dish, and
			// reports only the first.
			IProduct product = this.GetForbiddenModifiersForComboGroup(componentProduct, size).LeftOuterJoin(modifiers, (IProduct i) => i, (IChoiceBindingEntry m) => m.Dish).Where((Pair<IProduct, Maybe<IChoiceBindingEntry>> p) => p.Second.HasValue).Select((Pair<IProduct, Maybe<IChoiceBindingEntry>> m) => m.First).FirstOrDefault<IProduct>();
			if (product == null)
			{
				return null;
			}
			return string.Format(OrderScreenLocalResources.ModifierForbiddenInComboErrorMessgae, product.Name, componentProduct.Name);
		}

		public IEnumerable<IProduct> GetForbiddenModifiersForComboGroup(IProduct product, IProductSize size)
		{
			if (product == null)
			{
				throw new ArgumentNullException("product");
			}
			// An unknown product has no forbidden modifiers.
			IGrouping<IProduct, ComboProduct> grouping = this.comboGroup.Products.GroupBy((ComboProduct p) => p.Product).SingleOrDefault((IGrouping<IProduct, ComboProduct> g) => g.Key.Equals(product));
			if (grouping == null)
			{
				return new List<IProduct>();
			}
			// Sizes are compared here by reference with ==, while the other methods use Equals.
			// With a null size this picks the sizeless entries.
			List<ComboProduct> sizeEntries = grouping.Where((ComboProduct p) => p.ProductSize == size).ToList<ComboProduct>();
			// A given size with no entry of its own falls back to the sizeless entries' lists,
			// which are not deduplicated.
			if (!sizeEntries.Any<ComboProduct>() && size != null)
			{
				return (from g in grouping
				where g.ProductSize == null
				select g).SelectMany((ComboProduct g) => g.ForbiddenModifiers).ToList<IProduct>();
			}
			if (sizeEntries.Any<ComboProduct>())
			{
				return sizeEntries.SelectMany((ComboProduct p) => p.ForbiddenModifiers).Distinct<IProduct>().ToList<IProduct>();
			}
			// Reached only when size is null and the product has no sizeless entry.
			return new List<IProduct>();
		}
	}
}
