/*
 * Edit state for one simple product inside a combo group: the sizes it may take and the modifier
 * groups built from its order item builder. The constructor builds both collections, then picks a
 * size (the builder's current one once editing is complete, the only one when there is exactly
 * one, or else the scale's default size) and writes any pick back into productBuilder.ProductSize.
 * Update rebuilds both collections from new inputs and reselects. ValidateGroup checks for a
 * missing size before the group restrictions, and IsNoOptionsForChange decides whether the item
 * needs no further choice.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Combos;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;
using IxteMex.Localization.Resources;
using IxteMex.Model.Products;

namespace IxteMex.Model.Combos
{
	internal sealed class ComboSimpleProductEditModel :
        BaseComboProductEditModel,
		IComboSimpleProductEditModel
	{
		private readonly IProductOrderItemBuilder productBuilder;
		private readonly IBaseOrder baseOrder;
		private readonly bool isRmsCombo;

		/// <summary>
		/// The mutable collections are refilled through Set, and the read-only wrappers built over
		/// them follow those changes.
		/// </summary>
		private readonly ObservableCollectionEx<IProductSizeModel> availableSizes = new ObservableCollectionEx<IProductSizeModel>();
		private readonly ReadOnlyObservableCollection<IProductSizeModel> availableSizesWrapper;

		private readonly ObservableCollectionEx<IComboItemModifierGroupModel> modifierGroups = new ObservableCollectionEx<IComboItemModifierGroupModel>();
		private readonly ReadOnlyObservableCollection<IComboItemModifierGroupModel> modifierGroupsWrapper;

		private static readonly DependencyPropertyKey SelectedSizePropertyKey =
			DependencyPropertyHelper<ComboSimpleProductEditModel>.RegisterReadOnly(o => o.SelectedSize);
		public static readonly DependencyProperty SelectedSizeProperty = SelectedSizePropertyKey.DependencyProperty;

		/// <summary>
		/// Only product is checked here; the other null checks live in CreateModifierGroups, which
		/// is an iterator, so they run only when its result is enumerated.
		/// </summary>
		public ComboSimpleProductEditModel(IProductOrderItemBuilder product, IReadOnlyList<IProductSize> availableForComboProductSizes, List<IProduct> forbiddenModifiers, ComboGroup groupSpecification, int order, bool editCompleted, IBaseOrder baseOrder, bool isRmsCombo)
			: base(groupSpecification, order)
		{
			if (product == null)
				throw new ArgumentNullException(nameof(product));

			productBuilder = product;
            this.baseOrder = baseOrder;
            this.isRmsCombo = isRmsCombo;

            // Sizes sort by Index, then Name, then Id: sizes with Index 1 and 0 come out as 0 then
            // 1, and ties on Index fall back to Name. Each carries its extra cost from the base
            // class's comboGroupResrictions.
            availableSizes.Set(availableForComboProductSizes
				.Select(s => new ProductSizeModel(
					productBuilder.Dish,
					s,
					comboGroupResrictions.GetAdditionalCostForProductWithSize(productBuilder.Dish, s)))
				.OrderBy(size => size.BaseSize.Index)
				.ThenBy(size => size.BaseSize.Name)
				.ThenBy(size => size.BaseSize.Id));

			modifierGroups.Set(CreateModifierGroups(
				productBuilder.FixedSimpleModifiers,
				productBuilder.FixedGroupModifiers,
			    productBuilder.ChoiceBindingEntries,
				productBuilder.Amount,
				forbiddenModifiers));

			availableSizesWrapper = new ReadOnlyObservableCollection<IProductSizeModel>(availableSizes);
			modifierGroupsWrapper = new ReadOnlyObservableCollection<IComboItemModifierGroupModel>(modifierGroups);

			// Cleared before Update so that Update reselects only because of the single-size
			// count.
			SizeSelected = false;

            // Берём единственый доступный размер
            if (availableSizes.Count == 1)
	        {
                // Rebuilds both collections from the same inputs and, with one size, selects the
                // builder's matching size or else that only size.
                Update(availableForComboProductSizes, forbiddenModifiers);
	        }
            // Для совместимости с цепочками правил, ищем заданную размерность
            if (editCompleted)
			{
				// SingleOrDefault throws InvalidOperationException if more than one available size
				// equals the builder's size.
				SelectedSize = availableSizes.SingleOrDefault(m => m.BaseSize.Equals(productBuilder.ProductSize));
                if (SelectedSize == null && availableSizes.Count == 1)
                {
                    SelectedSize = availableSizes.First();
                    productBuilder.ProductSize = SelectedSize.BaseSize;
                }
			}
            else
			    if (availableSizes.Count == 1) {
			        SelectedSize = availableSizes.First();
			        productBuilder.ProductSize = SelectedSize.BaseSize;
			    } else {
                    // берем дефолтный размер, если есть
			        var defaultSize = productBuilder.Dish.Scale?.DefaultSize;
			        if (defaultSize != null)
			        {
			            SelectedSize = availableSizes.FirstOrDefault(m => m.BaseSize.Equals(defaultSize));
			            if (SelectedSize != null)
			                productBuilder.ProductSize = SelectedSize.BaseSize;
			        }
			    }
			SizeSelected = SelectedSize != null;
            // EditCompleted is forced on when IsNoOptionsForChange, which reads the SizeSelected
            // just set, finds nothing left to choose.
            EditCompleted = editCompleted || IsNoOptionsForChange();
        }

		public IProductOrderItemBuilder ProductBuilder => productBuilder;

	    public ReadOnlyObservableCollection<IProductSizeModel> AvailableSizes => availableSizesWrapper;

	    public IProductSizeModel SelectedSize
		{
			get => (IProductSizeModel)GetValue(SelectedSizeProperty);
		    private set => SetValue(SelectedSizePropertyKey, value);
		}

		public ReadOnlyObservableCollection<IComboItemModifierGroupModel> ModifierGroups => modifierGroupsWrapper;

        /// <summary>
        /// Plain flag read by Update and IsNoOptionsForChange; it can also be set from outside.
        /// </summary>
        public bool SizeSelected { get; set; }

		/// <summary>
		/// An item counts as read-only once the builder has a print time.
		/// </summary>
		public override bool IsReadOnly => productBuilder.PrintTime != null;

	    public override IProduct Product => productBuilder.Dish;

	    /// <summary>
	    /// Falls back to the dish's own scale until a size is assigned.
	    /// </summary>
	    public IProductScale ProductScale => productBuilder.ProductSize == null ? productBuilder.Dish.Scale : productBuilder.ProductSize.Scale;

        public IBaseOrder BaseOrder => baseOrder;

        public bool IsRmsCombo => isRmsCombo;

        /// <summary>
        /// Reselects only when a size was already chosen or exactly one size remains; otherwise
        /// SelectedSize keeps its previous value.
        /// </summary>
        public void Update(IReadOnlyList<IProductSize> availableForComboProductSizes, List<IProduct> forbiddenModifiers)
		{
			availableSizes.Set(availableForComboProductSizes.Select(s => new ProductSizeModel(
				productBuilder.Dish,
				s,
				comboGroupResrictions.GetAdditionalCostForProductWithSize(productBuilder.Dish, s)))
				.OrderBy(size => size.BaseSize.Index)
				.ThenBy(size => size.BaseSize.Name)
				.ThenBy(size => size.BaseSize.Id));

            modifierGroups.Set(CreateModifierGroups(
				productBuilder.FixedSimpleModifiers,
				productBuilder.FixedGroupModifiers,
				productBuilder.ChoiceBindingEntries,
				productBuilder.Amount,
				forbiddenModifiers));

            if (SizeSelected || availableSizes.Count == 1)
            {
                SelectedSize = availableSizes.SingleOrDefault(m => m.BaseSize.Equals(productBuilder.ProductSize));
                if (SelectedSize == null && availableSizes.Count == 1)
                {
                    SelectedSize = availableSizes.First();
                    productBuilder.ProductSize = SelectedSize.BaseSize;
                }
            }
		}

		public override string ValidateGroup()
		{
		    // A missing size is reported only when sizes exist; a product with no sizes goes
		    // straight to the restriction check.
		    if (AvailableSizes.Any() && SelectedSize == null)
		    {
		        return string.Format(
                    OrderScreenLocalResources.SizeNotSelectedForComboGroupFormat,
                    Product.Name,
                    Name);
		    }
            return comboGroupResrictions.CheckIsValidProductItemForComboGroup(this.ProductBuilder);
		}

		/// <summary>
		/// Yields one model per group binding in Rank order, then at most one model for all simple
		/// bindings. Existing modifiers are split by parent group, wrapped in Maybe so that entries
		/// with a null parent group form their own bucket, looked up later with an empty Maybe.
		/// Example: group bindings of Rank 2 and 1 yield the Rank 1 group, then Rank 2, then the
		/// simple group if any simple bindings exist.
		/// </summary>
		private static IEnumerable<IComboItemModifierGroupModel> CreateModifierGroups(IEnumerable<IFixedSimpleChoiceBinding> simpleBindings, IEnumerable<IFixedGroupChoiceBinding> groupBindings, IEnumerable<IChoiceBindingEntry> existingModifiers, decimal parentAmount, IList<IProduct> forbiddenModifiers)
		{
			if (simpleBindings == null)
				throw new ArgumentNullException(nameof(simpleBindings));
			if (groupBindings == null)
				throw new ArgumentNullException(nameof(groupBindings));
			if (existingModifiers == null)
				throw new ArgumentNullException(nameof(existingModifiers));
			if (forbiddenModifiers == null)
				throw new ArgumentNullException(nameof(forbiddenModifiers));

			var existingModifiersByGroup = existingModifiers
				.GroupBy(modifier => new Maybe<IProductGroup>(modifier.ParentGroupModifer))
				.ToDictionary(group => group.Key, group => group.AsEnumerable());

			foreach (var groupBinding in groupBindings.OrderBy(groupBinding => groupBinding.Rank))
			{
				var k = new Maybe<IProductGroup>(groupBinding.ProductGroup);
				// A group with no existing modifiers gets an empty sequence rather than a missing
				// key.
				var modifiers = existingModifiersByGroup.GetOrDefault(k, Enumerable.Empty<IChoiceBindingEntry>());
				yield return new ComboItemChildModifiersGroupModel(groupBinding, forbiddenModifiers, modifiers, parentAmount);
			}

			if (simpleBindings.Any())
			{
				var k = new Maybe<IProductGroup>(null);
				var modifiers = existingModifiersByGroup.GetOrDefault(k, Enumerable.Empty<IChoiceBindingEntry>());
				yield return new ComboItemSimpleModifiersGroupModel(simpleBindings, forbiddenModifiers, modifiers, parentAmount);
			}
		}

	    /// <summary>
	    /// True only when size is not an open choice (already selected or fewer than two sizes) and
	    /// no modifier item can be added or removed; for example, two sizes with none selected
	    /// always returns false.
	    /// </summary>
	    public bool IsNoOptionsForChange()
	    {
	        if (SizeSelected || AvailableSizes.Count < 2)
	        {
                return !ModifierGroups.SelectMany( g => g.Items ).Where( m => m.CanAddOne || m.CanRemoveOne ).Any();
            }
	        return false;
	    }
	}
}
