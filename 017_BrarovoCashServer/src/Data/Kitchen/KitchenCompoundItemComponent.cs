/*
 * Immutable kitchen-side record of one component of a compound item: a dish, its amount, its
 * modifiers, its zero-amount modifier data and the IDs of its sale and cooking events. The public
 * constructor validates its inputs and copies both sequences into new lists, so later changes to
 * the caller's collections do not reach this object. The private constructor leaves the
 * collections as the empty arrays set by the field initializers, so Modifiers and
 * ZeroAmountModifiersData are never null in either path. The DefaultType and
 * DefaultCollectionItemType attributes name the concrete classes for the interface-typed fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data.Kitchen
{
    /// <summary>
    /// Композитная компонента позиции кухни
    /// </summary>
    [CashServerDataClass]
    public sealed class KitchenCompoundItemComponent : Services.Data.Kitchen.IKitchenCompoundItemComponent
    {
        /// <summary>
        /// Уникальный ID
        /// </summary>
        private readonly Guid id;

        /// <summary>
        /// Блюдо
        /// </summary>
        [DefaultType(typeof(Product))]
        private readonly Services.Data.IProduct dish;

        /// <summary>
        /// Количество блюд
        /// </summary>
        private readonly decimal amount;
        
        /// <summary>
        /// Идентификатор субъекта продажи
        /// </summary>
        private readonly Guid itemSaleEventId;

        /// <summary>
        /// Идентификатор субъекта приготовления
        /// </summary>
        private readonly Guid itemCookingEventId;

        /// <summary>
        /// Модификаторы блюда
        /// </summary>
        [DefaultCollectionItemType(typeof(KitchenOrderModifierItem))]
        private readonly IReadOnlyList<Services.Data.Kitchen.IKitchenOrderModifierItem> modifiers = Array.Empty<Services.Data.Kitchen.IKitchenOrderModifierItem>();

        /// <summary>
        /// Нулевые модификаторы
        /// </summary>
        [DefaultCollectionItemType(typeof(ZeroAmountModifierData))]
        private readonly IReadOnlyList<Services.Data.Kitchen.IZeroAmountModifierData> zeroAmountModifiersData = Array.Empty<Services.Data.Kitchen.IZeroAmountModifierData>();

        /// <summary>
        /// Уникальный ID
        /// </summary>
        public Guid Id => id;

        /// <summary>
        /// Блюдо
        /// </summary>
        public Services.Data.IProduct Dish => dish;

        /// <summary>
        /// Количество блюд
        /// </summary>
        public decimal Amount => amount;
        
        /// <summary>
        /// Идентификатор субъекта продажи
        /// </summary>
        public Guid ItemSaleEventId => itemSaleEventId;

        /// <summary>
        /// Идентификатор субъекта приготовления
        /// </summary>
        public Guid ItemCookingEventId => itemCookingEventId;

        /// <summary>
        /// Модификаторы блюда
        /// </summary>
        public IReadOnlyList<Services.Data.Kitchen.IKitchenOrderModifierItem> Modifiers => modifiers;

        /// <summary>
        /// Нулевые модификаторы
        /// </summary>
        public IReadOnlyList<Services.Data.Kitchen.IZeroAmountModifierData> ZeroAmountModifiersData => zeroAmountModifiersData;

        /// <summary>
        /// Leaves the dish null, the IDs as Guid.Empty and the amount at zero, while both
        /// collections stay as empty arrays.
        /// </summary>
        private KitchenCompoundItemComponent() {}

        /// <summary>
        /// The dish and both collections must be non-null, and neither collection may contain null
        /// elements, or an argument exception is thrown. The amount and the three IDs are not
        /// checked, so zero, negative amounts and Guid.Empty are accepted. Each sequence is
        /// enumerated once for the null check and again when it is copied.
        /// </summary>
        public KitchenCompoundItemComponent(Guid id,
                                            Services.Data.IProduct dish,
                                            decimal amount,
                                            IEnumerable<Services.Data.Kitchen.IKitchenOrderModifierItem> modifiers,
                                            IEnumerable<Services.Data.Kitchen.IZeroAmountModifierData> zeroAmountModifiersData,
                                            Guid itemSaleEventId,
                                            Guid itemCookingEventId)
        {
            if (dish == null) throw new ArgumentNullException("dish");
            if (modifiers == null) throw new ArgumentNullException("modifiers");
            if (zeroAmountModifiersData == null) throw new ArgumentNullException("zeroAmountModifiersData");
            if (modifiers.Any(i => i == null)) throw new ArgumentException("Collection contains null elements", "modifiers");
            if (zeroAmountModifiersData.Any(i => i == null)) throw new ArgumentException("Collection contains null elements", "zeroAmountModifiersData");

            this.id = id;
            this.dish = dish;
            this.amount = amount;
            // The copy keeps the stored list independent of the caller's sequence; an empty input
            // gives an empty list.
            this.modifiers = modifiers.ToList();
            this.zeroAmountModifiersData = zeroAmountModifiersData.ToList();
            this.itemSaleEventId = itemSaleEventId;
            this.itemCookingEventId = itemCookingEventId;
        }
    }
}
