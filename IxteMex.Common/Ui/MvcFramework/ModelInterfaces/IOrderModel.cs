/*
 * Defines an editable order as the UI sees it: a builder beneath it, several read-only observable
 * views of its items, commands that change the order, and flags that decide which buttons show and
 * which actions are allowed. The item views are read-only collections, so items are added, removed
 * and rearranged through the Create, Delete, Move, Split and Merge methods, not through the
 * collections. Most mutating methods take an ILockedObjectsToken, so a caller needs a lock token
 * before editing or saving. InBatchUpdate also takes a token and returns an IDisposable that the
 * caller disposes to end the batch.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Api;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Cheques;
using Brarovo.CashServer.Services.Data.Delivery;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Data.Reserves;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Framework.Data;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Plugins;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.PriceCategories;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Reserves;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Sections;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Tables;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    /// <summary>
    /// Joins disposal, locking and entity identity with the members of IOrderInfoModel, so one
    /// object serves as both a lockable entity and an order summary.
    /// </summary>
    public interface IOrderModel : IDisposable, ILockable, IEntity, IOrderInfoModel
    {
        /// <summary>
        /// Builder-level access to the order; GetBuilderProductsWithOpenPriceConflict returns
        /// builder items, while ProductsWithOpenPriceConflict returns the same kind of conflict as
        /// models.
        /// </summary>
        IBaseOrderBuilder Builder { get; }

        /// <summary>
        /// Flat sequence typed as the common IOrderItemModel, whereas Guests, Courses, Combos and
        /// the product views each expose a narrower item type.
        /// </summary>
        IReadOnlyObservableCollection<IOrderItemModel> Linear { get; }

        /// <summary>
        /// A second flat list beside Linear, limited by its name to the items currently shown.
        /// </summary>
        IReadOnlyObservableCollection<IOrderItemModel> CurrentVisibleOrderItemsLinear { get; }

        IReadOnlyObservableCollection<IOrderItemGuestModel> Guests { get; }

        IReadOnlyObservableCollection<IOrderItemCourseModel> Courses { get; }

        IReadOnlyObservableCollection<IOrderItemComboModel> Combos { get; }

        /// <summary>
        /// Typed as root item models, like ProductsWithCompounds, rather than as
        /// IOrderItemWithChildrenModelBase like Products.
        /// </summary>
        IReadOnlyObservableCollection<IOrderItemRootModel> ProductsWithCourse { get; }

        /// <summary>
        /// Pairs with NotDeletedProducts, which has the same item type; ProductsWithCompounds and
        /// NotDeletedProductsWithCompounds form the matching pair for root items.
        /// </summary>
        IReadOnlyObservableCollection<IOrderItemWithChildrenModelBase> Products { get; }

        /// <summary>
        /// Корневые блюда в заказе
        /// </summary>
        IReadOnlyObservableCollection<IOrderItemRootModel> ProductsWithCompounds { get; }

        /// <summary>
        /// Корневые блюда в заказе и комбо
        /// </summary>
        IReadOnlyObservableCollection<IOrderItemModel> ProductsWithCompoundsAndCombos { get; }

        IReadOnlyObservableCollection<IOrderItemRootModel> NotDeletedProductsWithCompounds { get; }

        /// <summary>
        /// Model-level list of items with an open price conflict; the builder-level counterpart is
        /// GetBuilderProductsWithOpenPriceConflict.
        /// </summary>
        IReadOnlyObservableCollection<IOrderItemWithChildrenModelBase> ProductsWithOpenPriceConflict { get; }

        bool NeedToSaveReserve { get; set; }

        /// <summary>
        /// Игнорировать печать «запрашивать печать» при выходе с заказа
        /// </summary>
        bool IgnoreServicePrintOvaldeNexit { get; set; }

        IReadOnlyObservableCollection<IOrderItemWithChildrenModelBase> NotDeletedProducts { get; }
        /// <summary>
        /// Applied discounts come as a read-only observable collection, while DiscountItems is a
        /// plain ICollection whose interface allows adding and removing.
        /// </summary>
        IReadOnlyObservableCollection<IAppliedDiscountItem> Discounts { get; }
        ICollection<IDiscountItem> DiscountItems { get; }
        IOrderPrices OrderPrices { get; }
        bool EntryCardBinded { get; }

        /// <summary>
        /// Settable handler for delayed saving of delivery data, so a caller can attach or replace
        /// it.
        /// </summary>
        DelayedDeliverySavingHandler DelayedSaveDelivery { get; set; }

        /// <summary>
        /// Read-only here; a new table set is passed to MoveToTables as a TableModelsList, and to
        /// SetOrderAsTabAndMoveToDefaultTableIfNeed as a TablesList.
        /// </summary>
        IReadOnlyObservableCollection<ITableModel> Tables { get; }

        IOrderItemGuestModel CreateGuest(ILockedObjectsToken token);

        /// <summary>
        /// The callback receives the newly created item and returns a
        /// CreateProductAddedAdditionalActionsResult. Amount is decimal, so fractional amounts are
        /// allowed. The mark and gtin arguments default to null when omitted.
        /// </summary>
        IOrderItemWithChildrenModelBase CreateProduct(IProduct dish, Func<IOrderItemWithChildrenModelBase, CreateProductAddedAdditionalActionsResult> additionalAction, decimal amount, IProductSize productSize, IClientPriceCategory priceCategory, string barcodeInfo, ILockedObjectsToken token, ICommodityMarkInfo mark = null, string gtin = null);

        /// <summary>
        /// Продукт с компонентами
        /// </summary>
        IOrderItemCompoundModel CreateCompound(ICompoundOrderItemBuilder compoundOrderItem, Func<ICompoundOrderItemBuilder, bool> additionalAction, ILockedObjectsToken token);

        /// <summary>
        /// Overloaded for products, compounds and combos. Only the product copy has the
        /// marking-code flags. In all three, omitted options mean no pre-add action,
        /// copySelectedOnly false and Guid.Empty for the guest; orderStatus, where present,
        /// defaults to null.
        /// </summary>
        IOrderItemProductModel CreateItemCopy(IOrderItemProductModel oldItem, decimal amount, bool skipCopyMarkingCode, bool clearCommodityMark, ILockedObjectsToken token, Func<IProductOrderItemBuilder, bool> actionBeforeAdd = null, bool copySelectedOnly = false, OrderStatus? orderStatus = null, Guid selectedGuestId = default(Guid));

        IOrderItemCompoundModel CreateItemCopy(IOrderItemCompoundModel oldItem, decimal amount, ILockedObjectsToken token, Func<ICompoundOrderItemBuilder, bool> actionBeforeAdd = null, bool copySelectedOnly = false, OrderStatus? orderStatus = null, Guid selectedGuestId = default(Guid));

        /// <summary>
        /// The combo copy takes no amount and no order status; new Guid() here equals
        /// default(Guid), which is Guid.Empty.
        /// </summary>
        IOrderItemComboModel CreateItemCopy(IOrderItemComboModel oldItem, ILockedObjectsToken token, Func<IProductOrderItemBuilder, bool> actionBeforeAdd = null, bool copySelectedOnly = false, Guid selectedGuestId = new Guid());

        /// <summary>
        /// Deletion is split by item kind: products, compounds, guests, and modifiers typed as
        /// IOrderItemChildWithDishModelBase each have their own method.
        /// </summary>
        void DeleteProduct(IOrderItemWithChildrenModelBase productModel, ILockedObjectsToken token);

        void DeleteCompound(IOrderItemCompoundModel compound, ILockedObjectsToken token);

        void DeleteGuest(IOrderItemGuestModel guestModel, ILockedObjectsToken token);

        void DeleteModifier(IOrderItemChildWithDishModelBase modifierModel, ILockedObjectsToken token);

        /// <summary>
        /// The dictionary maps each product to a preparation section plus alternative sections. The
        /// same tuple type also goes to MoveSelectedProductsToOrder,
        /// SetOrderAsTabAndMoveToDefaultTableIfNeed and MergeWith.
        /// </summary>
        void MoveToTables(TableModelsList newTables, ILockedObjectsToken token, IReadOnlyDictionary<IProduct, (IRestaurantSection PreparationPlace,
            IReadOnlyList<IRestaurantSection> AlternativePreparationPlaces)> cookingPlaceDictionary);

        void MoveProductsToAnotherGuest(IOrderItemGuestModel guest, ICollection<IOrderItemModel> orderItems, ILockedObjectsToken token);

        void MoveSelectedProductsToOrder(IOrderModel order, ILockedObjectsToken token, IReadOnlyDictionary<IProduct, (IRestaurantSection PreparationPlace,
            IReadOnlyList<IRestaurantSection> AlternativePreparationPlaces)> cookingPlaceDictionary);

        /// <summary>
        /// Companion checks for MoveSelectedProductsToOrder and MergeWith. They take the target
        /// order and return a bool, and they need no lock token.
        /// </summary>
        bool CheckSummaryGuestsCountAfterSelectedProductsMovedTo(IOrderModel order);

        bool CheckSummaryGuestsCountAfterMergeWith(IOrderModel order);

        void SetOrderAsTabAndMoveToDefaultTableIfNeed(ILockedObjectsToken token, TablesList targetTables, IReadOnlyDictionary<IProduct, (IRestaurantSection PreparationPlace,
            IReadOnlyList<IRestaurantSection> AlternativePreparationPlaces)> cookingPlaceDictionary);

        /// <summary>
        /// When discountItemsToCopy is omitted it is null; moveFliers is always required.
        /// </summary>
        void CopyAndSplitDiscounts(IOrderModel sourceOrder, bool moveFliers, ILockedObjectsToken token, IEnumerable<IDiscountItem> discountItemsToCopy = null);

        /// <summary>
        /// Two overloads: one can also reset item waiters (false by default), the other sets a new
        /// position. ChangePosition sets the position alone, and the result is read back through
        /// PositionInWaiterOrders.
        /// </summary>
        void ChangeWaiter(IWaiterModel newWaiter, ILockedObjectsToken token, bool resetItemWaiters = false);

        void ChangeWaiter(IWaiterModel newWaiter, int newPosition, ILockedObjectsToken token);

        void ChangePosition(int newPosition, ILockedObjectsToken token);

        /// <summary>
        /// Unlike most commands here, changing the order type takes no lock token.
        /// </summary>
        void ChangeType(IOrderType newType);

        void MergeWith(IOrderModel order, ILockedObjectsToken token, IReadOnlyDictionary<IProduct, (IRestaurantSection PreparationPlace,
            IReadOnlyList<IRestaurantSection> AlternativePreparationPlaces)> cookingPlaceDictionary);

        /// <summary>
        /// Returns the split-off product model; the bool callback runs on a product model.
        /// </summary>
        IOrderItemProductModel SplitProduct(IOrderItemProductModel product, Func<IOrderItemProductModel, bool> additionalAction, ILockedObjectsToken token);

        /// <summary>
        /// One amount per resulting part, passed as a decimal array; compounds have a matching
        /// overload.
        /// </summary>
        void SplitItem(IOrderItemProductModel product, decimal[] amounts, bool splitAmongGuests, ILockedObjectsToken token);

        void SplitItem(IOrderItemCompoundModel product, decimal[] amounts, bool splitAmongGuests, ILockedObjectsToken token);

        /// <summary>
        /// Two separate setters: the current guest count and the initial one, which is read back
        /// through InitialGuestCount.
        /// </summary>
        void SetGuestCount(int guestCount, ILockedObjectsToken token);

        void SetInitialGuestCount(int guestCount, ILockedObjectsToken token);

        /// <summary>
        /// Mode is read-only, so this method is the way to change OrderEditMode.
        /// </summary>
        void SetMode(OrderEditMode mode);

        /// <summary>
        /// Sets ReserveId; GetReserve returns the reserve model.
        /// </summary>
        void SetReserveId(Guid reserveId, ILockedObjectsToken token);

        IReserveModel GetReserve();

        void UpdateOrderProductPrices();

        void UpdateOrderProductPredefinedPricesIfNeed();

        IDisposable InBatchUpdate(ILockedObjectsToken token);

        /// <summary>
        /// The one-argument Save has no force flag. The longer overload requires forceSave, and
        /// changedByWaiter defaults to true.
        /// </summary>
        void Save(ILockedObjectsToken token);

        void Save(ILockedObjectsToken token, bool forceSave, bool changedByWaiter = true);

        void ClearDiscountsAndCustomers();

        void MoveBanquetTo(IOrderModel selectedOrder, ILockedObjectsToken token);

        /// <summary>
        /// Takes a base order entity, with no lock token.
        /// </summary>
        void Update(IBaseOrderEntity order);

        IEnumerable<IPaymentItem> PaymentItems { get; }

        IReadOnlyObservableCollection<IOrderItemModel> ItemsInMultipleSelection { get; }

        /// <summary>
        /// orderPrices is optional and defaults to null.
        /// </summary>
        void UpdateDiscountsAndTotalSum(IOrderPrices orderPrices = null);
        void UpdateGuestName(IOrderItemGuestModel guest, string newName);

        int GetNewIndexAfterGuestRemoving();

        IOrderItemModel RemoveFromCombo(IOrderItemModel item);

        /// <summary>
        /// Сменить вид заказа с курсов на порции и обратно
        /// </summary>
        void ChangeCourseView();
        /// <summary>
        /// Plugin buttons get the order entity together with the caller's lock token, and yield a
        /// screen to navigate to.
        /// </summary>
        IPluginButtonsModel<(IBaseOrderEntity Order, ILockedObjectsToken Token), IScreenToNavigate> PluginButtons { get; }

        IEnumerable<IRootOrderItemBuilder> GetBuilderProductsWithOpenPriceConflict();

        /// <summary>
        /// PriceCategory can be set, while DefaultPriceCategory is read-only.
        /// </summary>
        IPriceCategoryModel PriceCategory { get; set; }

        IPriceCategoryModel DefaultPriceCategory { get; }

        /// <summary>
        /// Read together with HasPrepay and IsFullSumPrepaid.
        /// </summary>
        decimal PrepaySum { get; }

        bool IsDonated { get; }

        bool IsBill { get; }

        /// <summary>
        /// Заказ можно редактировать.
        /// Редактирование может быть запрещено из-за состояния заказа,
        /// состояния его блюд или других причин, например,
        /// если сменилась версия меню.
        /// </summary>
        bool IsEditable { get; }

        /// <summary>
        /// Вся сумма предоплачена
        /// </summary>
        bool IsFullSumPrepaid { get; }

        /// <summary>
        /// The capability flags from CanBill to CanOrderTable are all read-only here; none has a
        /// setter.
        /// </summary>
        bool CanBill { get; }

        bool CanCancelBill { get; }

        bool ShowRePrintButton { get; }

        bool CanPay { get; }

        bool CanPrepay { get; }

        bool CanSplit { get; }

        bool CanMove { get; }

        bool CanDelete { get; }

        bool CanAddGuest { get; }

        bool CanAddGuestFromView { get; }

        bool CanPrint { get; }

        bool CanDeleteSelection { get; }

        bool CanCopySelectedItems { get; }

        bool CanIncreaseSelectionAmount { get; }

        bool CanDecreaseSelectionAmount { get; }

        bool CanChangeAmount { get; }

        bool CanSelectItem { get; }

        bool CanOrderTable { get; }

        /// <summary>
        /// Summary flags about product states, all read-only.
        /// </summary>
        bool HaveNotDeletedProducts { get; }

        bool HavePrintedDeletedProducts { get; }

        bool HaveOnlyPrintedDeletedProducts { get; }

        bool HaveCookingCompletedProducts { get; }

        bool IsBanquetOrder { get; }

        bool IsReserveOrder { get; }

        bool IsReserveOrderOrCanConvertToReserveOrder { get; }

        bool IsEInvoiceOrganizationSelected { get; }

        /// <summary>
        /// Settable, and backed for WPF binding by the SelectedItem DependencyProperty from
        /// IOrderModelProperties.
        /// </summary>
        IOrderItemModel SelectedItem { get; set; }

        /// <summary>
        /// One of the few settable state flags on the order.
        /// </summary>
        bool IsTopCookingPriority { get; set; }
        int PositionInWaiterOrders { get; }

        /// <summary>
        /// The current guest, course, product, compound and size are all read-only here.
        /// </summary>
        IOrderItemGuestModel CurrentGuest { get; }

        int CurrentCourse { get; }

        IOrderItemWithChildrenModelBase CurrentProduct { get; }

        IOrderItemCompoundModel CurrentCompound { get; }

        IProductSize CurrentProductSize { get; }

        TableServiceState State { get; }

        OrderEditMode Mode { get; }

        int InitialGuestCount { get; }

        IWaiterModel Waiter { get; }

        /// <summary>
        /// В заказе может быть сколько угодно столов,
        /// поэтому FirstTable вычисляем
        /// </summary>
        ITableModel FirstTable { get; }

        ISectionModel Section { get; }

        IOrderItemTimePayServiceModel StartedTimePayService { get; }

        DateTime? PrechequeTime { get; }

        DateTime? LastPrintTime { get; }

        Guid ReserveId { get; }

        bool HasRealWaiter { get; }

        /// <summary>
        /// Settable view filter; CurrentVisibleOrderItemsLinear is the list named for visible
        /// items.
        /// </summary>
        bool ShowOnlyNotDeletedNotDeliveredOrPrechequedItems { get; set; }

        /// <summary>
        /// Settable directly, and ChangeCourseView also switches it.
        /// </summary>
        bool IsCourseViewMode { get; set; }

        bool HasPrepay { get; }

        /// <summary>
        /// Это заторнированный заказ?
        /// </summary>
        bool IsCopyOfStorned { get; }

        /// <summary>
        /// The only Show…Button property with a setter; every other Show…Button flag is read-only.
        /// </summary>
        bool ShowStopListButton { get; set; }

        bool ShowPrechequeButton { get; }

        bool ShowPrintButton { get; }

        bool ShowCourseButtons { get; }

        bool ShowEditProductCommentButton { get; }

        bool ShowEditProductOpenPriceButton { get; }

        bool ShowChangePriceListDocumentButton { get; }

        bool ShowSelectAdditionalInactivePriceListDocumentButton { get; }

        bool ShowSelectSizeButton { get; }

        /// <summary>
        /// Average discount and increase percentages, with IsAverageIncrease telling which one
        /// applies.
        /// </summary>
        decimal AverageDiscountPercent { get; }

        decimal AverageIncreasePercent { get; }

        bool IsAverageIncrease { get; }

        bool AreTaxesIncluded { get; }

        bool IsMixButtonVisible { get; }

        bool IsMixButtonEnabled { get; }

        bool IsScanMarkButtonEnabled { get; }

        bool IsScanMarkButtonVisible { get; }

        bool DisplayGuests { get; set; }

        IOrderType OrderType { get; }

        /// <summary>
        /// The price-list settings, from here to HasActivePriceListDocumentsBySchedule, are
        /// settable.
        /// </summary>
        string ActivePriceListDocumentsName { get; set; }

        IPriceListDocument SelectedPriceListDocumentBySchedule { get; set; }

        bool UseBasePriceListDocument { get; set; }

        bool ShowUnsealTareButton { get; }

        bool HasActivePriceListDocumentsBySchedule { get; set; }

        /// <summary>
        /// Read-only flag reporting whether an update is in progress.
        /// </summary>
        bool IsUpdating { get; }

        bool ShowEditCompoundItemButton { get; }

        bool ShowEditComboButton { get; }

        /// <summary>
        /// The remaining flags and identifiers are read-only.
        /// </summary>
        bool AllItemsSelected { get; }
        bool CustomerBinded { get; }
        string TabName { get; }
        string ExternalNumber { get; }
        string SourceKey { get; }
        bool IsOnDefaultTable { get; }
        bool ShowEInvoiceOrganizationDetailsButton { get; }
        bool IsExitNoPrintActive { get; }
        bool ShowExitNoPrintButton { get; }
    }
}
