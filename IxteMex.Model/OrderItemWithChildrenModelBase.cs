/*
 * Keeps a WPF dependency-object view of one top-level order item that has child items, copying
 * values from an underlying order-item builder into properties the UI binds to. The static
 * constructor wires derived read-only properties into a shared dependency tracker, so they are
 * recalculated from their sources. The amount text parts follow Amount, PriceWithChildren follows
 * Price and ChildrenPrice, and the discount text follows the order's Discounts. Derived types
 * supply BaseOrderItem, the children and the state reaction, and Update pulls amount, print time,
 * guest and deletion flag from the builder. Guest changes are written back to the builder except
 * while the InUpdate flag set by BeginUpdate is on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Windows;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Model.Orders;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.ObjectPaths;

namespace IxteMex.Model
{
    internal abstract class OrderItemWithChildrenModelBase : OrderItemModel, IOrderItemWithChildrenModelBase
    {
        /// <summary>
        /// Built once in the static constructor and shared by all instances; each instance attaches
        /// to it through StartTracking in the constructor, after which the dependent read-only
        /// properties recalculate whenever their source properties change.
        /// </summary>
        private static readonly IDependenciesTrackerInheritanceWrapper<OrderItemWithChildrenModelBase> Tracker;

        // ReSharper disable InconsistentNaming
        public static readonly DependencyProperty DiscountProperty = DependencyPropertyHelper<OrderItemWithChildrenModelBase>.Register(o => o.Discount);

        /// <summary>
        /// The change callback forwards to OnGuestChanged, which pushes the newly selected guest's
        /// id back into the builder.
        /// </summary>
        public static readonly DependencyProperty GuestProperty = DependencyPropertyHelper<OrderItemWithChildrenModelBase>.Register(o => o.Guest, GuestChanged_UpdateCache);

        /// <summary>
        /// Defaults to an empty string; the tracker fills it from Amount through DecimalUtils.
        /// </summary>
        private static readonly DependencyPropertyKey IntegerAmountPartPropertyKey = DependencyPropertyHelper<OrderItemWithChildrenModelBase>.RegisterReadOnly(o => o.IntegerAmountPart, string.Empty);

        public static readonly DependencyProperty IntegerAmountPartProperty = IntegerAmountPartPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey FractionalAmountPartPropertyKey = DependencyPropertyHelper<OrderItemWithChildrenModelBase>.RegisterReadOnly(o => o.FractionalAmountPart, string.Empty);

        public static readonly DependencyProperty FractionalAmountPartProperty = FractionalAmountPartPropertyKey.DependencyProperty;

        /// <summary>
        /// Defaults to Added, which IsPrinted reads as "not printed yet"; the change callback hands
        /// every transition to the abstract OnStateChanged.
        /// </summary>
        internal static readonly DependencyPropertyKey StatePropertyKey =
            DependencyPropertyHelper<OrderItemWithChildrenModelBase>.RegisterReadOnly(o => o.State, OrderProductState.Added, StateChanged_UpdateCache);
        public static readonly DependencyProperty StateProperty = StatePropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey AmountPropertyKey = DependencyPropertyHelper<OrderItemWithChildrenModelBase>.RegisterReadOnly(o => o.Amount, 0M);

        public static readonly DependencyProperty AmountProperty = AmountPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey PricePropertyKey = DependencyPropertyHelper<OrderItemWithChildrenModelBase>.RegisterReadOnly(o => o.Price, 0M);

        public static readonly DependencyProperty PriceProperty = PricePropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey PriceListDocumentNamePropertyKey = DependencyPropertyHelper<OrderItemWithChildrenModelBase>.RegisterReadOnly(o => o.PriceListDocumentName);

        public static readonly DependencyProperty PriceListDocumentNameProperty = PriceListDocumentNamePropertyKey.DependencyProperty;

        /// <summary>
        /// Protected so derived classes can write the children's total; the tracker adds it to
        /// Price to form PriceWithChildren.
        /// </summary>
        protected static readonly DependencyPropertyKey ChildrenPricePropertyKey = DependencyPropertyHelper<OrderItemWithChildrenModelBase>.RegisterReadOnly(o => o.ChildrenPrice, 0M);
        public static readonly DependencyProperty ChildrenPriceProperty = ChildrenPricePropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey PriceWithChildrenPropertyKey = DependencyPropertyHelper<OrderItemWithChildrenModelBase>.RegisterReadOnly(o => o.PriceWithChildren, 0M);
        public static readonly DependencyProperty PriceWithChildrenProperty = PriceWithChildrenPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey CookingStartTimePropertyKey = DependencyPropertyHelper<OrderItemWithChildrenModelBase>.RegisterReadOnly(o => o.CookingStartTime);
        public static readonly DependencyProperty CookingStartTimeProperty = CookingStartTimePropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey CookingFinishTimePropertyKey = DependencyPropertyHelper<OrderItemWithChildrenModelBase>.RegisterReadOnly(o => o.CookingFinishTime);
        public static readonly DependencyProperty CookingFinishTimeProperty = CookingFinishTimePropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey PrintTimePropertyKey = DependencyPropertyHelper<OrderItemWithChildrenModelBase>.RegisterReadOnly(o => o.PrintTime);

        public static readonly DependencyProperty PrintTimeProperty = PrintTimePropertyKey.DependencyProperty;

        /// <summary>
        /// Like the other Show* keys below, this is protected so only derived classes set it; it
        /// defaults to false.
        /// </summary>
        protected static readonly DependencyPropertyKey ShowPriceBorderPropertyKey = DependencyPropertyHelper<OrderItemWithChildrenModelBase>.RegisterReadOnly(o => o.ShowPriceBorder, false);
        public static readonly DependencyProperty ShowPriceBorderProperty = ShowPriceBorderPropertyKey.DependencyProperty;

        protected static readonly DependencyPropertyKey ShowCourseButtonPropertyKey = DependencyPropertyHelper<OrderItemWithChildrenModelBase>.RegisterReadOnly(o => o.ShowCourseButton, false);
        public static readonly DependencyProperty ShowCourseButtonProperty = ShowCourseButtonPropertyKey.DependencyProperty;

        protected static readonly DependencyPropertyKey ShowGuestButtonPropertyKey = DependencyPropertyHelper<OrderItemWithChildrenModelBase>.RegisterReadOnly(o => o.ShowGuestButton, false);
        public static readonly DependencyProperty ShowGuestButtonProperty = ShowGuestButtonPropertyKey.DependencyProperty;

        protected static readonly DependencyPropertyKey ShowCookingTimerBorderPropertyKey = DependencyPropertyHelper<OrderItemWithChildrenModelBase>.RegisterReadOnly(o => o.ShowCookingTimerBorder, false);
        public static readonly DependencyProperty ShowCookingTimerBorderProperty = ShowCookingTimerBorderPropertyKey.DependencyProperty;

        protected static readonly DependencyPropertyKey ShowPackedButtonPropertyKey = DependencyPropertyHelper<OrderItemWithChildrenModelBase>.RegisterReadOnly(o => o.ShowPackedButton, false);
        public static readonly DependencyProperty ShowPackedButtonProperty = ShowPackedButtonPropertyKey.DependencyProperty;

        protected static readonly DependencyPropertyKey ShowUnPackedButtonPropertyKey = DependencyPropertyHelper<OrderItemWithChildrenModelBase>.RegisterReadOnly(o => o.ShowUnPackedButton, false);
        public static readonly DependencyProperty ShowUnPackedButtonProperty = ShowUnPackedButtonPropertyKey.DependencyProperty;

        protected static readonly DependencyPropertyKey ShowUnserveBorderPropertyKey = DependencyPropertyHelper<OrderItemWithChildrenModelBase>.RegisterReadOnly(o => o.ShowUnserveBorder, false);
        public static readonly DependencyProperty ShowUnserveBorderProperty = ShowUnserveBorderPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey SelectivelyAppliedDiscountsPropertyKey = DependencyPropertyHelper<OrderItemWithChildrenModelBase>.RegisterReadOnly(o => o.SelectivelyAppliedDiscounts);
        public static readonly DependencyProperty SelectivelyAppliedDiscountsProperty = SelectivelyAppliedDiscountsPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey CommodityMarkPropertyKey = DependencyPropertyHelper<OrderItemWithChildrenModelBase>.RegisterReadOnly(o => o.CommodityMark);
        public static readonly DependencyProperty CommodityMarkProperty = CommodityMarkPropertyKey.DependencyProperty;

        // ReSharper restore InconsistentNaming

        static OrderItemWithChildrenModelBase()
        {
            // Each AddDependency names the key to write, how to compute the value, and the sources
            // that trigger recalculation. For example, with Price 120 and ChildrenPrice 30 the
            // tracker stores 150 in PriceWithChildren. The discount text is null when the item has
            // no Order; otherwise it is built from the order's discounts for this one item, and
            // the object path Order then Discounts makes it recalculate when either the order or
            // its discount list changes.
            Tracker = GetWrapperFor<OrderItemWithChildrenModelBase>()
                .AddDependency(IntegerAmountPartPropertyKey,
                        m => DecimalUtils.GetFormattedIntegerAmountPart(m.Amount),
                        AmountProperty)
                .AddDependency(FractionalAmountPartPropertyKey,
                        m => DecimalUtils.GetFormattedFractionalAmountPart(m.Amount),
                        AmountProperty)
                .AddDependency(
                    PriceWithChildrenPropertyKey, 
                    m => m.Price + m.ChildrenPrice,
                    PriceProperty,
                    ChildrenPriceProperty
                )
                .AddDependency(SelectivelyAppliedDiscountsPropertyKey,
                    o => o.Order != null
                        ? SelectivelyAppliedDiscountsStringViewBuilder.CalculateFor(o.Order.Discounts, new[] { (IDishOrderEntry)o.BaseOrderItem })
                        : null, ObjectPath
                        .CreatePath(OrderProperty).Combine((IOrderModel o) => o.Discounts));
        }

        /// <summary>
        /// The builder is only used here to read Dish, through a cast to IDishOrderEntryBuilder
        /// that throws if the builder is not a dish entry. It is not stored, and derived classes
        /// expose their own BaseOrderItem. Dish is fixed for the lifetime of the model.
        /// </summary>
        protected OrderItemWithChildrenModelBase(Guid id, Brarovo.CashServer.Services.EntityBuilders.Orders.IRootOrderItemBuilder orderItem, IOrderModel order)
            : base(id, order)
        {
            if (orderItem == null)
            {
                throw new ArgumentNullException("orderItem");
            }

            Dish = ((Brarovo.CashServer.Services.EntityBuilders.Orders.IDishOrderEntryBuilder)orderItem).Dish;
            StartTracking(Tracker);
        }

        /// <summary>
        /// A plain flag, not a counter: disposing any token returned by BeginUpdate clears it, even
        /// if another BeginUpdate scope is still open.
        /// </summary>
        protected bool InUpdate { get; private set; }

        public abstract Brarovo.CashServer.Services.EntityBuilders.Orders.IRootOrderItemBuilder BaseOrderItem { get; }

        /// <summary>
        /// Same object as BaseOrderItem, viewed as a dish entry so amount, price-list id and
        /// predefined price can be reached; the cast throws if the item is not a dish entry.
        /// </summary>
        public Brarovo.CashServer.Services.EntityBuilders.Orders.IDishOrderEntryBuilder BaseOrderEntry => (Brarovo.CashServer.Services.EntityBuilders.Orders.IDishOrderEntryBuilder)BaseOrderItem;

        public IProduct Dish { get; }

        public string Code
        {
            get { return Dish.FastCode; }
        }

        public override sealed string Name
        {
            get
            {
                return BaseOrderItem.GetName();
            }
        }

        public abstract IEnumerable<IOrderItemChildWithDishModelBase> LinearChildrenWithDish { get; }

        public abstract void ChangeAmount(decimal amount);

        /// <summary>
        /// True for every state other than Added.
        /// </summary>
        public bool IsPrinted
        {
            get { return State != OrderProductState.Added; }
        }

        /// <summary>
        /// Use with a using block around loading from the builder, so property callbacks such as
        /// OnGuestChanged can tell a load apart from a user edit.
        /// </summary>
        protected IDisposable BeginUpdate()
        {
            InUpdate = true;
            return Disposable.Create(() => { InUpdate = false; });
        }

        /// <summary>
        /// Copies builder values into the model. Setting Amount lets the tracker refresh the amount
        /// text, and setting Guest runs OnGuestChanged, which writes back to the builder unless
        /// this runs inside BeginUpdate.
        /// </summary>
        protected void Update()
        {
            Amount = BaseOrderEntry.Amount;
            PrintTime = BaseOrderItem.PrintTime;

            try
            {
                // Single throws when no guest or more than one guest has the builder's GuestId,
                // which sends control to the fallback below.
                Guest = Order.Guests.Single(g => g.Id == BaseOrderItem.GuestId);
            }
            catch (Exception e)
            {
                Log.Error("UnhandledException", e);
                // Falls back to the first guest of the order; this throws in turn if the order has
                // no guests.
                Guest = Order.Guests[0];
            }

            Deleted = BaseOrderItem.IsDeleted();
        }

        /// <summary>
        /// Marks only the model as deleted; the builder is not changed here.
        /// </summary>
        public override sealed void SetDeleted()
        {
            Deleted = true;
        }

        /// <summary>
        /// Writes to the builder only; Price and PriceListDocumentName show the new document after
        /// the next UpdateSalePrice.
        /// </summary>
        public override void SetPriceListDocumentId(Guid? priceListDocumentId)
        {
            BaseOrderEntry.PriceListDocumentId = priceListDocumentId;
        }

        /// <summary>
        /// Only delivery or banquet orders are affected. The price of this item alone is calculated
        /// while ignoring any existing predefined price, and the result becomes the builder's
        /// predefined price. Returns without change for a disposed model.
        /// </summary>
        public override void UpdatePredefinedPriceIfNeed()
        {
            if (IsDisposed) return;

            var order = Order.Builder;
            var isDeliveryOrder = order.IsDeliveryOrBanquetOrder();
            if (!isDeliveryOrder) return;

            var price = Services.PriceList.CalculateOrderPricesIgnoringPredefinedPrice(BaseOrderItem.AsSequence(),
                order);

            // The price result is indexed by the entry builder; its Price, not Cost, is stored as
            // the predefined price.
            BaseOrderEntry.PredefinedPrice = price[BaseOrderEntry].Price;
        }

        /// <summary>
        /// Same calculation as UpdatePredefinedPriceIfNeed but returns the Cost, and it neither
        /// checks IsDisposed nor restricts the order type.
        /// </summary>
        public virtual decimal GetSalePriceIgnoringPredefinedPrice()
        {
            var orderPrices = Services.PriceList.CalculateOrderPricesIgnoringPredefinedPrice(
                BaseOrderItem.AsSequence(),
                Order.Builder
            );

            return orderPrices[BaseOrderEntry].Cost;
        }

        /// <summary>
        /// Does nothing for a disposed model or an order whose builder holds no items. Uses the
        /// supplied prices or, when null, the order's OrderPrices, and stores this entry's Cost in
        /// Price, which the tracker adds into PriceWithChildren.
        /// </summary>
        public override void UpdateSalePrice(Brarovo.CashServer.Services.Data.PriceList.IOrderPrices orderPrices = null)
        {
            if (IsDisposed) return;
            if (Order.Builder.Items.Count == 0) return;

            orderPrices = orderPrices ?? Order.OrderPrices;
            Price = orderPrices[BaseOrderEntry].Cost;

            var priceListDocument = Services.PriceList.GetPriceListDocument(BaseOrderEntry.PriceListDocumentId);
            // Becomes null when the service returns no document for the entry's price-list id.
            PriceListDocumentName = priceListDocument?.Name;
        }

        /// <summary>
        /// Skipped during BeginUpdate scopes, so a guest that was just read from the builder is not
        /// written straight back to it.
        /// </summary>
        private void OnGuestChanged()
        {
            if (InUpdate)
            {
                return;
            }

            BaseOrderItem.GuestId = Guest.BaseOrderGuest.Id;
        }

        /// <summary>
        /// Recalculates Price from the order's current prices when the amount changes; derived
        /// classes may extend this.
        /// </summary>
        protected virtual void OnAmountChanged()
        {
            UpdateSalePrice();
        }

        public override string ToActionLogString()
        {
            // Produces text such as Product "Tea" id=<Id>, amount=2 for the action log.
            return string.Format("Product \"{0}\" id={1}, amount={2}", Name, Id, Amount);
        }

        #region DependencyProperties

        /// <summary>
        /// Static adapter required by the property registration; it routes the change to the
        /// instance.
        /// </summary>
        private static void GuestChanged_UpdateCache(OrderItemWithChildrenModelBase self, DpChangedEventArgs<IOrderItemGuestModel> e)
        {
            self.OnGuestChanged();
        }

        public IFlyerDiscountItem Discount
        {
            get { return (IFlyerDiscountItem)GetValue(DiscountProperty); }
            set { SetValue(DiscountProperty, value); }
        }

        public IOrderItemGuestModel Guest
        {
            get { return (IOrderItemGuestModel)GetValue(GuestProperty); }
            set { SetValue(GuestProperty, value); }
        }

        public string IntegerAmountPart { get { return (string)GetValue(IntegerAmountPartProperty); } }

        public string FractionalAmountPart { get { return (string)GetValue(FractionalAmountPartProperty); } }

        public OrderProductState State
        {
            get { return (OrderProductState)GetValue(StateProperty); }
            protected set { SetValue(StatePropertyKey, value); }
        }

        /// <summary>
        /// Static adapter that routes the state change to the instance's OnStateChanged.
        /// </summary>
        private static void StateChanged_UpdateCache(OrderItemWithChildrenModelBase self, DpChangedEventArgs<OrderProductState> e)
        {
            self.OnStateChanged(e);
        }

        /// <summary>
        /// Derived classes react here to each State transition and get both the old and new values
        /// in the arguments.
        /// </summary>
        protected abstract void OnStateChanged(DpChangedEventArgs<OrderProductState> e);

        /// <summary>
        /// Setting Amount makes the tracker refresh IntegerAmountPart and FractionalAmountPart.
        /// </summary>
        public decimal Amount
        {
            get { return (decimal)GetValue(AmountProperty); }
            protected set { SetValue(AmountPropertyKey, value); }
        }
        public decimal Price
        {
            get { return (decimal)GetValue(PriceProperty); }
            protected set { SetValue(PricePropertyKey, value); }
        }

        public string PriceListDocumentName
        {
            get { return (string)GetValue(PriceListDocumentNameProperty); }
            private set { SetValue(PriceListDocumentNamePropertyKey, value); }
        }

        /// <summary>
        /// No setter here; derived classes write it through ChildrenPricePropertyKey.
        /// </summary>
        public decimal ChildrenPrice { get { return (decimal)GetValue(ChildrenPriceProperty); } }

        /// <summary>
        /// Kept equal to Price plus ChildrenPrice by the tracker.
        /// </summary>
        public decimal PriceWithChildren { get { return (decimal)GetValue(PriceWithChildrenProperty); } }

        public DateTime? CookingStartTime
        {
            get { return (DateTime?)GetValue(CookingStartTimeProperty); }
            protected set { SetValue(CookingStartTimePropertyKey, value); }
        }

        public DateTime? CookingFinishTime
        {
            get { return (DateTime?)GetValue(CookingFinishTimeProperty); }
            protected set { SetValue(CookingFinishTimePropertyKey, value); }
        }

        public DateTime? PrintTime
        {
            get { return (DateTime?)GetValue(PrintTimeProperty); }
            protected set { SetValue(PrintTimePropertyKey, value); }
        }

        public bool ShowPriceBorder { get { return (bool)GetValue(ShowPriceBorderProperty); } }

        public bool ShowCourseButton { get { return (bool)GetValue(ShowCourseButtonProperty); } }

        public bool ShowGuestButton { get { return (bool)GetValue(ShowGuestButtonProperty); } }

        public bool ShowCookingTimerBorder { get { return (bool)GetValue(ShowCookingTimerBorderProperty); } }

        public bool ShowPackedButton { get { return (bool)GetValue(ShowPackedButtonProperty); } }

        public bool ShowUnPackedButton { get { return (bool)GetValue(ShowUnPackedButtonProperty); } }

        public bool ShowUnserveBorder { get { return (bool)GetValue(ShowUnserveBorderProperty); } }

        /// <summary>
        /// Calculated by the tracker; null while the item has no Order.
        /// </summary>
        public string SelectivelyAppliedDiscounts
        {
            get
            {
                return (string)GetValue(SelectivelyAppliedDiscountsProperty);
            }
        }

        /// <summary>
        /// Only this class and derived classes can set the mark; it has no default value in the
        /// registration.
        /// </summary>
        public ICommodityMarkInfo CommodityMark
        {
            get { return (ICommodityMarkInfo)GetValue(CommodityMarkProperty); }
            protected set { SetValue(CommodityMarkPropertyKey, value); }
        }

        /// <summary>
        /// Sealed to true: every item of this type is treated as having children.
        /// </summary>
        public sealed override bool HasChildren
        {
            get { return true; }
        }

        /// <summary>
        /// Sealed to true, so these items always appear in the linear item list.
        /// </summary>
        public sealed override bool IncludeInLinearList
        {
            get { return true; }
        }

        #endregion
    }
}
