/*
 * Holds the editable state of one component of a compound dish and produces an immutable
 * CompoundItemComponent from it. Each property setter returns early on an equal value and
 * otherwise calls Invalidate. Invalidate drops the cached snapshot and passes the invalidation on
 * to Parent. ToCompoundItemComponent builds the snapshot lazily and reuses it until the next
 * invalidation. Modifiers are held as child builders in NotifyChangesList instances owned by this
 * builder, and the class also implements ICompoundItemComponent itself, exposing those lists
 * read-only. Equality and hashing rest on Id alone.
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

using IEntityBuilder = Brarovo.CashServer.Services.EntityBuilders.IEntityBuilder;

namespace Brarovo.CashServer.EntityBuilders.Orders
{
    /// <summary>
    /// Построитель компоненты составного блюда.
    /// </summary>
    internal sealed class CompoundItemComponentBuilder : ICompoundItemComponentBuilder
    {
        /// <summary>
        /// Fixed at construction and exposed without a setter, so it never triggers Invalidate. It
        /// is the only input to GetHashCode and Equals.
        /// </summary>
        private readonly Guid id;

        public Guid Id
        {
            get { return id; }
        }

        #region Блюдо

        private IProduct dish;

        /// <summary>
        /// Блюдо или номенклатура.
        /// </summary>
        public IProduct Dish
        {
            get { return dish; }
            set
            {
                // For interface-typed operands == compares references, so assigning a different
                // object that describes the same product still counts as a change and invalidates
                // the snapshot.
                if (dish == value)
                    return;

                dish = value;
                Invalidate();
            }
        }

        #endregion

        #region Название блюда

        private string dishCustomName;

        /// <summary>
        /// Имя блюда
        /// </summary>
        public string DishCustomName
        {
            get { return dishCustomName; }
            set
            {
                // String == compares by content, so assigning an equal string, or null over null,
                // is ignored.
                if (dishCustomName == value)
                    return;

                dishCustomName = value;
                Invalidate();
            }
        }

        #endregion

        #region Количество

        private decimal amount;

        /// <summary>
        /// Количество
        /// </summary>
        public decimal Amount
        {
            get { return amount; }
            set
            {
                // Decimal equality ignores scale: with amount at 2.0, assigning 2.00 returns here
                // without invalidating, and the stored value keeps its old scale.
                if (amount == value)
                    return;

                amount = value;
                Invalidate();
            }
        }

        #endregion

        #region Предопределённая цена

        private decimal? predefinedPrice;

        /// <summary>
        /// Предопределённая цена добавленного блюда. null - цена не определена.
        /// Не влияет на расчёт суммы и стоимости блюда, используется только для
        /// удобства работы с данными по блюду.
        /// </summary>
        public decimal? PredefinedPrice
        {
            get { return predefinedPrice; }
            set
            {
                // This is a lifted nullable comparison: null against null returns early, while
                // null against any number, or 5 against null, is a change that invalidates.
                if (predefinedPrice == value)
                    return;

                predefinedPrice = value;
                Invalidate();
            }
        }

        #endregion

        #region Фиксированная цена

        private decimal? fixedPrice;

        /// <summary>
        /// Фиксированная цена блюда. <c>null</c> - цена не фиксирована.
        /// </summary>
        public decimal? FixedPrice
        {
            get { return fixedPrice; }
            set
            {
                if (fixedPrice == value)
                    return;

                fixedPrice = value;
                Invalidate();
            }
        }

        #endregion

        #region SetPrice sum info

        private decimal? confirmedResultSum;

        /// <summary>
        /// Итоговая сумма блюда, подтверждённая пользователем.
        /// Если итоговая сумма была изменена модификаторами после изменения оператором, она сбрасывается
        /// </summary>
        public decimal? ConfirmedResultSum
        {
            get { return confirmedResultSum; }
            set
            {
                if (confirmedResultSum == value)
                    return;

                confirmedResultSum = value;

                Invalidate();
            }
        }

        #endregion

        #region Vat

        private VatData fixedVat;
        /// <summary>
        /// НДС, указанный пользователем
        /// </summary>
        public VatData FixedVat
        {
            get { return fixedVat; }
            set
            {
                // Whether an equal VatData returns early depends on how that type defines ==;
                // without an overload, this compares references.
                if (fixedVat == value)
                    return;

                fixedVat = value;
                Invalidate();
            }
        }

        #endregion

        #region FixedIncludeNdsInDishPrice

        private bool? fixedIncludeNdsInDishPrice;

        public bool? FixedIncludeNdsInDishPrice
        {
            get { return fixedIncludeNdsInDishPrice; }
            set
            {
                if (fixedIncludeNdsInDishPrice == value)
                    return;
                fixedIncludeNdsInDishPrice = value;
                Invalidate();
            }
        }

        #endregion

        #region FixedVatSum

        private decimal? fixedVatSum;

        public decimal? FixedVatSum
        {
            get { return fixedVatSum; }
            set
            {
                if (fixedVatSum == value)
                    return;
                fixedVatSum = value;
                Invalidate();
            }
        }

        #endregion

        #region ItemSaleEventId

        private Guid itemSaleEventId;

        /// <summary>
        /// Сквозной идентификатор добавления блюда в бух. документах проводки по складу
        /// </summary>
        public Guid ItemSaleEventId
        {
            get { return itemSaleEventId; }
            set
            {
                // Guid values compare by value, so reassigning the same identifier does not
                // rebuild the snapshot.
                if (itemSaleEventId == value) return;

                itemSaleEventId = value;
                Invalidate();
            }
        }

        #endregion

        #region ItemCookingEventId

        private Guid itemCookingEventId;

        /// <summary>
        /// Сквозной идентификатор для проводок ингридиентов составного блюда
        /// </summary>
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

        #endregion

        #region Price List

        /// <summary>
        /// ID прайс-листа для блюда
        /// </summary>
        private Guid? priceListDocumentId;
        public Guid? PriceListDocumentId
        {
            get { return priceListDocumentId; }
            set
            {
                // A change of price list only clears the cached snapshot here; no price is
                // recalculated in this class.
                if (priceListDocumentId == value) return;
                priceListDocumentId = value;
                Invalidate();
            }
        }

        #endregion

        #region CopiedFromItemId

        private Guid copiedFromItemId;
        /// <summary>
        /// Id блюда, с которого данное было скопировано (используется для отслеживания суммы изменения цен в аддитиве).
        /// </summary>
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

        #endregion

        #region ReleasedProductId

        private Guid releasedProductId;
        /// <summary>
        /// Идентификатор модификатора, которым было удалено данное блюдо.
        /// </summary>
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

        #endregion

        #region Category

        private IProductCategory category;
        /// <inheritdoc />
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

        #endregion

        #region CommodityMark

        private ICommodityMarkInfo commodityMark;
        /// <summary>
        /// Маркировка товара.
        /// </summary>
        public ICommodityMarkInfo CommodityMark
        {
            get { return commodityMark; }

            set
            {
                if (commodityMark == value)
                {
                    return;
                }

                // Like Dish and Category, the mark is an interface type and is compared by
                // reference.
                commodityMark = value;
                Invalidate();
            }
        }

        #endregion

        #region Modifiers

        /// <summary>
        /// The list instance is never replaced; edits go through its methods, and it is built with
        /// this builder as owner.
        /// </summary>
        private readonly NotifyChangesList<IChoiceBindingEntryBuilder> modifiers;

        /// <summary>
        /// Список модификаторов
        /// </summary>
        public IList<IChoiceBindingEntryBuilder> Modifiers
        {
            get { return modifiers; }
        }

        #endregion

        #region ModifierBindingAdditions

        readonly NotifyChangesList<IModifierSchemaAddition> modifierBindingAdditions;
        /// <summary>
        /// Доп. модификаторы, привязанные напрямую к блюду.
        /// </summary>
        public IList<IModifierSchemaAddition> ModifierBindingAdditions { get { return modifierBindingAdditions; } }

        #endregion

        #region IEntityBuilder Members

        /// <summary>
        /// When set, Invalidate forwards to this builder; with null, invalidation stops at this
        /// component.
        /// </summary>
        public IEntityBuilder Parent { get; set; }

        public void Invalidate()
        {
            // The cache is cleared before the parent is notified. By the time Parent.Invalidate
            // runs, a call to ToCompoundItemComponent on this builder already builds a new object
            // from current values.
            compoundItemComponent = null;

            if (Parent != null)
                Parent.Invalidate();
        }

        #endregion

        /// <summary>
        /// Starts an empty component: every field keeps its default, for example Amount is 0 and
        /// both lists are empty, and no snapshot is cached.
        /// </summary>
        public CompoundItemComponentBuilder(Guid id)
        {
            this.id = id;

            modifiers = new NotifyChangesList<IChoiceBindingEntryBuilder>(this, false);
            // Both lists get this builder as owner and the same false flag as in the copying
            // constructors.
            modifierBindingAdditions = new NotifyChangesList<IModifierSchemaAddition>(this, false);
        }

        public CompoundItemComponentBuilder(ICompoundItemComponent compoundItemComponent)
        {
            if (compoundItemComponent == null)
                throw new ArgumentNullException("compoundItemComponent");

            // Если это уже билдер - не сохраняем его для повторного использования т.к. в конце чем-то придется перезатереть его
            if (!(compoundItemComponent is IEntityBuilder))
                this.compoundItemComponent = compoundItemComponent;

            // The source's id is kept, so the builder and the source compare equal under Equals.
            id = compoundItemComponent.Id;

            // Values go straight into the backing fields, so no Invalidate fires and the cached
            // snapshot set above survives. For a source that is not a builder,
            // ToCompoundItemComponent returns that source object itself until the first change.
            dish = compoundItemComponent.Dish;
            dishCustomName = compoundItemComponent.DishCustomName;
            amount = compoundItemComponent.Amount;
            predefinedPrice = compoundItemComponent.PredefinedPrice;
            fixedPrice = compoundItemComponent.FixedPrice;
            confirmedResultSum = compoundItemComponent.ConfirmedResultSum;
            fixedVat = compoundItemComponent.FixedVat;
            fixedIncludeNdsInDishPrice = compoundItemComponent.FixedIncludeNdsInDishPrice;
            fixedVatSum = compoundItemComponent.FixedVatSum;
            itemSaleEventId = compoundItemComponent.ItemSaleEventId;
            itemCookingEventId = compoundItemComponent.ItemCookingEventId;
            priceListDocumentId = compoundItemComponent.PriceListDocumentId;
            copiedFromItemId = compoundItemComponent.CopiedFromItemId;
            releasedProductId = compoundItemComponent.ReleasedProductId;
            category = compoundItemComponent.Category;
            commodityMark = compoundItemComponent.CommodityMark;

            modifierBindingAdditions = new NotifyChangesList<IModifierSchemaAddition>(this, compoundItemComponent.ModifierBindingAdditions, false);
            // Each source modifier is wrapped in a builder through DataFactory.CreateBuilder with
            // this builder passed along, whereas binding additions are copied as they are.
            modifiers = new NotifyChangesList<IChoiceBindingEntryBuilder>(this, compoundItemComponent.Modifiers.Select(i => ServiceFactory.Instance.DataFactory.CreateBuilder(i, this)), false);
        }

        /// <summary>
        /// Copies the source's values under a different id. The modifier list starts empty and the
        /// source's modifiers are not carried over. Nothing is cached, so the first
        /// ToCompoundItemComponent call builds a new component carrying the new id.
        /// </summary>
        public CompoundItemComponentBuilder(Guid id, ICompoundItemComponent compoundItemComponent)
        {
            if (compoundItemComponent == null)
                throw new ArgumentNullException("compoundItemComponent");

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
            itemSaleEventId = compoundItemComponent.ItemSaleEventId;
            itemCookingEventId = compoundItemComponent.ItemCookingEventId;
            priceListDocumentId = compoundItemComponent.PriceListDocumentId;
            copiedFromItemId = compoundItemComponent.CopiedFromItemId;
            releasedProductId = compoundItemComponent.ReleasedProductId;
            category = compoundItemComponent.Category;
            commodityMark = compoundItemComponent.CommodityMark;

            // Binding additions are copied from the source as they are, the same way as in the
            // copying constructor.
            modifierBindingAdditions = new NotifyChangesList<IModifierSchemaAddition>(this, compoundItemComponent.ModifierBindingAdditions, false);
        }

        #region Converting

        /// <summary>
        /// Null means the snapshot must be rebuilt. It is set by the copying constructor or by
        /// ToCompoundItemComponent, and cleared by Invalidate.
        /// </summary>
        private ICompoundItemComponent compoundItemComponent;

        public ICompoundItemComponent ToCompoundItemComponent()
        {
            // The assignment inside ?? stores the new object, so repeated calls without an
            // intervening change return the same instance. Modifiers are passed as a Select over
            // ToChoiceBindingEntry.
            return compoundItemComponent ?? (compoundItemComponent = new CompoundItemComponent(Id, Dish, DishCustomName,
                Amount, PredefinedPrice, FixedPrice, ConfirmedResultSum, FixedVat, FixedIncludeNdsInDishPrice, FixedVatSum,
                ItemSaleEventId, ItemCookingEventId, PriceListDocumentId, CopiedFromItemId, ReleasedProductId, Category,
                CommodityMark,
                Modifiers.Select(i => i.ToChoiceBindingEntry()), ModifierBindingAdditions));
        }

        /// <summary>
        /// Lets this builder serve directly as an ICompoundItemComponent. The live lists are
        /// returned through IReadOnlyList covariance, so readers see the current builder entries
        /// rather than a snapshot.
        /// </summary>
        IReadOnlyList<IChoiceBindingEntry> ICompoundItemComponent.Modifiers
        {
            get { return modifiers; }
        }

        IReadOnlyList<IModifierSchemaAddition> ICompoundItemComponent.ModifierBindingAdditions
        {
            get { return modifierBindingAdditions; }
        }

        #endregion

        #region Equality members

        /// <summary>
        /// Consistent with Equals, which also looks only at Id.
        /// </summary>
        public override int GetHashCode()
        {
            return id.GetHashCode();
        }

        /// <summary>
        /// Any ICompoundItemComponent with the same Id counts as equal, including the snapshot this
        /// builder produced; null or other types return false.
        /// </summary>
        public override bool Equals(object obj)
        {
            var orderComponent = obj as ICompoundItemComponent;

            if (orderComponent == null)
            {
                return false;
            }

            return id.Equals(orderComponent.Id);
        }

        #endregion
    }
}
