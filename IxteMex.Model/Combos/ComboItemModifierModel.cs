/*
 * Builds a fixed view of one combo modifier: its product model, current amount, source order
 * entry, owning group and the binding it came from, plus whether the amount may go up or down.
 * Both public constructors first run a private constructor that checks the inputs and works out
 * the add and remove flags from the binding's minimum and maximum. Each public constructor then
 * records in the Either which kind of binding it received.
 */
using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Combos;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;
using Brarovo.Framework.Common;

namespace IxteMex.Model.Combos
{
    internal sealed class ComboItemModifierModel : IComboItemModifierModel
    {
        readonly IProductModel product;

        readonly IChoiceBindingEntry existingModifier;
        readonly IComboItemModifierGroupModel group;

        /// <summary>
        /// Left holds a child binding and Right a simple binding, so consumers can tell which
        /// public constructor built this model.
        /// </summary>
        readonly Either<IFixedChildChoiceBinding, IFixedSimpleChoiceBinding> binding;

        readonly int amount;
        readonly bool canAddOne, canRemoveOne;

        public ComboItemModifierModel(IFixedChildChoiceBinding childBinding, IChoiceBindingEntry existingModifier, IComboItemModifierGroupModel group, int amount, bool isGroupMaxLimtReached)
            : this(childBinding.Product, existingModifier, group, amount, childBinding.MinimumAmount, childBinding.MaximumAmount, isGroupMaxLimtReached)
        {
            // This runs after the chained constructor, so a null group has already thrown
            // ArgumentNullException. A child binding also needs a group with a ProductGroup, which
            // ComboItemSimpleModifiersGroupModel always returns as null.
            if (group.ProductGroup == null) throw new InvalidOperationException();
            this.binding = Either<IFixedChildChoiceBinding, IFixedSimpleChoiceBinding>.CreateLeft(childBinding);
        }

        public ComboItemModifierModel(IFixedSimpleChoiceBinding simpleBinding, IChoiceBindingEntry existingModifier, IComboItemModifierGroupModel group, int amount)
            : this(simpleBinding.Product, existingModifier, group, amount, simpleBinding.MinimumAmount, simpleBinding.MaximumAmount, false)
        {
            this.binding = Either<IFixedChildChoiceBinding, IFixedSimpleChoiceBinding>.CreateRight(simpleBinding);
        }

        private ComboItemModifierModel(IProduct product, IChoiceBindingEntry existingModifier, IComboItemModifierGroupModel group, int amount, int minAmount, int maxAmount, bool isGroupMaxLimitReached)
        {
            if (product == null)
            {
                throw new ArgumentNullException(nameof(product));
            }

            if (group == null)
            {
                throw new ArgumentNullException(nameof(group));
            }

            // The product model is looked up by Id in the shared product list instead of being
            // built from the product passed in.
            this.product = ModelFactoryBase.Instance.AllProducts.GetProduct(product.Id);
            this.existingModifier = existingModifier;
            this.group = group;
            this.amount = amount;
            // Example: amount 2, maximum 3 and the group limit not reached gives true; amount 3,
            // or a reached group limit, gives false.
            this.canAddOne = !isGroupMaxLimitReached && amount < maxAmount;
            // Example: with minimum 0, amount 0 gives false and amount 1 gives true.
            this.canRemoveOne = amount > minAmount;
        }

        #region IComboItemModifierModel implementation

        public IProductModel Product
        {
            get { return product; }
        }

        public int Amount
        {
            get { return amount; }
        }

        public bool CanAddOne
        {
            get { return canAddOne; }
        }

        public bool CanRemoveOne
        {
            get { return canRemoveOne; }
        }

        public IChoiceBindingEntry ExistingEntry
        {
            get { return existingModifier; }
        }

        public IComboItemModifierGroupModel Group
        {
            get { return group; }
        }

        public Either<IFixedChildChoiceBinding, IFixedSimpleChoiceBinding> Binding
        {
            get { return binding; }
        }

        #endregion
    }
}
