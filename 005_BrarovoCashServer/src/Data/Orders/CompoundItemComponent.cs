/*
 * Represents one component of a compound order item, carrying its own id, dish, quantity, price
 * and VAT overrides, sale and cooking event ids, category, commodity mark, and two lists: modifier
 * entries bound to it and modifier schema additions. It does not derive from ChildOrderEntry but
 * keeps a parallel set of the same fields. The public constructor validates the dish and both
 * lists, snapshots the lists, assigns everything and then rejects an empty id; equality and
 * hashing use that id only.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Data;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Framework;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data.Orders
{
    [CashServerDataClass]
    internal sealed class CompoundItemComponent : ICompoundItemComponent, ICookingDishOrderEntry
    {
        public Guid Id { get { return id; } }

        public IProduct Dish { get { return dish; } }

        public string DishCustomName { get { return dishCustomName; } }

        public decimal Amount { get { return amount; } }

        public decimal? PredefinedPrice { get { return predefinedPrice; } }

        public decimal? FixedPrice { get { return fixedPrice; } }

        public decimal? ConfirmedResultSum { get { return confirmedResultSum; } }

        public VatData FixedVat { get { return fixedVat; } }

        public bool? FixedIncludeNdsInDishPrice { get { return fixedIncludeNdsInDishPrice; } }

        public decimal? FixedVatSum { get { return fixedVatSum; } }

        public Guid ItemSaleEventId { get { return itemSaleEventId; } }

        public Guid ItemCookingEventId { get { return itemCookingEventId; } }

        /// <summary>
        /// Array.Empty keeps this list non-null when the private constructor is used; the public
        /// constructor replaces it with a copy.
        /// </summary>
        [DefaultCollectionItemType(typeof(ChoiceBindingEntry))]
        private readonly IReadOnlyList<IChoiceBindingEntry> modifiers = Array.Empty<IChoiceBindingEntry>();

        public IReadOnlyList<IChoiceBindingEntry> Modifiers { get { return modifiers; } }

        [DefaultCollectionItemType(typeof(ModifierSchemaAddition))]
        private readonly IReadOnlyList<IModifierSchemaAddition> modifierBindingAdditions = Array.Empty<IModifierSchemaAddition>();

        public IReadOnlyList<IModifierSchemaAddition> ModifierBindingAdditions { get { return modifierBindingAdditions; } }

        public Guid? PriceListDocumentId { get { return priceListDocumentId; } }

        [DontSerializeIfDefaultValue]
        // ReSharper disable once InconsistentNaming
        private readonly Guid copiedFromItemId;

        public Guid CopiedFromItemId { get { return copiedFromItemId; } }

        [DontSerializeIfDefaultValue]
        // ReSharper disable once InconsistentNaming
        private readonly Guid releasedProductId;

        public Guid ReleasedProductId { get { return releasedProductId; } }

        [DefaultType(typeof(ProductCategory))]
        private readonly IProductCategory category;

        public IProductCategory Category { get { return category; } }

        public ICommodityMarkInfo CommodityMark
        {
            get
            {
                return commodityMark;
            }
        }
        
        /// <summary>
        /// Must not be Guid.Empty on the public-constructor path; CheckInvariants rejects it.
        /// </summary>
        private readonly Guid id;

        [DefaultType(typeof(Product))]
        private readonly IProduct dish;

        private readonly string dishCustomName;
        
        private readonly decimal amount;
        
        private readonly decimal? predefinedPrice;

        private readonly decimal? fixedPrice;

        private readonly decimal? confirmedResultSum;

        private readonly VatData fixedVat;

        private readonly bool? fixedIncludeNdsInDishPrice;

        private readonly decimal? fixedVatSum;

        private readonly Guid itemSaleEventId;

        private readonly Guid itemCookingEventId;

        private readonly Guid? priceListDocumentId;

        private readonly ICommodityMarkInfo commodityMark;

        /// <summary>
        /// Skips all validation and leaves id as Guid.Empty, dish null and both lists as empty
        /// arrays.
        /// </summary>
        private CompoundItemComponent()
        {
        }

        public CompoundItemComponent(Guid id,
                                     IProduct dish,
                                     string dishCustomName,
                                     decimal amount,
                                     decimal? predefinedPrice,
                                     decimal? fixedPrice,
                                     decimal? confirmedResultSum,
                                     VatData fixedVat,
                                     bool? fixedIncludeNdsInDishPrice,
                                     decimal? fixedVatSum,
                                     Guid itemSaleEventId,
                                     Guid itemCookingEventId,
                                     Guid? priceListDocumentId,
                                     Guid copiedFromItemId,
                                     Guid releasedProductId,
                                     IProductCategory category,
                                     ICommodityMarkInfo commodityMark,
                                     IEnumerable<IChoiceBindingEntry> modifiers,
                                     IEnumerable<IModifierSchemaAddition> modifierBindingAdditions)
        {
            // Dish and both lists are required; category, VAT data, custom name and commodity mark
            // may be null.
            if (dish == null) throw new ArgumentNullException("dish");
            if (modifiers == null) throw new ArgumentNullException("modifiers");
            if (modifierBindingAdditions == null) throw new ArgumentNullException("modifierBindingAdditions");
            // Element checks run before any field is set, so a list such as [entry, null] makes
            // the constructor throw an ArgumentException naming "modifiers".
            if (modifiers.Any(i => i == null)) throw new ArgumentException("Collection contains null elements", "modifiers");
            if (modifierBindingAdditions.Any(i => i == null)) throw new ArgumentException("Collection contains null elements", "modifierBindingAdditions");

            this.id = id;
            this.dish = dish;
            this.dishCustomName = dishCustomName;
            this.amount = amount;
            this.predefinedPrice = predefinedPrice;
            this.fixedPrice = fixedPrice;
            this.confirmedResultSum = confirmedResultSum;
            this.fixedVat = fixedVat;
            this.fixedIncludeNdsInDishPrice = fixedIncludeNdsInDishPrice;
            this.fixedVatSum = fixedVatSum;
            this.itemSaleEventId = itemSaleEventId;
            this.itemCookingEventId = itemCookingEventId;
            this.priceListDocumentId = priceListDocumentId;
            this.copiedFromItemId = copiedFromItemId;
            this.releasedProductId = releasedProductId;
            this.category = category;
            this.commodityMark = commodityMark;
            // ToList stores private copies, so later changes to the caller's sequences are not
            // seen; each sequence is enumerated again here after the Any check above.
            this.modifiers = modifiers.ToList();
            this.modifierBindingAdditions = modifierBindingAdditions.ToList();

            // Runs after assignment because it reads the stored id field; a Guid.Empty id is
            // reported only at this point, after the other argument checks have passed.
            CheckInvariants();
        }

        private void CheckInvariants()
        {
            if (id == Guid.Empty)
            {
                throw new ArgumentException("Id is empty", "id");
            }
        }

        /// <summary>
        /// Hashes only the id, matching Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return id.GetHashCode();
        }

        /// <summary>
        /// Two components are equal when their ids match, even if dish, amount or modifiers differ;
        /// null and objects that do not implement ICompoundItemComponent are unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            ICompoundItemComponent other = obj as ICompoundItemComponent;
            return other != null && id.Equals(other.Id);
        }
    }
}
