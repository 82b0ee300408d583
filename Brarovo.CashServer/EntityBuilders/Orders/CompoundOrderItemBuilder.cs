/*
 * Builds an immutable compound order item from a required primary component, an optional secondary
 * component and several modifier lists, and caches the result. The builder can start empty from an
 * id and modifier schema, be seeded from an existing item, or be refreshed by Update. Component
 * and common-modifier entries are wrapped in child builders created with this builder passed in.
 * ToCompoundOrderItem creates the item once and reuses it until Invalidate clears it. Invalidate
 * also climbs the Parent chain, so enclosing builders drop their cached results too.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Brarovo.CashServer.Data.Orders;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.EntityBuilders.Orders {
    /// <summary>
    /// Build сущности <see cref="CompoundOrderItem"/>, сборного блюда
    /// </summary>
    public sealed class CompoundOrderItemBuilder : CookingOrderItemBuilder, ICompoundOrderItemBuilder {
        /// <summary>
        /// Readonly, and every constructor sets it: from the argument, or from the source item when
        /// seeding.
        /// </summary>
        private readonly IModifierSchema modifierSchema;

        /// <summary>
        /// Null until assigned in the id-and-schema constructors, yet ToCompoundOrderItem
        /// dereferences it without a check, so it must be set before building.
        /// </summary>
        private ICompoundItemComponentBuilder primaryComponent;
        /// <summary>
        /// Optional second half of the dish; null means a single-component item, and building then
        /// passes null for it.
        /// </summary>
        private ICompoundItemComponentBuilder secondaryComponent;
        
        /// <summary>
        /// Entries are held as builders so each selected modifier can be edited and turned into an
        /// entry at build time.
        /// </summary>
        private readonly IList<IChoiceBindingEntryBuilder> commonModifiers;

        /// <summary>
        /// Fixed bindings are stored as finished values, not builders, and are passed to the built
        /// item as they stand.
        /// </summary>
        private readonly IList<IFixedSimpleChoiceBinding> fixedSplittableSimpleModifiers;
        private readonly IList<IFixedGroupChoiceBinding> fixedSplittableGroupModifiers;
        private readonly IList<IFixedSimpleChoiceBinding> fixedCommonSimpleModifiers;
        private readonly IList<IFixedGroupChoiceBinding> fixedCommonGroupModifiers;
        
        /// <summary>
        /// Cached result of ToCompoundOrderItem; null means the next build must create a new item.
        /// </summary>
        private ICompoundOrderItem compoundOrderItem;

        /// <summary>
        /// Lets the builder itself be read as an ICompoundOrderItem; the component builder is
        /// returned as is, which the compiler allows only because it converts to
        /// ICompoundItemComponent.
        /// </summary>
        ICompoundItemComponent ICompoundOrderItem.PrimaryComponent {
            get { return PrimaryComponent; }
        }

        ICompoundItemComponent ICompoundOrderItem.SecondaryComponent {
            get { return SecondaryComponent; }
        }

        IReadOnlyList<IChoiceBindingEntry> ICompoundOrderItem.CommonModifiers {
            // The cast returns the builder's own live list object rather than a snapshot, so
            // readers see later edits.
            get { return (IReadOnlyList<IChoiceBindingEntry>)CommonModifiers; }
        }

        IReadOnlyList<IFixedSimpleChoiceBinding> ICompoundOrderItem.FixedCommonSimpleModifiers {
            get { return (IReadOnlyList<IFixedSimpleChoiceBinding>)FixedCommonSimpleModifiers; }
        }

        IReadOnlyList<IFixedGroupChoiceBinding> ICompoundOrderItem.FixedCommonGroupModifiers {
            get { return (IReadOnlyList<IFixedGroupChoiceBinding>)FixedCommonGroupModifiers; }
        }

        IReadOnlyList<IFixedSimpleChoiceBinding> ICompoundOrderItem.FixedSplittableSimpleModifiers {
            get { return (IReadOnlyList<IFixedSimpleChoiceBinding>)FixedSplittableSimpleModifiers; }
        }

        IReadOnlyList<IFixedGroupChoiceBinding> ICompoundOrderItem.FixedSplittableGroupModifiers {
            get { return (IReadOnlyList<IFixedGroupChoiceBinding>)FixedSplittableGroupModifiers; }
        }

        /// <summary>
        /// Forwards to the override taking IRootOrderItem, so both update entry points share the
        /// same checks and steps.
        /// </summary>
        void ICompoundOrderItemBuilder.Update(ICompoundOrderItem item) {
            Update(item);
        }
        
        public IModifierSchema ModifierSchema {
            get { return modifierSchema; }
        }

        /// <summary>
        /// Первый компонент
        /// </summary>
        public ICompoundItemComponentBuilder PrimaryComponent {
            get { return primaryComponent; }
            set {
                // Reassigning the same instance returns early, so it neither touches Parent nor
                // invalidates caches up the chain.
                if(ReferenceEquals(primaryComponent, value)) return;
                primaryComponent = value;
                if(primaryComponent != null)
                    primaryComponent.Parent = this;
                // Any new component, including null, makes the cached item stale.
                Invalidate();
            }
        }

        /// <summary>
        /// Второй компонент сборного блюда
        /// </summary>
        public ICompoundItemComponentBuilder SecondaryComponent {
            get { return secondaryComponent; }
            set {
                // Same rules as PrimaryComponent: same instance is a no-op, any other value
                // relinks Parent and invalidates.
                if(ReferenceEquals(secondaryComponent, value)) return;
                secondaryComponent = value;
                if(secondaryComponent != null)
                    secondaryComponent.Parent = this;
                Invalidate();
            }
        }

        /// <summary>
        /// Множество выбранных общих модификаторов
        /// </summary>
        public IList<IChoiceBindingEntryBuilder> CommonModifiers {
            get { return commonModifiers; }
        }

        /// <summary>
        /// Фиксированные разделяемые (т.е. выделенные для каждой половины сборного блюда) простые
        /// модификаторы разделяемые сборного блюда
        /// </summary>
        public IList<IFixedSimpleChoiceBinding> FixedSplittableSimpleModifiers {
            get { return fixedSplittableSimpleModifiers; }
        }

        /// <summary>
        /// Фиксированные разделяемые (т.е. выделенные для каждой половины сборного блюда) групповые
        /// модификаторы сборного блюда
        /// </summary>
        public IList<IFixedGroupChoiceBinding> FixedSplittableGroupModifiers {
            get { return fixedSplittableGroupModifiers; }
        }

        /// <summary>
        /// Фиксированные простые модификаторы всего сборного блюда
        /// </summary>
        public IList<IFixedSimpleChoiceBinding> FixedCommonSimpleModifiers {
            get { return fixedCommonSimpleModifiers; }
        }

        /// <summary>
        /// Фиксированные групповые модификаторы всего сборного блюда
        /// </summary>
        public IList<IFixedGroupChoiceBinding> FixedCommonGroupModifiers {
            get { return fixedCommonGroupModifiers; }
        }

        /// <summary>
        /// <see cref="CompoundOrderItemBuilder"/>
        /// </summary>
        /// <param name="id">Id</param>
        /// <param name="modifierSchema">Схема модификаторов меню</param>
        public CompoundOrderItemBuilder(Guid id, IModifierSchema modifierSchema) : base(id) {
            if(modifierSchema == null)
                throw new ArgumentNullException("modifierSchema");

            this.modifierSchema = modifierSchema;
            
            // Every list is created with this builder passed as its owner.
            commonModifiers = new NotifyChangesList<IChoiceBindingEntryBuilder>(this, false);

            fixedSplittableSimpleModifiers = new NotifyChangesList<IFixedSimpleChoiceBinding>(this, false);
            fixedSplittableGroupModifiers = new NotifyChangesList<IFixedGroupChoiceBinding>(this, false);
            fixedCommonSimpleModifiers = new NotifyChangesList<IFixedSimpleChoiceBinding>(this, false);
            fixedCommonGroupModifiers = new NotifyChangesList<IFixedGroupChoiceBinding>(this, false);
        }

        /// <summary>
        /// <see cref="CompoundOrderItemBuilder"/>
        /// </summary>
        /// <param name="compoundOrderItem"><see cref="CompoundOrderItem"/>, на основании порождается build</param>
        public CompoundOrderItemBuilder(ICompoundOrderItem compoundOrderItem) : base(compoundOrderItem) {
            if(compoundOrderItem == null)
                throw new ArgumentNullException("compoundOrderItem");

            // A source that is itself a builder is not cached as the built item; otherwise
            // ToCompoundOrderItem would return a mutable builder instead of creating a real item.
            if(!(compoundOrderItem is IEntityBuilder))
                this.compoundOrderItem = compoundOrderItem;

            modifierSchema = compoundOrderItem.ModifierSchema;
            // Source components are wrapped in new builders rather than referenced, so later edits
            // go through this builder.
            primaryComponent = ServiceFactory.Instance.DataFactory.CreateBuilder(compoundOrderItem.PrimaryComponent, this);
            // A missing secondary component stays null instead of being wrapped.
            secondaryComponent = compoundOrderItem.SecondaryComponent == null
                                     ? null
                                     : ServiceFactory.Instance.DataFactory.CreateBuilder(compoundOrderItem.SecondaryComponent, this);

            fixedSplittableSimpleModifiers = new NotifyChangesList<IFixedSimpleChoiceBinding>(this, compoundOrderItem.FixedSplittableSimpleModifiers, 
                false);
            fixedSplittableGroupModifiers = new NotifyChangesList<IFixedGroupChoiceBinding>(this, compoundOrderItem.FixedSplittableGroupModifiers, 
                false);
            fixedCommonSimpleModifiers = new NotifyChangesList<IFixedSimpleChoiceBinding>(this, compoundOrderItem.FixedCommonSimpleModifiers, 
                false);
            fixedCommonGroupModifiers = new NotifyChangesList<IFixedGroupChoiceBinding>(this, compoundOrderItem.FixedCommonGroupModifiers, 
                false);
            // Each common modifier entry becomes its own builder so it can be edited and converted
            // back during the build.
            commonModifiers = new NotifyChangesList<IChoiceBindingEntryBuilder>(this,  
                                compoundOrderItem.CommonModifiers.Select(i => ServiceFactory.Instance.DataFactory.CreateBuilder(i, this)), false);
        }

        /// <summary>
        /// <see cref="CompoundOrderItemBuilder"/>
        /// </summary>
        /// <param name="id">Id</param>
        /// <param name="modifierSchema">Схема модификаторов меню</param>
        /// <param name="compoundOrderItem"><see cref="CompoundOrderItem"/>, на основании порождается build</param>
        public CompoundOrderItemBuilder(Guid id, IModifierSchema modifierSchema, ICompoundOrderItem compoundOrderItem) : base(id, compoundOrderItem) {
            // Unlike the copy constructor, this one takes the id and schema from its arguments. It
            // seeds only the fixed lists from the item, while the components start null and
            // CommonModifiers starts empty.
            if(modifierSchema == null)
                throw new ArgumentNullException("modifierSchema");

            if(compoundOrderItem == null)
                throw new ArgumentNullException("compoundOrderItem");

            this.modifierSchema = modifierSchema;
            
            commonModifiers = new NotifyChangesList<IChoiceBindingEntryBuilder>(this, false);

            fixedSplittableSimpleModifiers = new NotifyChangesList<IFixedSimpleChoiceBinding>(this, 
                compoundOrderItem.FixedSplittableSimpleModifiers, false);
            fixedSplittableGroupModifiers = new NotifyChangesList<IFixedGroupChoiceBinding>(this, 
                compoundOrderItem.FixedSplittableGroupModifiers, false);
            fixedCommonSimpleModifiers = new NotifyChangesList<IFixedSimpleChoiceBinding>(this, 
                compoundOrderItem.FixedCommonSimpleModifiers, false);
            fixedCommonGroupModifiers = new NotifyChangesList<IFixedGroupChoiceBinding>(this, 
                compoundOrderItem.FixedCommonGroupModifiers, false);
        }

        /// <summary>
        /// Обновить экземпляр билдера информацией из <paramref name="rootOrderItem"/>
        /// </summary>
        /// <param name="rootOrderItem">Обновление</param>
        public override void Update(IRootOrderItem rootOrderItem) {
            if(rootOrderItem == null)
                throw new ArgumentNullException("rootOrderItem");

            // The base state is applied first; the cast below then throws InvalidCastException if
            // the update is not a compound item.
            base.Update(rootOrderItem);
            var item = (ICompoundOrderItem)rootOrderItem;

            // The fields are assigned directly, not through the properties, so these lines do not
            // call Invalidate or run the setters' Parent assignment.
            primaryComponent = ServiceFactory.Instance.DataFactory.CreateBuilder(item.PrimaryComponent, this);
            secondaryComponent = item.SecondaryComponent == null
                                     ? null
                                     : ServiceFactory.Instance.DataFactory.CreateBuilder(item.SecondaryComponent, this);

            // Common modifiers are rebuilt as new builders created with this builder passed in,
            // while the fixed bindings below are passed in as they are, since they are plain
            // values.
            CommonModifiers.Set(item.CommonModifiers.Select(i => ServiceFactory.Instance.DataFactory.CreateBuilder(i, this)));

            FixedSplittableSimpleModifiers.Set(item.FixedSplittableSimpleModifiers);
            FixedSplittableGroupModifiers.Set(item.FixedSplittableGroupModifiers);
            FixedCommonSimpleModifiers.Set(item.FixedCommonSimpleModifiers);
            FixedCommonGroupModifiers.Set(item.FixedCommonGroupModifiers);
        }

        /// <summary>
        /// <see cref="ICookingOrderItemBuilder.Invalidate"/>
        /// </summary>
        public override void Invalidate() {
            // The base Invalidate is not called; dropping this cache and notifying the parent is
            // the whole effect.
            compoundOrderItem = null;

            // Propagating upward makes every enclosing builder rebuild on its next request, so a
            // change deep in a component shows up in the top-level result.
            if(Parent != null)
                Parent.Invalidate();
        }

        /// <summary>
        /// <see cref="ICookingOrderItemBuilder.ToCookingOrderItem"/>
        /// </summary>
        /// <returns><see cref="CompoundOrderItem"/>, порождённый данным билдером</returns>
        public ICompoundOrderItem ToCompoundOrderItem() {
            // The ??= pattern creates the item only on the first call after construction or
            // Invalidate; later calls return the same instance. Creation throws
            // NullReferenceException if PrimaryComponent is still null, and each component and
            // common modifier builder is converted through its own build method.
            return compoundOrderItem ?? (compoundOrderItem = new CompoundOrderItem(Id, GuestId, CookingPlace, AdditionalCookingPlaces, CookingPlaceType, PrintTime,
                Waiter, OrderRank, DeletionMethod, ServeGroupNumber, HasMix, MixDeleted, CookingStartTime, CookingFinishTime, 
                PackedTime, ServeTime, AutoServicePrintDelayStart, CookingStartedByWaiter, ServedOrUnservedByUser, 
                Course, FastCode, Comment, CookingRequiredTime, ProductSize, CopiedFromItemId, ServiceCheques, ModifierSchema, 
                PrimaryComponent.ToCompoundItemComponent(), 
                SecondaryComponent == null ? null : SecondaryComponent.ToCompoundItemComponent(), 
                CommonModifiers.Select(i => i.ToChoiceBindingEntry()), FixedSplittableSimpleModifiers, FixedSplittableGroupModifiers,
                FixedCommonSimpleModifiers, FixedCommonGroupModifiers));
        }

        /// <summary>
        /// Sealed so that any caller building through the cooking-item base API always receives the
        /// cached compound item.
        /// </summary>
        public sealed override ICookingOrderItem ToCookingOrderItem() {
            return ToCompoundOrderItem();
        }
    }
}
