/*
 * Holds the editable state of one compound item component and builds an ICompoundItemComponent
 * from it on demand. Every property setter that actually changes a value calls Invalidate.
 * Invalidate drops the cached built component and passes the call up to Parent, so a containing
 * builder is told too. ToCompoundItemComponent builds a CompoundItemComponent from the current
 * values and keeps it until the next change. Three constructors cover a blank component with a
 * given id, a copy that keeps the source id and turns its modifiers into builders, and a copy
 * under a new id whose modifier list starts empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Brarovo.CashServer.Data.Orders;
using Brarovo.CashServer.EntityBuilders.Orders;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;

namespace Brarovo.CashServer.EntityBuilders.Orders
{
    public sealed class CompoundItemComponentBuilder : ICompoundItemComponentBuilder
    {
        /// <summary>
        /// Readonly because Equals and GetHashCode depend only on it, so the builder's identity
        /// cannot drift while it sits in a hash set or dictionary.
        /// </summary>
        private readonly Guid id;

        private IProduct dish;
        private string dishCustomName;
        private decimal amount;

        private decimal? predefinedPrice;
        private decimal? fixedPrice;
        private decimal? confirmedResultSum;

        private VatData fixedVat;
        private bool? fixedIncludeNdsInDishPrice;
        private decimal? fixedVatSum;
        private decimal? fixedAllTaxesSum;

        private IOrderEntryLocalTax fixedLocalTaxes;

        private Guid itemSaleEventId;
        private Guid itemCookingEventId;

        private Guid? priceListDocumentId;
        private Guid copiedFromItemId;
        private Guid releasedProductId;

        private IProductCategory category;

        private ICommodityMarkInfo commodityMark;
        private IReadOnlyList<IReadOnlyList<OrderItemIdentifierCode>> codes;

        /// <summary>
        /// Both lists are created once in the constructors and have no setters, so callers edit
        /// them in place instead of replacing them.
        /// </summary>
        private readonly IList<IChoiceBindingEntryBuilder> modifiers;
        private readonly IList<IModifierSchemaAddition> modifierBindingAdditions;
        
        /// <summary>
        /// Cached result of ToCompoundItemComponent; null means the next call must build a new
        /// object. Invalidate resets it, and the first copy constructor can seed it with the source
        /// component.
        /// </summary>
        private ICompoundItemComponent compoundItemComponent;
        
        /// <summary>
        /// Returns the same list object cast to the read-only view, not a copy, so the cast relies
        /// on the runtime list type also implementing IReadOnlyList of IChoiceBindingEntry.
        /// </summary>
        IReadOnlyList<IChoiceBindingEntry> ICompoundItemComponent.Modifiers => (IReadOnlyList<IChoiceBindingEntry>)Modifiers;

        IReadOnlyList<IModifierSchemaAddition> ICompoundItemComponent.ModifierBindingAdditions => (IReadOnlyList<IModifierSchemaAddition>)ModifierBindingAdditions;

        /// <summary>
        /// Hashing and equality use only Id, so a builder and a built component with the same Id
        /// hash alike and compare equal, whatever their other values.
        /// </summary>
        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            // as yields null both for null and for objects that do not implement
            // ICompoundItemComponent, so Equals returns false in those cases without throwing.
            var @object = obj as ICompoundItemComponent;
            return @object != null && Id.Equals(@object.Id);
        }
        
        public Guid Id => id;

        public IProduct Dish
        {
            get { return dish; }
            set
            {
                // Returning early on an equal value keeps the cached component, and only a real
                // change invalidates. IProduct is an interface, so this is reference comparison,
                // and an equal but distinct instance still invalidates.
                if (dish == value) return;
                dish = value;
                Invalidate();
            }
        }

        public string DishCustomName
        {
            get { return dishCustomName; }
            set
            {
                // String == compares text, so assigning the same name held in a different string
                // instance does not invalidate.
                if (dishCustomName == value) return;
                dishCustomName = value;
                Invalidate();
            }
        }

        public decimal Amount
        {
            get { return amount; }
            set
            {
                // Example: with amount 2, setting 2 returns at once and a later
                // ToCompoundItemComponent reuses the cached object, while setting 3 clears the
                // cache and invalidates Parent.
                if (amount == value) return;
                amount = value;
                Invalidate();
            }
        }

        public decimal? PredefinedPrice
        {
            get { return predefinedPrice; }
            set
            {
                // This is a lifted comparison on decimal?: null equals null, but null differs from
                // 0, so changing a price of 0 to null still invalidates.
                if (predefinedPrice == value) return;
                predefinedPrice = value;
                Invalidate();
            }
        }

        public decimal? FixedPrice
        {
            get { return fixedPrice; }
            set
            {
                if (fixedPrice == value) return;
                fixedPrice = value;
                Invalidate();
            }
        }

        public decimal? ConfirmedResultSum
        {
            get { return confirmedResultSum; }
            set
            {
                if (confirmedResultSum == value) return;
                confirmedResultSum = value;
                Invalidate();
            }
        }

        public VatData FixedVat
        {
            get { return fixedVat; }
            set
            {
                if (fixedVat == value) return;
                fixedVat = value;
                Invalidate();
            }
        }

        public bool? FixedIncludeNdsInDishPrice
        {
            get { return fixedIncludeNdsInDishPrice; }
            set
            {
                if (fixedIncludeNdsInDishPrice == value) return;
                fixedIncludeNdsInDishPrice = value;
                Invalidate();
            }
        }

        public decimal? FixedVatSum
        {
            get { return fixedVatSum; }
            set
            {
                if (fixedVatSum == value) return;
                fixedVatSum = value;
                Invalidate();
            }
        }

        public decimal? FixedAllTaxesSum
        {
            get { return fixedAllTaxesSum; }
            set
            {
                if (fixedAllTaxesSum == value) return;
                fixedAllTaxesSum = value;
                Invalidate();
            }
        }

        public IOrderEntryLocalTax FixedLocalTaxes
        {
            get { return fixedLocalTaxes; }
            set
            {
                if (fixedLocalTaxes == value) return;
                fixedLocalTaxes = value;
                Invalidate();
            }
        }

        public Guid ItemSaleEventId
        {
            get { return itemSaleEventId; }
            set
            {
                // Guid compares by value, so reassigning an identical id is a no-op.
                if (itemSaleEventId == value) return;
                itemSaleEventId = value;
                Invalidate();
            }
        }

        public Guid ItemCookingEventId
        {
            get { return itemCookingEventId; }
            set
            {
                if (itemCookingEventId == value) return;
                itemCookingEventId = value;
                Invalidate();
            }
        }

        public Guid? PriceListDocumentId
        {
            get { return priceListDocumentId; }
            set
            {
                if (priceListDocumentId == value) return;
                priceListDocumentId = value;
                Invalidate();
            }
        }

        public Guid CopiedFromItemId
        {
            get { return copiedFromItemId; }
            set
            {
                if (copiedFromItemId == value) return;
                copiedFromItemId = value;
                Invalidate();
            }
        }

        public Guid ReleasedProductId
        {
            get { return releasedProductId; }
            set
            {
                if (releasedProductId == value) return;
                releasedProductId = value;
                Invalidate();
            }
        }

        public IProductCategory Category
        {
            get { return category; }
            set
            {
                if (category == value) return;
                category = value;
                Invalidate();
            }
        }

        public ICommodityMarkInfo CommodityMark
        {
            get { return commodityMark; }
            set
            {
                if (commodityMark == value) return;
                commodityMark = value;
                Invalidate();
            }
        }

        public IReadOnlyList<IReadOnlyList<OrderItemIdentifierCode>> Codes
        {
            get { return codes; }
            set
            {
                // This compares references, so editing the contents of the same nested lists in
                // place never passes through this setter and does not invalidate.
                if (codes == value) return;
                codes = value;
                Invalidate();
            }
        }

        public IList<IChoiceBindingEntryBuilder> Modifiers => modifiers;

        public IList<IModifierSchemaAddition> ModifierBindingAdditions => modifierBindingAdditions;

        /// <summary>
        /// Starts a blank component: only the id and two empty lists are set, and every other field
        /// keeps its type's default value until it is assigned.
        /// </summary>
        public CompoundItemComponentBuilder(Guid id)
        {
            this.id = id;

            modifiers = new NotifyChangesList<IChoiceBindingEntryBuilder>(this, false);
            modifierBindingAdditions = new NotifyChangesList<IModifierSchemaAddition>(this, false);
        }

        public CompoundItemComponentBuilder(ICompoundItemComponent compoundItemComponent)
        {
            if (compoundItemComponent == null)
            {
                throw new ArgumentNullException(nameof(compoundItemComponent));
            }

            // A source that is also an IEntityBuilder is not stored as the cached result. Any
            // other source is stored, so ToCompoundItemComponent returns that very source object
            // until something invalidates.
            if (!(compoundItemComponent is IEntityBuilder))
            {
                this.compoundItemComponent = compoundItemComponent;
            }

            // Values go straight to the backing fields and bypass the setters, so construction
            // makes no Invalidate calls; Parent is still null at this point in any case.
            id = compoundItemComponent.Id;
            dish = compoundItemComponent.Dish;
            dishCustomName = compoundItemComponent.DishCustomName;
            amount = compoundItemComponent.Amount;
            predefinedPrice = compoundItemComponent.PredefinedPrice;
            fixedPrice = compoundItemComponent.FixedPrice;
            confirmedResultSum = compoundItemComponent.ConfirmedResultSum;
            fixedVat = compoundItemComponent.FixedVat;
            fixedIncludeNdsInDishPrice = compoundItemComponent.FixedIncludeNdsInDishPrice;
            fixedVatSum = compoundItemComponent.FixedVatSum;
            fixedAllTaxesSum = compoundItemComponent.FixedAllTaxesSum;
            fixedLocalTaxes = compoundItemComponent.FixedLocalTaxes;
            itemSaleEventId = compoundItemComponent.ItemSaleEventId;
            itemCookingEventId = compoundItemComponent.ItemCookingEventId;
            priceListDocumentId = compoundItemComponent.PriceListDocumentId;
            copiedFromItemId = compoundItemComponent.CopiedFromItemId;
            releasedProductId = compoundItemComponent.ReleasedProductId;
            category = compoundItemComponent.Category;
            commodityMark = compoundItemComponent.CommodityMark;
            codes = compoundItemComponent.Codes;

            // Binding additions are reused as given. Each modifier is wrapped in a new builder
            // from the data factory, with this builder passed in, so later modifier edits go
            // through builders rather than the source entries.
            modifierBindingAdditions = new NotifyChangesList<IModifierSchemaAddition>(this, compoundItemComponent.ModifierBindingAdditions, false);
            modifiers = new NotifyChangesList<IChoiceBindingEntryBuilder>(this,
                compoundItemComponent.Modifiers.Select(i => ServiceFactory.Instance.DataFactory.CreateBuilder(i, this)), false);
        }

        /// <summary>
        /// Copies the source's values under a different id. Unlike the other copy constructor, it
        /// never seeds the cache, and the modifier list starts empty; only the binding additions
        /// are copied.
        /// </summary>
        public CompoundItemComponentBuilder(Guid id, ICompoundItemComponent compoundItemComponent)
        {
            if (compoundItemComponent == null)
            {
                throw new ArgumentNullException(nameof(compoundItemComponent));
            }

            this.id = id;

            modifiers = new NotifyChangesList<IChoiceBindingEntryBuilder>(this, false);

            dish = compoundItemComponent.Dish;
            dishCustomName = compoundItemComponent.DishCustomName;
            amount = compoundItemComponent.Amount;
            predefinedPrice = compoundItemComponent.PredefinedPrice;
            fixedPrice = compoundItemComponent.FixedPrice;
            confirmedResultSum = compoundItemComponent.ConfirmedResultSum;
            fixedVat = compoundItemComponent.FixedVat;
            fixedIncludeNdsInDishPrice = compoundItemComponent.FixedIncludeNdsInDishPrice;
            fixedVatSum = compoundItemComponent.FixedVatSum;
            fixedAllTaxesSum = compoundItemComponent.FixedAllTaxesSum;
            fixedLocalTaxes = compoundItemComponent.FixedLocalTaxes;
            itemSaleEventId = compoundItemComponent.ItemSaleEventId;
            itemCookingEventId = compoundItemComponent.ItemCookingEventId;
            priceListDocumentId = compoundItemComponent.PriceListDocumentId;
            copiedFromItemId = compoundItemComponent.CopiedFromItemId;
            releasedProductId = compoundItemComponent.ReleasedProductId;
            category = compoundItemComponent.Category;
            commodityMark = compoundItemComponent.CommodityMark;
            codes = compoundItemComponent.Codes;

            modifierBindingAdditions = new NotifyChangesList<IModifierSchemaAddition>(this, compoundItemComponent.ModifierBindingAdditions, false);
        }
        
        /// <summary>
        /// Containing builder that is notified on every change. When it is null, Invalidate only
        /// clears this builder's own cache. No constructor sets it, so it must be assigned
        /// afterwards.
        /// </summary>
        public IEntityBuilder Parent { get; set; }

        public void Invalidate()
        {
            // Dropping the cache makes the next ToCompoundItemComponent build a fresh object from
            // the current field values.
            compoundItemComponent = null;
            
            // Passing the call upward lets each ancestor react to the change; the chain stops at
            // the first builder whose Parent is null.
            Parent?.Invalidate();
        }

        public ICompoundItemComponent ToCompoundItemComponent()
        {
            // Returns the cached object if there is one; otherwise the assignment inside ?? builds
            // and stores it, so repeated calls with no change in between return the same instance.
            // Select is deferred, so each modifier's ToChoiceBindingEntry runs only when that
            // sequence is enumerated.
            return compoundItemComponent ?? (compoundItemComponent = new CompoundItemComponent(
                   Id,
                   Dish,
                   DishCustomName,
                   Amount,
                   PredefinedPrice,
                   FixedPrice,
                   ConfirmedResultSum,
                   FixedVat,
                   FixedIncludeNdsInDishPrice,
                   FixedVatSum,
                   FixedAllTaxesSum,
                   FixedLocalTaxes,
                   ItemSaleEventId,
                   ItemCookingEventId,
                   PriceListDocumentId,
                   CopiedFromItemId,
                   ReleasedProductId,
                   Category,
                   CommodityMark,
                   Modifiers.Select(i => i.ToChoiceBindingEntry()),
                   ModifierBindingAdditions,
                   Codes));
        }
    }
}
