using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;
using Brarovo.Data;

namespace Brarovo.CashServer.Data
{
    // Built in Brarovo.CashServer/Data/ModifiersAmountHelper.cs.
#if REPEAT_OF_005_MODIFIERSAMOUNTHELPER
    /// <summary>
    /// Clamps modifier amounts into the range 0..99. A value out of range is never rejected; only
    /// an out-of-range bound passed by the caller throws.
    /// </summary>
    internal static class ModifiersAmountHelper
    {
        private const int MinimumAmount = 0;
        private const int MaximumAmount = 99;

        internal static int CoerceMinimumAmount(int value)
        {
            return CoerceAmount(value, MinimumAmount, MaximumAmount);
        }

        /// <summary>
        /// The minimum must already be clamped, so call CoerceMinimumAmount first. The result is
        /// never below the minimum, so a maximum of 3 with a minimum of 5 becomes 5.
        /// </summary>
        internal static int CoerceMaximumAmount(int value, int minimumAmount)
        {
            if (minimumAmount < 0 || minimumAmount > MaximumAmount)
                throw new ArgumentOutOfRangeException(nameof(minimumAmount), minimumAmount,
                    $"{nameof(minimumAmount)} must be greater or equal to {MinimumAmount} and less or equal to {MaximumAmount}");

            return CoerceAmount(value, minimumAmount, MaximumAmount);
        }

        /// <summary>
        /// Both bounds must already be clamped and ordered. The default is then held inside them,
        /// so a default of 0 with bounds 2..4 becomes 2.
        /// </summary>
        internal static int CoerceDefaultAmount(int value, int minimumAmount, int maximumAmount)
        {
            if (minimumAmount < 0 || minimumAmount > MaximumAmount)
                throw new ArgumentOutOfRangeException(nameof(minimumAmount), minimumAmount,
                    $"{nameof(minimumAmount)} must be greater or equal to {MinimumAmount} and less or equal to {MaximumAmount}");

            if (maximumAmount < 0 || maximumAmount > MaximumAmount)
                throw new ArgumentOutOfRangeException(nameof(maximumAmount), maximumAmount,
                    $"{nameof(maximumAmount)} must be greater or equal to {MinimumAmount} and less or equal to {MaximumAmount}");

            if (maximumAmount < minimumAmount)
                throw new ArgumentOutOfRangeException(nameof(maximumAmount), maximumAmount,
                    $"{nameof(maximumAmount)} must be equal or greater than minimumAmount {minimumAmount}");

            return CoerceAmount(value, minimumAmount, maximumAmount);
        }

        /// <summary>
        /// The free amount may range from 0 up to the maximum, independent of the minimum. A free
        /// amount of 10 with a maximum of 4 becomes 4.
        /// </summary>
        internal static int CoerceFreeOfChargeAmount(int value, int maximumAmount)
        {
            if (maximumAmount < 0 || maximumAmount > MaximumAmount)
                throw new ArgumentOutOfRangeException(nameof(maximumAmount), maximumAmount,
                    $"{nameof(maximumAmount)} must be greater or equal to {MinimumAmount} and less or equal to {MaximumAmount}");

            return CoerceAmount(value, MinimumAmount, maximumAmount);
        }

        /// <summary>
        /// With equal bounds every value collapses to that bound.
        /// </summary>
        private static int CoerceAmount(int value, int minimumAmount, int maximumAmount)
        {
            if (value < minimumAmount)
            {
                return minimumAmount;
            }

            return value > maximumAmount ? maximumAmount : value;
        }
    }
#endif

    [ServerRootEntity]
    public sealed class ModifierSchema : ServerEntity, IRmsAssignable<Brarovo.Data.ModifierSchema>, IModifierSchema
    {
        private LocalizableString name;
        [DefaultCollectionItemType(typeof(SimpleChoiceBinding))]
        private IReadOnlyCollection<ISimpleChoiceBinding> simpleModifiers;
        [DefaultCollectionItemType(typeof(GroupChoiceBinding))]
        private IReadOnlyCollection<IGroupChoiceBinding> groupModifiers;

        public string Name => name.Value;
        [DefaultTypeAttribute(typeof(ProductScale))]
        public IProductScale Scale { get; private set; }
        public bool IsSplittable { get; private set; }

        public IReadOnlyCollection<ISimpleChoiceBinding> SimpleModifiers => simpleModifiers ?? Array.Empty<ISimpleChoiceBinding>();

        public IReadOnlyCollection<IGroupChoiceBinding> GroupModifiers => groupModifiers ?? Array.Empty<IGroupChoiceBinding>();

        public void ConvertFrom(Brarovo.Data.ModifierSchema source, IDeserializationContext cache)
        {
            ReadPersistedEntityFields(source);
            name = LocalizableString.FromLocalizableValue(source.Name);
            IsSplittable = source.SplittableProduct;
            Scale = cache.GetServerEntityForIfNotNull<ProductScale, Brarovo.Data.ProductScale>(source.ProductScale);
            (var simpleModifiers, var groupModifiers_) = GetModifiers(source.Modifiers, cache);
            this.simpleModifiers = simpleModifiers;
            this.groupModifiers = groupModifiers_;
        }

        internal static (IReadOnlyCollection<ISimpleChoiceBinding> simpleModifiers, IReadOnlyCollection<IGroupChoiceBinding> groupModifiers) GetModifiers(
            List<ChoiceBinding> modifiers, IDeserializationContext cache)
        {
            if (modifiers == null)
            {
                return (null, null);
            }

            // Rank is the position among non-null bindings taken before the split by kind, so
            // simple and group modifiers share one sequence. For example, a list of [product,
            // null, group] gives the product rank 0 and the group rank 1. Bindings whose modifier
            // is neither a product nor a group keep their rank but are dropped.
            var choiceBindingIndexPairs = modifiers.Where(m => m?.Modifier != null).Select((m, index) => new { ChoiceBinding = m, Rank = index }).ToList();
            var resultSimpleModifiers = (from pair in choiceBindingIndexPairs where pair.ChoiceBinding.Modifier is Brarovo.Data.Product select ConvertSimpleModifier(pair.ChoiceBinding, pair.Rank, cache)).ToList();
            var resultGroupModifiers = (from pair in choiceBindingIndexPairs where pair.ChoiceBinding.Modifier is Brarovo.Data.ProductGroup select ConvertGroupModifier(pair.ChoiceBinding, pair.Rank, cache)).ToList();
            // Empty results become null, and the SimpleModifiers and GroupModifiers getters turn
            // null back into an empty array.
            return ((resultSimpleModifiers.Count == 0 ? null : resultSimpleModifiers), (resultGroupModifiers.Count == 0 ? null : resultGroupModifiers));
        }

        internal static System.Collections.ObjectModel.ReadOnlyCollection<IModifierSchemaAddition> GetModifierSchemaAdditions(List<ChoiceBindingRedefinition> modifierSchemaAdditions, IDeserializationContext cache)
        {
            if (modifierSchemaAdditions == null) return null;

            // Each override can expand into several additions, a group line plus its child product
            // lines, so the results are flattened. Here the amounts pass through unclamped.
            var result = (from m in modifierSchemaAdditions where m != null && m.Modifier != null select ConvertModifierSchemaAddition(m, cache)).SelectMany(x => x).ToList().AsReadOnly();
            return result.Count == 0 ? null : result;
        }

        private static IEnumerable<IModifierSchemaAddition> ConvertModifierSchemaAddition(ChoiceBindingRedefinition modifierSchemaAddition, IDeserializationContext cache)
        {
            if (modifierSchemaAddition == null) throw new ArgumentNullException(nameof(modifierSchemaAddition));

            if (modifierSchemaAddition.Modifier is Brarovo.Data.Product productAddition)
            {
                yield return new ModifierSchemaAddition(null, cache.GetServerEntityFor<Product, Brarovo.Data.Product>(productAddition), modifierSchemaAddition.DefaultAmount, modifierSchemaAddition.FreeOfChargeAmount, modifierSchemaAddition.MinimumAmount, modifierSchemaAddition.MaximumAmount);
            }
            else
            {
                // Anything that is not a product is assumed to be a product group. The cast throws
                // for any other modifier type.
                var productGroup = (Brarovo.Data.ProductGroup)modifierSchemaAddition.Modifier;
                var csProductGroup = cache.GetServerEntityFor<ProductGroup, Brarovo.Data.ProductGroup>(productGroup);
                var freeOfChargeAmount = modifierSchemaAddition.FreeOfChargeAmount;
                // The group's own entry comes first. The child entries that follow carry the same
                // group alongside their product.
                yield return new ModifierSchemaAddition(csProductGroup, null, modifierSchemaAddition.DefaultAmount, freeOfChargeAmount, modifierSchemaAddition.MinimumAmount, modifierSchemaAddition.MaximumAmount);
                if (modifierSchemaAddition.ChildModifiers == null) yield break;
                foreach (var addition in modifierSchemaAddition.ChildModifiers.Where(addition => addition != null && addition.Modifier != null))
                {
                    yield return new ModifierSchemaAddition(
                        csProductGroup,
                        cache.GetServerEntityFor<Product, Brarovo.Data.Product>((Brarovo.Data.Product)addition.Modifier),
                        addition.DefaultAmount,
                        addition.FreeOfChargeAmount,
                        addition.MinimumAmount,
                        addition.MaximumAmount);
                }
            }
        }

        private static ISimpleChoiceBinding ConvertSimpleModifier(ChoiceBinding choiceBinding, int rank, IDeserializationContext cache)
        {
            // The order matters: the minimum is clamped first, then the maximum against it, then
            // the default and free amounts against both. Each helper rejects bounds that are not
            // already clamped.
            var minimumAmount = ModifiersAmountHelper.CoerceMinimumAmount(choiceBinding.MinimumAmount);
            var maximumAmount = ModifiersAmountHelper.CoerceMaximumAmount(choiceBinding.MaximumAmount, minimumAmount);
            var defaultAmount = ModifiersAmountHelper.CoerceDefaultAmount(choiceBinding.DefaultAmount, minimumAmount, maximumAmount);
            var freeOfChargeAmount = ModifiersAmountHelper.CoerceFreeOfChargeAmount(choiceBinding.FreeOfChargeAmount, maximumAmount);
            return new SimpleChoiceBinding(
                cache.GetServerEntityFor<Product, Brarovo.Data.Product>((Brarovo.Data.Product) choiceBinding.Modifier),
                minimumAmount,
                maximumAmount,
                freeOfChargeAmount,
                defaultAmount,
                rank,
                choiceBinding.Splittable);
        }

        private static IGroupChoiceBinding ConvertGroupModifier(ChoiceBinding choiceBinding, int rank, IDeserializationContext cache)
        {
            var minimumAmount = ModifiersAmountHelper.CoerceMinimumAmount(choiceBinding.MinimumAmount);
            var maximumAmount = ModifiersAmountHelper.CoerceMaximumAmount(choiceBinding.MaximumAmount, minimumAmount);
            // A group binding has no default amount of its own; defaults exist only on its child
            // products.
            var freeOfChargeAmount = ModifiersAmountHelper.CoerceFreeOfChargeAmount(choiceBinding.FreeOfChargeAmount, maximumAmount);
            var group = cache.GetServerEntityFor<ProductGroup, Brarovo.Data.ProductGroup>((Brarovo.Data.ProductGroup) choiceBinding.Modifier);
            // The children receive the group's already clamped maximum and free amount, to use
            // when they carry no limits of their own.
            var childChoiceBindings = ConvertChildModifiers(choiceBinding, choiceBinding.ChildModifiersHaveMinMaxRestrictions, maximumAmount, freeOfChargeAmount, cache);
            return new GroupChoiceBinding(
                group,
                minimumAmount,
                maximumAmount,
                freeOfChargeAmount,
                rank,
                childChoiceBindings,
                choiceBinding.Splittable);
        }

        private static List<IChildChoiceBinding> ConvertChildModifiers(ChoiceBinding choiceBinding, bool withMinMaxRestrictions,
            int groupMaxAmount, int groupFreeOfChargeAmount, IDeserializationContext cache)
        {
            if (choiceBinding.ChildModifiers == null)
            {
                return null;
            }

            var result = (from m in choiceBinding.ChildModifiers where m?.Modifier != null select ConvertChildModifier(m, withMinMaxRestrictions, groupMaxAmount, groupFreeOfChargeAmount, cache)).ToList();
            return result.Count == 0 ? null : result;
        }

        private static IChildChoiceBinding ConvertChildModifier(ChoiceBinding choiceBinding, bool withMinMaxRestrictions, int groupMaxAmount, int groupFreeOfChargeAmount, IDeserializationContext cache)
        {
            int minimumAmount;
            int maximumAmount;
            int freeOfChargeAmount;
            // Without their own restrictions, children inherit the group's limits, with a minimum
            // of 0, and their own minimum, maximum and free values are ignored.
            if (withMinMaxRestrictions)
            {
                minimumAmount = ModifiersAmountHelper.CoerceMinimumAmount(choiceBinding.MinimumAmount);
                maximumAmount = ModifiersAmountHelper.CoerceMaximumAmount(choiceBinding.MaximumAmount, minimumAmount);
                freeOfChargeAmount = ModifiersAmountHelper.CoerceFreeOfChargeAmount(choiceBinding.FreeOfChargeAmount, maximumAmount);
            }
            else
            {
                minimumAmount = 0;
                maximumAmount = groupMaxAmount;
                freeOfChargeAmount = groupFreeOfChargeAmount;
            }

            // The default is clamped in both branches, against whichever bounds were chosen.
            var defaultAmount = ModifiersAmountHelper.CoerceDefaultAmount(choiceBinding.DefaultAmount, minimumAmount, maximumAmount);
            return new ChildChoiceBinding(
                cache.GetServerEntityFor<Product, Brarovo.Data.Product>((Brarovo.Data.Product) choiceBinding.Modifier),
                minimumAmount,
                maximumAmount,
                freeOfChargeAmount,
                defaultAmount,
                choiceBinding.HideIfDefaultAmount);
        }
    }

    /// <summary>
    /// The parameterless constructor leaves both product and group null, bypassing the check in the
    /// other constructor.
    /// </summary>
    public sealed class ModifierSchemaAddition : IModifierSchemaAddition
    {
        public ModifierSchemaAddition()
        {
        }

        /// <summary>
        /// At least one of product or group must be set. A product alone is a simple addition; a
        /// group together with a product is a child of that group.
        /// </summary>
        public ModifierSchemaAddition(IProductGroup productGroup, IProduct product, int defaultAmount, int freeOfChargeAmount,
            int? minimumAmount, int? maximumAmount)
        {
            if (productGroup == null && product == null)
            {
                throw new ArgumentException("Both 'productGroup' and 'product' arguments cannot be null");
            }

            this.product = product;
            this.productGroup = productGroup;
            this.defaultAmount = defaultAmount;
            this.freeOfChargeAmount = freeOfChargeAmount;
            this.minimumAmount = minimumAmount;
            this.maximumAmount = maximumAmount;
        }

        [DefaultTypeAttribute(typeof(Product))]
        private readonly IProduct product;
        [DefaultTypeAttribute(typeof(ProductGroup))]
        private readonly IProductGroup productGroup;
        [DontSerializeIfDefaultValue]
        private readonly int defaultAmount;
        [DontSerializeIfDefaultValue]
        private readonly int freeOfChargeAmount;
        /// <summary>
        /// A null minimum or maximum means the override leaves that bound unset.
        /// </summary>
        private readonly int? minimumAmount;
        private readonly int? maximumAmount;

        public IProduct Product => product;
        public IProductGroup ProductGroup => productGroup;
        public int DefaultAmount => defaultAmount;
        public int FreeOfChargeAmount => freeOfChargeAmount;
        public int? MinimumAmount => minimumAmount;
        public int? MaximumAmount => maximumAmount;
    }
}
