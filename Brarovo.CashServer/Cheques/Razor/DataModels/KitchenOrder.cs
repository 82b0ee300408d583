/*
 * Converts a kitchen order from the cash server's data layer into the read-only model that the
 * Razor cheque templates read. The KitchenOrder constructor copies the header fields and wraps
 * related entities through the ConvertContext. It then expands each cooking item into one or two
 * printable product items through KitchenOrderItem.Create. Each product item builds its own
 * modifier items, and every item, product or modifier, registers itself with the context under its
 * source id as it is constructed. An optional amount per base order item replaces the printed
 * amount and rescales the modifier amounts that depend on it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.PrintTemplates.Cheques.Razor.TemplateModels;
using IxteMex.PrintTemplates.RmsEntityWrappers;
using Brarovo.CashServer.Services.Data;
using Kitchen = Brarovo.CashServer.Services.Data.Kitchen;
using IKitchenOrder = IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.IKitchenOrder;
using IKitchenOrderItem = IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.IKitchenOrderItem;
using IKitchenOrderProductItem = IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.IKitchenOrderProductItem;
using IKitchenOrderModifierItem = IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.IKitchenOrderModifierItem;
using IKitchenOrderProductItemComment = IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.IKitchenOrderProductItemComment;
using IProduct = IxteMex.PrintTemplates.RmsEntityWrappers.IProduct;
using IRestaurantSection = IxteMex.PrintTemplates.RmsEntityWrappers.IRestaurantSection;
using IOrderType = IxteMex.PrintTemplates.RmsEntityWrappers.IOrderType;
using IUser = IxteMex.PrintTemplates.RmsEntityWrappers.IUser;
using ITable = IxteMex.PrintTemplates.RmsEntityWrappers.ITable;

namespace Brarovo.CashServer.Cheques.Razor.DataModels
{
    /// <summary>
    /// Immutable snapshot of one kitchen order for templates; every value is computed once in the
    /// constructor and never changes afterwards.
    /// </summary>
    internal sealed class KitchenOrder: IKitchenOrder
    {
        /// <summary>
        /// itemIdsWithAmountsForPrint is keyed by base order item id; an item whose id is absent
        /// keeps its own amount, because null is passed down as the override.
        /// </summary>
        internal KitchenOrder([NotNull] Kitchen.IKitchenOrder order, [NotNull] IReadOnlyDictionary<Guid, decimal> itemIdsWithAmountsForPrint, [NotNull] ConvertContext context)
        {
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }
            Number = order.Number;
            ExternalNumber = order.ExternalNumber;
            IsDeliveryOrder = order.IsDeliveryOrder;
            DeliveryTime = order.DeliveryTime;
            Type = context.WrapContext.NullSafeWrapOrGetWrapped(order.OrderType);
            Waiter = context.WrapContext.NullSafeWrapOrGetWrapped(order.Waiter);
            // The table is passed to the non-null-safe wrap and its section is read directly, so a
            // table is expected here. When the table's section cannot be resolved, the default
            // table's section is used instead.
            Table = context.WrapContext.WrapOrGetWrapped(order.Table, order.Table.TryGetSection() ?? ServiceFactory.Instance.Orders.GetDefaultTable().GetSection());
            OpenTime = order.OrderOpenTime;
            InitialGuestsCount = order.InitialGuestsCount;
            ActualGuestsCount = order.ActualGuestsCount;
            // TryGet may find no base order entity for BaseOrderId, which is why the null-safe
            // conversion is used here.
            BaseOrder = context.NullSafeConvertOrGetConverted(ServiceFactory.Instance.FrontEntities.TryGet<IBaseOrderEntity>(order.BaseOrderId));
            // Create is an iterator, so ToList forces every item to be built and registered now.
            // Without it, each enumeration by a template would build and register new objects
            // again. A compound item with two components adds two entries for one source item.
            items = order.Items.SelectMany(item => KitchenOrderItem.Create(item, context, itemIdsWithAmountsForPrint.TryGetValue(item.BaseOrderItemId, out var amount) ? amount : default(decimal?))).ToList();
            ExternalData = order.GetPublicExternalData();
        }

        #region IKitchenOrder members

        public int Number { get; }

        public string ExternalNumber { get; }

        public bool IsDeliveryOrder { get; }

        public DateTime? DeliveryTime { get; }

        public IOrderType Type { get; }

        public IUser Waiter { get; }

        public ITable Table { get; }

        public DateTime OpenTime { get; }

        public int InitialGuestsCount { get; }

        public int ActualGuestsCount { get; }

        public IOrder BaseOrder { get; }

        public IEnumerable<IKitchenOrderProductItem> Items => items;

        public IDictionary<string, string> ExternalData { get; }
        #endregion

        /// <summary>
        /// Backing list for Items, filled only by the constructor.
        /// </summary>
        private readonly List<IKitchenOrderProductItem> items;

        /// <summary>
        /// Shared base for printable product and modifier items. The constructor is private, so
        /// only the classes nested inside this one can derive from it.
        /// </summary>
        private abstract class KitchenOrderItem : IKitchenOrderItem
        {
            /// <summary>
            /// Product and Amount are chosen by the runtime type of orderItem in three independent
            /// checks. A type matching none of them leaves Product null and Amount zero.
            /// </summary>
            private KitchenOrderItem([NotNull] Kitchen.IKitchenOrderItem orderItem, [CanBeNull] IKitchenCompoundItemComponent compoundItemComponent, [NotNull] ConvertContext context, decimal? newProductAmount)
            {
                if (orderItem == null)
                {
                    throw new ArgumentNullException(nameof(orderItem));
                }
                if (context == null)
                {
                    throw new ArgumentNullException(nameof(context));
                }
                // A compound component's id is used as the key when one is given. This lets the
                // two halves of one compound item register under different keys, even though they
                // share the same orderItem.
                context.Register(compoundItemComponent?.Id ?? orderItem.Id, this);
                {
                    if (orderItem is Kitchen.IKitchenOrderProductItem productItem)
                    {
                        Product = context.WrapContext.WrapOrGetWrapped(productItem.Dish);
                        Amount = newProductAmount ?? productItem.Amount;
                    }
                }
                {
                    // compoundItemComponent must be non-null on this path; Create always supplies
                    // the primary or secondary component for compound items.
                    if (orderItem is IKitchenOrderCompoundItem compoundItem)
                    {
                        Product = context.WrapContext.WrapOrGetWrapped(compoundItemComponent.Dish);
                        if (compoundItem.SecondaryComponent != null)
                        {
                            // With two components, the override is split evenly, so an override of
                            // 3 gives each half 1.5. A null override stays null after division, so
                            // each half falls back to its component's own Amount. This halving
                            // changes only this constructor's copy of the parameter.
                            newProductAmount = newProductAmount / 2;
                        }
                        Amount = newProductAmount ?? compoundItemComponent.Amount;
                    }
                }
                {
                    // Modifier items always arrive with a non-null amount from
                    // KitchenOrderModifierItem. On that path the amount computed by the product
                    // item wins over modifierItem.Amount.
                    if (orderItem is Kitchen.IKitchenOrderModifierItem modifierItem)
                    {
                        Product = context.WrapContext.WrapOrGetWrapped(modifierItem.Dish);
                        Amount = newProductAmount ?? modifierItem.Amount;
                    }
                }
                ProcessingStatus = EnumConverters.ConvertToKitchenProcessingStatus(orderItem.ProcessingStatus);
                ProcessingStatusExtended = EnumConverters.ConvertToKitchenProcessingStatusExtended(orderItem.ProcessingStatus);
                Kitchen = context.WrapContext.WrapOrGetWrapped(orderItem.Kitchen);
                DeleteTime = orderItem.DeleteTime;
                // Takes the first processing stage, in stage order, that has a time. If stage 1 is
                // null and stage 2 is set, stage 2's time is used, whether or not a later stage
                // has an earlier time.
                ProcessingBeginTime = orderItem.Processing1BeginTime ?? orderItem.Processing2BeginTime ??
                                      orderItem.Processing3BeginTime ?? orderItem.Processing4BeginTime;
                Processing1BeginTime = orderItem.Processing1BeginTime;
                Processing2BeginTime = orderItem.Processing2BeginTime;
                Processing3BeginTime = orderItem.Processing3BeginTime;
                Processing4BeginTime = orderItem.Processing4BeginTime;
                ProcessingCompletedTime = orderItem.ProcessingCompletedTime;
                ServeTime = orderItem.ServeTime;
            }

            #region IKitchenOrderItem members

            public decimal Amount { get; }

            public IProduct Product { get; }

            public KitchenProcessingStatus ProcessingStatus { get; }

            public KitchenProcessingStatusExtended ProcessingStatusExtended { get; }

            public IRestaurantSection Kitchen { get; }

            /// <summary>
            /// Derived from DeleteTime, so the two always agree.
            /// </summary>
            public bool Deleted => DeleteTime != null;

            public DateTime? DeleteTime { get; }

            public DateTime? ProcessingBeginTime { get; }

            public DateTime? Processing1BeginTime { get; }

            public DateTime? Processing2BeginTime { get; }

            public DateTime? Processing3BeginTime { get; }

            public DateTime? Processing4BeginTime { get; }

            public DateTime? ProcessingCompletedTime { get; }

            public DateTime? ServeTime { get; }

            /// <summary>
            /// Assigned only by the derived constructors. It stays null when the dish has no food
            /// value for the relevant size.
            /// </summary>
            public IFoodValue FoodValue { get; private init; }
            #endregion

            /// <summary>
            /// Yields one item for a plain product item and one item, with no CompoundsInfo, for a
            /// compound item without a secondary component. Otherwise it yields a primary and a
            /// secondary item marked with CompoundOrderItemInfo. Any other cooking item type fails
            /// the cast with InvalidCastException when enumerated.
            /// </summary>
            internal static IEnumerable<IKitchenOrderProductItem> Create([NotNull] IKitchenOrderCookingItem cookingItem, [NotNull] ConvertContext context, decimal? newProductAmount)
            {
                if (cookingItem is Kitchen.IKitchenOrderProductItem productItem)
                {
                    yield return new KitchenOrderProductItem(productItem, null, context, newProductAmount, null);
                    yield break;
                }
                var compoundItem = (IKitchenOrderCompoundItem)cookingItem;
                if (compoundItem.SecondaryComponent == null)
                {
                    yield return new KitchenOrderProductItem(compoundItem, compoundItem.PrimaryComponent, context, newProductAmount, null);
                    yield break;
                }
                // Both halves are constructed, and so registered, before the first one is yielded.
                // A caller that stops after the first element has still built both.
                var primaryComponent = new KitchenOrderProductItem(compoundItem, compoundItem.PrimaryComponent, context,
                    newProductAmount,
                    new KitchenOrderProductItem.CompoundOrderItemInfo(true, compoundItem.ModifierSchema.Name));
                var secondaryComponent = new KitchenOrderProductItem(compoundItem, compoundItem.SecondaryComponent, context,
                    newProductAmount,
                    new KitchenOrderProductItem.CompoundOrderItemInfo(false, compoundItem.ModifierSchema.Name));
                yield return primaryComponent;
                yield return secondaryComponent;
            }

            /// <summary>
            /// Printable dish line. It adds course, timing, comment, barcodes, compound info and
            /// its own sorted modifier items to the base item.
            /// </summary>
            private sealed class KitchenOrderProductItem : KitchenOrderItem, IKitchenOrderProductItem
            {
                internal KitchenOrderProductItem([NotNull] IKitchenOrderCookingItem cookingItem, [CanBeNull] IKitchenCompoundItemComponent compoundItemComponent,
                                                 [NotNull] ConvertContext context, decimal? newProductAmount, [CanBeNull] ICompoundOrderItemInfo compoundsInfo) : base(cookingItem, compoundItemComponent, context, newProductAmount)
                {
                    Course = cookingItem.Course;
                    PrintTime = cookingItem.PrintTime;
                    ServeGroupNumber = cookingItem.ServeGroupNumber;
                    OrderRank = cookingItem.OrderRank;
                    GuestName = cookingItem.GuestName;
                    Comment = cookingItem.Comment == null ? null : new KitchenOrderProductItemComment(cookingItem.Comment);
                    ProductSize = context.WrapContext.NullSafeWrapOrGetWrapped(cookingItem.ProductSize);
                    // The barcode is derived from BaseOrderItemId, so both halves of a compound
                    // item carry the same service cheque barcode.
                    ServiceChequeBarcode = cookingItem.BaseOrderItemId.CreateServiceChequeBarcodeEan13().ToString();
                    CompoundsInfo = compoundsInfo;                    
                    if (cookingItem is Kitchen.IKitchenOrderProductItem singleProductItem)
                    {
                        // Modifier amounts are recomputed only when an override exists and the
                        // modifier depends on the parent amount. In that case GetModifierAmount is
                        // given the modifier amount, the original parent amount and the override.
                        // Sorting by !IsCommonModifier puts common modifiers first because false
                        // orders before true. Here every modifier is created with isCommon false,
                        // so only Rank decides the order.
                        Modifiers = singleProductItem.Modifiers.Select(m => new KitchenOrderModifierItem(m, context,
                                newProductAmount != null && !m.AmountIndependentOfParentAmount ? 
                                    ServiceFactory.Instance.Orders.GetModifierAmount(m.Amount, singleProductItem.Amount, newProductAmount.Value, m.AmountIndependentOfParentAmount)
                                    : m.Amount, singleProductItem.ProductSize, false)).OrderBy(m => !m.IsCommonModifier).ThenBy(m => m.Rank).ToList();
                        ProductsOfZeroAmountModifiers = singleProductItem.ZeroAmountModifiersData.Select(data => context.WrapContext.WrapOrGetWrapped(data.Product)).ToList();
                        // Takes the First value of the dish's first barcode pair, or null when the
                        // dish has no barcodes.
                        Barcode = singleProductItem.Dish.Barcodes.Select(pair => pair.First).FirstOrDefault();
                        var foodValue = singleProductItem.Dish.TryGetFoodValue(singleProductItem.ProductSize);
                        FoodValue = foodValue == null ? null : new DataModels.FoodValue(foodValue);
                        return;
                    }
                    {
                        // The undivided compound amount and the undivided override are the basis
                        // for rescaling modifiers in both halves.
                        var compoundItem = (IKitchenOrderCompoundItem)cookingItem;
                        decimal compoundItemAmount = compoundItem.GetAmount();
                        // The primary half, or an undivided compound, carries the compound's
                        // common modifiers plus its own. The secondary half gets only its own
                        // modifiers, so common modifiers are printed once per compound item.
                        if (compoundsInfo == null || compoundsInfo.IsPrimaryComponent)
                        {
                            Modifiers = compoundItem.CommonModifiers.Select(m =>
                                new KitchenOrderModifierItem(m, context,
                                    newProductAmount != null && !m.AmountIndependentOfParentAmount ?
                                        ServiceFactory.Instance.Orders.GetModifierAmount(m.Amount, compoundItemAmount, newProductAmount.Value, m.AmountIndependentOfParentAmount)
                                        : m.Amount, compoundItem.ProductSize, true))
                                .Concat(compoundItem.PrimaryComponent.Modifiers.Select(m =>
                                    new KitchenOrderModifierItem(m, context,
                                        newProductAmount != null && !m.AmountIndependentOfParentAmount ?
                                            ServiceFactory.Instance.Orders.GetModifierAmount(m.Amount, compoundItemAmount, newProductAmount.Value, m.AmountIndependentOfParentAmount)
                                            : m.Amount, compoundItem.ProductSize, false))).OrderBy(m => !m.IsCommonModifier).ThenBy(m => m.Rank).ToList();
                            // This is the only place ProductsOfZeroAmountCommonModifiers is
                            // assigned; every other item keeps the empty array from the property
                            // initializer.
                            this.ProductsOfZeroAmountCommonModifiers = compoundItem.ZeroAmountModifiersData.Select(data => context.WrapContext.WrapOrGetWrapped(data.Product)).ToList();
                            this.ProductsOfZeroAmountModifiers = compoundItem.PrimaryComponent.ZeroAmountModifiersData.Select(data => context.WrapContext.WrapOrGetWrapped(data.Product)).ToList();
                            Barcode = compoundItem.PrimaryComponent.Dish.Barcodes.Select(pair => pair.First).FirstOrDefault();
                            var foodValue = compoundItem.PrimaryComponent.Dish.TryGetFoodValue(compoundItem.ProductSize);
                            FoodValue = foodValue == null ? null : new DataModels.FoodValue(foodValue);
                        }
                        else
                        {
                            Modifiers = compoundItem.SecondaryComponent.Modifiers.Select(m =>
                                new KitchenOrderModifierItem(m, context,
                                    newProductAmount != null && !m.AmountIndependentOfParentAmount ?
                                        ServiceFactory.Instance.Orders.GetModifierAmount(m.Amount, compoundItemAmount, newProductAmount.Value, m.AmountIndependentOfParentAmount)
                                        : m.Amount, compoundItem.ProductSize, false)
                                    ).OrderBy(m => !m.IsCommonModifier).ThenBy(m => m.Rank).ToList();
                            this.ProductsOfZeroAmountModifiers = compoundItem.SecondaryComponent.ZeroAmountModifiersData.Select(data => context.WrapContext.WrapOrGetWrapped(data.Product)).ToList();
                            Barcode = compoundItem.SecondaryComponent.Dish.Barcodes.Select(pair => pair.First).FirstOrDefault();
                            // The secondary dish's food value is looked up with the compound
                            // item's size, the same size the primary half uses.
                            var foodValue = compoundItem.SecondaryComponent.Dish.TryGetFoodValue(compoundItem.ProductSize);
                            FoodValue = foodValue == null ? null : new DataModels.FoodValue(foodValue);
                        }
                    }
                }
                #region IKitchenOrderProductItem members

                public int Course { get; }

                public DateTime PrintTime { get; }

                public int ServeGroupNumber { get; }

                public int OrderRank { get; }

                public string GuestName { get; }

                public IKitchenOrderProductItemComment Comment { get; }

                public IProductItemSize ProductSize { get; }

                public string Barcode { get; }

                public string ServiceChequeBarcode { get; }

                public ICompoundOrderItemInfo CompoundsInfo { get; }


                public IEnumerable<IKitchenOrderModifierItem> Modifiers { get; }

                public IEnumerable<IProduct> ProductsOfZeroAmountModifiers { get; }

                /// <summary>
                /// Defaults to an empty array so templates can enumerate it without a null check on
                /// items that have no common modifiers.
                /// </summary>
                public IEnumerable<IProduct> ProductsOfZeroAmountCommonModifiers { get; } = Array.Empty<IProduct>();                

                #endregion

                /// <summary>
                /// Copies the text and deleted flag of a kitchen comment; it is created only when
                /// the source item has a comment.
                /// </summary>
                private sealed class KitchenOrderProductItemComment : IKitchenOrderProductItemComment
                {
                    internal KitchenOrderProductItemComment([NotNull] Kitchen.IKitchenOrderProductItemComment comment)
                    {
                        if (comment == null)
                        {
                            throw new ArgumentNullException(nameof(comment));
                        }
                        Text = comment.Comment;
                        Deleted = comment.Deleted;
                    }

                    #region IKitchenOrderProductItemComment members
                    public string Text { get; }

                    public bool Deleted { get; }
                    #endregion
                }

                /// <summary>
                /// Modifier line under a product item. It takes its amount already computed by the
                /// product item and uses the parent's size for its food value.
                /// </summary>
                private sealed class KitchenOrderModifierItem : KitchenOrderItem, IKitchenOrderModifierItem
                {
                    /// <summary>
                    /// No compound component is passed to the base, so the modifier registers under
                    /// its own Id.
                    /// </summary>
                    internal KitchenOrderModifierItem([NotNull] Kitchen.IKitchenOrderModifierItem modifierItem, [NotNull] ConvertContext context,
                                                      decimal amount, [NotNull] IProductSize size, bool isCommon) : base(modifierItem, null, context, amount)
                    {
                        IsSeparate = modifierItem.IsSeparate;
                        AmountIndependentOfParentAmount = modifierItem.AmountIndependentOfParentAmount;
                        IsHidden = modifierItem.IsHidden;
                        IsCommonModifier = isCommon;
                        Rank = modifierItem.OrderRank;
                        var foodValue = modifierItem.Dish.TryGetFoodValue(size, true);
                        FoodValue = foodValue == null ? null : new DataModels.FoodValue(foodValue);
                    }

                    #region IKitchenOrderModifierItem members

                    public bool IsSeparate { get; }

                    public bool AmountIndependentOfParentAmount { get; }

                    public bool IsHidden { get; }

                    public bool IsCommonModifier { get;  }
                    #endregion

                    /// <summary>
                    /// Read by the ThenBy ordering of each product item's Modifiers; it is not part
                    /// of the template interface.
                    /// </summary>
                    [UsedImplicitly]
                    internal CompoundOrderRank Rank { get; }
                }

                /// <summary>
                /// Tells a template which half of a two-component compound item an entry is, and
                /// which modifier schema the compound uses. It is stored through the
                /// interface-typed CompoundsInfo property, so each value is boxed there.
                /// </summary>
                internal readonly struct CompoundOrderItemInfo : ICompoundOrderItemInfo
                {
                    public CompoundOrderItemInfo(bool isPrimaryComponent, string modifierSchemaName)
                    {
                        IsPrimaryComponent = isPrimaryComponent;
                        ModifierSchemaName = modifierSchemaName;
                    }

                    public bool IsPrimaryComponent { get; }

                    public string ModifierSchemaName { get; }

                }
            }
        }
    }
}
