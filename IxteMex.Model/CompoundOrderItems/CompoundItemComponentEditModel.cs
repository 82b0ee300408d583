/*
 * Holds the editing state for one component of a compound dish: its current product, the modifier
 * groups that can be changed on it and the products that can replace it. The constructor fixes the
 * modifier bindings, the candidate products and the component's location. Update must then be
 * called with a component to fill in the product and both collections, and it can be called again
 * whenever the component changes. Both collections are exposed through read-only wrappers over
 * observable lists, so bound views see each rebuild while only this class can change the lists.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CompoundOrderItems;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;

namespace IxteMex.Model.CompoundOrderItems
{
    /// <summary>
    /// Модель редактирования составляющей компоуднового блюда.
    /// </summary>
    internal sealed class CompoundItemComponentEditModel : ModelBase<CompoundItemComponentEditModel>,
        ICompoundItemComponentEditModel, IHasAllergenGroups, IHasProduct
    {
        /// <summary>
        /// Product is a read-only dependency property: the public property is exposed, but only
        /// Update can set the value, through the private key.
        /// </summary>
        private static readonly DependencyPropertyKey ProductPropertyKey = RegisterReadOnly(o => o.Product);
        public static readonly DependencyProperty ProductProperty = ProductPropertyKey.DependencyProperty;

        public static readonly DependencyProperty IsProductReplacementModeProperty =
            Register(o => o.IsProductReplacementMode);

        public static readonly DependencyProperty HasAllergenGroupsProperty = Register(o => o.HasAllergenGroups);

        private readonly ObservableCollectionEx<ICompoundItemModifierGroupModel> modifierGroups =
            new ObservableCollectionEx<ICompoundItemModifierGroupModel>();

        private readonly ObservableCollectionEx<IProductModel> replacementProducts =
            new ObservableCollectionEx<IProductModel>();

        /// <summary>
        /// Created once over the mutable lists, so the same wrapper instances stay valid across
        /// every Update.
        /// </summary>
        private readonly ReadOnlyObservableCollection<ICompoundItemModifierGroupModel> modifierGroupsWrapper;
        private readonly ReadOnlyObservableCollection<IProductModel> replacementProductsWrapper;

        private readonly IReadOnlyCollection<IFixedSimpleChoiceBinding> fixedSimpleModifiers;
        private readonly IReadOnlyCollection<IFixedGroupChoiceBinding> fixedGroupModifiers;

        private readonly IReadOnlyCollection<IProductModel> candidateProducts;

        private readonly ModifierLocation location;

        public CompoundItemComponentEditModel(
            IReadOnlyCollection<IFixedSimpleChoiceBinding> fixedSimpleModifiers,
            IReadOnlyCollection<IFixedGroupChoiceBinding> fixedGroupModifiers,
            IReadOnlyCollection<IProductModel> candidateProducts,
            ModifierLocation location)
        {
            if (fixedSimpleModifiers == null)
            {
                throw new ArgumentNullException(nameof(fixedSimpleModifiers));
            }

            if (fixedGroupModifiers == null)
            {
                throw new ArgumentNullException(nameof(fixedGroupModifiers));
            }

            if (candidateProducts == null)
            {
                throw new ArgumentNullException(nameof(candidateProducts));
            }

            // Only a primary or secondary component is edited here. The group and modifier models
            // handle All differently: they keep no owner and allow singular modifiers.
            if (location == ModifierLocation.All)
            {
                throw new ArgumentOutOfRangeException(nameof(location), location,
                    "Component must be either primary or secondary.");
            }

            this.fixedSimpleModifiers = fixedSimpleModifiers;
            this.fixedGroupModifiers = fixedGroupModifiers;
            this.candidateProducts = candidateProducts;
            this.location = location;

            modifierGroupsWrapper = new ReadOnlyObservableCollection<ICompoundItemModifierGroupModel>(modifierGroups);
            replacementProductsWrapper = new ReadOnlyObservableCollection<IProductModel>(replacementProducts);
        }


        public ReadOnlyObservableCollection<ICompoundItemModifierGroupModel> ModifierGroups
        {
            get { return modifierGroupsWrapper; }
        }

        /// <summary>
        /// True when at least one group has a visible modifier; groups whose items were all
        /// filtered out do not count.
        /// </summary>
        public bool AdditionalGroupsCountGreaterThenZero
        {
            get { return ModifierGroups.Any(modifierGroup => modifierGroup.Items.Count > 0); }
        }

        public ReadOnlyObservableCollection<IProductModel> ReplacementProducts
        {
            get { return replacementProductsWrapper; }
        }

        /// <summary>
        /// The explicit implementation hands out the underlying product of the current model, so it
        /// relies on Update having already set Product.
        /// </summary>
        IProduct IHasProduct.Product
        {
            get { return Product.BaseProduct; }
        }

        public IProductModel Product
        {
            get { return (IProductModel)GetValue(ProductProperty); }
            private set { SetValue(ProductPropertyKey, value); }
        }

        public bool IsProductReplacementMode
        {
            get { return (bool)GetValue(IsProductReplacementModeProperty); }
            set { SetValue(IsProductReplacementModeProperty, value); }
        }

        public bool HasAllergenGroups
        {
            get { return (bool)GetValue(HasAllergenGroupsProperty); }
            set { SetValue(HasAllergenGroupsProperty, value); }
        }

        public void Update(
            ICompoundItemComponent component,
            ModifierAdditionCostCalculator modifierAdditionCostCalculator,
            IList<IProduct> forbiddenModifiers,
            IProductSize selectedParentSize)
        {
            if (component == null)
            {
                throw new ArgumentNullException(nameof(component));
            }

            if (modifierAdditionCostCalculator == null)
            {
                throw new ArgumentNullException(nameof(modifierAdditionCostCalculator));
            }

            // The previous model is kept so that, after the lookup, the code can decide whether
            // replacement mode should end.
            var oldProduct = Product;
            Product = ModelFactory.AllProducts.GetProduct(component.Dish.Id);

            // This model is passed as the groups' owner and the component's amount as the parent
            // amount, which the group and modifier models use for amounts and costs.
            modifierGroups.Set(
                CompoundOrderItemEditModel.CreateModifierGroups(fixedSimpleModifiers, fixedGroupModifiers, component.Modifiers, this,
                    component.Amount, modifierAdditionCostCalculator, location, forbiddenModifiers, selectedParentSize));

            // Runs after Product is set, because it excludes the new product by id. With
            // candidates A, B and C and current product B, the list becomes A and C.
            replacementProducts.Set(candidateProducts.Where(product => product.Id != Product.Id));

            // The check is by reference, so replacement mode ends whenever the lookup returns a
            // different model instance. Updating with the same instance leaves the mode as it was.
            if (!ReferenceEquals(oldProduct, Product))
            {
                IsProductReplacementMode = false;
            }
        }

        /// <summary>
        /// Returns a new empty array on every call. HasAllergenGroups is set separately and is not
        /// derived from this result.
        /// </summary>
        public IReadOnlyCollection<IAllergenGroup> GetAllergenGroups()
        {
            return new IAllergenGroup[0];
        }
    }
}
