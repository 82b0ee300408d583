/*
 * Builds the list of lines a cashier can return, either from a closed order or as an empty list
 * when no order is given, and keeps the derived totals and flags current. The constructor branches
 * on the order kind. Past orders come from history, while closed orders get fixed prices,
 * discounts and taxes from services. Both expand whole amounts into per-unit lines and add
 * modifiers right after their parent, with tax helpers placing rounding remainders on first units.
 * After the lines exist, the constructor picks payment type, taxation system, section and menu,
 * then starts dependency tracking. ProductsToData turns the flat list back into a
 * parent-and-children tree.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using JetBrains.Annotations;
using log4net;
using Brarovo.CashServer.Data.Entities.CashServerEntities;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.AgentTasks;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.History;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Common.Ui.Extensions;
using Brarovo.Data;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;
using Brarovo.Framework.Common.ObjectPaths;
using IxteMex.Common;
using IxteMex.Common.Ui;
using IxteMex.Common.Ui.Core;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.Menus;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Sections;
using LocalTaxInfo = Brarovo.Data.LocalTaxInfo;

namespace IxteMex.Model
{
    /// <summary>
    /// Модель окна возврата блюд.
    /// </summary>
    sealed class ReturnProductsModel : DisposableModelBase<ReturnProductsModel>, IReturnProductsModel
    {
        /// <summary>
        /// Holds what GetItemTaxData derives for one past-order item: VAT, the combined
        /// VAT-and-discount adjustment, the discount, the local taxes and an optional rounding
        /// correction. The past-order branch of the constructor passes these values straight into
        /// FillProductItemParams, so each field matches one of its parameters.
        /// </summary>
        private sealed class PastOrderItemTaxData
        {
            /// <summary>
            /// For amounts above 1 this is the rounded per-unit VAT. For an amount of 1 or a
            /// fractional amount it is the line VAT unchanged.
            /// </summary>
            public decimal VatSum { get; }
            /// <summary>
            /// Equals the excluded VAT (0 when VAT is in the price) minus the discount.
            /// FillProductItemParams may add it to the open price.
            /// </summary>
            public decimal DiscountAndVat { get; }
            /// <summary>
            /// Per-unit discount when the amount is positive and not 1; otherwise the whole-line
            /// discount.
            /// </summary>
            public decimal Discount { get; }
            public IClosedOrderItemLocalTaxes LocalTaxes { get; }

            /// <summary>
            /// Stays null unless the item is the first unit of a line whose amount is positive and
            /// not 1.
            /// </summary>
            public ReturnProductTaxCorrection TaxCorrection { get; set; }

            public PastOrderItemTaxData(decimal vatSum, decimal discountAndVat, decimal discount, IClosedOrderItemLocalTaxes localTaxes, ReturnProductTaxCorrection taxCorrection)
            {
                VatSum = vatSum;
                DiscountAndVat = discountAndVat;
                Discount = discount;
                LocalTaxes = localTaxes;
                TaxCorrection = taxCorrection;
            }
        }

        /// <summary>
        /// Rounding remainder that one return line absorbs so the per-unit lines add back up to the
        /// order totals. At most one of the two VAT fields is set by GetVatCorrection, depending on
        /// whether VAT is included. The local-tax list is handed to ClosedOrderItemLocalTaxes
        /// together with the line's taxes.
        /// </summary>
        private sealed class ReturnProductTaxCorrection
        {
            public decimal IncludedVatSum { get; set; }

            public decimal ExcludedVatSum { get; set; }

            public IList<ReturnProductLocalTaxCorrection> LocalTaxes { get; }

            /// <summary>
            /// The list starts empty and is never null. So in FillProductItemParams any non-null
            /// correction takes the corrected local-tax path, even when it holds no entries.
            /// </summary>
            public ReturnProductTaxCorrection() => LocalTaxes = new List<ReturnProductLocalTaxCorrection>();

            /// <summary>
            /// Each value outside the valid money range becomes 0 on its own, but an entry is still
            /// added in every case. Callers rely on that to keep entries lined up with the tax list
            /// by position.
            /// </summary>
            public void AddLocalTaxCorrection(decimal taxSumDiff, decimal taxVatSumDiff)
            {
                if (!CurrencyHelper.IsValidMoneyValue(taxSumDiff))
                    taxSumDiff = 0;
                if (!CurrencyHelper.IsValidMoneyValue(taxVatSumDiff))
                    taxVatSumDiff = 0;
                LocalTaxes.Add(new ReturnProductLocalTaxCorrection(taxSumDiff, taxVatSumDiff));
            }
        }

        /// <summary>
        /// Shared by all instances. The static constructor registers the derived properties once,
        /// and each instance joins in through StartTracking at the end of its constructor.
        /// </summary>
        private static readonly DependenciesTracker<ReturnProductsModel> dependencyTracker = new DependenciesTracker<ReturnProductsModel>();

        /// <summary>
        /// Drives IsSelectedProductModifier through the tracker.
        /// </summary>
        public static readonly DependencyProperty SelectedProductProperty
            = Register<IReturnProductItem>(o => o.SelectedProduct);

        /// <summary>
        /// The model owns this list. Callers see only the read-only view, and changes go through
        /// AddProduct, AddProducts, DeleteProduct and ClearProducts, which the tracker observes
        /// through productsPath.
        /// </summary>
        private readonly ObservableCollectionEx<IReturnProductItem> products = new ObservableCollectionEx<IReturnProductItem>();

        public IReadOnlyObservableCollection<IReturnProductItem> Products => products.ReadOnlyView;

        /// <summary>
        /// Определяет, может ли быть видна зона редактирования реквизитов организации для содержимого текущего возврата
        /// В случае true, элемент управления будет видим, иначе - скрыт.
        /// </summary>
        public bool IsOrganizationDetailsVisible { get; }

        /// <summary>
        /// The key keeps Menu writable only from inside the class. The constructor sets it once and
        /// registers it for disposal with the model.
        /// </summary>
        private static readonly DependencyPropertyKey MenuPropertyKey
            = RegisterReadOnly<IMenuModel>(o => o.Menu);
        public static readonly DependencyProperty MenuProperty = MenuPropertyKey.DependencyProperty;

        public static readonly DependencyProperty ShowAllProductsInMenuProperty
            = Register(o => o.ShowAllProductsInMenu, false);

        /// <summary>
        /// Every change of the section reprices all lines through SectionChanged_UpdateCache and
        /// OnSectionChanged.
        /// </summary>
        public static readonly DependencyProperty SectionProperty
            = Register<ISectionModel>(o => o.Section, SectionChanged_UpdateCache);


        /// <summary>
        /// Filled only when the source order was paid with exactly one payment type. It is kept
        /// even if that type is not allowed for returns, so the fallback rules after the switch can
        /// check whether it was cash.
        /// </summary>
        public static readonly DependencyProperty InitialPaymentTypeProperty
            = Register<IPaymentType>(o => o.InitialPaymentType);

        /// <summary>
        /// Read by the IsValid dependency, so a return without a payment type is never valid.
        /// </summary>
        public static readonly DependencyProperty PaymentTypeProperty
            = Register<IPaymentType>(o => o.PaymentType);

        /// <summary>
        /// Taken from the source order. Along with TaxationSystem it is used to look up each line's
        /// tax category when exporting.
        /// </summary>
        public static readonly DependencyProperty OrderTypeProperty
            = Register<IOrderType>(o => o.OrderType);

        /// <summary>
        /// Set only by TrySelectTaxationSystem, and only when the settings name exactly one system.
        /// Otherwise it keeps its default.
        /// </summary>
        public static readonly DependencyProperty TaxationSystemProperty
            = Register<TaxationSystem>(o => o.TaxationSystem);

        /// <summary>
        /// Stays null when the model is built without an order.
        /// </summary>
        public OrderIdAndNum CurrentOrderInfo { get; }

        /// <summary>
        /// For a past order this is its group order, or null if there is none. For a closed order
        /// it falls back to the order itself.
        /// </summary>
        public OrderIdAndNum GroupOrderInfo { get; }

        /// <summary>
        /// For a past order this is true when the order is flagged as storned or when any group
        /// past order names this order as its source. For a closed order it comes from IsStorned.
        /// </summary>
        public bool Storned { get; }

        public DateTime? CloseTime { get; }

        public int? CafeSessionNumber { get; }

        public ICashRegister CashRegister { get; }

        /// <summary>
        /// Null for a return without an order. The totals, IsValid and the export all switch on
        /// this. With an order only lines marked IsInMultipleSelection count, and without one every
        /// line counts.
        /// </summary>
        public IClosedOrderBaseModel Order { get; }

        /// <summary>
        /// Computed by the tracker as the sum of Sum over the counted lines. There is no public
        /// setter.
        /// </summary>
        private static readonly DependencyPropertyKey FullSumPropertyKey
            = RegisterReadOnly<decimal>(o => o.FullSum, 0);
        public static readonly DependencyProperty FullSumProperty = FullSumPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey TotalSumPropertyKey
            = RegisterReadOnly<decimal>(o => o.TotalSum, 0);
        public static readonly DependencyProperty TotalSumProperty = TotalSumPropertyKey.DependencyProperty;

        /// <summary>
        /// Any real change re-picks the removal type and sets CanCancelChanges through
        /// WithWriteOffChanged_UpdateCache.
        /// </summary>
        public static readonly DependencyProperty WithWriteOffProperty
            = Register(o => o.WithWriteOff, false, WithWriteOffChanged_UpdateCache);

        /// <summary>
        /// Computed only by the tracker; see the rule registered in the static constructor.
        /// </summary>
        private static readonly DependencyPropertyKey IsValidPropertyKey
            = RegisterReadOnly(o => o.IsValid, false);
        public static readonly DependencyProperty IsValidProperty = IsValidPropertyKey.DependencyProperty;

        /// <summary>
        /// Filled by InitRemovalType from the first removal type that suits the write-off mode, or
        /// null.
        /// </summary>
        public static readonly DependencyProperty RemovalTypeProperty
            = Register(o => o.RemovalType);

        private static readonly DependencyPropertyKey IsSelectedProductModifierPropertyKey
            = RegisterReadOnly(o => o.IsSelectedProductModifier);
        public static readonly DependencyProperty IsSelectedProductModifierProperty
            = IsSelectedProductModifierPropertyKey.DependencyProperty;

        public static readonly DependencyProperty OrganizationDetailsInfoProperty
            = Register(o => o.OrganizationDetailsInfo);

        public static readonly DependencyProperty DetailedOrganizationDetailsInfoProperty
            = Register(o => o.DetailedOrganizationDetailsInfo);

        /// <summary>
        /// Computed by CalculateAllItemsSelected whenever the list or any line's selection changes.
        /// </summary>
        private static readonly DependencyPropertyKey AllItemsSelectedPropertyKey
            = RegisterReadOnly(o => o.AllItemsSelected, false);
        public static readonly DependencyProperty AllItemsSelectedProperty
            = AllItemsSelectedPropertyKey.DependencyProperty;

        /// <summary>
        /// Set to true by a real change of WithWriteOff and reset to false at the end of the
        /// constructor. The two total dependencies also list it, so changing it recomputes the
        /// totals.
        /// </summary>
        public static readonly DependencyProperty CanCancelChangesProperty
            = Register(o => o.CanCancelChanges, false);

        /// <summary>
        /// Fixed by the constructor argument; the private setter is not called anywhere else in
        /// this class.
        /// </summary>
        private static readonly DependencyPropertyKey IsBuyChequeModePropertyKey
            = RegisterReadOnly(o => o.IsBuyChequeMode, false);
        public static readonly DependencyProperty IsBuyChequeModeProperty
            = IsBuyChequeModePropertyKey.DependencyProperty;

        /// <summary>
        /// Defaults to Buy, and the constructor assigns Buy again. Callers may change it
        /// afterwards.
        /// </summary>
        public static readonly DependencyProperty BuyChequeTypeProperty
            = Register(o => o.BuyChequeType, FfdDocumentType.Buy);

        /// <summary>
        /// Тип чека в режиме покупки.
        /// </summary>
        public FfdDocumentType BuyChequeType
        {
            get => (FfdDocumentType)GetValue(BuyChequeTypeProperty);
            set => SetValue(BuyChequeTypeProperty, value);
        }

        /// <summary>
        /// Находимся ли мы в режиме покупки/чека.
        /// </summary>
        public bool IsBuyChequeMode
        {
            get => (bool)GetValue(IsBuyChequeModeProperty);
            private set => SetValue(IsBuyChequeModePropertyKey, value);
        }

        public IReturnProductItem SelectedProduct
        {
            get { return (IReturnProductItem)GetValue(SelectedProductProperty); }
            set { SetValue(SelectedProductProperty, value); }
        }

        public IMenuModel Menu
        {
            get { return (IMenuModel)GetValue(MenuProperty); }
            private set { SetValue(MenuPropertyKey, value); }
        }

        public bool ShowAllProductsInMenu
        {
            get { return (bool)GetValue(ShowAllProductsInMenuProperty); }
            set { SetValue(ShowAllProductsInMenuProperty, value); }
        }

        /// <summary>
        /// Выбранный зал
        /// </summary>
        public ISectionModel Section
        {
            get { return (ISectionModel)GetValue(SectionProperty); }
            set { SetValue(SectionProperty, value); }
        }

        /// <summary>
        /// Способ оплаты заказа
        /// </summary>
        public IPaymentType InitialPaymentType
        {
            get { return (IPaymentType)GetValue(InitialPaymentTypeProperty); }
            set { SetValue(InitialPaymentTypeProperty, value); }
        }

        /// <summary>
        /// Способ оплаты возврата
        /// </summary>
        public IPaymentType PaymentType
        {
            get { return (IPaymentType)GetValue(PaymentTypeProperty); }
            set { SetValue(PaymentTypeProperty, value); }
        }

        /// <summary>
        /// Тип заказа
        /// </summary>
        public IOrderType OrderType
        {
            get { return (IOrderType)GetValue(OrderTypeProperty); }
            set { SetValue(OrderTypeProperty, value); }
        }

        /// <summary>
        /// Система налогооблажения
        /// </summary>
        public TaxationSystem TaxationSystem
        {
            get { return (TaxationSystem)GetValue(TaxationSystemProperty); }
            set { SetValue(TaxationSystemProperty, value); }
        }

        /// <summary>
        /// Полная сумма возврата по цене без учета скидок
        /// </summary>
        public decimal FullSum => (decimal)GetValue(FullSumProperty);

        /// <summary>
        /// Итоговая сумма возврата по цене со учетом скидок
        /// </summary>
        public decimal TotalSum => (decimal)GetValue(TotalSumProperty);

        /// <summary>
        /// Возврат со списанием
        /// </summary>
        public bool WithWriteOff
        {
            get => (bool)GetValue(WithWriteOffProperty);
            set => SetValue(WithWriteOffProperty, value);
        }

        /// <summary>
        /// Есть блюда для возврата (при возврате по заказу — хотя бы одно выбрано) и выбран способ оплаты
        /// </summary>
        public bool IsValid => (bool)GetValue(IsValidProperty);

        public IRemovalTypeModel RemovalType
        {
            get { return (IRemovalTypeModel)GetValue(RemovalTypeProperty); }
            set { SetValue(RemovalTypeProperty, value); }
        }
        
        /// <summary>
        /// «Выбранное блюдо» является модификатором
        /// </summary>
        public bool IsSelectedProductModifier => (bool)GetValue(IsSelectedProductModifierProperty);

        public OrganizationDetailsInfo OrganizationDetailsInfo
        {
            get => (OrganizationDetailsInfo)GetValue(OrganizationDetailsInfoProperty);
            set => SetValue(OrganizationDetailsInfoProperty, value);
        }

        public IReadOnlyDictionary<Guid, OrganizationDetailsInfo> DetailedOrganizationDetailsInfo
        {
            get => (IReadOnlyDictionary<Guid, OrganizationDetailsInfo>)GetValue(DetailedOrganizationDetailsInfoProperty);
            set => SetValue(DetailedOrganizationDetailsInfoProperty, value);
        }

        /// <summary>
        /// Все блюда из заказа хотя бы один раз выбраны для возврата
        /// </summary>
        public bool AllItemsSelected => (bool)GetValue(AllItemsSelectedProperty);

        public bool CanCancelChanges
        {
            get => (bool)GetValue(CanCancelChangesProperty);
            set => SetValue(CanCancelChangesProperty, value);
        }

        /// <summary>
        /// A null order builds an empty return whose payment type may come from the group's
        /// default. A non-null order must be a past order or a closed order, and any other kind
        /// throws ArgumentOutOfRangeException. The steps after the switch run in a set order:
        /// payment fallback, taxation system, section, menu, tracking, removal type, prices.
        /// </summary>
        public ReturnProductsModel(ICashRegister cashRegister, IClosedOrderBaseModel order, bool isBuyChequeMode = false)
        {
            if (cashRegister == null)
                throw new ArgumentNullException(nameof(cashRegister));
            // When the VAT invoice service is missing, the '== true' comparison makes the
            // organization details area hidden instead of throwing.
            var vatInvoiceService = Services.VatInvoice;
            IsOrganizationDetailsVisible = vatInvoiceService?.IsNeedShowOrganizationDetailsOnly == true
                                           && vatInvoiceService.IsEInvoiceEnabled == false;
            CashRegister = cashRegister;
            IsBuyChequeMode = isBuyChequeMode;
            BuyChequeType = FfdDocumentType.Buy;
            // Filled from the order when there is one. Otherwise it stays null and falls back
            // later to the section of the group's default table.
            IRestaurantSection section = null;
            if (order != null)
            {
                CurrentOrderInfo = new OrderIdAndNum(order.Id, order.Number);
                CloseTime = order.CloseTime;
                section = order.RestaurantSection;
                OrderType = order.OrderType;
                Order = order;
                // Order returns start with write-off on, while an empty return keeps the default
                // false. Setting it here already runs the change callback, and InitRemovalType is
                // called again after tracking starts.
                WithWriteOff = true;
                // This flag is shared across all lines. It causes only the unit right after a
                // flagged first unit to be treated as not returnable.
                var markNextItemAsReturned = false;
                // This is a starting value. Each order branch below overwrites it from the order
                // data.
                var isVatIncluded = ServiceFactory.Instance.Config.IncludeNdsInDishPrice;
                // Only the closed-order branch uses this. It remembers the most recent dish line
                // so that modifiers built afterwards can point to it as their parent.
                IReturnProductItem lastParent = null;
                switch (order)
                {
                    case IPastOrderModel pastOrderModel:
                        CafeSessionNumber = pastOrderModel.CafeSessionNumber;
                        GroupOrderInfo = pastOrderModel.PastOrder.GroupOrder != null
                            ? new OrderIdAndNum(pastOrderModel.PastOrder.GroupOrder.OrderId, pastOrderModel.PastOrder.GroupOrder.OrderNum)
                            : null;
                        Storned = (pastOrderModel.PastOrder.Storned ?? false) || pastOrderModel.PastOrder.GroupPastOrders
                            .Any(o => o.SourceOrder?.OrderId == pastOrderModel.PastOrder.OrderId);
                        // Only main dishes drive this loop. Their modifiers are reached through
                        // the items that follow each dish in the list.
                        foreach (var itemMainDish in pastOrderModel.Items.Where(item => item.IsMainDish))
                        {
                            // The VAT mode is taken from each main dish, so a modifier uses the
                            // mode of the dish it follows.
                            isVatIncluded = itemMainDish.VatInPrice;
                            // The product comes from the shared catalogue by id, so the return
                            // line shows the current catalogue product for the dish.
                            var product = ModelFactory.AllProducts.GetProduct(itemMainDish.Product.Id);
                            // A main dish's modifiers are the items that follow it up to the next
                            // main dish. IndexOf finds only the first equal item.
                            var amountIndependentProducts = pastOrderModel.Items
                                    .Skip(pastOrderModel.Items.IndexOf(itemMainDish) + 1)
                                    .TakeWhile(temp => !temp.IsMainDish)
                                    .ToList();
                            // Whole amounts are split into one return line per unit, so units can
                            // be returned one by one. Fractional amounts stay as a single line.
                            if (itemMainDish.Amount.IsIntegral())
                            {
                                for (var i = 0; i < itemMainDish.Amount; i++)
                                {
                                    // The item id is passed both as the line id and as its source
                                    // event id, along with how much of the dish was already
                                    // returned.
                                    var mainDish = ModelFactory.GetReturnProduct(itemMainDish.Id, product, itemMainDish.ProductSize, itemMainDish.Id, itemMainDish.AmountReturned);
                                    bool canReturn;
                                    // The first unit stays returnable if it was returned while an
                                    // amount-independent modifier was not. The next unit is then
                                    // blocked to make up for it.
                                    if (i == 0 && (itemMainDish.AmountReturned > 0)
                                        && amountIndependentProducts.Where(item => item.Product.AmountIndependentOfParentAmount)
                                            .Any(model => model.AmountReturned == 0))
                                    {
                                        canReturn = markNextItemAsReturned = true;
                                    }
                                    else if (markNextItemAsReturned)
                                    {
                                        canReturn = markNextItemAsReturned = false;
                                    }
                                    else
                                    {
                                        // Units up to the returned count are shown as already
                                        // returned. For example, with 1 returned, unit 0 is
                                        // blocked and unit 1 is open.
                                        canReturn = itemMainDish.AmountReturned < (i + 1);
                                    }

                                    // initialItem is true only for unit 0, so only that unit gets
                                    // the rounding correction from GetItemTaxData.
                                    var taxData = GetItemTaxData(itemMainDish, i == 0);
                                    // Each unit line has amount 1 and payable amount 1, so its
                                    // open price starts as the dish price before the
                                    // VAT-and-discount extra is added.
                                    FillProductItemParams(
                                        mainDish,
                                        decimal.One,
                                        decimal.One,
                                        itemMainDish.Price,
                                        canReturn,
                                        true,
                                        taxData.VatSum,
                                        taxData.DiscountAndVat,
                                        isVatIncluded,
                                        taxData.Discount,
                                        taxData.LocalTaxes,
                                        taxData.TaxCorrection);
                                    AddProduct(mainDish);

                                    // Amount-independent modifiers are added once, under the first
                                    // unit, with their full amount.
                                    if (i == 0)
                                    {
                                        // These modifiers stay returnable while any of their
                                        // amount is left, whatever the state of the unit they hang
                                        // under, and the first unit line is their parent.
                                        amountIndependentProducts.Where(item => item.Product.AmountIndependentOfParentAmount)
                                            .ForEach(item =>
                                            {
                                                var modifier = new ReturnProductItem(
                                                    item.Id,
                                                    ModelFactory.AllProducts.GetProduct(item.Product.Id),
                                                    item.ProductSize,
                                                    item.Id,
                                                    item.AmountReturned);
                                                var modifierTaxData = GetItemTaxData(item, i == 0);
                                                FillProductItemParams(
                                                    modifier,
                                                    item.Amount,
                                                    item.PayableAmount,
                                                    item.Price,
                                                    item.AmountReturned < item.Amount,
                                                    false,
                                                    item.VatSum,
                                                    modifierTaxData.DiscountAndVat,
                                                    isVatIncluded,
                                                    modifierTaxData.Discount,
                                                    item.LocalTaxes,
                                                    null,
                                                    mainDish);
                                                AddProduct(modifier);
                                            });
                                        // They are removed here so that later units do not add
                                        // them again.
                                        amountIndependentProducts.RemoveAll(item => item.Product.AmountIndependentOfParentAmount);
                                    }

                                    // Every remaining modifier is added under each unit with its
                                    // amount, payable amount and VAT divided by the dish amount.
                                    // For example, a modifier of amount 6 on a dish of amount 3
                                    // gets 2 per unit line and takes that unit's canReturn.
                                    amountIndependentProducts.ForEach(item =>
                                    {
                                        var modifier = new ReturnProductItem(
                                            item.Id,
                                            ModelFactory.AllProducts.GetProduct(item.Product.Id),
                                            item.ProductSize,
                                            item.Id,
                                            item.AmountReturned);
                                        var modifierTaxData = GetItemTaxData(item, i == 0);
                                        FillProductItemParams(
                                            modifier,
                                            item.Amount / itemMainDish.Amount,
                                            item.PayableAmount / itemMainDish.Amount,
                                            item.Price,
                                            canReturn,
                                            false,
                                            CurrencyHelper.CurrencySpecificFractionalMoneyRound(item.VatSum / itemMainDish.Amount, false),
                                            modifierTaxData.DiscountAndVat,
                                            isVatIncluded,
                                            modifierTaxData.Discount,
                                            modifierTaxData.LocalTaxes,
                                            modifierTaxData.TaxCorrection,
                                            mainDish);
                                        AddProduct(modifier);
                                    });
                                }
                            }
                            else
                            {
                                // A fractional dish becomes one line with its full amount and
                                // payable amount. It is returnable only when the item has no sale
                                // events.
                                var mainDish = ModelFactory.GetReturnProduct(itemMainDish.Id, product, itemMainDish.ProductSize, itemMainDish.Id, itemMainDish.AmountReturned);
                                var taxData = GetItemTaxData(itemMainDish, false);
                                FillProductItemParams(
                                    mainDish,
                                    itemMainDish.Amount,
                                    itemMainDish.PayableAmount,
                                    itemMainDish.Price,
                                    !itemMainDish.ItemSaleEvents.Any(),
                                    true,
                                    itemMainDish.VatSum,
                                    taxData.DiscountAndVat,
                                    isVatIncluded,
                                    taxData.Discount,
                                    taxData.LocalTaxes);
                                AddProduct(mainDish);

                                // Every following modifier is added once with its full amount and
                                // the same returnability as the dish. There is no split into
                                // independent and dependent modifiers here.
                                amountIndependentProducts.ForEach(item =>
                                {
                                    var modifier = new ReturnProductItem(
                                        item.Id,
                                        ModelFactory.AllProducts.GetProduct(item.Product.Id),
                                        item.ProductSize,
                                        item.Id,
                                        item.AmountReturned);
                                    var modifierTaxData = GetItemTaxData(item, false);
                                    FillProductItemParams(
                                        modifier,
                                        item.Amount,
                                        item.PayableAmount,
                                        item.Price,
                                        !itemMainDish.ItemSaleEvents.Any(),
                                        false,
                                        item.VatSum,
                                        modifierTaxData.DiscountAndVat,
                                        isVatIncluded,
                                        modifierTaxData.Discount,
                                        modifierTaxData.LocalTaxes,
                                        null,
                                        mainDish);
                                    AddProduct(modifier);
                                });
                            }
                        }
                        // Payments are grouped by type, so several payments of the same type count
                        // as one.
                        var payments = pastOrderModel.Payments.GroupBy(x => x.PaymentType).ToList();
                        // A refund payment type is preselected only when the order was paid with
                        // exactly one type. It must be allowed for returns and not deleted, but it
                        // is always kept as the initial payment type.
                        if (payments.Count == 1)
                        {
                            // Single is safe here because the count was checked to be exactly 1.
                            var payment = payments.Single().Key;
                            if (Services.Payment.IsAvailableForReturnProducts(payment) && !payment.Deleted)
                                PaymentType = payment;
                            InitialPaymentType = payment;
                        }
                        break;
                    // Closed orders are rebuilt from the order entity. Prices, discounts and taxes
                    // are fixed first, and every line then reads them through indexers keyed by
                    // order item or component.
                    case IClosedOrderInfoModel closedOrderModel:
                        CafeSessionNumber = closedOrderModel.CafeSessionNumber;
                        // When the order has no group, the order itself is used as its own group.
                        GroupOrderInfo = closedOrderModel.BaseOrder.GroupOrderInfo ?? new OrderIdAndNum(closedOrderModel.Id, closedOrderModel.Number);
                        Storned = closedOrderModel.BaseOrder.IsStorned();

                        var orderPrices = ServiceFactory.Instance.PriceList.GetFixedOrderPrices(closedOrderModel.BaseOrder);
                        // The list is materialised once, so the same discount set is passed to
                        // every GetDiscountSums call below.
                        var discounts = ServiceFactory.Instance.Discounts.ApplyOrGetFixedDiscounts(closedOrderModel.BaseOrder, orderPrices).ToList(); //dont remove ToList
                        // Taxes are computed from the same prices and discount list, so VAT and
                        // local taxes match the discounted sums.
                        var orderTaxes = ServiceFactory.Instance.PriceList.GetFixedOrderTaxes(closedOrderModel.BaseOrder, orderPrices, discounts);
                        // Unlike past orders, the included-VAT mode comes from the order as a
                        // whole and applies to every line.
                        isVatIncluded = closedOrderModel.BaseOrder.IsTaxIncluded(OrderTaxTypeIncluded.Vat);

                        // Grouping by both the type and its base type means one payment type
                        // recorded under two base types counts as two groups, and then nothing is
                        // preselected.
                        var closedPayments = closedOrderModel.BaseOrder.Payments.GroupBy(x => new { x.Type, x.BaseType }).ToList();
                        if (closedPayments.Count == 1)
                        {
                            var payment = closedPayments.Single().Key.Type;
                            if (Services.Payment.IsAvailableForReturnProducts(payment) && !payment.Deleted)
                                PaymentType = payment;
                            InitialPaymentType = payment;
                        }

                        // Deleted order items never become return lines.
                        foreach (var closedOrderItem in closedOrderModel.BaseOrder.Items.Where(item => !item.IsDeleted()))
                        {
                            // The returned amount comes from the matching view item. Without a
                            // match it is 0.
                            var itemSaleableModel = closedOrderModel.Items.FirstOrDefault(model =>
                                (model as IClosedOrderItemSaleableModel)?.Id == closedOrderItem.Id) as IClosedOrderItemSaleableModel;
                            var amountReturned = itemSaleableModel?.AmountReturned ?? 0;
                            // Each case below assigns this. The compound case also reassigns it
                            // from inside its local function.
                            IReturnProductItem item = null;

                            switch (closedOrderItem)
                            {
                                case IProductOrderItem productItem:
                                {
                                    // The two sums come back per item. Their total, divided by the
                                    // amount, becomes the per-unit discount passed to
                                    // FillProductItemParams.
                                    var (discountSum, extraDiscountSum) = Services.Orders.GetDiscountSums(closedOrderModel.BaseOrder, productItem, discounts);
                                    // The first copy of the local taxes covers the whole line. The
                                    // integral path replaces it with a per-unit copy.
                                    var localTaxes = new ClosedOrderItemLocalTaxes(productItem.FixedLocalTaxes, null);
                                    ReturnProductTaxCorrection taxCorrection = null;
                                    // This starting value only matters for the fractional path.
                                    // The per-unit loop works out canReturn again for each unit.
                                    var canReturn = amountReturned < productItem.Amount;
                                    // The discount sum is spread per unit. A zero amount gives 0
                                    // instead of dividing by zero.
                                    var vatAndDiscountExtra = productItem.Amount != 0 ? (discountSum + extraDiscountSum) / productItem.Amount : 0;

                                    item = ModelFactory.GetReturnProduct(productItem.Id, ModelFactory.AllProducts.GetProduct(productItem.Dish.Id),
                                        productItem.ProductSize, productItem.ItemSaleEventId, amountReturned);
                                    // The template takes the line's VAT total and the gap between
                                    // the price with VAT and the price as its VAT-and-discount
                                    // extra.
                                    FillProductItemParams(item, productItem.Amount, orderPrices[productItem].PayableAmount, orderPrices[productItem].Price,
                                        canReturn,
                                        true,
                                        orderTaxes[productItem].VatSum.Total, orderTaxes[productItem].PriceWithVat - orderPrices[productItem].Price,
                                        isVatIncluded, vatAndDiscountExtra, localTaxes);
                                    // For a fractional dish this remains the parent of its
                                    // modifiers. In the integral path the per-unit lines use
                                    // mainDish as their parent instead.
                                    lastParent = item;

                                    // From here on, the whole-line item is used only as a template
                                    // for per-unit copies and is never added itself.
                                    if (item.Amount.IsIntegral())
                                    {
                                        // Local taxes are rescaled to one unit for the per-unit
                                        // copies.
                                        localTaxes = new ClosedOrderItemLocalTaxes(productItem.FixedLocalTaxes?.SetAmount(decimal.One), null);
                                        // One unit line is built for each whole unit. With amount
                                        // 3 the loop gives units 0, 1 and 2.
                                        for (var i = 0; i < item.Amount; i++)
                                        {
                                            if (i == 0 && (amountReturned > 0)
                                                && productItem.ChoiceBindingEntries.Where(m => m.IsAmountIndependentOfParentAmount() && !m.IsDeleted())
                                                    .Any(modificator =>
                                                    {
                                                        var model = closedOrderModel.Items.FirstOrDefault(itemModel => (itemModel as IClosedOrderItemSaleableModel)?.Id == modificator.Id)
                                                            as IClosedOrderItemSaleableModel;
                                                        if (model == null) return false;
                                                        return model.AmountReturned == 0;
                                                    }))
                                            {
                                                canReturn = markNextItemAsReturned = true;
                                            }
                                            else if (markNextItemAsReturned)
                                            {
                                                canReturn = markNextItemAsReturned = false;
                                            }
                                            else
                                            {
                                                canReturn = amountReturned < (i + 1);
                                            }

                                            // Each unit copy takes the product, size and source
                                            // event id of the template, together with the line's
                                            // returned amount.
                                            var mainDish = new ReturnProductItem(item.Id, item.Product, item.ProductSize,
                                                item.SourceEventId, amountReturned);

                                            var price = orderPrices[productItem].Price;
                                            // The difference between the price with VAT and the
                                            // plain price is used as the open-price extra for each
                                            // unit.
                                            var allSubtract = orderTaxes[productItem].PriceWithVat - price;
                                            // Only the first unit of a multi-unit line carries the
                                            // rounding correction.
                                            if (i == 0 && (item.Amount != 1))
                                            {
                                                taxCorrection = GetTaxCorrection(orderPrices[productItem].PayableAmount,
                                                    orderTaxes[productItem].VatSum, orderTaxes[productItem].LocalTaxes, isVatIncluded);
                                            }
                                            else
                                            {
                                                taxCorrection = null;
                                            }

                                            // Unit lines take the per-unit VAT (Single). The
                                            // correction, when present, adds the rounding
                                            // remainder on unit 0.
                                            FillProductItemParams(mainDish, decimal.One, decimal.One, price, canReturn,
                                                true,
                                                orderTaxes[productItem].VatSum.Single, allSubtract,
                                                isVatIncluded, vatAndDiscountExtra, localTaxes, taxCorrection);
                                            AddProduct(mainDish);
                                            // Amount-independent modifiers are added under the
                                            // first unit only, and they keep their full amount.
                                            if (i == 0)
                                            {
                                                productItem.ChoiceBindingEntries
                                                    .Where(m => m.IsAmountIndependentOfParentAmount() && !m.IsDeleted())
                                                    .ForEach(m =>
                                                    {
                                                        var modificator = closedOrderModel.Items.FirstOrDefault(model => (model as IClosedOrderItemSaleableModel)?.Id == m.Id)
                                                            as IClosedOrderItemSaleableModel;

                                                        // The line's returned amount is passed here, not the
                                                        // modifier's own. The modifier's own returned amount
                                                        // is used only for modCanReturn.
                                                        var mod = ModelFactory.GetReturnProduct(m.Id,
                                                            ModelFactory.AllProducts.GetProduct(m.Dish.Id),
                                                            null, m.ItemSaleEventId, amountReturned);
                                                        // A zero-amount modifier is always returnable.
                                                        var modCanReturn = m.Amount == 0 || modificator?.AmountReturned < m.Amount;
                                                        var modLocalTaxes = new ClosedOrderItemLocalTaxes(m.FixedLocalTaxes, null);
                                                        var (modDiscountSum, modExtraDiscountSum) = Services.Orders.GetDiscountSums(closedOrderModel.BaseOrder, m,
                                                            discounts);

                                                        var itemVatAndDiscountExtra = m.Amount != 0
                                                            ? (modDiscountSum + modExtraDiscountSum) / m.Amount
                                                            : 0;

                                                        // The VAT total is used unless the modifier amount
                                                        // is exactly 1, in which case the per-unit VAT is
                                                        // used.
                                                        var itemVatSum = m.Amount != 1
                                                            ? orderTaxes[m].VatSum.Total
                                                            : orderTaxes[m].VatSum.Single;

                                                        FillProductItemParams(mod, m.Amount, orderPrices[m].PayableAmount, orderPrices[m].Price,
                                                            modCanReturn,
                                                            false,
                                                            itemVatSum, orderTaxes[m].PriceWithVat - orderPrices[m].Price,
                                                            isVatIncluded, itemVatAndDiscountExtra, modLocalTaxes, null, mainDish);
                                                        AddProduct(mod);
                                                    });
                                            }
                                            // Dependent modifiers are added under every unit and
                                            // share that unit's canReturn.
                                            productItem.ChoiceBindingEntries
                                                .Where(m => !m.IsAmountIndependentOfParentAmount() && !m.IsDeleted())
                                                .ForEach(m =>
                                                {
                                                    var mod = ModelFactory.GetReturnProduct(m.Id,
                                                        ModelFactory.AllProducts.GetProduct(m.Dish.Id),
                                                        null, m.ItemSaleEventId, amountReturned);
                                                    // For example, 6 modifiers on a dish of amount 3
                                                    // gives 2 per unit.
                                                    var curModifAmount = m.Amount / item.Amount;
                                                    var modLocalTaxes = new ClosedOrderItemLocalTaxes(m.FixedLocalTaxes?.SetAmount(curModifAmount), null);
                                                    var (modDiscountSum, modExtraDiscountSum) = Services.Orders.GetDiscountSums(closedOrderModel.BaseOrder, m,
                                                        discounts);

                                                    var itemVatAndDiscountExtra = m.Amount != 0
                                                        ? (modDiscountSum + modExtraDiscountSum) / m.Amount
                                                        : 0;

                                                    // When the per-unit amount is not exactly 1, the VAT
                                                    // total is used, not the per-unit VAT.
                                                    var itemVatSum = curModifAmount != 1
                                                        ? orderTaxes[m].VatSum.Total
                                                        : orderTaxes[m].VatSum.Single;

                                                    // Only unit 0 gets a correction, and only for
                                                    // modifiers whose amount is not 1. Every later unit
                                                    // sets taxCorrection back to null.
                                                    if (i == 0 && (m.Amount != 1))
                                                    {
                                                        taxCorrection = GetTaxCorrection(orderPrices[m].PayableAmount, orderTaxes[m].VatSum,
                                                            orderTaxes[m].LocalTaxes, isVatIncluded);
                                                    }
                                                    else
                                                    {
                                                        taxCorrection = null;
                                                    }

                                                    // The payable amount is divided by the dish amount
                                                    // just like the modifier amount, so the unit price
                                                    // in FillProductItemParams stays the same.
                                                    FillProductItemParams(mod, curModifAmount, orderPrices[m].PayableAmount / item.Amount,
                                                        orderPrices[m].Price, canReturn,
                                                        false,
                                                        itemVatSum, orderTaxes[m].PriceWithVat - orderPrices[m].Price,
                                                        isVatIncluded, itemVatAndDiscountExtra, modLocalTaxes, taxCorrection, mainDish);
                                                    AddProduct(mod);
                                                });
                                        }
                                    }
                                    else
                                    {
                                        // Modifiers of a fractional dish take its return state and
                                        // are linked to it as their parent.
                                        var canReturnItem = item.CanReturnItem;
                                        // The fractional line is added unchanged with its full
                                        // amount, since no per-unit copies are made.
                                        AddProduct(item);

                                        // Every non-deleted modifier is added here, independent or
                                        // not, because a fractional dish is not split into units.
                                        foreach (var m in productItem.ChoiceBindingEntries.Where(entry => !entry.IsDeleted()))
                                        {
                                            // The item variable is reused for each modifier, while
                                            // lastParent still points to the dish.
                                            item = ModelFactory.GetReturnProduct(m.Id,
                                                ModelFactory.AllProducts.GetProduct(m.Dish.Id),
                                                null, m.ItemSaleEventId, amountReturned);
                                            // Local taxes are set to the modifier's own full
                                            // amount.
                                            var modLocalTaxes = new ClosedOrderItemLocalTaxes(m.FixedLocalTaxes?.SetAmount(m.Amount), null);

                                            var (modDiscountSum, modExtraDiscountSum) = Services.Orders.GetDiscountSums(closedOrderModel.BaseOrder, m,
                                                discounts);

                                            var itemVatAndDiscountExtra = m.Amount != 0
                                                ? (modDiscountSum + modExtraDiscountSum) / m.Amount
                                                : 0;

                                            var salePriceWithVatSubtract = orderTaxes[m].PriceWithVat - orderPrices[m].Price;
                                            var itemVatSum = m.Amount != 1
                                                ? orderTaxes[m].VatSum.Total
                                                : orderTaxes[m].VatSum.Single;

                                            FillProductItemParams(item, m.Amount,
                                                orderPrices[m].PayableAmount,
                                                orderPrices[m].Price,
                                                canReturnItem,
                                                false, itemVatSum, salePriceWithVatSubtract, isVatIncluded, itemVatAndDiscountExtra,
                                                modLocalTaxes, null, lastParent);
                                            AddProduct(item);
                                        }
                                    }
                                    break;
                                }
                                // A time-pay service becomes one line with its full amount. It has
                                // no modifiers, no per-unit split and no rounding correction.
                                case ITimePayServiceOrderItem serviceOrderItem:
                                    {
                                        var (discountSum, extraDiscountSum) = Services.Orders.GetDiscountSums(closedOrderModel.BaseOrder, serviceOrderItem,
                                            discounts);

                                        // The local taxes are set to the item's full amount before
                                        // they are attached.
                                        var localTaxes = new ClosedOrderItemLocalTaxes(serviceOrderItem.FixedLocalTaxes?.SetAmount(serviceOrderItem.Amount), null);
                                        var itemVatAndDiscountExtra = serviceOrderItem.Amount != 0
                                           ? (discountSum + extraDiscountSum) / serviceOrderItem.Amount
                                           : 0;

                                        var itemVatSum = serviceOrderItem.Amount != 1
                                            ? orderTaxes[serviceOrderItem].VatSum.Total
                                            : orderTaxes[serviceOrderItem].VatSum.Single;
                                        item = ModelFactory.GetReturnProduct(serviceOrderItem.Id, ModelFactory.AllProducts.GetProduct(serviceOrderItem.Dish.Id),
                                            null, serviceOrderItem.ItemSaleEventId, amountReturned);

                                        // Returnability is read from the returned amount already
                                        // stored on the item, which came from amountReturned.
                                        FillProductItemParams(item, serviceOrderItem.Amount, orderPrices[serviceOrderItem].PayableAmount,
                                            orderPrices[serviceOrderItem].Price, item.AmountReturned < serviceOrderItem.Amount, true, itemVatSum,
                                            orderTaxes[serviceOrderItem].PriceWithVat - orderPrices[serviceOrderItem].Price, isVatIncluded, itemVatAndDiscountExtra, localTaxes);
                                        AddProduct(item);
                                        break;
                                    }
                                default:
                                {
                                    // Any item that is neither a product nor a time-pay service
                                    // must be a compound item. Otherwise this cast throws.
                                    var compoundItem = (ICompoundOrderItem)closedOrderItem;
                                    // Split means the compound item has a second component. That
                                    // decides whether collectOrderItemModels builds per-unit lines
                                    // or one line per half.
                                    var isSplitted = compoundItem.SecondaryComponent != null;

                                    // A split compound item is built once per half, and each half
                                    // gets its own line. An unsplit item is expanded per unit of
                                    // the primary component.
                                    void collectOrderItemModels(ICompoundItemComponent component, IReadOnlyList<IChoiceBindingEntry> amountIndependentCommonModifiers)
                                    {
                                        // In the unsplit path this is recomputed for each unit. In
                                        // the split path it is the value for the whole half. It is
                                        // compared with the amount returned before any
                                        // reassignment inside this call.
                                        var canReturn = amountReturned < component.Amount;
                                        ReturnProductTaxCorrection taxCorrection = null;
                                        if (!isSplitted)
                                        {
                                            // The loop runs over the primary component's amount.
                                            // Unsplit items reach this code only for the primary
                                            // component.
                                            for (var i = 0; i < compoundItem.PrimaryComponent.Amount; i++)
                                            {
                                                // The returned amount is read again for each unit,
                                                // because the split branch may have replaced it.
                                                amountReturned = itemSaleableModel?.AmountReturned ?? 0;
                                                // Every unit line uses the compound item's id, with
                                                // the component's dish and sale event.
                                                item = ModelFactory.GetReturnProduct(compoundItem.Id,
                                                    ModelFactory.AllProducts.GetProduct(component.Dish.Id), compoundItem.ProductSize,
                                                    component.ItemSaleEventId, amountReturned);

                                                if (i == 0 && (amountReturned > 0)
                                                    && amountIndependentCommonModifiers.Any(modificator =>
                                                    {
                                                        var model = closedOrderModel.Items.FirstOrDefault(itemModel =>
                                                            (itemModel as IClosedOrderItemSaleableModel)?.Id == modificator.Id)
                                                                as IClosedOrderItemSaleableModel;
                                                        if (model == null) return false;
                                                        return model.AmountReturned == 0;
                                                    }))
                                                {
                                                    canReturn = markNextItemAsReturned = true;
                                                }
                                                else if (markNextItemAsReturned)
                                                {
                                                    canReturn = markNextItemAsReturned = false;
                                                }
                                                else
                                                {
                                                    canReturn = amountReturned < (i + 1);
                                                }

                                                // Discounts are fetched for the component rather
                                                // than for the whole compound item.
                                                var (discount, extraDiscount) = Services.Orders.GetDiscountSums(closedOrderModel.BaseOrder, component,
                                                    discounts);

                                                // Local taxes are scaled to one unit for each unit
                                                // line.
                                                var localTaxes = new ClosedOrderItemLocalTaxes(component.FixedLocalTaxes?.SetAmount(decimal.One), null);
                                                var vAndDExtra = component.Amount != 0
                                                    ? (discount + extraDiscount) / component.Amount
                                                    : 0;

                                                if (i == 0 && (compoundItem.PrimaryComponent.Amount != 1))
                                                {
                                                    taxCorrection = GetTaxCorrection(orderPrices[component].PayableAmount,
                                                        orderTaxes[component].VatSum, orderTaxes[component].LocalTaxes, isVatIncluded);
                                                }
                                                else
                                                {
                                                    taxCorrection = null;
                                                }

                                                // Like product units, each line has amount 1 with
                                                // per-unit VAT. This becomes the parent for the
                                                // modifiers added after it.
                                                FillProductItemParams(item, decimal.One, decimal.One, orderPrices[component].Price, canReturn,
                                                    true, orderTaxes[component].VatSum.Single,
                                                    orderTaxes[component].PriceWithVat - orderPrices[component].Price,
                                                    isVatIncluded, vAndDExtra, localTaxes, taxCorrection);
                                                lastParent = item;

                                                AddProduct(item);

                                                if (i == 0)
                                                {
                                                    // These modifiers keep their full amount, appear
                                                    // only under unit 0, and take that unit's canReturn.
                                                    foreach (var m in amountIndependentCommonModifiers)
                                                    {
                                                        var mod = ModelFactory.GetReturnProduct(m.Id,
                                                            ModelFactory.AllProducts.GetProduct(m.Dish.Id),
                                                            null, m.ItemSaleEventId, amountReturned);
                                                        var modLocalTaxes = new ClosedOrderItemLocalTaxes(m.FixedLocalTaxes, null);
                                                        var (discountSum, extraDiscountSum) = Services.Orders.GetDiscountSums(closedOrderModel.BaseOrder, m,
                                                            discounts);
                                                        var itemVatAndDiscountExtra = m.Amount != 0
                                                            ? (discountSum + extraDiscountSum) / m.Amount
                                                            : 0;

                                                        var itemVatSum = m.Amount != 1
                                                            ? orderTaxes[m].VatSum.Total
                                                            : orderTaxes[m].VatSum.Single;

                                                        FillProductItemParams(mod, m.Amount, orderPrices[m].PayableAmount,
                                                            orderPrices[m].Price, canReturn,
                                                            false,
                                                            itemVatSum, orderTaxes[m].PriceWithVat - orderPrices[m].Price,
                                                            isVatIncluded, itemVatAndDiscountExtra, modLocalTaxes, null, lastParent);
                                                        AddProduct(mod);
                                                    }
                                                }

                                                // Only dependent common modifiers are spread per
                                                // unit here. The independent ones went to the first
                                                // unit above.
                                                foreach (var m in compoundItem.CommonModifiers.Where(entry => !entry.IsAmountIndependentOfParentAmount() && !entry.IsDeleted()))
                                                {
                                                    // Common modifiers are divided by the total compound
                                                    // amount, not the component amount.
                                                    var curModifAmount = m.Amount / compoundItem.GetAmount();
                                                    var mod = ModelFactory.GetReturnProduct(m.Id,
                                                        ModelFactory.AllProducts.GetProduct(m.Dish.Id),
                                                        null, m.ItemSaleEventId, amountReturned);
                                                    var modLocalTaxes = new ClosedOrderItemLocalTaxes(m.FixedLocalTaxes?.SetAmount(curModifAmount), null);
                                                    var (discountSum, extraDiscountSum) = Services.Orders.GetDiscountSums(closedOrderModel.BaseOrder, m,
                                                        discounts);
                                                    var itemVatAndDiscountExtra = m.Amount != 0
                                                        ? (discountSum + extraDiscountSum) / m.Amount
                                                        : 0;

                                                    var itemVatSum = curModifAmount != 1
                                                        ? orderTaxes[m].VatSum.Total
                                                        : orderTaxes[m].VatSum.Single;

                                                    // The first unit takes the correction for the common
                                                    // modifier's rounding across its split share.
                                                    if (i == 0 && (m.Amount != 1))
                                                    {
                                                        // The modifier's taxes are scaled to its per-unit
                                                        // share so that GetCommonModifierTaxCorrection can
                                                        // compare them against the totals.
                                                        var splittedTaxes = orderTaxes[m].LocalTaxes?.SetAmount(curModifAmount);
                                                        taxCorrection = GetCommonModifierTaxCorrection(orderPrices[m].PayableAmount, orderTaxes[m].VatSum,
                                                            orderTaxes[m].LocalTaxes, splittedTaxes, isVatIncluded);
                                                    }
                                                    else
                                                    {
                                                        taxCorrection = null;
                                                    }

                                                    FillProductItemParams(mod, curModifAmount, orderPrices[m].PayableAmount / compoundItem.GetAmount(),
                                                        orderPrices[m].Price, canReturn,
                                                        false,
                                                        itemVatSum, orderTaxes[m].PriceWithVat - orderPrices[m].Price,
                                                        isVatIncluded, itemVatAndDiscountExtra, modLocalTaxes, taxCorrection, lastParent);
                                                    AddProduct(mod);
                                                }

                                                // The component's own dependent modifiers are also
                                                // divided by the compound item's total amount.
                                                foreach (var m in component.Modifiers.Where(entry => !entry.IsAmountIndependentOfParentAmount() && !entry.IsDeleted()))
                                                {
                                                    var curModifAmount = m.Amount / compoundItem.GetAmount();
                                                    var mod = ModelFactory.GetReturnProduct(m.Id,
                                                        ModelFactory.AllProducts.GetProduct(m.Dish.Id),
                                                        null, m.ItemSaleEventId, amountReturned);
                                                    var modLocalTaxes = new ClosedOrderItemLocalTaxes(m.FixedLocalTaxes?.SetAmount(curModifAmount), null);
                                                    var (discountSum, extraDiscountSum) = Services.Orders.GetDiscountSums(closedOrderModel.BaseOrder, m,
                                                        discounts);
                                                    var itemVatAndDiscountExtra = m.Amount != 0
                                                        ? (discountSum + extraDiscountSum) / m.Amount
                                                        : 0;

                                                    var itemVatSum = curModifAmount != 1
                                                        ? orderTaxes[m].VatSum.Total
                                                        : orderTaxes[m].VatSum.Single;

                                                    if (i == 0 && (m.Amount != 1))
                                                    {
                                                        taxCorrection = GetTaxCorrection(orderPrices[m].PayableAmount, orderTaxes[m].VatSum,
                                                            orderTaxes[m].LocalTaxes, isVatIncluded);
                                                    }
                                                    else
                                                    {
                                                        taxCorrection = null;
                                                    }

                                                    FillProductItemParams(mod, curModifAmount, orderPrices[m].PayableAmount / compoundItem.GetAmount(),
                                                        orderPrices[m].Price, canReturn,
                                                        false,
                                                        itemVatSum, orderTaxes[m].PriceWithVat - orderPrices[m].Price,
                                                        isVatIncluded, itemVatAndDiscountExtra, modLocalTaxes, taxCorrection, lastParent);
                                                    AddProduct(mod);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // This reassigns the outer itemSaleableModel and
                                            // amountReturned, which belong to the enclosing loop.
                                            // The unsplit path reads them again for that reason.
                                            itemSaleableModel = closedOrderModel.Items.FirstOrDefault(model =>
                                                (model as IClosedOrderItemSaleableModel)?.Id == component.Id) as IClosedOrderItemSaleableModel;
                                            amountReturned = itemSaleableModel?.AmountReturned ?? 0;
                                            item = ModelFactory.GetReturnProduct(compoundItem.Id,
                                                ModelFactory.AllProducts.GetProduct(component.Dish.Id), compoundItem.ProductSize,
                                                component.ItemSaleEventId, amountReturned);
                                            // In a split item, each half takes half of every
                                            // common modifier's amount and sum.
                                            var half = 0.5m;

                                            // Discounts and taxes are taken for this half's
                                            // component only.
                                            var (discount, extraDiscount) = Services.Orders.GetDiscountSums(closedOrderModel.BaseOrder, component,
                                                discounts);
                                            // Local taxes keep the component's full amount,
                                            // because each half is a single line.
                                            var localTaxes = new ClosedOrderItemLocalTaxes(component.FixedLocalTaxes?.SetAmount(component.Amount), null);
                                            var vAndDExtra = component.Amount != 0
                                                ? (discount + extraDiscount) / component.Amount
                                                : 0;

                                            // The VAT total is used unless the component amount is
                                            // exactly 1.
                                            var vatSum = component.Amount != 1
                                                ? orderTaxes[component].VatSum.Total
                                                : orderTaxes[component].VatSum.Single;

                                            // Each half becomes one line with its full amount and
                                            // no correction, and it becomes the parent of the
                                            // modifiers that follow.
                                            FillProductItemParams(item, component.Amount, orderPrices[component].PayableAmount, orderPrices[component].Price,
                                                canReturn,
                                                true,
                                                vatSum, orderTaxes[component].PriceWithVat - orderPrices[component].Price,
                                                isVatIncluded, vAndDExtra, localTaxes, null);
                                            lastParent = item;

                                            AddProduct(item);

                                            // All non-deleted common modifiers are added under
                                            // each half at half their amount and half their
                                            // payable sum, whether they are independent or not.
                                            foreach (var m in compoundItem.CommonModifiers.Where(entry => !entry.IsDeleted()))
                                            {
                                                item = ModelFactory.GetReturnProduct(m.Id,
                                                    ModelFactory.AllProducts.GetProduct(m.Dish.Id),
                                                    null, m.ItemSaleEventId, amountReturned);
                                                var (discountSum, extraDiscountSum) = Services.Orders.GetDiscountSums(closedOrderModel.BaseOrder, m,
                                                    discounts);
                                                var itemVatAndDiscountExtra = m.Amount != 0
                                                    ? (discountSum + extraDiscountSum) / m.Amount
                                                    : 0;
                                                var modLocalTaxes = new ClosedOrderItemLocalTaxes(m.FixedLocalTaxes?.SetAmount(m.Amount * half), null);

                                                var salePriceWithVatSubtract = orderTaxes[m].PriceWithVat - orderPrices[m].Price;

                                                // This uses greater-than rather than not-equal, so a
                                                // half amount below 1 takes the per-unit VAT.
                                                var itemVatSum = m.Amount * half > 1
                                                    ? orderTaxes[m].VatSum.Total
                                                    : orderTaxes[m].VatSum.Single;
                                                // A correction is computed whenever the half amount
                                                // is not exactly 1, not only on a first unit, since
                                                // each half is one line.
                                                if (m.Amount * half != 1)
                                                {
                                                    var splittedTaxes = orderTaxes[m].LocalTaxes?.SetAmount(m.Amount * half);
                                                    taxCorrection = GetCommonModifierTaxCorrection(orderPrices[m].PayableAmount * half, orderTaxes[m].VatSum,
                                                        orderTaxes[m].LocalTaxes, splittedTaxes, isVatIncluded);
                                                }
                                                else
                                                {
                                                    taxCorrection = null;
                                                }

                                                // The price is the modifier's cost divided by its
                                                // amount, or 0 when the amount is 0.
                                                FillProductItemParams(item, m.Amount * half, orderPrices[m].PayableAmount * half,
                                                    m.Amount != 0 ? orderPrices[m].Cost / m.Amount : 0, canReturn,
                                                    false,
                                                    itemVatSum, salePriceWithVatSubtract,
                                                    isVatIncluded, itemVatAndDiscountExtra, modLocalTaxes, taxCorrection, lastParent);
                                                AddProduct(item);
                                            }

                                            // The component's own modifiers belong to this half
                                            // alone, so they keep their full amount.
                                            foreach (var m in component.Modifiers.Where(entry => !entry.IsDeleted()))
                                            {
                                                item = ModelFactory.GetReturnProduct(m.Id,
                                                    ModelFactory.AllProducts.GetProduct(m.Dish.Id),
                                                    null, m.ItemSaleEventId, amountReturned);
                                                var (discountSum, extraDiscountSum) = Services.Orders.GetDiscountSums(closedOrderModel.BaseOrder, m,
                                                    discounts);
                                                var itemVatAndDiscountExtra = m.Amount != 0
                                                    ? (discountSum + extraDiscountSum) / m.Amount
                                                    : 0;
                                                var modLocalTaxes = new ClosedOrderItemLocalTaxes(m.FixedLocalTaxes?.SetAmount(m.Amount), null);

                                                var salePriceWithVatSubtract = orderTaxes[m].PriceWithVat - orderPrices[m].Price;

                                                var itemVatSum = m.Amount != 1
                                                    ? orderTaxes[m].VatSum.Total
                                                    : orderTaxes[m].VatSum.Single;

                                                // The cost is divided by the amount without a zero
                                                // check, unlike the common-modifier case above.
                                                FillProductItemParams(item, m.Amount, orderPrices[m].PayableAmount,
                                                    orderPrices[m].Cost / m.Amount, canReturn,
                                                    false,
                                                    itemVatSum, salePriceWithVatSubtract,
                                                    isVatIncluded, itemVatAndDiscountExtra, modLocalTaxes, null, lastParent);
                                                AddProduct(item);
                                            }
                                        }
                                    }

                                    // Common amount-independent modifiers go under the primary
                                    // component only, so they are not returned twice.
                                    collectOrderItemModels(compoundItem.PrimaryComponent,
                                        compoundItem.PrimaryComponent.Modifiers.Concat(compoundItem.CommonModifiers)
                                        .Where(m => m.IsAmountIndependentOfParentAmount() && !m.IsDeleted()).ToArray());
                                    // The second half is built only for split items, and only with
                                    // its own independent modifiers.
                                    if (isSplitted)
                                    {
                                        collectOrderItemModels(compoundItem.SecondaryComponent,
                                            compoundItem.SecondaryComponent.Modifiers.Where(m => m.IsAmountIndependentOfParentAmount() && !m.IsDeleted()).ToArray());
                                    }
                                    break;
                                }
                            }
                        }
                        break;
                    default:
                        // Only past orders and closed orders are supported.
                        throw new ArgumentOutOfRangeException(nameof(order));
                }
            }
            else
            {
                // For an empty return, the configured default payment type is used if it is
                // allowed for returns.
                var defaultPaymentType = Services.Config.Group.Current.DefaultPaymentType;
                // With no order there is no initial payment type, so only this default can
                // preselect a type.
                if (defaultPaymentType != null && Services.Payment.IsAvailableForReturnProducts(defaultPaymentType))
                    PaymentType = defaultPaymentType;
            }

            // With no preselected type, the default type is used when the original payment was
            // cash or both types are non-cash. Otherwise a cash original falls back to the first
            // cash type.
            if ((PaymentType == null) && (order != null))
            {
                var defaultPaymentType = Services.Config.Group.Current.DefaultPaymentType;
                if (defaultPaymentType != null && Services.Payment.IsAvailableForReturnProducts(defaultPaymentType)
                                               && (InitialPaymentType?.IsCash() == true
                                                   || InitialPaymentType?.IsCash() == false && !defaultPaymentType.IsCash()))
                {
                    PaymentType = defaultPaymentType;
                }
                else if (InitialPaymentType?.IsCash() == true)
                {
                    // The first non-deleted payment type whose payment method is cash is used, or
                    // null when there is none.
                    PaymentType = Services.ServerEntities.GetAllNotDeleted<IPaymentType>().FirstOrDefault(type => type.PaymentMethod?.IsCash ?? false);
                }
            }

            // A taxation system is only chosen automatically when the settings name exactly one.
            TrySelectTaxationSystem();

            // Only needed when the order supplied no section, or when there is no order.
            section = section ?? ServiceFactory.Instance.Config.Group.Current.DefaultTable.GetSection();
            // Setting Section runs OnSectionChanged, which returns early here because Menu is not
            // yet set.
            Section = ModelFactory.GetSection(section);

            // The menu must exist before tracking and price updates, because UpdateProductPrices
            // reads it.
            Menu = AddDisposable(ModelFactory.GetMenuForReturnProducts(this));

            // Tracking starts after the lines are built, so derived totals are computed from the
            // full set.
            StartTracking(dependencyTracker);

            // Runs again with the final WithWriteOff, because tracking has started and the removal
            // type must match it.
            InitRemovalType(WithWriteOff);
            // Replaces every line's sale price with the price for the chosen section now that the
            // menu exists.
            UpdateProductPrices();

            // Setting WithWriteOff earlier may have raised this flag, so it is reset after setup.
            CanCancelChanges = false;
        }

        /// <summary>
        /// Works out the VAT, discount and local-tax figures for one past-order line. Amounts of 1
        /// or less keep the line VAT. Amounts above 1 get values spread per unit. initialItem asks
        /// for a rounding correction, which is only produced for amounts that are positive and not
        /// 1.
        /// </summary>
        private PastOrderItemTaxData GetItemTaxData(IPastOrderItemModel item, bool initialItem)
        {
            var hasVat = item.VatInPrice;
            var vatSum = item.VatSum;
            // Holds the VAT only when it is added on top of the price. When VAT is already in the
            // price it is 0.
            var subtraction = hasVat ? 0 : vatSum;
            // The discount is gross (price × amount) minus the discounted sum, plus the VAT when
            // VAT is added on top of the price. For example, price 10, amount 3, sum 27 and
            // included VAT give a discount of 3.
            var discount = CurrencyHelper.CurrencySpecificFractionalMoneyRound(item.Price * item.Amount - item.SumWithDiscount + subtraction, false);
            // An amount of 1 keeps the item's local taxes. Any other amount rebuilds them from the
            // past-order taxes together with the item amount.
            var itemLocalTaxes = item.Amount == 1 ? item.LocalTaxes : new ClosedOrderItemLocalTaxes(item.LocalTaxes.PastOrderTaxes, item.Amount);
            var itemLocalTaxesSum = itemLocalTaxes.GetExcludedTaxesSum();

            // When VAT is in the price and there are no excluded local taxes, the difference of
            // the two sums is used directly, with no rounding step.
            if (hasVat && itemLocalTaxesSum == 0)
                discount = item.SumWithoutDiscounts - item.SumWithDiscount;

            // For example, price 10, amount 1, discounted sum 9 and excluded VAT 2 give a discount
            // of 3, so this becomes 2 − 3 = −1.
            var discountAndVat = subtraction - discount;

            ReturnProductTaxCorrection taxCorrection = null;
            var returnProductDiscount = discount;
            // Per-unit values are only derived for amounts other than 1. Zero and negative amounts
            // keep the whole-line figures, so nothing is divided by zero.
            if (item.Amount != 1 && item.Amount > 0)
            {
                // For example, a discount of 3 on amount 3 gives 1 per unit. Excluded VAT of 6
                // gives 2 per unit, so the result is 2 − 1 = 1.
                returnProductDiscount = CurrencyHelper.CurrencySpecificFractionalMoneyRound(discount / item.Amount, false);

                // Above one unit, VAT is spread per unit. Below one unit, the line VAT stays as it
                // is and the per-unit figure is scaled up instead.
                if (item.Amount > 1)
                {
                    vatSum = CurrencyHelper.CurrencySpecificFractionalMoneyRound(vatSum / item.Amount, false);
                }

                var vatSumPerOneUnit = vatSum;
                if (item.Amount < 1)
                {
                    // For a fractional amount, VAT is scaled to one whole unit. For example, VAT 5
                    // on amount 0.5 gives 10 per unit.
                    vatSumPerOneUnit = CurrencyHelper.CurrencySpecificFractionalMoneyRound(vatSum / item.Amount, false);
                }

                subtraction = hasVat ? 0 : vatSum;
                discountAndVat = subtraction - returnProductDiscount;
                if (item.Amount < 1)
                {
                    // A fractional amount uses the unsplit discount, scaled to a whole unit, in
                    // place of the per-unit discount computed above.
                    discountAndVat = CurrencyHelper.CurrencySpecificFractionalMoneyRound((subtraction - discount) / item.Amount, false);
                }

                // Only the first unit carries the rounding remainder. Otherwise the per-unit
                // rounding difference would be counted once for every unit.
                if (initialItem)
                {
                    // Pairs the per-unit VAT with the item's full VAT so the correction can
                    // compare one against the other.
                    var taxVatSum = new TaxSumEntry(vatSumPerOneUnit, item.VatSum);
                    // hasVat decides whether the VAT remainder is stored as included or excluded
                    // VAT.
                    taxCorrection = GetTaxCorrection(item.Amount, taxVatSum, item.LocalTaxes.PastOrderTaxes.GetTaxes(), hasVat);
                }
            }

            // VatSum here is the per-unit VAT only when the amount is above 1.
            return new PastOrderItemTaxData(vatSum, discountAndVat, returnProductDiscount, itemLocalTaxes, taxCorrection);
        }

        /// <summary>
        /// Used for closed-order lines, whose local taxes already carry both a total and a per-unit
        /// value. Each tax adds an entry for total minus per-unit times amount, on top of the VAT
        /// remainder.
        /// </summary>
        [NotNull]
        private ReturnProductTaxCorrection GetTaxCorrection(decimal amount, [NotNull] ITaxSumEntry vatSum, [CanBeNull] IOrderEntryLocalTax localTaxes, bool isVatIncluded)
        {
            var vatCorrection = GetVatCorrection(amount, vatSum, isVatIncluded);
            if (localTaxes != null)
            {
                foreach (var localTaxInfo in localTaxes.GetTaxes())
                {
                    // For example, a total of 10 with a per-unit value of 3.33 and amount 3 gives
                    // 0.01.
                    var taxSumDiff = localTaxInfo.Sum.Total - localTaxInfo.Sum.Single*amount;
                    var taxVatSumDiff = localTaxInfo.VatSum != null ? localTaxInfo.VatSum.Total - localTaxInfo.VatSum.Single*amount : 0;
                    vatCorrection.AddLocalTaxCorrection(taxSumDiff, taxVatSumDiff);
                }
            }

            return vatCorrection;
        }

        /// <summary>
        /// Used for past-order lines, whose local taxes are plain sums with no per-unit value. The
        /// per-unit value is computed by rounding the sum divided by the amount, and nothing is
        /// divided when the amount is 0.
        /// </summary>
        [NotNull]
        private ReturnProductTaxCorrection GetTaxCorrection(decimal amount, [NotNull] ITaxSumEntry vatSum, [CanBeNull] IEnumerable<LocalTaxInfo> localTaxes, bool isVatIncluded)
        {
            var vatCorrection = GetVatCorrection(amount, vatSum, isVatIncluded);
            if (localTaxes != null && amount != 0)
            {
                foreach (var localTaxInfo in localTaxes)
                {
                    var taxSum = localTaxInfo.Sum + (localTaxInfo.VatSum ?? 0);
                    // A correction is only computed when the combined tax does not split evenly
                    // per unit. Otherwise a zero entry is still added, so the list stays aligned
                    // with the tax list by position.
                    if (taxSum - amount * CurrencyHelper.CurrencySpecificFractionalMoneyRound(taxSum / amount, false) != 0)
                    { 
                        // For example, a sum of 10 on amount 3 with 3.33 per unit after rounding
                        // leaves 10 − 9.99 = 0.01 on the first unit.
                        var taxSumDiff = localTaxInfo.Sum - amount * CurrencyHelper.CurrencySpecificFractionalMoneyRound(localTaxInfo.Sum / amount, false);
                        var taxVatSumDiff = localTaxInfo.VatSum.HasValue ? localTaxInfo.VatSum.Value - amount * CurrencyHelper.CurrencySpecificFractionalMoneyRound(localTaxInfo.VatSum.Value / amount, false) : 0;
                        vatCorrection.AddLocalTaxCorrection(taxSumDiff, taxVatSumDiff);
                    }
                    else
                    {
                        vatCorrection.AddLocalTaxCorrection(0, 0);
                    }
                }
            }
            return vatCorrection;
        }

        /// <summary>
        /// Corrects a common modifier that was split between units or halves. Each local tax is
        /// compared with its split share scaled back up by the ratio of the amounts. The VAT part
        /// works like GetVatCorrection.
        /// </summary>
        [NotNull]
        private ReturnProductTaxCorrection GetCommonModifierTaxCorrection(decimal amount, [NotNull] ITaxSumEntry vatSum, [CanBeNull] IOrderEntryLocalTax totalTaxes, [CanBeNull] IOrderEntryLocalTax splittedTaxes, bool isVatIncluded)
        {
            var vatCorrection = GetVatCorrection(amount, vatSum, isVatIncluded);
            if (totalTaxes != null && splittedTaxes != null)
            {
                // The ratio scales the split share back to the whole-order amount. For example,
                // total amount 4 against split amount 2 gives a factor of 2.
                var percent = totalTaxes.Amount / splittedTaxes.Amount;
                var i = 1;
                foreach (var localTaxInfo in totalTaxes.GetTaxes())
                {
                    // Split taxes are looked up by a 1-based position that must match the order of
                    // totalTaxes.GetTaxes(). When either side is missing, no entry is added.
                    var splittedLocalTaxInfo = splittedTaxes.GetTax(i);
                    if (localTaxInfo != null && splittedLocalTaxInfo != null)
                    {
                        // For example, a total of 10.01 against a split share of 5.00 with ratio 2
                        // gives 0.01.
                        var taxSumDiff = localTaxInfo.Sum.Total - splittedLocalTaxInfo.Sum.Total * percent;
                        var taxVatSumDiff = localTaxInfo.VatSum != null
                            ? localTaxInfo.VatSum.Total - splittedLocalTaxInfo.VatSum.Total * percent
                            : 0;
                        vatCorrection.AddLocalTaxCorrection(taxSumDiff, taxVatSumDiff);
                    }
                    i += 1;
                }
            }
            return vatCorrection;
        }

        /// <summary>
        /// Builds a correction that holds only the VAT remainder, with an empty local-tax list. The
        /// other correction builders start from it.
        /// </summary>
        [NotNull]
        private ReturnProductTaxCorrection GetVatCorrection(decimal amount, [NotNull] ITaxSumEntry vatSum, bool isVatIncluded)
        {
            var vatCorrection = new ReturnProductTaxCorrection();
            // The correction is what per-unit rounding loses. For example, Total 10 with Single
            // 3.33 and amount 3 gives a difference of 0.01.
            var vatSumDiff = vatSum.Total - vatSum.Single * amount;

            // A difference outside the valid money range is dropped, so that bad data cannot
            // spread into the VAT sums.
            if (!CurrencyHelper.IsValidMoneyValue(vatSumDiff))
            {
                vatSumDiff = 0;
            }

            if (vatSumDiff != 0)
            {
                // Included VAT is later added to the item's VatSum. Excluded VAT goes to
                // SumRoundingValue and to the open price.
                if (isVatIncluded)
                {
                    vatCorrection.IncludedVatSum = vatSumDiff;
                }
                else
                {
                    vatCorrection.ExcludedVatSum = vatSumDiff;
                }
            }
            return vatCorrection;
        }

        /// <summary>
        /// Writes amount, prices, parent, return state, local taxes, VAT and discount onto one
        /// return line. openPrice is the unit price, and null counts as 0. Every branch of the
        /// constructor calls this after creating a line and before AddProduct.
        /// </summary>
        private void FillProductItemParams(
            IReturnProductItem productItem,
            decimal amount,
            decimal payableAmount,
            decimal? openPrice,
            bool canReturn,
            bool showReturnState,
            decimal vatSum,
            decimal vatAndDiscountExtra,
            bool isVatIncluded,
            decimal discountSum,
            IClosedOrderItemLocalTaxes localTaxes,
            ReturnProductTaxCorrection taxCorrection = null,
            IReturnProductItem parent = null)
        {
            // The amount is stored first, since the price below is derived from it.
            productItem.Amount = amount;
            // Unit price is scaled by payableAmount/amount, so a partly paid line keeps its price
            // per ordered unit. For example, price 100 with amount 2 and payableAmount 1 gives 50.
            // A zero or negative amount gives 0 rather than dividing by zero.
            productItem.OpenPrice = productItem.SalePrice = amount > 0 ? (openPrice ?? 0) * payableAmount / amount : 0;
            // Null marks a top-level line. The export and IsSelectedProductModifier both rely on
            // this.
            productItem.Parent = parent;
            productItem.PayableAmount = payableAmount;
            // Main dishes pass showReturnState true, so only a blocked main-dish line shows its
            // return state. Modifiers pass false and never show it.
            productItem.CanReturnItem = canReturn;
            productItem.ShowReturnState = !canReturn & showReturnState;
            // Corrected local taxes are only attached when the source is closed-order or
            // past-order taxes. Any other kind is used unchanged.
            if (taxCorrection?.LocalTaxes != null)
            {
                if (localTaxes.ClosedOrderTaxes != null)
                {
                    productItem.LocalTaxes = new ClosedOrderItemLocalTaxes(localTaxes.ClosedOrderTaxes, taxCorrection?.LocalTaxes);
                }
                else if (localTaxes.PastOrderTaxes != null)
                {
                    productItem.LocalTaxes = new ClosedOrderItemLocalTaxes(localTaxes.PastOrderTaxes, taxCorrection?.LocalTaxes);
                }
                else
                {
                    productItem.LocalTaxes = localTaxes;
                }
            }
            else
            {
                productItem.LocalTaxes = localTaxes;
            }

            // Free or fully unpaid lines carry no local taxes, so no tax is refunded on them.
            if (productItem.OpenPrice == 0 || payableAmount == 0)
            {
                productItem.LocalTaxes = new ClosedOrderItemLocalTaxes();
            }

            // Computed after any clearing above, so a free or unpaid line reports 0.
            productItem.ExcludedLocalTaxesSum = productItem.LocalTaxes?.GetExcludedTaxesSum() ?? 0;

            // Unpaid lines get no rounding value and no VAT.
            productItem.SumRoundingValue = payableAmount == 0 ? 0 : taxCorrection?.ExcludedVatSum ?? 0;
            productItem.VatSum = payableAmount == 0 ? 0 : vatSum + (taxCorrection?.IncludedVatSum ?? 0);
            productItem.IsVatIncluded = isVatIncluded;
            // The discount is stored as passed. Callers already give it per unit or per line
            // depending on the branch.
            productItem.DiscountSum = discountSum;
            // The extra is folded into the open price only when it is non-zero and the price is
            // non-zero, and only when VAT is excluded or there is a discount. With included VAT
            // and no discount, the price stays as it is.
            if (vatAndDiscountExtra != 0 && productItem.OpenPrice != 0)
            {
                if (!isVatIncluded || discountSum != 0)
                {
                    // For example, an open price of 10 with an extra of −1 and an excluded VAT
                    // correction of 0.01 becomes 9.01. The sale price is set to the same value.
                    productItem.OpenPrice += vatAndDiscountExtra + (taxCorrection?.ExcludedVatSum ?? 0);
                    productItem.SalePrice = (decimal)productItem.OpenPrice;
                }
            }
        }

        /// <summary>
        /// Nothing checks for duplicates or order. Callers must add each child after its parent for
        /// the export to work.
        /// </summary>
        public void AddProduct(IReturnProductItem item) => products.Add(item);

        public void AddProducts(IReturnProductItem[] productItems) => products.AddRange(productItems);

        /// <summary>
        /// Removes the line, clears Parent on any line that pointed to it, and disposes the removed
        /// line. Its former children stay in the list as top-level lines.
        /// </summary>
        public void DeleteProduct(IReturnProductItem item)
        {
            // Children are detached before removal so that no line points to a disposed parent.
            products.Where(i => i.Parent == item)
                .ForEach(i => i.Parent = null);
            products.Remove(item);
            item.Dispose();
        }

        /// <summary>
        /// Unlike DeleteProduct, this neither disposes lines nor resets parents.
        /// </summary>
        public void ClearProducts() => products.Clear();

        /// <summary>
        /// Materialises the export, so the iterator runs once and every child list is complete when
        /// returned.
        /// </summary>
        public IReadOnlyCollection<ReturnProductData> ProductsToData(IRestaurantSection section) => ProductsToDataInternal(section).ToArray();

        /// <summary>
        /// Walks the lines in list order and yields only top-level lines. Each child is attached to
        /// the most recent top-level line, whatever its Parent actually points to.
        /// </summary>
        private IEnumerable<ReturnProductData> ProductsToDataInternal(IRestaurantSection section)
        {
            ReturnProductData prevParentProduct = null;

            // When returning from an order, only lines selected for return are exported.
            var products = Order == null ? this.Products : this.Products.Where(p => p.IsInMultipleSelection);

            foreach (var item in products)
            {
                // The tax category depends on the current OrderType and TaxationSystem, so both
                // should be settled before exporting.
                var tax = Services.PriceList.GetTaxCategory(item.Product.BaseProduct, null, OrderType, TaxationSystem);
                var itemData = new ReturnProductData(
                    item.Product.BaseProduct,
                    item.ProductSize,
                    item.Price,
                    item.Amount,
                    item.PayableAmount,
                    item.TotalSum,
                    tax,
                    item.VatSum, 
                    item.IsVatIncluded,
                    item.DiscountSum,
                    item.Parent == null ? null : prevParentProduct,
                    section,
                    item.Id,
                    item.SourceEventId,
                    item.LocalTaxes);

                // Children attach to the most recent parent line, so a child must follow its
                // parent in Products.
                if (item.Parent == null)
                {
                    prevParentProduct = itemData;
                    yield return itemData;
                }
                else
                {
                    // A child with no parent before it would throw here.
                    prevParentProduct.Children.Add(itemData);
                }
            }
        }
        
        /// <summary>
        /// Registers every derived property once for all instances, naming for each the paths whose
        /// changes trigger a recomputation. The values are only applied after an instance calls
        /// StartTracking.
        /// </summary>
        static ReturnProductsModel()
        {
            // The path to the line collection. Combined with item properties, it reacts to changes
            // inside lines as well as to additions and removals.
            var productsPath = ObjectPath.Create<ReturnProductsModel>(o => o.Products);

            // Totals also update when CanCancelChanges changes.
            dependencyTracker.AddDependency(FullSumPropertyKey, (ReturnProductsModel m) =>
                m.Order != null
                ? m.Products.Where(p => p.IsInMultipleSelection).Sum(p => p.Sum)
                : m.Products.Sum(p => p.Sum),
                productsPath,
                productsPath.Combine(ReturnProductItem.SumProperty),
                productsPath.Combine(ReturnProductItem.IsInMultipleSelectionProperty),
                CanCancelChangesProperty);

            // Same rule as FullSum but sums TotalSum, which accounts for discounts.
            dependencyTracker
                .AddDependency(TotalSumPropertyKey, (ReturnProductsModel m) =>
                    m.Order != null
                    ? m.Products.Where(p => p.IsInMultipleSelection).Sum(p => p.TotalSum)
                    : m.Products.Sum(p => p.TotalSum),
                    productsPath,
                    productsPath.Combine(ReturnProductItem.TotalSumProperty),
                    productsPath.Combine(ReturnProductItem.IsInMultipleSelectionProperty),
                    CanCancelChangesProperty);

            // The model is valid when there are lines and a payment type, and, for an order
            // return, at least one selected line.
            dependencyTracker.AddDependency(IsValidPropertyKey,
                (ReturnProductsModel m) => m.Products.Count > 0 && m.PaymentType != null && (m.Order == null || m.Products.Any(p => p.IsInMultipleSelection)),
                productsPath,
                PaymentTypeProperty,
                productsPath.Combine(ReturnProductItem.IsInMultipleSelectionProperty));

            // True only when a line is selected and that line has a parent, meaning it is a
            // modifier.
            dependencyTracker.AddDependency(IsSelectedProductModifierPropertyKey,
                (ReturnProductsModel m) => m.SelectedProduct?.Parent != null,
                SelectedProductProperty,
                productsPath,
                productsPath.Combine(ReturnProductItem.ParentProperty));

            // Recomputed on list changes and selection changes. A change of CanReturnItem is not
            // listed as a trigger.
            dependencyTracker.AddDependency(AllItemsSelectedPropertyKey,
                (ReturnProductsModel m) => m.CalculateAllItemsSelected(),
                productsPath,
                productsPath.Combine(ReturnProductItem.IsInMultipleSelectionProperty));
        }

        /// <summary>
        /// For example, with three lines of which one cannot be returned, selecting the other two
        /// is enough for true.
        /// </summary>
        private bool CalculateAllItemsSelected()
        {
            // Lines that cannot be returned are ignored. An empty list is never counted as all
            // selected.
            return !Products.IsEmpty() &&
                Products.Where(item => item.CanReturnItem).All(p => p.IsInMultipleSelection);
        }

        /// <summary>
        /// Only the regular and prepay systems from the group settings are considered. When they
        /// are different, nothing is selected and the user has to choose.
        /// </summary>
        private void TrySelectTaxationSystem()
        {
            var taxationSystemSettings = ServiceFactory.Instance.Config.Group.Current.TaxationSystemsSettings;
            // Null entries are dropped, and duplicate settings collapse into one system.
            var taxationSystems = new HashSet<TaxationSystem>() { taxationSystemSettings.TaxationSystem, taxationSystemSettings.TaxationSystemForPrepay }.Where(t => t != null).ToHashSet();
            if (taxationSystems.Count == 1)
            {
                // First is safe because the set holds exactly one system.
                TaxationSystem = taxationSystems.First();
            }
        }

        /// <summary>
        /// Reached through the Section property's change callback on every real change of the
        /// section.
        /// </summary>
        private void OnSectionChanged()
        {
            // Price changes made before the menu is built are ignored. The constructor updates
            // prices after the menu exists.
            if (Menu == null)
            {
                return;
            }
            UpdateProductPrices();
        }

        /// <summary>
        /// Switches the menu's price provider to the section's default price category and reprices
        /// every line from it. Both the menu and the section must be set beforehand.
        /// </summary>
        private void UpdateProductPrices()
        {
            var productPriceProvider = Menu.DynamicRegion.HierarchicalMenu.ProductPriceProvider;
            // All sale prices are replaced with prices from the section's default price category.
            productPriceProvider.ChangePriceCategory(Section.RestaurantSection.DefaultPriceCategory);
            // Only SalePrice changes. OpenPrice keeps the value worked out from the order.
            Products.ForEach(p => p.SalePrice = productPriceProvider.GetPrice(p.Product.BaseProduct));
        }

        /// <summary>
        /// Reached through the WithWriteOff change callback, including the assignment made in the
        /// constructor.
        /// </summary>
        private void OnWithWriteOffChanged(DpChangedEventArgs<bool> changedEventArgs)
        {
            // Only a real change resets the removal type and allows cancelling.
            if (changedEventArgs.NewValue == changedEventArgs.OldValue)
                return;

            var newValue = changedEventArgs.NewValue;
            InitRemovalType(newValue);

            CanCancelChanges = true;
        }

        /// <summary>
        /// Called once from the constructor and again on every real change of the write-off flag.
        /// </summary>
        private void InitRemovalType(bool withWriteOff)
        {
            // The first non-deleted removal type that is valid for the write-off mode is used, or
            // null if there is none.
            var removalType = Services.ServerEntities.GetAllNotDeleted<IRemovalType>().FirstOrDefault(rt => rt.IsValidForReturnProducts(withWriteOff));
            // The found type is wrapped in a new RemovalTypeModel each time, so any earlier choice
            // is replaced.
            RemovalType = removalType != null ? new RemovalTypeModel(removalType, true) : null;
        }

        /// <summary>
        /// A static adapter, since the property registration expects a static callback. It forwards
        /// to the instance method.
        /// </summary>
        private static void SectionChanged_UpdateCache(ReturnProductsModel self, DpChangedEventArgs<ISectionModel> e)
            => self.OnSectionChanged();

        /// <summary>
        /// A static adapter that passes the old and new values on to OnWithWriteOffChanged.
        /// </summary>
        private static void WithWriteOffChanged_UpdateCache(ReturnProductsModel self, DpChangedEventArgs<bool> e)
            => self.OnWithWriteOffChanged(e);
    }
}
