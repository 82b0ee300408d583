/*
 * Declares, as part of the static Events class, hundreds of public static readonly object fields,
 * each set to its own new object(). It also declares two caches that map an object key to a list
 * of delegates, one shared empty RoutedEventArgs, and a private field that reads, by reflection,
 * the sentinel WPF uses for disconnected item containers. The key objects carry no data, and their
 * only useful property is reference identity. Each one therefore works as an opaque token under
 * which delegates can be stored and looked up without string names colliding. All fields are
 * assigned during the type's static initialization and cannot be reassigned afterwards.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Data;
using Brarovo.Framework.Common;

namespace IxteMex.Common.MVCFramework
{
    public static partial class Events
    {
        #region EventList

        /// <summary>
        /// Maps each key object to its list of delegates. The factory ignores its key argument and
        /// builds a new empty List&lt;Delegate&gt; on each call, so two keys never share a list,
        /// and any list the Cache creates through it starts empty rather than null. A plain object
        /// has reference equality under default comparison, so only the exact field instance
        /// reaches its entry.
        /// </summary>
        private static readonly Cache<object, List<Delegate>> EventList = new Cache<object, List<Delegate>>(_ => new List<Delegate>());
        /// <summary>
        /// A second key-to-delegates store, built with the same factory as EventList but as a
        /// separate Cache. The same key indexes two different List instances here and in EventList,
        /// so adding a delegate under a key in one store leaves the other store's list for that key
        /// unchanged.
        /// </summary>
        private static readonly Cache<object, List<Delegate>> PreviewEventList = new Cache<object, List<Delegate>>(_ => new List<Delegate>());
        /// <summary>
        /// One shared RoutedEventArgs made with the parameterless constructor, so its RoutedEvent
        /// and Source start as null and Handled starts as false. Every user gets this same
        /// instance, so a Handled or Source value written by one receiver stays visible to all
        /// later ones; readonly fixes only the reference, not the object's state.
        /// </summary>
        public static readonly RoutedEventArgs RoutedEventArgsEmpty = new RoutedEventArgs();

        #endregion EventList

        #region GoBack

        /// <summary>
        /// Each key below is created with new object(), so no two fields share an instance and no
        /// key equals another under reference comparison. GoBackKey is distinct from
        /// GoBackFromOrderKey, GoBackFromPaymentPageKey and GoBackFromUserPersonalPageKey, so
        /// delegates stored under one are not found under the others.
        /// </summary>
        public static readonly object GoBackKey = new object();

        #endregion GoBack

        #region OpenPersonalSession

        /// <summary>
        /// Paired by name with ClosePersonalSessionKey below, but the two are unrelated instances:
        /// nothing declared here links opening to closing or orders one before the other.
        /// </summary>
        public static readonly object OpenPersonalSessionKey = new object();

        #endregion OpenPersonalSession

        #region ClosePersonalSession

        public static readonly object ClosePersonalSessionKey = new object();

        #endregion ClosePersonalSession

        #region ChangeRole

        /// <summary>
        /// Keys hold no name. ToString on any of them returns only "System.Object", so a log line
        /// that prints a key cannot tell ChangeRoleKey from any other key, and a diagnostic has to
        /// map the reference back to its field.
        /// </summary>
        public static readonly object ChangeRoleKey = new object();

        #endregion ChangeRole

        #region NavigateToOrdersView
        /// <summary>
        /// Distinct from ShowCurrentOrdersKey, GoToCurrentOrdersKey and SwitchToOpenOrdersKey;
        /// despite the similar wording, a lookup under this key never finds entries stored under
        /// those.
        /// </summary>
        public static readonly object NavigateToOrdersViewKey = new object();
        #endregion

        #region RefreshPersonalPage

        /// <summary>
        /// Hash codes of these keys come from object identity, so they differ from one run to the
        /// next. A key cannot be persisted, serialised by value or matched across processes; it is
        /// meaningful only inside the running process.
        /// </summary>
        public static readonly object RefreshPersonalPageKey = new object();

        #endregion RefreshPersonalPage

        #region ShowIncentiveProgramDetails
        public static readonly object ShowIncentiveProgramDetailsKey = new object();
        #endregion
        #region LayoutClick

        /// <summary>
        /// Public static readonly: any assembly that references this one can read the key, but no
        /// code can swap the instance after type initialization. A reference captured early
        /// therefore stays equal to the field for the lifetime of the type.
        /// </summary>
        public static readonly object LayoutClickKey = new object();

        #endregion LayoutClick

        #region KeyboardOpened

        /// <summary>
        /// KeyboardOpenedKey and KeyboardClosedKey are independent instances. Their pairing as open
        /// and close exists only in the names; nothing declared here enforces it.
        /// </summary>
        public static readonly object KeyboardOpenedKey = new object();

        #endregion KeyboardOpened

        #region KeyboardClosed

        public static readonly object KeyboardClosedKey = new object();

        #endregion KeyboardClosed

        #region OpenInternalKeyboard

        /// <summary>
        /// Separate from KeyboardOpenedKey. A request stored under this key and a notification
        /// stored under that one are kept and looked up apart.
        /// </summary>
        public static readonly object OpenInternalKeyboardKey = new object();

        #endregion OpenInternalKeyboard

        #region DateTimeDialogOk

        /// <summary>
        /// DateTimeDialogOkKey, DateTimeDialogAdditionalButtonClickKey, TimeSpanDialogOkKey and
        /// TimeSpanDialogByDefaultKey are four distinct identities, so delegates stored for one
        /// dialog result are not reached through any of the others.
        /// </summary>
        public static readonly object DateTimeDialogOkKey = new object();

        #endregion DateTimeDialogOk

        #region DateTimeDialogAdditionalButtonClick

        public static readonly object DateTimeDialogAdditionalButtonClickKey = new object();

        #endregion DateTimeDialogAdditionalButtonClick

        #region TimeSpanDialogOk

        public static readonly object TimeSpanDialogOkKey = new object();

        #endregion TimeSpanDialogOk

        #region TimeSpanDialogByDefaultKey

        public static readonly object TimeSpanDialogByDefaultKey = new object();

        #endregion TimeSpanDialogByDefault

        #region PayInOutOk

        /// <summary>
        /// PayInOutOkKey and PayInOutExactSumKey differ from ExactSumKey, SetExactPrepayClickKey,
        /// BraratroCard51PaymentSetExactSumKey and BraratroNetWizardSetExactSumKey. Each exact-sum
        /// key is its own object, so an entry under one is not found under another.
        /// </summary>
        public static readonly object PayInOutOkKey = new object();

        #endregion PayInOutOk

        #region PayInOutExactSum

        public static readonly object PayInOutExactSumKey = new object();

        #endregion PayInOutExactSum

        #region EdelweissGuestSelected
        public static readonly object EdelweissGuestSelectedKey = new object();
        #endregion

        #region SelectPayInOutContragent

        /// <summary>
        /// Separate from DeliverySelectCourierKey and the other selector keys; choosing a
        /// counterpart for a pay-in or pay-out has its own identity.
        /// </summary>
        public static readonly object SelectPayInOutContragentKey = new object();

        #endregion SelectPayInOutContragent

        #region RestartApplication

        /// <summary>
        /// Static initialization assigns every key before any of them can be read. A key read early
        /// during startup, such as this one, is therefore not null.
        /// </summary>
        public static readonly object RestartApplicationKey = new object();

        #endregion RestartApplication

        #region IgnoreError

        public static readonly object IgnoreErrorKey = new object();

        #endregion IgnoreError

        #region SwitchToSectionSchemaClick

        /// <summary>
        /// The four switch keys for section schema, by-waiter, tabs-by-waiter and all tables are
        /// distinct. Code that reacts to all four view switches needs an entry under each key.
        /// </summary>
        public static readonly object SwitchToSectionSchemaClickKey = new object();

        #endregion SwitchToSectionSchemaClick

        #region SwitchToByWaiterClick

        public static readonly object SwitchToByWaiterClickKey = new object();

        #endregion SwitchToByWaiterClick

        #region SwitchToTabsByWaiterClick

        public static readonly object SwitchToTabsByWaiterClickKey = new object();

        #endregion SwitchToTabsByWaiterClick

        #region SwitchToAllTablesClick

        public static readonly object SwitchToAllTablesClickKey = new object();

        #endregion SwitchToAllTablesClick

        #region SwitchToAdditionalOperations

        /// <summary>
        /// Distinct from DeliverySwitchToAdditionalOperationsKey,
        /// DocumentNavigateToAdditionalOperationsKey, ReturnProductsAdditionalOperationsKey,
        /// GoToAdditionalOperationsFromPaymentPageKey and
        /// EgaisIncomingInvoiceItemSwitchToAdditionalOperationsKey. Each screen's route to
        /// additional operations is a separate identity.
        /// </summary>
        public static readonly object SwitchToAdditionalOperationsKey = new object();

        #endregion SwitchToAdditionalOperations

        #region BeforeSwitchToAdditionalOperations

        /// <summary>
        /// A separate instance from SwitchToAdditionalOperationsKey. Nothing here makes the Before
        /// key come first, so any before-then-after order depends on the code that uses the two
        /// keys.
        /// </summary>
        public static readonly object BeforeSwitchToAdditionalOperationsFromReserveEditKey = new object();

        #endregion BeforeSwitchToAdditionalOperations

        #region LockUI

        /// <summary>
        /// The lock keys are not one family. LockUIKey, LockUIWithCheckAuthTypeKey,
        /// LockUIFromPaymentPageKey, DeliveryLockUIKey, EgaisIncomingInvoiceItemLockUIKey and
        /// LockUIFromWaitingToCourierDeliveriesScreenKey are all different instances, so entries
        /// stored under LockUIKey alone are not reached through the screen-specific keys.
        /// </summary>
        public static readonly object LockUIKey = new object();

        #endregion LockUI

        #region LockUIWithCheckAuthType

        /// <summary>
        /// Differs from LockUIKey by identity alone. The key carries no flag, so whether an
        /// auth-type check applies is known only from which of the two keys is used.
        /// </summary>
        public static readonly object LockUIWithCheckAuthTypeKey = new object();

        #endregion LockUIWithCheckAuthType

        #region UnlockUI

        /// <summary>
        /// This is the one key whose name begins with Unlock. The screen-specific lock keys have no
        /// unlock counterparts of their own in this list.
        /// </summary>
        public static readonly object UnlockUIKey = new object();

        #endregion UnlockUI

        #region OpenTechSupportInfo

        public static readonly object OpenTechSupportInfoKey = new object();

        #endregion OpenTechSupportInfo

        #region BeforeLockUIByTimer

        /// <summary>
        /// The two pre-lock keys distinguish a timer from a key press by identity alone. Neither
        /// carries data, so the cause of a lock can be told apart only by which key was used.
        /// </summary>
        public static readonly object BeforeLockUIByTimerKey = new object();

        #endregion BeforeLockUIByTimer

        #region BeforeLockUIByKey

        /// <summary>
        /// The doubled Key in BeforeLockUIByKeyKey is the Key suffix added to BeforeLockUIByKey;
        /// refer to the field exactly as spelled.
        /// </summary>
        public static readonly object BeforeLockUIByKeyKey = new object();

        #endregion BeforeLockUIByKey

        #region ReserveBlockUI

        /// <summary>
        /// Distinct from LockUIKey and DocumentBlockUIKey; a Block key here is not an alias of any
        /// Lock key.
        /// </summary>
        public static readonly object ReserveBlockUIKey = new object();

        #endregion ReserveBlockUI

        #region ShowReservesClick

        public static readonly object ShowReservesClickKey = new object();

        #endregion ShowReservesClick

        #region CarryOverOrderClick

        /// <summary>
        /// The Click and Operation variants of carry-over are two identities, so an entry under
        /// CarryOverOrderClickKey is not found under CarryOverOrderOperationKey.
        /// </summary>
        public static readonly object CarryOverOrderClickKey = new object();

        #endregion CarryOverOrderClick

        #region CarryOverOrderOperation

        public static readonly object CarryOverOrderOperationKey = new object();

        #endregion CarryOverOrderOperation

        #region DeleteOrderClick

        /// <summary>
        /// DeleteOrderClickKey, DeleteOrderKey, AllWaiterOrdersDeleteOrderKey,
        /// DeletePreliminaryOrderKey and DeleteClosedOrderKey are all different instances. Storing
        /// delegates under the wrong one of these means they are not found under the key actually
        /// used.
        /// </summary>
        public static readonly object DeleteOrderClickKey = new object();

        #endregion DeleteOrderClick

        #region BillOrderClick

        /// <summary>
        /// BillOrderClickKey and OrderBillKey share words but not identity; entries under one are
        /// invisible under the other.
        /// </summary>
        public static readonly object BillOrderClickKey = new object();

        #endregion BillOrderClick

        #region PayOrderOnWaiterClick

        /// <summary>
        /// Separate from PayKey and OrderPaymentKey; paying on the waiter screen has its own
        /// identity.
        /// </summary>
        public static readonly object PayOrderOnWaiterClickKey = new object();

        #endregion PayOrderOnWaiterClick

        #region FastChequeClick

        /// <summary>
        /// FastChequeClickKey is unrelated to the cheque-printing keys further down, such as
        /// OrderPrintServiceChequeKey and PrintReturnChequeKey.
        /// </summary>
        public static readonly object FastChequeClickKey = new object();

        #endregion FastChequeClick

        #region TableClick

        /// <summary>
        /// TableClickKey, TableNumberSelectedKey, ColorTableClickKey, SelectOrderTableKey and
        /// ReserveSelectTableKey are distinct, so table selection in different contexts resolves to
        /// different entries.
        /// </summary>
        public static readonly object TableClickKey = new object();

        #endregion TableClick

        #region OrderClick

        public static readonly object OrderClickKey = new object();

        #endregion OrderClick

        #region WaiterClick

        public static readonly object WaiterClickKey = new object();

        #endregion WaiterClick

        #region WaiterSwitchToByTablesClick

        public static readonly object WaiterSwitchToByTablesClickKey = new object();

        #endregion WaiterSwitchToByTablesClick

        #region WaiterSlotGroupClick

        /// <summary>
        /// WaiterSlotGroupClickKey and WaiterSlotGroupFlushClickKey are distinct from
        /// GoToNextSlotGroupClickKey and GoToPreviousSlotGroupClickKey further down.
        /// </summary>
        public static readonly object WaiterSlotGroupClickKey = new object();

        #endregion WaiterSlotGroupClick

        #region WaiterSlotGroupFlushClick

        public static readonly object WaiterSlotGroupFlushClickKey = new object();

        #endregion WaiterSlotGroupFlushClick

        #region ShowAllWaiterOrdersClick

        /// <summary>
        /// ShowAllWaiterOrdersClickKey and the three AllWaiterOrders keys after it form a group by
        /// name only; each is its own object.
        /// </summary>
        public static readonly object ShowAllWaiterOrdersClickKey = new object();

        #endregion ShowAllWaiterOrdersClick

        #region AllWaiterOrdersOrderClick

        public static readonly object AllWaiterOrdersOrderClickKey = new object();

        #endregion AllWaiterOrdersOrderClick

        #region AllWaiterOrdersAddOrder

        /// <summary>
        /// Distinct from AddOrderKey and CreateNewOrderKey; adding an order from the
        /// all-waiter-orders list resolves to its own entry.
        /// </summary>
        public static readonly object AllWaiterOrdersAddOrderKey = new object();

        #endregion AllWaiterOrdersAddOrder

        #region AllWaiterOrdersDeleteOrder

        public static readonly object AllWaiterOrdersDeleteOrderKey = new object();

        #endregion AllWaiterOrdersDeleteOrder

        #region SelectAllTables

        public static readonly object SelectAllTablesKey = new object();

        #endregion SelectAllTables

        #region ColorTableClick

        public static readonly object ColorTableClickKey = new object();

        #endregion ColorTableClick

        #region CompleteTablesSelection

        /// <summary>
        /// Distinct from SelectAllTablesKey and ColorTableClickKey. Completing a selection is a
        /// separate identity from choosing tables, and nothing here orders the two.
        /// </summary>
        public static readonly object CompleteTablesSelectionKey = new object();

        #endregion CompleteTablesSelection

        #region TableMouseHold

        /// <summary>
        /// Mouse and touch holds get separate keys throughout this list: for tables, group
        /// modifiers, products, fast-menu products, loyalty items, modifiers, order items, compound
        /// items and their components, combo products, combo product changes, combo item modifiers,
        /// string-search items and product search. Code that must react to a hold from either input
        /// needs an entry under both keys.
        /// </summary>
        public static readonly object TableMouseHoldKey = new object();

        #endregion TableMouseHold

        #region TableTouchHold

        public static readonly object TableTouchHoldKey = new object();

        #endregion TableTouchHold

        #region ChooseAnotherAlertedOrder

        public static readonly object ChooseAnotherAlertedOrderKey = new object();

        #endregion ChooseAnotherAlertedOrder

        #region ResetLastChangeTimeByWaiter

        public static readonly object ResetLastChangeTimeByWaiterKey = new object();

        #endregion ResetLastChangeTimeByWaiter

        #region SplitItem

        /// <summary>
        /// SplitItemKey differs from SplitProductEqualPartsKey, SplitProductUnequalPartsKey,
        /// CompoundItemSplitKey and MoveDishesToAnotherGuestSplitKey; each kind of split has its
        /// own identity.
        /// </summary>
        public static readonly object SplitItemKey = new object();

        #endregion SplitItem

        #region OrderItemMinus

        /// <summary>
        /// Plus and minus are separate keys here, as are QuantityChangerItemPlusKey and
        /// QuantityChangerItemMinusKey, GroupModifierPartPlusKey and GroupModifierPartMinusKey,
        /// MarkPackagingAmountPlusKey and MarkPackagingAmountMinusKey, and
        /// EarlyProcessingAmountPlusOneKey and EarlyProcessingAmountMinusOneKey. No key carries a
        /// step value, so the size of each change is not defined by the key.
        /// </summary>
        public static readonly object OrderItemMinusKey = new object();

        #endregion OrderItemMinus

        #region OrderItemPlus

        public static readonly object OrderItemPlusKey = new object();

        #endregion OrderItemPlus

        #region OrderItemDelete

        /// <summary>
        /// OrderItemDeleteKey, OrderItemDeleteByCodeKey, OrderItemDeleteByGuestKey and
        /// DeliveryBeforeOrderItemDeleteKey are four separate identities. A delete reached by code
        /// or by guest is not found under the plain delete key.
        /// </summary>
        public static readonly object OrderItemDeleteKey = new object();

        #endregion OrderItemDelete

        #region OrderItemDeleteByCode

        public static readonly object OrderItemDeleteByCodeKey = new object();

        #endregion OrderItemDeleteByCode

        #region OrderItemQuantityChange

        /// <summary>
        /// Separate from the plus and minus keys: a direct quantity change and a step change are
        /// looked up under different identities.
        /// </summary>
        public static readonly object OrderItemQuantityChangeKey = new object();

        #endregion OrderItemQuantityChange

        #region OrderItemSelectCourse

        /// <summary>
        /// Distinct from ChangeCourseViewKey and OrderItemPrintCourseKey; choosing a course for an
        /// item is not the same entry as changing the course view or printing a course.
        /// </summary>
        public static readonly object OrderItemSelectCourseKey = new object();

        #endregion OrderItemSelectCourse

        #region OrderItemServed

        /// <summary>
        /// OrderItemServedKey and OrderItemUnServedKey are separate objects, and
        /// CookedProductServingKey and SaveKitchenProductServedStatusKey are two more
        /// served-related keys that are distinct from both.
        /// </summary>
        public static readonly object OrderItemServedKey = new object();

        #endregion OrderItemServed

        #region OrderItemUnServed

        public static readonly object OrderItemUnServedKey = new object();

        #endregion OrderItemUnServed

        #region ShowOrderItemTooltip

        public static readonly object ShowOrderItemTooltipKey = new object();

        #endregion ShowOrderItemTooltip

        #region GroupModifierPartPlus

        public static readonly object GroupModifierPartPlusKey = new object();

        #endregion GroupModifierPartPlus

        #region GroupModifierPartMinus

        public static readonly object GroupModifierPartMinusKey = new object();

        #endregion GroupModifierPartMinus

        #region GroupModifierPartClean

        /// <summary>
        /// Clean has its own key rather than reusing minus, so clearing a group modifier part and
        /// decrementing it stay separate entries.
        /// </summary>
        public static readonly object GroupModifierPartCleanKey = new object();

        #endregion GroupModifierPartClean

        #region GroupModifierEditCancel

        /// <summary>
        /// Distinct from ProductCommentEditCancelKey, ProductOpenPriceEditCancelKey and other
        /// cancel keys; cancelling group modifier editing is its own identity.
        /// </summary>
        public static readonly object GroupModifierEditCancelKey = new object();

        #endregion GroupModifierEditCancel

        #region GroupModifierMouseHold

        public static readonly object GroupModifierMouseHoldKey = new object();

        #endregion GroupModifierMouseHold

        #region GroupModifierTouchHold

        public static readonly object GroupModifierTouchHoldKey = new object();

        #endregion GroupModifierTouchHold

        #region SetOrderDiscount

        /// <summary>
        /// SetOrderDiscountKey is separate from DeleteDiscountClickKey and
        /// AvailableDiscountItemClickKey; setting, picking and removing a discount resolve to three
        /// different entries.
        /// </summary>
        public static readonly object SetOrderDiscountKey = new object();

        #endregion SetOrderDiscount

        #region PaymentPageUpdateSumsOnView

        /// <summary>
        /// A single key for refreshing payment-page sums. It holds no sums, so whatever values a
        /// refresh needs come from outside the key.
        /// </summary>
        public static readonly object PaymentPageUpdateSumsOnViewKey = new object();

        #endregion PaymentPageUpdateSumsOnView

        #region PrintCashMemoClick

        /// <summary>
        /// PrintCashMemoClickKey, PrintCashMemoKey and PastOrderCashMemoChequePrintKey are three
        /// different instances. A click key and its action key are not interchangeable.
        /// </summary>
        public static readonly object PrintCashMemoClickKey = new object();

        #endregion PrintCashMemoClick

        #region OrganizationDetailsEditClick

        /// <summary>
        /// OrganizationDetailsEditClickKey, OrganizationDetailsEditForPrepayClickKey,
        /// OrganizationDetailsEditForClosedOrderDetailsClickKey and
        /// OrganizationDetailsEditForReturnProductsClickKey are distinct. Each context that edits
        /// organization details uses its own key.
        /// </summary>
        public static readonly object OrganizationDetailsEditClickKey = new object();

        #endregion OrganizationDetailsEditClick

        #region PaymentScreenAddGuestClick

        /// <summary>
        /// PaymentScreenAddGuestClickKey and PaymentScreenRemoveGuestClickKey differ from
        /// AddGuestKey, MoveDishesToAnotherGuestAddGuestKey, MoveDishesToAnotherGuestRemoveGuestKey
        /// and AddDeliveryDefaultGuestKey.
        /// </summary>
        public static readonly object PaymentScreenAddGuestClickKey = new object();

        #endregion PaymentScreenAddGuestClick

        #region PaymentScreenRemoveGuestClick

        public static readonly object PaymentScreenRemoveGuestClickKey = new object();

        #endregion PaymentScreenRemoveGuestClick

        #region StartTimePayService

        /// <summary>
        /// StartTimePayServiceKey and StopTimePayServiceKey are separate objects. The edit keys
        /// TimePayServiceTimeLimitEditOkKey and TimePayServiceTimeLimitEditEffectiveTimeClickKey
        /// further down are also distinct from TimePayServiceTimeLimitChangeKey.
        /// </summary>
        public static readonly object StartTimePayServiceKey = new object();

        #endregion StartTimePayService

        #region StopTimePayService

        public static readonly object StopTimePayServiceKey = new object();

        #endregion StopTimePayService

        #region TimePayServiceTimeLimitChange

        public static readonly object TimePayServiceTimeLimitChangeKey = new object();

        #endregion TimePayServiceTimeLimitChange

        #region FindProduct

        /// <summary>
        /// FindProductKey, FindProductPopupKey, FastFindProductKey and OpenAdvancedProductFindKey
        /// are four identities, and SwitchToSimpleProductSearchKey and
        /// SwitchToAdvancedProductSearchKey are two more.
        /// </summary>
        public static readonly object FindProductKey = new object();

        #endregion FindProduct

        #region FindProductPopup

        public static readonly object FindProductPopupKey = new object();

        #endregion FindProductPopup

        #region FastFindProduct

        public static readonly object FastFindProductKey = new object();

        #endregion FastFindProduct

        #region OpenAdvancedProductFind

        public static readonly object OpenAdvancedProductFindKey = new object();

        #endregion OpenAdvancedProductFind

        #region MenuHome

        /// <summary>
        /// MenuHomeKey, DrillUpKey and DrillDownKey are independent. No key records a depth, so how
        /// far up or down a press moves is not defined here.
        /// </summary>
        public static readonly object MenuHomeKey = new object();

        #endregion MenuHome

        #region DrillUp

        public static readonly object DrillUpKey = new object();

        #endregion DrillUp

        #region ShowCombosClick

        /// <summary>
        /// The field is ShowCombosKey even though its region label reads ShowCombosClick; code
        /// refers to the field name.
        /// </summary>
        public static readonly object ShowCombosKey = new object();

        #endregion ShowCombosClick

        #region ShowLoyaltyActionsMenu

        public static readonly object ShowLoyaltyActionsMenuKey = new object();

        #endregion ShowLoyaltyActionsMenu

        #region DrillDown

        public static readonly object DrillDownKey = new object();

        #endregion DrillDown

        #region DrillDownInLoyaltyActionGroup

        /// <summary>
        /// DrillDownInLoyaltyActionGroupKey and DrillDownInLoyaltyActionComboGroupKey are separate
        /// from DrillDownKey, so a plain drill-down entry does not cover loyalty groups.
        /// </summary>
        public static readonly object DrillDownInLoyaltyActionGroupKey = new object();

        #endregion DrillDownInLoyaltyActionGroup

        #region DrillDownInLoyaltyActionComboGroup

        public static readonly object DrillDownInLoyaltyActionComboGroupKey = new object();

        #endregion DrillDownInLoyaltyActionComboGroup

        #region ProductSelected

        /// <summary>
        /// ProductSelectedKey differs from FastMenuProductSelectedKey, FreeProductSelectedKey,
        /// ComboProductSelectedKey and ProductSearchProductClickKey; selecting a product from
        /// different places resolves to different entries.
        /// </summary>
        public static readonly object ProductSelectedKey = new object();

        #endregion ProductSelected

        #region ProductMouseHold

        public static readonly object ProductMouseHoldKey = new object();

        #endregion ProductMouseHold

        #region ProductTouchHold

        public static readonly object ProductTouchHoldKey = new object();

        #endregion ProductTouchHold

        #region FastMenuPageSelected

        /// <summary>
        /// FastMenuPageSelectedKey and FastMenuProductGroupSelectedKey are distinct from each other
        /// and from the fast-menu product keys.
        /// </summary>
        public static readonly object FastMenuPageSelectedKey = new object();

        #endregion FastMenuPageSelected

        #region FastMenuProductSelected

        public static readonly object FastMenuProductSelectedKey = new object();

        #endregion FastMenuProductSelected

        #region FastMenuProductMouseHold

        public static readonly object FastMenuProductMouseHoldKey = new object();

        #endregion FastMenuProductMouseHold

        #region FastMenuProductTouchHold

        public static readonly object FastMenuProductTouchHoldKey = new object();

        #endregion FastMenuProductTouchHold

        #region FreeProductSelected

        /// <summary>
        /// A separate key for free products; entries under ProductSelectedKey are not found through
        /// this one.
        /// </summary>
        public static readonly object FreeProductSelectedKey = new object();

        #endregion FreeProductSelected

        #region FastMenuProductGroupSelected

        public static readonly object FastMenuProductGroupSelectedKey = new object();

        #endregion FastMenuProductGroupSelected

        #region LoyaltyActionWithProductItemSelected

        /// <summary>
        /// The LoyaltyActionWithProductItem keys for select, mouse hold and touch hold are three
        /// separate objects, matching the pattern used for plain products.
        /// </summary>
        public static readonly object LoyaltyActionWithProductItemSelectedKey = new object();

        #endregion LoyaltyActionWithProductItemSelected

        #region LoyaltyActionWithProductItemMouseHold

        public static readonly object LoyaltyActionWithProductItemMouseHoldKey = new object();

        #endregion LoyaltyActionWithProductItemMouseHold

        #region LoyaltyActionWithProductItemTouchHold

        public static readonly object LoyaltyActionWithProductItemTouchHoldKey = new object();

        #endregion LoyaltyActionWithProductItemTouchHold

        #region LoyaltyActionComboSelected

        /// <summary>
        /// LoyaltyActionComboSelectedKey and LoyaltyActionAvailableComboSelectedKey are distinct
        /// from ComboSelectedKey and AvailableComboSelectedKey below.
        /// </summary>
        public static readonly object LoyaltyActionComboSelectedKey = new object();

        #endregion LoyaltyActionComboSelected

        #region LoyaltyActionAvailableComboSelected

        public static readonly object LoyaltyActionAvailableComboSelectedKey = new object();

        #endregion LoyaltyActionAvailableComboSelected


        #region ComboSelected

        public static readonly object ComboSelectedKey = new object();

        #endregion ComboSelected

        #region AvailableComboSelected

        public static readonly object AvailableComboSelectedKey = new object();

        #endregion AvailableComboSelected

        #region ShowAllProductsInMenu

        /// <summary>
        /// ShowAllProductsInMenuKey and ShowOnlyOnOfferProductsInMenuKey are two keys for two
        /// states rather than a single toggle key, so each state has its own entry.
        /// </summary>
        public static readonly object ShowAllProductsInMenuKey = new object();

        #endregion ShowAllProductsInMenu

        #region ShowOnlyOnOfferProductsInMenu

        public static readonly object ShowOnlyOnOfferProductsInMenuKey = new object();

        #endregion ShowOnlyOnOfferProductsInMenu

        #region SetOrderAsTab

        /// <summary>
        /// Distinct from SetOrderAsTabKey-like navigation keys such as ShowTabsByWaiterKey and
        /// SwitchToTabsByWaiterClickKey.
        /// </summary>
        public static readonly object SetOrderAsTabKey = new object();

        #endregion SetOrderAsTab

        #region AddGuest

        public static readonly object AddGuestKey = new object();

        #endregion AddGuest

        #region GuestSelected

        /// <summary>
        /// GuestSelectedKey differs from EdelweissGuestSelectedKey,
        /// MoveDishesToAnotherGuestLeftGuestSelectedKey and
        /// MoveDishesToAnotherGuestRightGuestSelectedKey.
        /// </summary>
        public static readonly object GuestSelectedKey = new object();

        #endregion GuestSelected

        #region ModifierSelected

        /// <summary>
        /// ModifierSelectedKey has its own mouse-hold and touch-hold keys, and all three differ
        /// from CompoundItemModifierClickKey and ComboItemModifierClickKey.
        /// </summary>
        public static readonly object ModifierSelectedKey = new object();

        #endregion ModifierSelected

        #region ModifierSelectedMouseHold

        public static readonly object ModifierSelectedMouseHoldKey = new object();

        #endregion ModifierSelectedMouseHold

        #region ModifierSelectedTouchHold

        public static readonly object ModifierSelectedTouchHoldKey = new object();

        #endregion ModifierSelectedTouchHold

        #region EditProductComment

        /// <summary>
        /// EditProductCommentKey is separate from ProductCommentEditOkKey,
        /// ProductCommentEditCancelKey and ProductCommentEditDeleteKey; opening an edit and
        /// finishing it use different identities.
        /// </summary>
        public static readonly object EditProductCommentKey = new object();

        #endregion EditProductComment

        #region EditProductOpenPrice

        /// <summary>
        /// In the same way, EditProductOpenPriceKey differs from ProductOpenPriceEditOkKey and
        /// ProductOpenPriceEditCancelKey.
        /// </summary>
        public static readonly object EditProductOpenPriceKey = new object();

        #endregion EditProductOpenPrice

        #region EditCompoundItem

        /// <summary>
        /// Distinct from EditComboItemKey and from the CompoundItem keys such as
        /// CompoundItemSaveKey.
        /// </summary>
        public static readonly object EditCompoundItemKey = new object();

        #endregion EditCompoundItem

        #region ChangeProductSize

        /// <summary>
        /// ChangeProductSizeKey, CompoundItemChangeSizeKey, ComboProductSizeSelectedKey and
        /// DocumentSizeEditKey are four separate size-related identities.
        /// </summary>
        public static readonly object ChangeProductSizeKey = new object();

        #endregion ChangeProductSize

        #region MixClick

        public static readonly object MixClickKey = new object();

        #endregion MixClick

        #region AddOrder

        /// <summary>
        /// AddOrderKey and CreateNewOrderKey are distinct objects despite their similar names, so
        /// an entry under one is not reached through the other.
        /// </summary>
        public static readonly object AddOrderKey = new object();

        #endregion AddOrder

        #region SelectAnotherOrderOnSameTable

        /// <summary>
        /// SelectAnotherOrderOnSameTableKey, SelectNextOrderKey and SelectPreviousOrderKey are
        /// three keys. None of them holds an index, so the target order is not encoded in the key.
        /// </summary>
        public static readonly object SelectAnotherOrderOnSameTableKey = new object();

        #endregion SelectAnotherOrderOnSameTable

        #region SelectNextOrder

        public static readonly object SelectNextOrderKey = new object();

        #endregion SelectNextOrder

        #region SelectPreviousOrder

        public static readonly object SelectPreviousOrderKey = new object();

        #endregion SelectPreviousOrder

        #region CreateNewOrder

        public static readonly object CreateNewOrderKey = new object();

        #endregion CreateNewOrder

        #region OrderItemMultipleSelectionAreaClick

        /// <summary>
        /// OrderItemMultipleSelectionAreaClickKey, DocumentItemMultipleSelectionAreaClickKey and
        /// ReturnProductItemMultipleSelectionAreaClickKey are distinct; each list's selection area
        /// has its own key.
        /// </summary>
        public static readonly object OrderItemMultipleSelectionAreaClickKey = new object();

        #endregion OrderItemMultipleSelectionAreaClick

        #region OrderItemClick

        /// <summary>
        /// OrderItemClickKey differs from OrderItemMultipleSelectionAreaClickKey, so a click on an
        /// item and a click on its selection area resolve to different entries.
        /// </summary>
        public static readonly object OrderItemClickKey = new object();

        #endregion OrderItemClick

        #region OrderItemMouseHold

        public static readonly object OrderItemMouseHoldKey = new object();

        #endregion OrderItemMouseHold

        #region OrderItemTouchHold

        public static readonly object OrderItemTouchHoldKey = new object();

        #endregion OrderItemTouchHold

        #region OrderItemPrintCourse

        /// <summary>
        /// Distinct from OrderPrintKey; printing a course for an item is its own identity.
        /// </summary>
        public static readonly object OrderItemPrintCourseKey = new object();

        #endregion OrderItemPrintCourse

        #region ResetMultipleSelection

        /// <summary>
        /// ResetMultipleSelectionKey and SetMultipleSelectionKey are separate objects; nothing here
        /// makes one undo the other.
        /// </summary>
        public static readonly object ResetMultipleSelectionKey = new object();

        #endregion ResetMultipleSelection

        #region SetMultipleSelection

        public static readonly object SetMultipleSelectionKey = new object();

        #endregion SetMultipleSelection

        #region ShowOrderMoveOperationSelector

        public static readonly object ShowOrderMoveOperationSelectorKey = new object();

        #endregion ShowOrderMoveOperationSelector

        #region SelectOrderWaiter

        /// <summary>
        /// SelectOrderWaiterKey, SelectOrderTypeKey, SelectOrderGuestCountKey and
        /// SelectOrderTableKey differ from ChangeOrderWaiterKey, ChangeOrderTableKey and
        /// ChangeOrderGuestCountKey. Select and Change for the same attribute do not share an
        /// entry.
        /// </summary>
        public static readonly object SelectOrderWaiterKey = new object();

        #endregion SelectOrderWaiter

        #region SelectOrderType

        public static readonly object SelectOrderTypeKey = new object();

        #endregion SelectOrderType

        #region SelectOrderGuestCount

        public static readonly object SelectOrderGuestCountKey = new object();

        #endregion SelectOrderGuestCount

        #region SelectOrderTable

        public static readonly object SelectOrderTableKey = new object();

        #endregion SelectOrderTable

        #region SelectAdditionalInactivePriceListDocument

        /// <summary>
        /// SelectAdditionalInactivePriceListDocumentKey, SetPriceListDocumentKey and
        /// PriceListDocumentChooserOkKey are three distinct price-list keys.
        /// </summary>
        public static readonly object SelectAdditionalInactivePriceListDocumentKey = new object();

        #endregion SelectAdditionalInactivePriceListDocument

        #region SetPriceListDocument

        public static readonly object SetPriceListDocumentKey = new object();

        #endregion SetPriceListDocument

        #region ShowPreliminaryOrderPopup

        public static readonly object ShowPreliminaryOrderPopupKey = new object();

        #endregion ShowPreliminaryOrderPopup

        #region EnterToStopListEditMode

        /// <summary>
        /// EnterToStopListEditModeKey and ExitFromStopListEditModeKey are separate objects, so
        /// entering and leaving the mode are looked up under different keys.
        /// </summary>
        public static readonly object EnterToStopListEditModeKey = new object();

        #endregion EnterToStopListEditMode

        #region ExitFromStopListEditMode

        public static readonly object ExitFromStopListEditModeKey = new object();

        #endregion ExitFromStopListEditMode

        #region ChangeOrderTable

        /// <summary>
        /// ChangeOrderTableKey and OrderTableChangedKey are separate. A request to change a table
        /// and a notice that it changed are different identities, and nothing here orders them.
        /// </summary>
        public static readonly object ChangeOrderTableKey = new object();

        #endregion ChangeOrderTable

        #region OrderTableChanged

        public static readonly object OrderTableChangedKey = new object();

        #endregion OrderTableChanged

        #region ChangeOrderWaiter

        public static readonly object ChangeOrderWaiterKey = new object();

        #endregion ChangeOrderWaiter

        #region SplitDishesBetweenGuests

        /// <summary>
        /// SplitDishesBetweenGuestsKey is separate from the MoveDishesToAnotherGuest family that
        /// follows, even though both concern moving items between guests.
        /// </summary>
        public static readonly object SplitDishesBetweenGuestsKey = new object();

        #endregion SplitDishesBetweenGuests

        #region MoveDishesToAnotherGuestItemSelected

        /// <summary>
        /// The MoveDishesToAnotherGuest keys below each name one action: item select, item move,
        /// left or right guest, move by one, multiple, all left, all right, equal parts, split, add
        /// or remove guest, bill, order and ok. Each is its own object.
        /// </summary>
        public static readonly object MoveDishesToAnotherGuestItemSelectedKey = new object();

        #endregion MoveDishesToAnotherGuestItemSelected

        #region MoveDishesToAnotherGuestItemMove

        public static readonly object MoveDishesToAnotherGuestItemMoveKey = new object();

        #endregion MoveDishesToAnotherGuestItemMove

        #region MoveDishesToAnotherGuestLeftGuestSelected

        /// <summary>
        /// Left and right guest selection use two keys. Neither carries a side value, so which side
        /// is meant is known only from the key.
        /// </summary>
        public static readonly object MoveDishesToAnotherGuestLeftGuestSelectedKey = new object();

        #endregion MoveDishesToAnotherGuestLeftGuestSelected

        #region MoveDishesToAnotherGuestRightGuestSelected

        public static readonly object MoveDishesToAnotherGuestRightGuestSelectedKey = new object();

        #endregion MoveDishesToAnotherGuestRightGuestSelected

        #region MoveDishesToAnotherGuestMoveByOne

        public static readonly object MoveDishesToAnotherGuestMoveByOneKey = new object();

        #endregion MoveDishesToAnotherGuestMoveByOne

        #region MoveDishesToAnotherGuestMoveMultiple

        public static readonly object MoveDishesToAnotherGuestMoveMultipleKey = new object();

        #endregion MoveDishesToAnotherGuestMoveMultiple

        #region MoveDishesToAnotherGuestMoveAllToLeft

        /// <summary>
        /// MoveAllToLeft and MoveAllToRight are separate keys from MoveByOne and MoveMultiple; bulk
        /// and single moves do not share entries.
        /// </summary>
        public static readonly object MoveDishesToAnotherGuestMoveAllToLeftKey = new object();

        #endregion MoveDishesToAnotherGuestMoveAllToLeft

        #region MoveDishesToAnotherGuestMoveAllToRight

        public static readonly object MoveDishesToAnotherGuestMoveAllToRightKey = new object();

        #endregion MoveDishesToAnotherGuestMoveAllToRight

        #region MoveDishesToAnotherGuestMoveSplitIntoEqualParts

        /// <summary>
        /// Distinct from SplitProductEqualPartsKey; splitting into equal parts inside the
        /// move-dishes flow has its own identity.
        /// </summary>
        public static readonly object MoveDishesToAnotherGuestMoveSplitIntoEqualPartsKey = new object();

        #endregion MoveDishesToAnotherGuestMoveSplitIntoEqualParts

        #region MoveDishesToAnotherGuestSplit

        public static readonly object MoveDishesToAnotherGuestSplitKey = new object();

        #endregion MoveDishesToAnotherGuestSplit

        #region MoveDishesToAnotherGuestAddGuest

        public static readonly object MoveDishesToAnotherGuestAddGuestKey = new object();

        #endregion MoveDishesToAnotherGuestAddGuest

        #region MoveDishesToAnotherGuestRemoveGuest

        public static readonly object MoveDishesToAnotherGuestRemoveGuestKey = new object();

        #endregion MoveDishesToAnotherGuestRemoveGuest

        #region MoveDishesToAnotherGuestBill

        public static readonly object MoveDishesToAnotherGuestBillKey = new object();

        #endregion MoveDishesToAnotherGuestBill

        #region MoveDishesToAnotherGuestOrder

        public static readonly object MoveDishesToAnotherGuestOrderKey = new object();

        #endregion MoveDishesToAnotherGuestOrder

        #region MoveDishesToAnotherGuestOk

        /// <summary>
        /// The ok key for the move-dishes flow, distinct from every other ok key in this list such
        /// as CommentedChooseOkKey and ExtendedNumericViewOkKey.
        /// </summary>
        public static readonly object MoveDishesToAnotherGuestOkKey = new object();

        #endregion MoveDishesToAnotherGuestOk

        #region MergeOrders

        /// <summary>
        /// MergeOrdersKey and the three MoveDishesTo keys after it are separate identities for
        /// different ways of moving dishes between orders.
        /// </summary>
        public static readonly object MergeOrdersKey = new object();

        #endregion MergeOrders

        #region MoveDishesToNewOrExistingOrderOfSameWaiter

        public static readonly object MoveDishesToNewOrExistingOrderOfSameWaiterKey = new object();

        #endregion MoveDishesToNewOrExistingOrderOfSameWaiter

        #region MoveDishesToNewOrExistingTab

        public static readonly object MoveDishesToNewOrExistingTabKey = new object();

        #endregion MoveDishesToNewOrExistingTab

        #region MoveDishesToNewOrderOfOtherWaiter

        public static readonly object MoveDishesToNewOrderOfOtherWaiterKey = new object();

        #endregion MoveDishesToNewOrderOfOtherWaiter

        #region ChangeOrderGuestCount

        public static readonly object ChangeOrderGuestCountKey = new object();

        #endregion ChangeOrderGuestCount

        #region ShowDishPrices

        /// <summary>
        /// ShowDishPricesKey, ShowHideDishPricesAndStopListButtonKey and
        /// HideDishPricesAndStopListButtonKey are three keys: one shows, one hides, and one names
        /// both actions at once.
        /// </summary>
        public static readonly object ShowDishPricesKey = new object();

        #endregion ShowDishPrices

        #region ShowHideDishPricesAndStopListButton

        public static readonly object ShowHideDishPricesAndStopListButtonKey = new object();

        #endregion ShowHideDishPricesAndStopListButton

        #region HideDishPricesAndStopListButton

        public static readonly object HideDishPricesAndStopListButtonKey = new object();

        #endregion HideDishPricesAndStopListButton

        #region StopList

        /// <summary>
        /// StopListKey differs from ShowStopListKey, ClearStopListKey, PrintStopListKey and
        /// RemoveFromStopListKey.
        /// </summary>
        public static readonly object StopListKey = new object();

        #endregion StopList

        #region BindOrderToClientCard

        /// <summary>
        /// BindOrderToClientCardKey and UnbindOrderFromClientCardKey are separate objects, and
        /// UnbindCustomerKey is a third, unrelated one.
        /// </summary>
        public static readonly object BindOrderToClientCardKey = new object();

        #endregion BindOrderToClientCard

        #region ChangeCourseView

        public static readonly object ChangeCourseViewKey = new object();

        #endregion ChangeCourseView

        #region UnbindOrderFromClientCard

        public static readonly object UnbindOrderFromClientCardKey = new object();

        #endregion UnbindOrderFromClientCard

        #region UnsealTare
        /// <summary>
        /// UnsealTareKey differs from EgaisMarkUnsealOperationsSaveKey further down.
        /// </summary>
        public static readonly object UnsealTareKey = new object();
        #endregion

        #region ShowEgaisIncomingInvoices
        public static readonly object ShowEgaisIncomingInvoicesKey = new object();
        #endregion

        #region OrderBill

        /// <summary>
        /// OrderBillKey and OrderCancelBillKey are distinct; cancelling a bill is not looked up
        /// under the bill key.
        /// </summary>
        public static readonly object OrderBillKey = new object();

        #endregion OrderBill

        #region OrderCancelBill
        public static readonly object OrderCancelBillKey = new object();
        #endregion

        #region OrderPrint

        /// <summary>
        /// OrderPrintKey differs from OrderPrintServiceChequeKey, OrderPrintPreliminaryChequeKey
        /// and DeliveryOrderPrintKey.
        /// </summary>
        public static readonly object OrderPrintKey = new object();

        #endregion OrderPrint
        
        #region OrderPayment

        /// <summary>
        /// OrderPaymentKey is separate from PayKey, SplitPayKey and PreliminaryPaymentClickKey.
        /// </summary>
        public static readonly object OrderPaymentKey = new object();

        #endregion OrderPayment

        #region OrderShowCustomerInfo

        /// <summary>
        /// OrderShowCustomerInfoKey differs from ShowCustomerInfoKey and
        /// CustomerShowAdditionalInfoKey.
        /// </summary>
        public static readonly object OrderShowCustomerInfoKey = new object();

        #endregion OrderShowCustomerInfo

        #region OrderGoToBanquet

        /// <summary>
        /// OrderGoToBanquetKey differs from CreateBanquetKey and BanquetStartCancelKey.
        /// </summary>
        public static readonly object OrderGoToBanquetKey = new object();

        #endregion OrderGoToBanquet

        #region OrderSwitchTopCookingPriority

        public static readonly object OrderSwitchTopCookingPriorityKey = new object();

        #endregion OrderSwitchTopCookingPriority

        #region GoBackFromOrder

        /// <summary>
        /// GoBackFromOrderKey, GoToLastClosedOrderKey and GoToCurrentOrdersKey are three
        /// independent navigation keys leaving the order screen.
        /// </summary>
        public static readonly object GoBackFromOrderKey = new object();

        #endregion GoBackFromOrder

        #region GoToLastClosedOrder

        public static readonly object GoToLastClosedOrderKey = new object();

        #endregion GoToLastClosedOrder

        #region GoToCurrentOrders

        public static readonly object GoToCurrentOrdersKey = new object();

        #endregion GoToCurrentOrders
        #region OrderPrepay

        /// <summary>
        /// OrderPrepayKey and OrderEmergencyPrepayKey are distinct from each other and from
        /// PrepayKey and ShowEmergencyPreliminaryPaymentKey.
        /// </summary>
        public static readonly object OrderPrepayKey = new object();

        #endregion OrderPrepay

        #region OrderEmergencyPrepay

        public static readonly object OrderEmergencyPrepayKey = new object();

        #endregion OrderEmergencyPrepay

        #region OrderClosed

        /// <summary>
        /// OrderClosedKey is separate from DeliveryCloseKey and from the cafe-session close keys.
        /// </summary>
        public static readonly object OrderClosedKey = new object();

        #endregion OrderClosed

        #region GoToNextSlotGroupClick
        /// <summary>
        /// Next and previous slot-group keys are separate; neither holds an offset, so the step
        /// between groups is not set by the key.
        /// </summary>
        public static readonly object GoToNextSlotGroupClickKey = new object();
        #endregion

        #region GoToPreviousSlotGroupClick
        public static readonly object GoToPreviousSlotGroupClickKey = new object();
        #endregion

        #region GenericNumpadAmountSelected

        /// <summary>
        /// GenericNumpadAmountSelectedKey, DateNumpadValueSelectedKey and ShowGenericNumpadClickKey
        /// are three identities. Showing the numpad and receiving its value are different entries.
        /// </summary>
        public static readonly object GenericNumpadAmountSelectedKey = new object();

        #endregion GenericNumpadAmountSelected

        #region DateNumpadValueSelected

        public static readonly object DateNumpadValueSelectedKey = new object();

        #endregion DateNumpadValueSelected

        #region ShowGenericNumpadClick

        public static readonly object ShowGenericNumpadClickKey = new object();

        #endregion ShowGenericNumpadClick

        #region AdditionalOrderSelected

        public static readonly object AdditionalOrderSelectedKey = new object();

        #endregion AdditionalOrderSelected

        #region DateTimeChangeDate

        /// <summary>
        /// DateTimeChangeDateKey, DateTimePreviousDayKey and DateTimeNextDayKey form one date
        /// family. The reserves, deliveries and attendance lists each have their own previous and
        /// next keys, so none of these shares entries with them.
        /// </summary>
        public static readonly object DateTimeChangeDateKey = new object();

        #endregion DateTimeChangeDate

        #region DateTimePreviousDay

        public static readonly object DateTimePreviousDayKey = new object();

        #endregion DateTimePreviousDay

        #region DateTimeNextDay

        public static readonly object DateTimeNextDayKey = new object();

        #endregion DateTimeNextDay

        #region TableNumberSelected

        public static readonly object TableNumberSelectedKey = new object();

        #endregion TableNumberSelected

        #region ShowTableSchemaClick

        /// <summary>
        /// ShowTableSchemaClickKey differs from SwitchToSectionSchemaClickKey.
        /// </summary>
        public static readonly object ShowTableSchemaClickKey = new object();

        #endregion ShowTableSchemaClick

        #region CommentedChooseOk

        /// <summary>
        /// A standalone ok key that none of the other ok keys share.
        /// </summary>
        public static readonly object CommentedChooseOkKey = new object();

        #endregion CommentedChooseOk

        #region CompoundItemSave

        /// <summary>
        /// CompoundItemSaveKey is distinct from ComboSaveKey and DocumentSaveKey.
        /// </summary>
        public static readonly object CompoundItemSaveKey = new object();

        #endregion CompoundItemSave

        #region CompoundItemSplit

        /// <summary>
        /// CompoundItemSplitKey and CompoundItemMergeKey are separate; nothing here makes merge the
        /// inverse of split.
        /// </summary>
        public static readonly object CompoundItemSplitKey = new object();

        #endregion CompoundItemSplit

        #region CompoundItemMerge

        public static readonly object CompoundItemMergeKey = new object();

        #endregion CompoundItemMerge

        #region CompoundItemChangeSize

        public static readonly object CompoundItemChangeSizeKey = new object();

        #endregion CompoundItemChangeSize

        #region CompoundItemReplacePrimaryProduct

        /// <summary>
        /// Primary and secondary product replacement use two keys. Neither carries a position, so
        /// which component is meant is known only from the key.
        /// </summary>
        public static readonly object CompoundItemReplacePrimaryProductKey = new object();

        #endregion CompoundItemReplacePrimaryProduct

        #region CompoundItemReplaceSecondaryProduct

        public static readonly object CompoundItemReplaceSecondaryProductKey = new object();

        #endregion CompoundItemReplaceSecondaryProduct

        #region CompoundItemModifierClick

        /// <summary>
        /// CompoundItemModifierClickKey, CompoundItemModifierRemoveOneKey,
        /// CompoundItemSingularModifierClickKey and CompoundItemResetModifiersKey are four modifier
        /// actions, each its own object.
        /// </summary>
        public static readonly object CompoundItemModifierClickKey = new object();

        #endregion CompoundItemModifierClick

        #region CompoundItemModifierRemoveOne

        public static readonly object CompoundItemModifierRemoveOneKey = new object();

        #endregion CompoundItemModifierRemoveOne

        #region CompoundItemSingularModifierClick

        public static readonly object CompoundItemSingularModifierClickKey = new object();

        #endregion CompoundItemSingularModifierClick

        #region CompoundItemResetModifiers

        public static readonly object CompoundItemResetModifiersKey = new object();

        #endregion CompoundItemResetModifiers

        #region CompoundItemMouseHold

        public static readonly object CompoundItemMouseHoldKey = new object();

        #endregion CompoundItemMouseHold

        #region CompoundItemTouchHold

        public static readonly object CompoundItemTouchHoldKey = new object();

        #endregion CompoundItemTouchHold

        #region CompoundItemComponentMouseHold

        /// <summary>
        /// Component holds have their own keys, separate from CompoundItemMouseHoldKey and
        /// CompoundItemTouchHoldKey, so a hold on a component and a hold on the whole item resolve
        /// differently.
        /// </summary>
        public static readonly object CompoundItemComponentMouseHoldKey = new object();

        #endregion CompoundItemComponentMouseHold

        #region CompoundItemComponentTouchHold

        public static readonly object CompoundItemComponentTouchHoldKey = new object();

        #endregion CompoundItemComponentTouchHold

        #region ComboSave

        /// <summary>
        /// ComboSaveKey and ComboNextStepKey are separate objects; saving and advancing a combo do
        /// not share an entry.
        /// </summary>
        public static readonly object ComboSaveKey = new object();

        #endregion ComboSave

        #region ComboNextStep

        public static readonly object ComboNextStepKey = new object();

        #endregion ComboNextStep

        #region ComboProductSelected

        public static readonly object ComboProductSelectedKey = new object();

        #endregion ComboProductSelected

        #region ComboProductMouseHold

        public static readonly object ComboProductMouseHoldKey = new object();

        #endregion ComboProductMouseHold

        #region ComboProductTouchHold

        public static readonly object ComboProductTouchHoldKey = new object();

        #endregion ComboProductTouchHold

        #region ComboProductSizeSelected

        public static readonly object ComboProductSizeSelectedKey = new object();

        #endregion ComboProductSizeSelected

        #region ComboProductChange

        /// <summary>
        /// ComboProductChangeKey differs from ComboProductSelectedKey, and each has its own
        /// mouse-hold and touch-hold keys.
        /// </summary>
        public static readonly object ComboProductChangeKey = new object();

        #endregion ComboProductChange

        #region ComboProductChangeMouseHold

        public static readonly object ComboProductChangeMouseHoldKey = new object();

        #endregion ComboProductChangeMouseHold

        #region ComboProductChangeTouchHold

        public static readonly object ComboProductChangeTouchHoldKey = new object();

        #endregion ComboProductChangeTouchHold

        #region ComboItemModifierClick

        public static readonly object ComboItemModifierClickKey = new object();

        #endregion ComboItemModifierClick

        #region ComboItemModifierMouseHold

        public static readonly object ComboItemModifierMouseHoldKey = new object();

        #endregion ComboItemModifierMouseHold

        #region ComboItemModifierTouchHold

        public static readonly object ComboItemModifierTouchHoldKey = new object();

        #endregion ComboItemModifierTouchHold

        #region ComboItemModifierRemoveOne

        /// <summary>
        /// ComboItemModifierRemoveOneKey is distinct from CompoundItemModifierRemoveOneKey.
        /// </summary>
        public static readonly object ComboItemModifierRemoveOneKey = new object();

        #endregion ComboItemModifierRemoveOne

        #region EditComboItem

        /// <summary>
        /// EditComboItemKey differs from EditCompoundItemKey.
        /// </summary>
        public static readonly object EditComboItemKey = new object();

        #endregion EditComboItem

        #region MessagesClose

        /// <summary>
        /// MessagesCloseKey differs from ShowMessagesKey; opening and closing messages use separate
        /// keys.
        /// </summary>
        public static readonly object MessagesCloseKey = new object();

        #endregion MessagesClose
        
        #region ReportsBack

        /// <summary>
        /// ReportsBackKey, ReportsInitParametersKey, ReportsRefreshKey, ReportsPrintKey and
        /// ReportsItemClickKey are separate from ShowReportsKey, which opens reports.
        /// </summary>
        public static readonly object ReportsBackKey = new object();

        #endregion ReportsBack
        #region ReportsInitParameters

        public static readonly object ReportsInitParametersKey = new object();

        #endregion ReportsInitParameters

        #region ReportsRefresh

        public static readonly object ReportsRefreshKey = new object();

        #endregion ReportsRefresh

        #region ReportsPrint

        public static readonly object ReportsPrintKey = new object();

        #endregion ReportsPrint

        #region ReportsItemClick

        public static readonly object ReportsItemClickKey = new object();

        #endregion ReportsItemClick

        #region WriteoffTypeChanged

        /// <summary>
        /// WriteoffTypeChangedKey and WriteoffTypeSelectedKey are distinct from each other and from
        /// EgaisSelectedWriteoffTypeChangedKey.
        /// </summary>
        public static readonly object WriteoffTypeChangedKey = new object();

        #endregion WriteoffTypeChanged

        #region WriteoffTypeSelected

        public static readonly object WriteoffTypeSelectedKey = new object();

        #endregion WriteoffTypeSelected

        #region MainCashAvailable

        /// <summary>
        /// A single key for main-cash availability. It holds no true or false value, so
        /// availability is not readable from the key itself.
        /// </summary>
        public static readonly object MainCashAvailableKey = new object();

        #endregion MainCashAvailable

        #region ShutdownFromAdditionalOperations

        /// <summary>
        /// ShutdownFromAdditionalOperationsKey, ShutdownFromMainCashUnavailablePopupKey and
        /// ShutdownFromLoginViewKey are three keys, one per origin, and ExitToWindowsKey is a
        /// fourth separate one.
        /// </summary>
        public static readonly object ShutdownFromAdditionalOperationsKey = new object();

        #endregion ShutdownFromAdditionalOperations

        #region ShutdownFromMainCashUnavailablePopup

        public static readonly object ShutdownFromMainCashUnavailablePopupKey = new object();

        #endregion ShutdownFromMainCashUnavailablePopup

        #region ShutdownFromLoginView

        public static readonly object ShutdownFromLoginViewKey = new object();

        #endregion ShutdownFromLoginView

        #region ImageLogoClick

        public static readonly object ImageLogoClickKey = new object();

        #endregion ImageLogoClick

        #region ShowCouriersScreen

        public static readonly object ShowCouriersScreenKey = new object();

        #endregion ShowCouriersScreen

        #region ShowAllEmployeePositions

        /// <summary>
        /// ShowAllEmployeePositionsKey and EmployeePositionClickKey are separate objects.
        /// </summary>
        public static readonly object ShowAllEmployeePositionsKey = new object();

        #endregion ShowAllEmployeePositions

        #region EmployeePositionClick

        public static readonly object EmployeePositionClickKey = new object();

        #endregion EmployeePositionClick

        #region ChangeAccountingDateForAttendances

        /// <summary>
        /// ChangeAccountingDateForAttendancesKey, ChangeAccountingDateForEmployeeKey and
        /// ChangeAccountingDateForReservesKey are three distinct keys, one per list.
        /// </summary>
        public static readonly object ChangeAccountingDateForAttendancesKey = new object();

        #endregion ChangeAccountingDateForAttendances

        #region ShowAttendancesForPreviousDay

        public static readonly object ShowAttendancesForPreviousDayKey = new object();

        #endregion ShowAttendancesForPreviousDay

        #region ShowAttendancesForNextDay

        public static readonly object ShowAttendancesForNextDayKey = new object();

        #endregion ShowAttendancesForNextDay

        #region UpdateAttendancesFromServer

        /// <summary>
        /// UpdateAttendancesFromServerKey carries no data; whatever update it stands for is not
        /// described by the key.
        /// </summary>
        public static readonly object UpdateAttendancesFromServerKey = new object();

        #endregion UpdateAttendancesFromServer

        #region EmployeeAttendancesClick

        public static readonly object EmployeeAttendancesClickKey = new object();

        #endregion EmployeeAttendancesClick

        #region ChangeAccountingDateForEmployee

        public static readonly object ChangeAccountingDateForEmployeeKey = new object();

        #endregion ChangeAccountingDateForEmployee

        #region AddAttendance

        public static readonly object AddAttendanceKey = new object();

        #endregion AddAttendance

        #region CloseOpenAttendances

        /// <summary>
        /// CloseOpenAttendancesKey and CloseAllOpenAttendancesKey are different instances; the All
        /// variant is not a superset defined here.
        /// </summary>
        public static readonly object CloseOpenAttendancesKey = new object();

        #endregion CloseOpenAttendances

        #region EmployeeAttendanceClick

        /// <summary>
        /// EmployeeAttendanceClickKey and EmployeeAttendanceFromPopupClickKey are distinct, so a
        /// click in the popup is not found under the plain click key.
        /// </summary>
        public static readonly object EmployeeAttendanceClickKey = new object();

        #endregion EmployeeAttendanceClick

        #region EmployeeAttendanceFromPopupClick

        public static readonly object EmployeeAttendanceFromPopupClickKey = new object();

        #endregion EmployeeAttendanceFromPopupClick

        #region ApplyEmployeeAttendancesChangesKey

        /// <summary>
        /// The region label and the field both read ApplyEmployeeAttendancesChangesKey; code refers
        /// to the field.
        /// </summary>
        public static readonly object ApplyEmployeeAttendancesChangesKey = new object();

        #endregion ApplyEmployeeAttendancesChangesKey

        #region SwitchToPersonalPage

        /// <summary>
        /// SwitchToPersonalPageKey differs from ShowPersonalPageKey, RefreshPersonalPageKey and
        /// GoBackFromUserPersonalPageKey.
        /// </summary>
        public static readonly object SwitchToPersonalPageKey = new object();

        #endregion SwitchToPersonalPage

        #region AttendanceDeleteFromPopupClick

        /// <summary>
        /// AttendanceDeleteFromPopupClickKey and AttendanceEditViewOKClickKey are separate; note
        /// the capital OK in the second field name.
        /// </summary>
        public static readonly object AttendanceDeleteFromPopupClickKey = new object();

        #endregion AttendanceDeleteFromPopupClick

        #region AttendanceEditViewOKClick

        public static readonly object AttendanceEditViewOKClickKey = new object();

        #endregion AttendanceEditViewOKClick

        #region SwitchAttendanceState

        /// <summary>
        /// SwitchAttendanceStateKey and SwitchAttendanceStateFromPopupKey are two keys; the popup
        /// route has its own identity.
        /// </summary>
        public static readonly object SwitchAttendanceStateKey = new object();

        #endregion SwitchAttendanceState

        #region SwitchAttendanceStateFromPopup

        public static readonly object SwitchAttendanceStateFromPopupKey = new object();

        #endregion SwitchAttendanceStateFromPopup


        #region EditAttendances

        public static readonly object EditAttendancesKey = new object();

        #endregion EditAttendances

        #region NavigateForward

        /// <summary>
        /// NavigateForwardKey and NavigateBackwardKey are separate objects with no step count.
        /// </summary>
        public static readonly object NavigateForwardKey = new object();

        #endregion NavigateForward

        #region NavigateBackward

        public static readonly object NavigateBackwardKey = new object();

        #endregion NavigateBackward

        #region CloseAllOpenAttendances

        public static readonly object CloseAllOpenAttendancesKey = new object();

        #endregion CloseAllOpenAttendances

        #region ReservesListChangeDay
        
        /// <summary>
        /// ReservesListChangeDayKey, ReservesListPreviousDayKey and ReservesListNextDayKey are the
        /// reserves-list date keys, distinct from ShowReservesForPreviousDayKey and
        /// ShowReservesForNextDayKey further down.
        /// </summary>
        public static readonly object ReservesListChangeDayKey = new object();
        
        #endregion ReservesListChangeDay
        #region ReservesListPreviousDay
        
        public static readonly object ReservesListPreviousDayKey = new object();
        
        #endregion ReservesListPreviousDay
        #region ReservesListNextDay
        
        public static readonly object ReservesListNextDayKey = new object();
        
        #endregion ReservesListNextDay
        #region ReservesListChangePeriodStart
        
        /// <summary>
        /// Period start and period end have separate keys. Neither holds a date, so the range
        /// bounds are not kept here.
        /// </summary>
        public static readonly object ReservesListChangePeriodStartKey = new object();
        
        #endregion ReservesListChangePeriodStart
        #region ReservesListChangePeriodEnd
        
        public static readonly object ReservesListChangePeriodEndKey = new object();
        
        #endregion ReservesListChangePeriodEnd
        #region ReservesListClearSearchString
        
        /// <summary>
        /// Each list has its own clear-search key: reserves, current orders, string search,
        /// deliveries, waiting courier deliveries and both Egais invoice views. None of them is
        /// shared.
        /// </summary>
        public static readonly object ReservesListClearSearchStringKey = new object();
        
        #endregion ReservesListClearSearchString

        #region ReserveEdit

        /// <summary>
        /// ReserveEditKey, ReserveDeleteKey and ReserveStartKey are separate objects from
        /// DeliveryEditKey and DeleteOrderKey.
        /// </summary>
        public static readonly object ReserveEditKey = new object();

        #endregion ReserveEdit

        #region ReserveDelete

        public static readonly object ReserveDeleteKey = new object();

        #endregion ReserveDelete

        #region ReserveStart

        public static readonly object ReserveStartKey = new object();

        #endregion ReserveStart

        #region BanquetStartCancel

        /// <summary>
        /// BanquetStartCancelKey is a single key distinct from ReserveStartKey.
        /// </summary>
        public static readonly object BanquetStartCancelKey = new object();

        #endregion BanquetStartCancel

        #region ReserveApplyChanges

        /// <summary>
        /// ReserveApplyChangesKey, ReserveExitKey and ReserveCancelChangesKey are three different
        /// keys; exit and cancel are not the same entry.
        /// </summary>
        public static readonly object ReserveApplyChangesKey = new object();

        #endregion ReserveApplyChanges

        #region ReserveExit

        public static readonly object ReserveExitKey = new object();

        #endregion ReserveExit
        
        #region ReserveCancelChanges

        public static readonly object ReserveCancelChangesKey = new object();

        #endregion ReserveCancelChanges

        #region ReserveGoToOrderKey

        /// <summary>
        /// The field is named ReserveGoToOrderKey with no extra suffix; it differs from
        /// GoToOrderKey.
        /// </summary>
        public static readonly object ReserveGoToOrderKey = new object();

        #endregion ReserveGoToOrderKey

        #region ReserveSelectTable

        /// <summary>
        /// The reserve selection keys for table, date, time, duration and guest count are five
        /// separate objects.
        /// </summary>
        public static readonly object ReserveSelectTableKey = new object();

        #endregion ReserveSelectTable

        #region ReserveSelectDate

        public static readonly object ReserveSelectDateKey = new object();

        #endregion ReserveSelectDate

        #region ReserveSelectTime

        public static readonly object ReserveSelectTimeKey = new object();

        #endregion ReserveSelectTime

        #region ReserveSelectDuration

        public static readonly object ReserveSelectDurationKey = new object();

        #endregion ReserveSelectDuration

        #region ReserveSelectGuestsCount

        public static readonly object ReserveSelectGuestsCountKey = new object();

        #endregion ReserveSelectGuestsCount

        #region CreateReserve

        /// <summary>
        /// CreateReserveKey and CreateBanquetKey are distinct from each other and from
        /// OrderGoToBanquetKey.
        /// </summary>
        public static readonly object CreateReserveKey = new object();

        #endregion CreateReserve

        #region CreateBanquet

        public static readonly object CreateBanquetKey = new object();

        #endregion CreateBanquet

        #region OrderPrintServiceCheque

        /// <summary>
        /// OrderPrintServiceChequeKey and OrderPrintPreliminaryChequeKey are two separate print
        /// keys.
        /// </summary>
        public static readonly object OrderPrintServiceChequeKey = new object();

        #endregion OrderPrintServiceCheque

        #region OrderPrintPreliminaryCheque

        public static readonly object OrderPrintPreliminaryChequeKey = new object();

        #endregion OrderPrintPreliminaryCheque

        #region CustomerEditPhone

        /// <summary>
        /// The customer edit keys for phone, email, birthdate, gender and blacklist info are
        /// separate objects, and CustomerShowAdditionalInfoKey is another.
        /// </summary>
        public static readonly object CustomerEditPhoneKey = new object();

        #endregion CustomerEditPhone

        #region CustomerEditEmail

        public static readonly object CustomerEditEmailKey = new object();

        #endregion CustomerEditEmail

        #region CustomerEditBirthdate

        public static readonly object CustomerEditBirthdateKey = new object();

        #endregion CustomerEditBirthdate

        #region CustomerShowAdditionalInfo

        public static readonly object CustomerShowAdditionalInfoKey = new object();

        #endregion CustomerShowAdditionalInfo

        #region CustomerEditGender

        public static readonly object CustomerEditGenderKey = new object();

        #endregion CustomerEditGender

        #region CustomerEditBlackListInfo

        public static readonly object CustomerEditBlackListInfoKey = new object();

        #endregion CustomerEditBlackListInfo

        #region SelectCustomerAddressRuDaData

        /// <summary>
        /// SelectCustomerAddressRuDaDataKey and SelectCustomerAddressKey are separate instances, so
        /// an entry under one is not found under the other.
        /// </summary>
        public static readonly object SelectCustomerAddressRuDaDataKey = new object();

        #endregion SelectCustomerAddressRuDaData

        #region SelectCustomerAddress

        public static readonly object SelectCustomerAddressKey = new object();

        #endregion SelectCustomerAddress

        #region SelectStreetCity

        public static readonly object SelectStreetCityKey = new object();

        #endregion SelectStreetCity

        #region PrintTablesReserveInfo

        public static readonly object PrintTablesReserveInfoKey = new object();

        #endregion PrintTablesReserveInfo

        #region MinutesUpClick

        /// <summary>
        /// MinutesUpClickKey, MinutesDownClickKey, HoursUpClickKey and HoursDownClickKey are four
        /// independent keys, so code covering the whole time picker needs an entry under each.
        /// </summary>
        public static readonly object MinutesUpClickKey = new object();

        #endregion MinutesUpClick

        #region MinutesDownClick

        public static readonly object MinutesDownClickKey = new object();

        #endregion MinutesDownClick
        
        #region HoursUpClick

        public static readonly object HoursUpClickKey = new object();

        #endregion HoursUpClick
        
        #region HoursDownClick

        public static readonly object HoursDownClickKey = new object();

        #endregion HoursDownClick

        #region SelectedOptionSelectionChanged

        /// <summary>
        /// A single key for option-selection changes; it holds neither the old nor the new option.
        /// </summary>
        public static readonly object SelectedOptionSelectionChangedKey = new object();

        #endregion SelectedOptionSelectionChanged

        #region DeleteOrder

        public static readonly object DeleteOrderKey = new object();

        #endregion DeleteOrder

        #region ChooseEmployeeToSubstitute

        /// <summary>
        /// The substitution keys (choose employee, previous step, next step, confirm and comment
        /// changed) are separate objects, and SetSubstitutionCardKey further down is another.
        /// </summary>
        public static readonly object ChooseEmployeeToSubstituteKey = new object();

        #endregion ChooseEmployeeToSubstitute

        #region PrevSubstitutionStep

        /// <summary>
        /// Previous and next substitution steps are two keys. Neither holds a step number, so the
        /// current step is not tracked here.
        /// </summary>
        public static readonly object PrevSubstitutionStepKey = new object();

        #endregion PrevSubstitutionStep

        #region NextSubstitutionStep

        public static readonly object NextSubstitutionStepKey = new object();

        #endregion NextSubstitutionStep

        #region ConfirmSubstitution

        public static readonly object ConfirmSubstitutionKey = new object();

        #endregion ConfirmSubstitution

        #region SubstitutionCommentChanged

        public static readonly object SubstitutionCommentChangedKey = new object();

        #endregion SubstitutionCommentChanged

        #region AddPrepayClick

        /// <summary>
        /// AddPrepayClickKey, SetExactPrepayClickKey, DeletePrepayClickKey and ClosePrepayPopupKey
        /// are four separate prepay actions.
        /// </summary>
        public static readonly object AddPrepayClickKey = new object();

        #endregion AddPrepayClick

        #region SetExactPrepayClick

        public static readonly object SetExactPrepayClickKey = new object();

        #endregion SetExactPrepayClick

        #region PreliminaryPaymentsPayClick

        /// <summary>
        /// PreliminaryPaymentsPayClickKey differs from PreliminaryPaymentClickKey further down; the
        /// names differ by one letter, and the objects are unrelated.
        /// </summary>
        public static readonly object PreliminaryPaymentsPayClickKey = new object();

        #endregion PreliminaryPaymentsPayClick

        #region ProcessItemClick

        public static readonly object ProcessItemClickKey = new object();

        #endregion ProcessItemClick

        #region PreliminaryItemEditClick

        public static readonly object PreliminaryItemEditClickKey = new object();

        #endregion PreliminaryItemEditClick

        #region ClosePrepayPopup

        public static readonly object ClosePrepayPopupKey = new object();

        #endregion ClosePrepayPopup

        #region DeletePrepayClick

        public static readonly object DeletePrepayClickKey = new object();

        #endregion DeletePrepayClick

        #region OrganizationDetailsEditForPrepayClick

        public static readonly object OrganizationDetailsEditForPrepayClickKey = new object();

        #endregion OrganizationDetailsEditForPrepayClick

        #region PrepayPaymentTypeSelected

        /// <summary>
        /// PrepayPaymentTypeSelectedKey, SetPrepayPaymentTypeInViewKey and
        /// UpdatePrepayViewPaymentTypesKey are distinct from PaymentTypeSelectedKey and
        /// SelectPaymentTypeKey.
        /// </summary>
        public static readonly object PrepayPaymentTypeSelectedKey = new object();

        #endregion PrepayPaymentTypeSelected

        #region SetPrepayPaymentTypeInView

        public static readonly object SetPrepayPaymentTypeInViewKey = new object();

        #endregion SetPrepayPaymentTypeInView

        #region UpdatePrepayViewPaymentTypes

        public static readonly object UpdatePrepayViewPaymentTypesKey = new object();

        #endregion UpdatePrepayViewPaymentTypes

        #region ChangeAccountingDateForReserves

        public static readonly object ChangeAccountingDateForReservesKey = new object();

        #endregion ChangeAccountingDateForReserves

        #region ShowReservesForPreviousDay

        /// <summary>
        /// ShowReservesForPreviousDayKey and ShowReservesForNextDayKey differ from
        /// ReservesListPreviousDayKey and ReservesListNextDayKey.
        /// </summary>
        public static readonly object ShowReservesForPreviousDayKey = new object();

        #endregion ShowReservesForPreviousDay

        #region ShowReservesForNextDay

        public static readonly object ShowReservesForNextDayKey = new object();

        #endregion ShowReservesForNextDay

        #region PopupButtonItemClick

        /// <summary>
        /// PopupButtonItemClickKey is one key for all popup buttons. It holds no button identity,
        /// so which button was pressed is not carried by the key.
        /// </summary>
        public static readonly object PopupButtonItemClickKey = new object();

        #endregion PopupButtonItemClick

        #region MultipleChooserSelectAllButtonClick

        public static readonly object MultipleChooserSelectAllButtonClickKey = new object();

        #endregion MultipleChooserSelectAllButtonClick

        #region StringSearchItemSelected

        /// <summary>
        /// The StringSearch keys for item select, mouse hold, touch hold, clear, custom, ok, edit,
        /// skip and cancel are each separate objects.
        /// </summary>
        public static readonly object StringSearchItemSelectedKey = new object();

        #endregion StringSearchItemSelected

        #region StringSearchItemMouseHold

        public static readonly object StringSearchItemMouseHoldKey = new object();

        #endregion StringSearchItemMouseHold

        #region StringSearchItemTouchHold

        public static readonly object StringSearchItemTouchHoldKey = new object();

        #endregion StringSearchItemTouchHold

        #region StringSearchClearSearchString

        public static readonly object StringSearchClearSearchStringKey = new object();

        #endregion StringSearchClearSearchString

        #region StringSearchCustomButtonClick

        public static readonly object StringSearchCustomButtonClickKey = new object();

        #endregion StringSearchCustomButtonClick

        #region StringSearchOkButtonClick

        public static readonly object StringSearchOkButtonClickKey = new object();

        #endregion StringSearchOkButtonClick

        #region StringSearchEditButtonClick

        public static readonly object StringSearchEditButtonClickKey = new object();

        #endregion StringSearchEditButtonClick

        #region StringSearchSkipButtonClick

        public static readonly object StringSearchSkipButtonClickKey = new object();

        #endregion StringSearchSkipButtonClick

        #region MultiPropertyValueSelected

        /// <summary>
        /// MultiPropertyValueSelectedKey, MultiPropertyValueEditKey and MultiPropertyValueAddKey
        /// are three distinct keys.
        /// </summary>
        public static readonly object MultiPropertyValueSelectedKey = new object();

        #endregion MultiPropertyValueSelected

        #region MultiPropertyValueEdit

        public static readonly object MultiPropertyValueEditKey = new object();

        #endregion MultiPropertyValueEdit

        #region MultiPropertyValueAdd

        public static readonly object MultiPropertyValueAddKey = new object();

        #endregion MultiPropertyValueAdd

        #region QuantityChangerItemPlus

        public static readonly object QuantityChangerItemPlusKey = new object();

        #endregion QuantityChangerItemPlus

        #region QuantityChangerItemMinus

        public static readonly object QuantityChangerItemMinusKey = new object();

        #endregion QuantityChangerItemMinus

        #region QuantityChangerItemQuantityChange

        public static readonly object QuantityChangerItemQuantityChangeKey = new object();

        #endregion QuantityChangerItemQuantityChange

        #region QuantityChangerClear

        /// <summary>
        /// QuantityChangerClearKey is separate from the plus and minus keys; clearing is not minus
        /// repeated.
        /// </summary>
        public static readonly object QuantityChangerClearKey = new object();

        #endregion QuantityChangerClear

        #region DeleteDiscountClick

        /// <summary>
        /// DeleteDiscountClickKey and AvailableDiscountItemClickKey are separate, as are
        /// PriceCategoryClickKey and ManualConditionClickKey.
        /// </summary>
        public static readonly object DeleteDiscountClickKey = new object();

        #endregion DeleteDiscountClick

        #region AvailableDiscountItemClick

        public static readonly object AvailableDiscountItemClickKey = new object();

        #endregion AvailableDiscountItemClick

        #region PriceCategoryClick

        public static readonly object PriceCategoryClickKey = new object();

        #endregion PriceCategoryClick

        #region ManualConditionClick

        public static readonly object ManualConditionClickKey = new object();

        #endregion ManualConditionClick

        #region PriceListDocumentChooserOk

        public static readonly object PriceListDocumentChooserOkKey = new object();

        #endregion PriceListDocumentChooserOk

        #region SettingsWizardNextStep

        /// <summary>
        /// SettingsWizardNextStepKey and SettingsWizardPreviousStepKey differ from the
        /// CustomReportSettingsWizard keys. Only the custom-report wizard has a Complete key among
        /// them.
        /// </summary>
        public static readonly object SettingsWizardNextStepKey = new object();

        #endregion SettingsWizardNextStep

        #region SettingsWizardPreviousStep

        public static readonly object SettingsWizardPreviousStepKey = new object();

        #endregion SettingsWizardPreviousStep

        #region CustomReportSettingsWizardNextStep

        public static readonly object CustomReportSettingsWizardNextStepKey = new object();

        #endregion CustomReportSettingsWizardNextStep

        #region CustomReportSettingsWizardPreviousStep

        public static readonly object CustomReportSettingsWizardPreviousStepKey = new object();

        #endregion CustomReportSettingsWizardPreviousStep

        #region CustomReportSettingsWizardComplete

        public static readonly object CustomReportSettingsWizardCompleteKey = new object();

        #endregion CustomReportSettingsWizardComplete

        #region ChangeBeginDate

        /// <summary>
        /// ChangeBeginDateKey, ChangeBeginTimeKey, ChangeEndDateKey and ChangeEndTimeKey are four
        /// separate keys. The DateTimePeriodReportSettingsProperty keys below repeat these four
        /// actions under other identities.
        /// </summary>
        public static readonly object ChangeBeginDateKey = new object();

        #endregion ChangeBeginDate

        #region ChangeBeginTime

        public static readonly object ChangeBeginTimeKey = new object();

        #endregion ChangeBeginTime

        #region ChangeEndDate

        public static readonly object ChangeEndDateKey = new object();

        #endregion ChangeEndDate

        #region ChangeEndTime

        public static readonly object ChangeEndTimeKey = new object();

        #endregion ChangeEndTime

        #region DateTimePeriodReportSettingsPropertyChangeBeginDate

        /// <summary>
        /// These four period keys mirror ChangeBeginDateKey through ChangeEndTimeKey, but as
        /// separate objects, so entries under the plain keys do not cover them.
        /// </summary>
        public static readonly object DateTimePeriodReportSettingsPropertyChangeBeginDateKey = new object();

        #endregion DateTimePeriodReportSettingsPropertyChangeBeginDate

        #region DateTimePeriodReportSettingsPropertyChangeBeginTime

        public static readonly object DateTimePeriodReportSettingsPropertyChangeBeginTimeKey = new object();

        #endregion DateTimePeriodReportSettingsPropertyChangeBeginTime

        #region DateTimePeriodReportSettingsPropertyChangeEndDate

        public static readonly object DateTimePeriodReportSettingsPropertyChangeEndDateKey = new object();

        #endregion DateTimePeriodReportSettingsPropertyChangeEndDate

        #region DateTimePeriodReportSettingsPropertyChangeEndTime

        public static readonly object DateTimePeriodReportSettingsPropertyChangeEndTimeKey = new object();

        #endregion DateTimePeriodReportSettingsPropertyChangeEndTime

        #region NumberReportSettingsPropertyChangeValue

        /// <summary>
        /// NumberReportSettingsPropertyChangeValueKey holds no number; the value changed is not
        /// part of the key.
        /// </summary>
        public static readonly object NumberReportSettingsPropertyChangeValueKey = new object();

        #endregion NumberReportSettingsPropertyChangeValue

        #region CounteragentsReportSettingsPropertyChangeSelectedCounteragent

        /// <summary>
        /// The selected-counteragent key and the all-counteragents key are separate, so choosing
        /// one item and choosing all resolve differently.
        /// </summary>
        public static readonly object CounteragentsReportSettingsPropertyChangeSelectedCounteragentKey = new object();

        #endregion CounteragentsReportSettingsPropertyChangeSelectedCounteragent
        #region CounteragentsReportSettingsPropertyChangeIsAllCounteragentsSelected

        public static readonly object CounteragentsReportSettingsPropertyChangeIsAllCounteragentsSelectedKey = new object();

        #endregion CounteragentsReportSettingsPropertyChangeIsAllCounteragentsSelected

        #region SwitchToOpenOrders

        /// <summary>
        /// SwitchToOpenOrdersKey, SwitchToClosedOrdersKey, SwitchToDocumentsKey and
        /// SwitchToPreliminaryOrdersKey are distinct from ShowClosedOrdersKey and
        /// ShowPreliminaryOrdersKey.
        /// </summary>
        public static readonly object SwitchToOpenOrdersKey = new object();

        #endregion SwitchToOpenOrders

        #region SwitchToClosedOrders

        public static readonly object SwitchToClosedOrdersKey = new object();

        #endregion SwitchToClosedOrders

        #region SwitchToDocuments

        public static readonly object SwitchToDocumentsKey = new object();

        #endregion SwitchToDocuments

        #region SwitchToPreliminaryOrders

        public static readonly object SwitchToPreliminaryOrdersKey = new object();

        #endregion SwitchToPreliminaryOrders

        #region DocumentClick

        /// <summary>
        /// DocumentClickKey, OpenOrderClickKey, ClosedOrderClickKey and PreliminaryOrderClickKey
        /// are four item-click keys, one per list.
        /// </summary>
        public static readonly object DocumentClickKey = new object();

        #endregion DocumentClick

        #region OpenOrderClick

        public static readonly object OpenOrderClickKey = new object();

        #endregion OpenOrderClick

        #region ClosedOrderClick

        public static readonly object ClosedOrderClickKey = new object();

        #endregion ClosedOrderClick

        #region PreliminaryOrderClick

        public static readonly object PreliminaryOrderClickKey = new object();

        #endregion PreliminaryOrderClick

        #region CurrentOrdersClearSearchString

        public static readonly object CurrentOrdersClearSearchStringKey = new object();

        #endregion CurrentOrdersClearSearchString

        #region ChangeDateSearch

        public static readonly object ChangeDateSearchKey = new object();

        #endregion ChangeDateSearch

        #region ShowChooserOrdersSearchTypePopup

        /// <summary>
        /// A single key for showing the search-type chooser; it holds no search type.
        /// </summary>
        public static readonly object ShowChooserOrdersSearchTypePopupKey = new object();

        #endregion ShowChooserOrdersSearchTypePopup

        #region ConvertPreliminaryOrder

        /// <summary>
        /// ConvertPreliminaryOrderKey and DeletePreliminaryOrderKey are separate objects.
        /// </summary>
        public static readonly object ConvertPreliminaryOrderKey = new object();

        #endregion ConvertPreliminaryOrder

        #region DeletePreliminaryOrder

        public static readonly object DeletePreliminaryOrderKey = new object();

        #endregion DeletePreliminaryOrder

        #region CookedProductsPopupHide

        /// <summary>
        /// CookedProductsPopupHideKey and CookedProductsPopupShowKey are separate keys rather than
        /// one toggle, and CookedProductsNotificationCloseKey is a third.
        /// </summary>
        public static readonly object CookedProductsPopupHideKey = new object();

        #endregion CookedProductsPopupHide

        #region CookedProductClick

        public static readonly object CookedProductClickKey = new object();

        #endregion CookedProductClick

        #region CookedProductsNotificationClose

        public static readonly object CookedProductsNotificationCloseKey = new object();

        #endregion CookedProductsNotificationClose

        #region CookedProductsPopupShow

        public static readonly object CookedProductsPopupShowKey = new object();

        #endregion CookedProductsPopupShow

        #region CookedProductServing

        public static readonly object CookedProductServingKey = new object();

        #endregion CookedProductServing

        #region GuestOrderAccepted

        /// <summary>
        /// GuestOrderAcceptedKey and GuestOrderCancelledKey are separate; acceptance and
        /// cancellation are not one key with a flag.
        /// </summary>
        public static readonly object GuestOrderAcceptedKey = new object();

        #endregion GuestOrderAccepted

        #region GuestOrderCancelled

        public static readonly object GuestOrderCancelledKey = new object();

        #endregion GuestOrderCancelled

        #region GuestBalanceRequested

        public static readonly object GuestBalanceRequestedKey = new object();

        #endregion GuestBalanceRequested

        #region OrderItemDeleteByGuest

        public static readonly object OrderItemDeleteByGuestKey = new object();

        #endregion OrderItemDeleteByGuest

        #region GuestAuthorized

        /// <summary>
        /// GuestAuthorizedKey, GuestAuthorizationFailedKey and EntryCardGuestAuthorizedKey are
        /// three distinct keys, so success through an entry card is not found under the plain
        /// authorized key.
        /// </summary>
        public static readonly object GuestAuthorizedKey = new object();

        #endregion GuestAuthorized

        #region GuestAuthorizationFailed

        public static readonly object GuestAuthorizationFailedKey = new object();

        #endregion GuestAuthorizationFailed

        #region EntryCardGuestAuthorized

        public static readonly object EntryCardGuestAuthorizedKey = new object();

        #endregion EntryCardGuestAuthorized

        #region ShowPersonalPage

        /// <summary>
        /// The Show keys from here through ShowPreliminaryOrdersKey are independent navigation
        /// identities; none of them is an alias of another.
        /// </summary>
        public static readonly object ShowPersonalPageKey = new object();

        #endregion ShowPersonalPage

        #region ShowMessages

        public static readonly object ShowMessagesKey = new object();

        #endregion ShowMessages

        #region ShowCustomers

        public static readonly object ShowCustomersKey = new object();

        #endregion ShowCustomers

        #region ShowOrganizations

        public static readonly object ShowOrganizationsKey = new object();

        #endregion ShowOrganizations

        #region CreateNewDocument

        /// <summary>
        /// CreateNewDocumentKey differs from FormNewDocumentKey further down.
        /// </summary>
        public static readonly object CreateNewDocumentKey = new object();

        #endregion CreateNewDocument

        #region ShowProcessedDocuments

        public static readonly object ShowProcessedDocumentsKey = new object();

        #endregion ShowProcessedDocuments

        #region SetSubstitutionCard

        public static readonly object SetSubstitutionCardKey = new object();

        #endregion SetSubstitutionCard

        #region OpenDebts

        public static readonly object OpenDebtsKey = new object();

        #endregion OpenDebts

        #region OpenReserves

        public static readonly object OpenReservesKey = new object();

        #endregion OpenReserves

        #region OpenDelivery

        public static readonly object OpenDeliveryKey = new object();

        #endregion OpenDelivery

        #region ShowReports

        public static readonly object ShowReportsKey = new object();

        #endregion ShowReports

        #region ShowStopList

        public static readonly object ShowStopListKey = new object();

        #endregion ShowStopList

        #region ShowKitchenProductsScreen

        public static readonly object ShowKitchenProductsScreenKey = new object();

        #endregion ShowKitchenProductsScreen

        #region ShowProductStocksScreen

        public static readonly object ShowProductStocksScreenKey = new object();

        #endregion ShowProductStocksScreen

        #region ShowCashRegistersInfo

        public static readonly object ShowCashRegistersInfoKey = new object();

        #endregion ShowCashRegistersInfo

        #region OpenOperationalDay

        /// <summary>
        /// OpenOperationalDayKey and CloseOperationalDayKey differ from the OpenCafeSession and
        /// CloseCafeSession keys and from EmergencySessionCloseKey.
        /// </summary>
        public static readonly object OpenOperationalDayKey = new object();

        #endregion OpenOperationalDay

        #region CloseOperationalDay

        public static readonly object CloseOperationalDayKey = new object();

        #endregion CloseOperationalDay

        #region OpenCashSession

        /// <summary>
        /// OpenCashSessionKey and CloseCashSessionKey are separate objects.
        /// </summary>
        public static readonly object OpenCashSessionKey = new object();

        #endregion OpenCashSession

        #region CloseCashSession

        public static readonly object CloseCashSessionKey = new object();

        #endregion CloseCashSession

        #region PayInMoney

        /// <summary>
        /// PayInMoneyKey and PayOutMoneyKey differ from PayOutCashDrawerKey and from the PayInOut
        /// dialog keys.
        /// </summary>
        public static readonly object PayInMoneyKey = new object();

        #endregion PayInMoney

        #region PayOutMoney

        public static readonly object PayOutMoneyKey = new object();

        #endregion PayOutMoney

        #region ShowClosedOrders
        public static readonly object ShowClosedOrdersKey = new object();
        #endregion

        #region ShowPastOrders
        public static readonly object ShowPastOrdersKey = new object();
        #endregion

        #region ShowCurrentOrders
        public static readonly object ShowCurrentOrdersKey = new object();
        #endregion

        #region ShowTabsByWaiter
        public static readonly object ShowTabsByWaiterKey = new object();
        #endregion

        #region ShowPreliminaryOrders
        public static readonly object ShowPreliminaryOrdersKey = new object();
        #endregion

        #region PrintXReport

        public static readonly object PrintXReportKey = new object();

        #endregion PrintXReport

        #region OpenCashDrawer

        /// <summary>
        /// OpenCashDrawerKey differs from CashDrawersManagmentKey; refer to the latter exactly as
        /// spelled.
        /// </summary>
        public static readonly object OpenCashDrawerKey = new object();

        #endregion OpenCashDrawer

        #region CashDrawersManagment

        public static readonly object CashDrawersManagmentKey = new object();

        #endregion CashDrawersManagment

        #region PrintCashRegisterTape

        public static readonly object PrintCashRegisterTapeKey = new object();

        #endregion PrintCashRegisterTape

        #region ChangeCashier

        /// <summary>
        /// A single key for changing the cashier; it holds no identity of the new cashier.
        /// </summary>
        public static readonly object ChangeCashierKey = new object();

        #endregion ChangeCashier

        #region CorrectionCheque
        /// <summary>
        /// CorrectionChequeKey differs from every CorrectionCheque key further down.
        /// </summary>
        public static readonly object CorrectionChequeKey = new object();
        #endregion CorrectionCheque

        #region CashRegisterExtendedCommands

        public static readonly object CashRegisterExtendedCommandsKey = new object();

        #endregion CashRegisterExtendedCommands

        #region ReturnProducts

        /// <summary>
        /// ReturnProductsKey differs from PastOrderReturnKey and from the ReturnProducts keys near
        /// the end.
        /// </summary>
        public static readonly object ReturnProductsKey = new object();

        #endregion ReturnProducts

        #region ShowFrontStatus

        /// <summary>
        /// ShowFrontStatusKey differs from FrontStatusCopyToClipboardKey.
        /// </summary>
        public static readonly object ShowFrontStatusKey = new object();

        #endregion ShowFrontStatus

        #region ShowPlugins

        public static readonly object ShowPluginsKey = new object();

        #endregion ShowPlugins

        #region ShowToolkit
        public static readonly object ShowToolkitKey = new object();
        #endregion ShowToolkit

        #region ExitToWindows

        public static readonly object ExitToWindowsKey = new object();

        #endregion ExitToWindows

        #region GoBackFromUserPersonalPage

        public static readonly object GoBackFromUserPersonalPageKey = new object();

        #endregion GoBackFromUserPersonalPage

        #region AmountEditUpdateWeight

        /// <summary>
        /// AmountEditUpdateWeightKey differs from ProductStockActionUpdateWeightKey.
        /// </summary>
        public static readonly object AmountEditUpdateWeightKey = new object();

        #endregion AmountEditUpdateWeight

        #region AmountEditOk

        public static readonly object AmountEditOkKey = new object();

        #endregion AmountEditOk

        #region AmountEditSelectContainer

        /// <summary>
        /// AmountEditSelectContainerKey, AmountEditDefaultContainerSelectedKey and
        /// AmountEditPredefinedWeightSelectedKey are three separate keys.
        /// </summary>
        public static readonly object AmountEditSelectContainerKey = new object();

        #endregion AmountEditSelectContainer

        #region AmountEditDefaultContainerSelected

        public static readonly object AmountEditDefaultContainerSelectedKey = new object();

        #endregion AmountEditDefaultContainerSelected

        #region AmountEditPredefinedWeightSelected

        public static readonly object AmountEditPredefinedWeightSelectedKey = new object();

        #endregion AmountEditPredefinedWeightSelected

        #region PrintBarcodeLabelClick

        /// <summary>
        /// PrintBarcodeLabelClickKey differs from PrintPriceTicketClickKey.
        /// </summary>
        public static readonly object PrintBarcodeLabelClickKey = new object();

        #endregion PrintBarcodeLabelClick

        #region TimePayServiceTimeLimitEditOk

        public static readonly object TimePayServiceTimeLimitEditOkKey = new object();

        #endregion TimePayServiceTimeLimitEditOk

        #region TimePayServiceTimeLimitEditEffectiveTimeClick

        public static readonly object TimePayServiceTimeLimitEditEffectiveTimeClickKey = new object();

        #endregion TimePayServiceTimeLimitEditEffectiveTimeClick

        #region FormNewDocument

        /// <summary>
        /// FormNewDocumentKey and FindTargetCustomerForNewDocumentKey are separate objects, and
        /// neither is CreateNewDocumentKey.
        /// </summary>
        public static readonly object FormNewDocumentKey = new object();

        #endregion FormNewDocument

        #region FindTargetCustomerForNewDocument

        public static readonly object FindTargetCustomerForNewDocumentKey = new object();

        #endregion FindTargetCustomerForNewDocument

        #region DocumentSave

        /// <summary>
        /// DocumentSaveKey and DocumentSendToServerKey are distinct, so a save is not found under
        /// the send key.
        /// </summary>
        public static readonly object DocumentSaveKey = new object();

        #endregion DocumentSave

        #region DocumentSendToServer

        public static readonly object DocumentSendToServerKey = new object();

        #endregion DocumentSendToServer

        #region DocumentCancel

        public static readonly object DocumentCancelKey = new object();

        #endregion DocumentCancel

        #region DocumentAmountEdit

        public static readonly object DocumentAmountEditKey = new object();

        #endregion DocumentAmountEdit

        #region DocumentSizeEdit

        public static readonly object DocumentSizeEditKey = new object();

        #endregion DocumentSizeEdit

        #region DocumentItemClick

        public static readonly object DocumentItemClickKey = new object();

        #endregion DocumentItemClick

        #region DocumentItemMultipleSelectionAreaClick

        public static readonly object DocumentItemMultipleSelectionAreaClickKey = new object();

        #endregion DocumentItemMultipleSelectionAreaClick

        #region DocumentItemAmountIncrease

        /// <summary>
        /// DocumentItemAmountIncreaseKey and DocumentItemAmountDecreaseKey carry no amount, and
        /// DocumentAmountEditKey is a separate key.
        /// </summary>
        public static readonly object DocumentItemAmountIncreaseKey = new object();

        #endregion DocumentItemAmountIncrease

        #region DocumentItemAmountDecrease

        public static readonly object DocumentItemAmountDecreaseKey = new object();

        #endregion DocumentItemAmountDecrease

        #region DocumentItemEditMark

        /// <summary>
        /// DocumentItemEditMarkKey differs from SetMarkManuallyKey and the other mark keys.
        /// </summary>
        public static readonly object DocumentItemEditMarkKey = new object();

        #endregion DocumentItemEditMark

        #region DocumentItemDelete

        public static readonly object DocumentItemDeleteKey = new object();

        #endregion DocumentItemDelete

        #region DocumentRepeatPrint

        public static readonly object DocumentRepeatPrintKey = new object();

        #endregion DocumentRepeatPrint

        #region DocumentNavigateToAdditionalOperations

        public static readonly object DocumentNavigateToAdditionalOperationsKey = new object();

        #endregion DocumentNavigateToAdditionalOperations

        #region DocumentBlockUI

        /// <summary>
        /// DocumentBlockUIKey differs from ReserveBlockUIKey and from every LockUI key.
        /// </summary>
        public static readonly object DocumentBlockUIKey = new object();

        #endregion DocumentBlockUI

        #region SwitchInventoryMode

        /// <summary>
        /// A single key for switching inventory mode; it holds no target mode.
        /// </summary>
        public static readonly object SwitchInventoryModeKey = new object();

        #endregion SwitchInventoryMode

        #region DeliverySelectDate

        /// <summary>
        /// DeliverySelectDateKey and DeliverySelectTimeKey differ from ReserveSelectDateKey and
        /// ReserveSelectTimeKey.
        /// </summary>
        public static readonly object DeliverySelectDateKey = new object();

        #endregion DeliverySelectDate

        #region DeliverySelectTime

        public static readonly object DeliverySelectTimeKey = new object();

        #endregion DeliverySelectTime
        
        #region DeliverySwitchToOrderDataEdit

        /// <summary>
        /// Switching to order data and switching to delivery data are two keys with no shared
        /// entry.
        /// </summary>
        public static readonly object DeliverySwitchToOrderDataEditKey = new object();
        
        #endregion DeliverySwitchToOrderDataEdit
        
        #region DeliverySwitchToDeliveryDataEdit

        public static readonly object DeliverySwitchToDeliveryDataEditKey = new object();
        
        #endregion DeliverySwitchToDeliveryDataEdit
        
        #region DeliveriesListChangeDay
        
        /// <summary>
        /// The DeliveriesList date and period keys repeat the ReservesList set under separate
        /// identities.
        /// </summary>
        public static readonly object DeliveriesListChangeDayKey = new object();
        
        #endregion DeliveriesListChangeDay
        #region DeliveriesListPreviousDay
        
        public static readonly object DeliveriesListPreviousDayKey = new object();
        
        #endregion DeliveriesListPreviousDay
        #region DeliveriesListNextDay
        
        public static readonly object DeliveriesListNextDayKey = new object();
        
        #endregion DeliveriesListNextDay
        #region DeliveriesListChangePeriodStart
        
        public static readonly object DeliveriesListChangePeriodStartKey = new object();
        
        #endregion DeliveriesListChangePeriodStart
        #region DeliveriesListChangePeriodEnd
        
        public static readonly object DeliveriesListChangePeriodEndKey = new object();
        
        #endregion DeliveriesListChangePeriodEnd
        #region DeliveriesListClearSearchString
        
        public static readonly object DeliveriesListClearSearchStringKey = new object();
        
        #endregion DeliveriesListClearSearchString

        #region ShowCourierDeliveries

        /// <summary>
        /// ShowCourierDeliveriesKey, ShowSelfServiceDeliveriesKey and
        /// ShowCourierAndSelfServiceDeliveriesKey are three filter keys. The combined one is its
        /// own object, not a union of the other two.
        /// </summary>
        public static readonly object ShowCourierDeliveriesKey = new object();

        #endregion ShowCourierDeliveries

        #region ShowSelfServiceDeliveries

        public static readonly object ShowSelfServiceDeliveriesKey = new object();

        #endregion ShowSelfServiceDeliveries

        #region ShowCourierAndSelfServiceDeliveries

        public static readonly object ShowCourierAndSelfServiceDeliveriesKey = new object();

        #endregion ShowCourierAndSelfServiceDeliveries

        #region ShowOrderTypeSelectorPopup

        public static readonly object ShowOrderTypeSelectorPopupKey = new object();

        #endregion ShowOrderTypeSelectorPopup

        #region ResetAllDeliveriesOrderTypes

        /// <summary>
        /// ResetAllDeliveriesOrderTypesKey and DeliveryOrderTypeInFilterSelectedKey are separate,
        /// as is ShowOrderTypeSelectorPopupKey.
        /// </summary>
        public static readonly object ResetAllDeliveriesOrderTypesKey = new object();

        #endregion ResetAllDeliveriesOrderTypes

        #region DeliveryOrderTypeInFilterSelected

        public static readonly object DeliveryOrderTypeInFilterSelectedKey = new object();

        #endregion DeliveryOrderTypeInFilterSelected

        #region ShowAllCourierDeliveries

        /// <summary>
        /// ShowAllCourierDeliveriesKey and ShowAllSelfServiceDeliveriesKey differ from the keys
        /// without All.
        /// </summary>
        public static readonly object ShowAllCourierDeliveriesKey = new object();

        #endregion ShowAllCourierDeliveries

        #region ShowAllSelfServiceDeliveries

        public static readonly object ShowAllSelfServiceDeliveriesKey = new object();

        #endregion ShowAllSelfServiceDeliveries

        #region DeliveriesListTerminalDuration

        public static readonly object DeliveriesListTerminalDurationKey = new object();

        #endregion DeliveriesListTerminalDuration

        #region ChangeDeliveriesListFilter

        /// <summary>
        /// ChangeDeliveriesListFilterKey is a separate key; it does not stand in for the individual
        /// filter keys above.
        /// </summary>
        public static readonly object ChangeDeliveriesListFilterKey = new object();

        #endregion ChangeDeliveriesListFilter

        #region CreateCourierDelivery

        /// <summary>
        /// CreateCourierDeliveryKey and CreateSelfServiceDeliveryKey are two distinct creation
        /// keys.
        /// </summary>
        public static readonly object CreateCourierDeliveryKey = new object();

        #endregion CreateCourierDelivery

        #region CreateSelfServiceDelivery

        public static readonly object CreateSelfServiceDeliveryKey = new object();

        #endregion CreateSelfServiceDelivery

        #region DeliveryApplyChanges

        /// <summary>
        /// DeliveryApplyChangesKey and DeliveryCancelChangesKey differ from ReserveApplyChangesKey
        /// and ReserveCancelChangesKey.
        /// </summary>
        public static readonly object DeliveryApplyChangesKey = new object();

        #endregion DeliveryApplyChanges

        #region DeliveryCancelChanges

        public static readonly object DeliveryCancelChangesKey = new object();

        #endregion DeliveryCancelChanges

        #region DeliveryEdit

        public static readonly object DeliveryEditKey = new object();

        #endregion DeliveryEdit

        #region DeliveryEditFromCourierScreen
        
        /// <summary>
        /// DeliveryEditFromCourierScreenKey differs from DeliveryEditKey, so an edit from the
        /// courier screen has its own entry.
        /// </summary>
        public static readonly object DeliveryEditFromCourierScreenKey = new object();
        
        #endregion DeliveryEditFromCourierScreen

        #region DeliverySwitchToAdditionalOperationsKey

        public static readonly object DeliverySwitchToAdditionalOperationsKey = new object();

        #endregion DeliverySwitchToAdditionalOperationsKey

        #region DeliveryLockUI
        
        public static readonly object DeliveryLockUIKey = new object();
        
        #endregion DeliveryLockUI

        #region DeliverySelectCourier

        /// <summary>
        /// DeliverySelectCourierKey, DeliverySelectOrderTypeKey and
        /// DeliverySelectMarketingSourceKey are three separate selectors, and
        /// DeliverySelectRegionKey is another.
        /// </summary>
        public static readonly object DeliverySelectCourierKey = new object();

        #endregion DeliverySelectCourier

        #region DeliverySelectOrderType

        public static readonly object DeliverySelectOrderTypeKey = new object();

        #endregion DeliverySelectOrderType

        #region DeliverySelectMarketingSource

        public static readonly object DeliverySelectMarketingSourceKey = new object();

        #endregion DeliverySelectMarketingSource

        #region DeliveryProblemClick

        public static readonly object DeliveryProblemClickKey = new object();

        #endregion DeliveryProblemClick

        #region DeliveryOrderPrint

        public static readonly object DeliveryOrderPrintKey = new object();

        #endregion DeliveryOrderPrint
        
        #region DeliveryOrderCooked

        /// <summary>
        /// DeliveryOrderCookedKey and DeliveryOrderPackedKey are separate; neither implies the
        /// other.
        /// </summary>
        public static readonly object DeliveryOrderCookedKey = new object();

        #endregion DeliveryOrderCooked
        
        #region DeliveryOrderPacked

        public static readonly object DeliveryOrderPackedKey = new object();

        #endregion DeliveryOrderPacked

        #region DeliveryOrderItemGuestClick

        public static readonly object DeliveryOrderItemGuestClickKey = new object();

        #endregion DeliveryOrderItemGuestClick

        #region DeliveryPersonsCountClick

        public static readonly object DeliveryPersonsCountClickKey = new object();

        #endregion DeliveryPersonsCountClick

        #region DeliveryCallToCustomer

        /// <summary>
        /// DeliveryCallToCustomerKey and DeliveryCallToCourierKey are separate objects.
        /// </summary>
        public static readonly object DeliveryCallToCustomerKey = new object();

        #endregion DeliveryCallToCustomer

        #region DeliveryCallToCourier

        public static readonly object DeliveryCallToCourierKey = new object();

        #endregion DeliveryCallToCourier

        #region CallAccept

        /// <summary>
        /// CallAcceptKey, CallHangUpKey and BeforeCallAcceptKey are distinct. Nothing here makes
        /// the Before key come ahead of CallAcceptKey.
        /// </summary>
        public static readonly object CallAcceptKey = new object();

        #endregion CallAccept

        #region CallHangUp

        public static readonly object CallHangUpKey = new object();

        #endregion CallHangUp

        #region BeforeCallAccept

        public static readonly object BeforeCallAcceptKey = new object();

        #endregion BeforeCallAccept

        #region PbxMicrophoneMute

        /// <summary>
        /// PbxMicrophoneMuteKey and PbxMicrophoneUnmuteKey are two keys rather than one toggle.
        /// </summary>
        public static readonly object PbxMicrophoneMuteKey = new object();

        #endregion PbxMicrophoneMute

        #region PbxMicrophoneUnmute

        public static readonly object PbxMicrophoneUnmuteKey = new object();

        #endregion PbxMicrophoneUnmute
        
        #region DeliveryFastClose
        
        public static readonly object DeliveryFastCloseKey = new object();
        
        #endregion DeliveryFastClose

        #region PerhapsCustomerEditingFinished

        /// <summary>
        /// Despite the word Perhaps in its name, this is a plain object like the others and holds
        /// no likelihood or state.
        /// </summary>
        public static readonly object PerhapsCustomerEditingFinishedKey = new object();

        #endregion PerhapsCustomerEditingFinished

        #region ExpandTapiPhones

        /// <summary>
        /// ExpandTapiPhonesKey and TapiCallAcceptKey are separate, and TapiCallAcceptKey is not
        /// CallAcceptKey.
        /// </summary>
        public static readonly object ExpandTapiPhonesKey = new object();

        #endregion ExpandTapiPhones

        #region TapiCallAccept

        public static readonly object TapiCallAcceptKey = new object();

        #endregion TapiCallAccept

        #region PrintDeliveryBill
        
        public static readonly object PrintDeliveryBillKey = new object();
        
        #endregion PrintDeliveryBill

        #region DeliveryConfirm

        /// <summary>
        /// The delivery status keys come in pairs (Confirm/Unconfirm, Send/CancelSend,
        /// Delivered/NotDelivered, Close/CancelClose, Cancel/CancelWithoutConfirm), and every
        /// member is its own object. Nothing here restricts which key may follow which.
        /// </summary>
        public static readonly object DeliveryConfirmKey = new object();

        #endregion DeliveryConfirm

        #region DeliveryUnconfirm
        
        public static readonly object DeliveryUnconfirmKey = new object();
        
        #endregion DeliveryUnconfirm

        #region DeliverySend

        public static readonly object DeliverySendKey = new object();

        #endregion DeliverySend

        #region DeliveryDelivered

        public static readonly object DeliveryDeliveredKey = new object();

        #endregion DeliveryDelivered

        #region DeliveryNotDelivered

        public static readonly object DeliveryNotDeliveredKey = new object();

        #endregion DeliveryNotDelivered

        #region DeliveryClose

        public static readonly object DeliveryCloseKey = new object();

        #endregion DeliveryClose

        #region DeliveryCancelClose

        public static readonly object DeliveryCancelCloseKey = new object();

        #endregion DeliveryCancelClose

        #region DeliveryCancelSend
        
        public static readonly object DeliveryCancelSendKey = new object();
        
        #endregion DeliveryCancelSend

        #region DeliveryCancel

        public static readonly object DeliveryCancelKey = new object();

        #endregion DeliveryCancel

        #region DeliveryCancelWithoutConfirm
        
        /// <summary>
        /// DeliveryCancelWithoutConfirmKey differs from DeliveryCancelKey; skipping confirmation is
        /// chosen by key, not by a flag.
        /// </summary>
        public static readonly object DeliveryCancelWithoutConfirmKey = new object();
        
        #endregion DeliveryCancelWithoutConfirm

        #region DeliverySelectRegion

        public static readonly object DeliverySelectRegionKey = new object();

        #endregion DeliverySelectRegion
        
        #region DeliveryBeforeOrderItemDelete
        
        /// <summary>
        /// DeliveryBeforeOrderItemDeleteKey is separate from OrderItemDeleteKey, and nothing here
        /// orders the two.
        /// </summary>
        public static readonly object DeliveryBeforeOrderItemDeleteKey = new object();
        
        #endregion DeliveryBeforeOrderItemDelete

        #region BraratroCard51AuthOk

        /// <summary>
        /// The BraratroCard51 keys and the BraratroCard5 keys that follow are separate groups; each
        /// field is a distinct object regardless of how alike the names look.
        /// </summary>
        public static readonly object BraratroCard51AuthOkKey = new object();

        #endregion BraratroCard51AuthOk

        #region BraratroCard51StartAuthByPhotoDiscounts

        /// <summary>
        /// The two StartAuthByPhoto keys, one for discounts and one for the guest card, are
        /// separate from each other and from the TakePhoto and Ok keys.
        /// </summary>
        public static readonly object BraratroCard51StartAuthByPhotoDiscountsKey = new object();

        #endregion BraratroCard51StartAuthByPhotoDiscounts

        #region BraratroCard51StartAuthByPhotoGuestCard

        public static readonly object BraratroCard51StartAuthByPhotoGuestCardKey = new object();

        #endregion BraratroCard51StartAuthByPhotoGuestCard

        #region BraratroCard51AuthByPhotoTakePhoto

        public static readonly object BraratroCard51AuthByPhotoTakePhotoKey = new object();

        #endregion BraratroCard51AuthByPhotoTakePhoto

        #region BraratroCard51AuthByPhotoOk

        public static readonly object BraratroCard51AuthByPhotoOkKey = new object();

        #endregion BraratroCard51AuthByPhotoOk

        #region BraratroCard51PaymentSetExactSum

        public static readonly object BraratroCard51PaymentSetExactSumKey = new object();

        #endregion BraratroCard51PaymentSetExactSum

        #region BraratroCard5ActivateCertificate

        public static readonly object BraratroCard5ActivateCertificateKey = new object();

        #endregion BraratroCard5ActivateCertificate

        #region BraratroCard5SetCetificateGuest

        /// <summary>
        /// The field keeps the spelling BraratroCard5SetCetificateGuestKey, while the next field is
        /// spelled BraratroCard5BindCertificateOkKey; callers must match each exactly.
        /// </summary>
        public static readonly object BraratroCard5SetCetificateGuestKey = new object();

        #endregion BraratroCard5SetCetificateGuest

        #region BraratroCard5BindCetificateOk

        public static readonly object BraratroCard5BindCertificateOkKey = new object();

        #endregion BraratroCard5BindCetificateOk

        #region BraratroCard5SendVerificationCode

        /// <summary>
        /// BraratroCard5SendVerificationCodeKey and BraratroCard5VerifyKey are separate; sending a
        /// code and verifying it do not share an entry.
        /// </summary>
        public static readonly object BraratroCard5SendVerificationCodeKey = new object();

        #endregion BraratroCard5SendVerificationCode

        #region BraratroCard5Verify

        public static readonly object BraratroCard5VerifyKey = new object();

        #endregion BraratroCard5Verify

        #region InsideTemplateCreated

        /// <summary>
        /// The field is ControlInsideTemplateCreatedKey although its region is labelled
        /// InsideTemplateCreated; code refers to the field.
        /// </summary>
        public static readonly object ControlInsideTemplateCreatedKey = new object();

        #endregion InsideTemplateCreated

        #region PowerShellRunScript

        /// <summary>
        /// The PowerShell keys for run, stop, record, toggle overlay and enter-script-and-run are
        /// five separate objects. PowerShellEnterScriptAndRunKey is not PowerShellRunScriptKey.
        /// </summary>
        public static readonly object PowerShellRunScriptKey = new object();

        #endregion PowerShellRunScript

        #region PowerShellStopScript

        public static readonly object PowerShellStopScriptKey = new object();

        #endregion PowerShellStopScript

        #region PowerShellRecordScript

        public static readonly object PowerShellRecordScriptKey = new object();

        #endregion PowerShellRecordScript

        #region PowerShellToggleOverlay

        public static readonly object PowerShellToggleOverlayKey = new object();

        #endregion PowerShellToggleOverlay

        #region PowerShellEnterScriptAndRun

        public static readonly object PowerShellEnterScriptAndRunKey = new object();

        #endregion PowerShellEnterScriptAndRun

        #region PrintCashMemo

        public static readonly object PrintCashMemoKey = new object();

        #endregion PrintCashMemo

        #region PrintVatInvoice

        /// <summary>
        /// PrintVatInvoiceKey differs from PrintCashMemoKey and the other print keys.
        /// </summary>
        public static readonly object PrintVatInvoiceKey = new object();

        #endregion PrintVatInvoice

        #region OrderStorno

        /// <summary>
        /// OrderStornoKey and PartialOrderStornoKey are distinct, so a partial storno is not found
        /// under the full one.
        /// </summary>
        public static readonly object OrderStornoKey = new object();

        #endregion OrderStorno

        #region PartialOrderStorno
        public static readonly object PartialOrderStornoKey = new object();
        #endregion PartialOrderStorno

        #region DeleteClosedOrder

        /// <summary>
        /// DeleteClosedOrderKey, ChangePaymentTypeKey and DonateClosedOrderKey are three separate
        /// actions on a closed order.
        /// </summary>
        public static readonly object DeleteClosedOrderKey = new object();

        #endregion DeleteClosedOrder

        #region ChangePaymentType

        public static readonly object ChangePaymentTypeKey = new object();

        #endregion ChangePaymentType

        #region DonateClosedOrder

        public static readonly object DonateClosedOrderKey = new object();

        #endregion DonateClosedOrder
        #region OrganizationDetailsEditForClosedOrderDetailsClick

        public static readonly object OrganizationDetailsEditForClosedOrderDetailsClickKey = new object();

        #endregion OrganizationDetailsEditForClosedOrderDetailsClick

        #region GoToAdditionalOperationsFromPaymentPage

        /// <summary>
        /// The payment-page keys for going to additional operations, locking, going to the order,
        /// going back and going to orders are five separate identities.
        /// </summary>
        public static readonly object GoToAdditionalOperationsFromPaymentPageKey = new object();

        #endregion GoToAdditionalOperationsFromPaymentPage

        #region LockUIFromPaymentPage

        public static readonly object LockUIFromPaymentPageKey = new object();

        #endregion LockUIFromPaymentPage

        #region GoToOrder

        public static readonly object GoToOrderKey = new object();

        #endregion GoToOrder

        #region GoBackFromPaymentPage

        public static readonly object GoBackFromPaymentPageKey = new object();

        #endregion GoBackFromPaymentPage

        #region GoToOrdersFromPaymentPage

        public static readonly object GoToOrdersFromPaymentPageKey = new object();

        #endregion GoToOrdersFromPaymentPage

        #region Pay

        /// <summary>
        /// PayKey, SplitPayKey, PrepayKey and DonateKey are four payment actions, each its own
        /// object.
        /// </summary>
        public static readonly object PayKey = new object();

        #endregion Pay

        #region SplitPay

        public static readonly object SplitPayKey = new object();

        #endregion SplitPay

        #region Prepay

        public static readonly object PrepayKey = new object();

        #endregion Prepay

        #region Donate

        public static readonly object DonateKey = new object();

        #endregion Donate

        #region SendCheque

        /// <summary>
        /// SendChequeKey and ExactSumKey are separate keys on the payment page.
        /// </summary>
        public static readonly object SendChequeKey = new object();

        #endregion SendCheque

        #region ExactSum

        public static readonly object ExactSumKey = new object();

        #endregion ExactSum

        #region PaymentItemDelete

        /// <summary>
        /// PaymentItemDeleteKey, PaymentItemEditKey and PaymentItemSelectKey are distinct.
        /// </summary>
        public static readonly object PaymentItemDeleteKey = new object();

        #endregion PaymentItemDelete

        #region PaymentItemEdit

        public static readonly object PaymentItemEditKey = new object();

        #endregion PaymentItemEdit

        #region PaymentItemSelect

        public static readonly object PaymentItemSelectKey = new object();

        #endregion PaymentItemSelect

        #region PaymentTypeSelected

        public static readonly object PaymentTypeSelectedKey = new object();

        #endregion PaymentTypeSelected

        #region SplitByDishItemSelected

        /// <summary>
        /// SplitByDishItemSelectedKey and SplitByPriceItemSelectedKey differ from the split-mode
        /// keys below.
        /// </summary>
        public static readonly object SplitByDishItemSelectedKey = new object();

        #endregion SplitByDishItemSelected

        #region SplitByPriceItemSelected

        public static readonly object SplitByPriceItemSelectedKey = new object();

        #endregion SplitByPriceItemSelected

        #region GuestChangePriceAmount

        public static readonly object GuestChangePriceAmountKey = new object();

        #endregion GuestChangePriceAmount

        #region PaymentSplitModeWholeOrderSelected

        /// <summary>
        /// PaymentSplitModeWholeOrderSelectedKey, PaymentSplitModeByDishSelectedKey and
        /// PaymentSplitModeByPriceSelectedKey are three mode keys. No single key holds the chosen
        /// mode, so the mode is known only from which key is used.
        /// </summary>
        public static readonly object PaymentSplitModeWholeOrderSelectedKey = new object();

        #endregion PaymentSplitModeWholeOrderSelected

        #region PaymentSplitModeByDishSelected

        public static readonly object PaymentSplitModeByDishSelectedKey = new object();

        #endregion PaymentSplitModeByDishSelected

        #region PaymentSplitModeByPriceSelected

        public static readonly object PaymentSplitModeByPriceSelectedKey = new object();

        #endregion PaymentSplitModeByPriceSelected

        #region PluginButtonClick

        /// <summary>
        /// PluginButtonClickKey differs from PerformPluginActionForPastOrderKey.
        /// </summary>
        public static readonly object PluginButtonClickKey = new object();

        #endregion PluginButtonClick

        #region BarcodeReceived

        /// <summary>
        /// BarcodeReceivedKey and PluginBarcodeReceivedKey are separate, so a barcode under one is
        /// not seen by entries under the other.
        /// </summary>
        public static readonly object BarcodeReceivedKey = new object();

        #endregion BarcodeReceived

        #region PluginBarcodeReceived

        public static readonly object PluginBarcodeReceivedKey = new object();

        #endregion PluginBarcodeReceived

        #region MarkBarcodeReceived

        /// <summary>
        /// Two regions share the label MarkBarcodeReceived; they hold EgaisMarkBarcodeScannedKey
        /// and UkraineMarkBarcodeScannedKey, which are distinct objects.
        /// </summary>
        public static readonly object EgaisMarkBarcodeScannedKey = new object();

        #endregion MarkBarcodeReceived

        #region MarkNewFormatBarcodeReceived

        /// <summary>
        /// The new-format and tobacco mark keys are two more separate scanned-mark identities.
        /// </summary>
        public static readonly object EgaisMarkNewFormatBarcodeScannedKey = new object();

        #endregion MarkNewFormatBarcodeReceived

        #region TobaccoMarkBarcodeReceived
        public static readonly object TobaccoMarkBarcodeScannedKey = new object();
        #endregion TobaccoMarkBarcodeReceived
        
        #region MarkBarcodeReceived

        public static readonly object UkraineMarkBarcodeScannedKey = new object();

        #endregion MarkBarcodeReceived

        #region MarkPackagingAmountPlus

        public static readonly object MarkPackagingAmountPlusKey = new object();

        #endregion MarkPackagingAmountPlus

        #region MarkPackagingAmountMinus

        public static readonly object MarkPackagingAmountMinusKey = new object();

        #endregion MarkPackagingAmountMinus
        
        #region MarkInfoClear

        /// <summary>
        /// MarkInfoClearKey differs from EgaisIncomingInvoiceItemMarkConfirmClearKey.
        /// </summary>
        public static readonly object MarkInfoClearKey = new object();

        #endregion MarkInfoClear

        #region AddMarksManually

        /// <summary>
        /// The field is SetMarkManuallyKey although its region reads AddMarksManually.
        /// </summary>
        public static readonly object SetMarkManuallyKey = new object();

        #endregion AddMarksManually

        #region OrderMarkInfoSetPackingAmountClick

        /// <summary>
        /// Though named like a yes-or-no question, CanChangePackagingAmountKey is a plain object
        /// like every other key and has no true or false value.
        /// </summary>
        public static readonly object CanChangePackagingAmountKey = new object();

        #endregion OrderMarkInfoSetPackingAmountClick
        
        #region FrontStatusCopyToClipboard
        public static readonly object FrontStatusCopyToClipboardKey = new object();
        #endregion
        
        #region EmergencySessionClose

        /// <summary>
        /// EmergencySessionCloseKey differs from CloseOperationalDayKey and the CloseCafeSession
        /// keys.
        /// </summary>
        public static readonly object EmergencySessionCloseKey = new object();

        #endregion EmergencySessionClose
        
        #region RefreshManualLocksResetTerminalsList

        /// <summary>
        /// RefreshManualLocksResetTerminalsListKey and ResetTerminalLocksKey are separate;
        /// refreshing the list does not stand for resetting the locks.
        /// </summary>
        public static readonly object RefreshManualLocksResetTerminalsListKey = new object();

        #endregion RefreshManualLocksResetTerminalsList

        #region ResetTerminalLocks
        public static readonly object ResetTerminalLocksKey = new object();
        #endregion
        #region OpenCafeSessionForward

        /// <summary>
        /// The OpenCafeSession keys for forward, back, repeat print and finish are four separate
        /// objects. They carry no step number, so the wizard position is not held here.
        /// </summary>
        public static readonly object OpenCafeSessionForwardKey = new object();

        #endregion OpenCafeSessionForward

        #region OpenCafeSessionBack

        public static readonly object OpenCafeSessionBackKey = new object();

        #endregion OpenCafeSessionBack

        #region OpenCafeSessionRepeatPrint
        
        public static readonly object OpenCafeSessionRepeatPrintKey = new object();

        #endregion OpenCafeSessionRepeatPrint

        #region OpenCafeSessionFinish

        public static readonly object OpenCafeSessionFinishKey = new object();

        #endregion OpenCafeSessionFinish

        #region CloseCafeSessionCancel
        /// <summary>
        /// The CloseCafeSession keys for cancel, forward, back, print, going to orders, debts and
        /// deliveries, and the personal-session click are all distinct from the OpenCafeSession
        /// keys.
        /// </summary>
        public static readonly object CloseCafeSessionCancelKey = new object();
        #endregion
        #region CloseCafeSessionForward

        public static readonly object CloseCafeSessionForwardKey = new object();

        #endregion CloseCafeSessionForward

        #region CloseCafeSessionBack

        public static readonly object CloseCafeSessionBackKey = new object();

        #endregion CloseCafeSessionBack

        #region CloseCafeSessionPrint

        public static readonly object CloseCafeSessionPrintKey = new object();

        #endregion CloseCafeSessionPrint

        #region CloseCafeSessionGoToOrders

        public static readonly object CloseCafeSessionGoToOrdersKey = new object();

        #endregion CloseCafeSessionGoToOrders

        #region CloseCafeSessionGoToDebts

        public static readonly object CloseCafeSessionGoToDebtsKey = new object();

        #endregion CloseCafeSessionGoToDebts

        #region CloseCafeSessionGoToDeliveries

        public static readonly object CloseCafeSessionGoToDeliveriesKey = new object();

        #endregion CloseCafeSessionGoToDeliveries

        #region CloseCafeSessionPersonalSessionClick

        public static readonly object CloseCafeSessionPersonalSessionClickKey = new object();

        #endregion CloseCafeSessionPersonalSessionClick

        #region ProductSearchOk

        /// <summary>
        /// ProductSearchOkKey, ProductSearchProductClickKey, the two hold keys and
        /// ProductSearchAllFiltersKey are separate objects.
        /// </summary>
        public static readonly object ProductSearchOkKey = new object();

        #endregion ProductSearchOk

        #region ProductSearchProductClick

        public static readonly object ProductSearchProductClickKey = new object();

        #endregion ProductSearchProductClick

        #region ProductSearchMouseHold

        public static readonly object ProductSearchMouseHoldKey = new object();

        #endregion ProductSearchMouseHold

        #region ProductSearchTouchHold

        public static readonly object ProductSearchTouchHoldKey = new object();

        #endregion ProductSearchTouchHold

        #region ProductSearchAllFilters

        public static readonly object ProductSearchAllFiltersKey = new object();

        #endregion ProductSearchAllFilters
        
        #region CreateNewItem

        /// <summary>
        /// CreateNewItemKey differs from CreateNewOrderKey and CreateNewDocumentKey.
        /// </summary>
        public static readonly object CreateNewItemKey = new object();

        #endregion CreateNewItem

        #region SwitchToSimpleProductSearch

        public static readonly object SwitchToSimpleProductSearchKey = new object();

        #endregion SwitchToSimpleProductSearch

        #region SwitchToAdvancedProductSearch

        public static readonly object SwitchToAdvancedProductSearchKey = new object();

        #endregion SwitchToAdvancedProductSearch

        #region GoToBarcodeEditor

        /// <summary>
        /// A single key for going to the barcode editor, separate from the barcode-received keys.
        /// </summary>
        public static readonly object GoToBarcodeEditorKey = new object();

        #endregion GoToBarcodeEditor

        #region RemoveFromStopList

        /// <summary>
        /// RemoveFromStopListKey differs from StopListProductAmountEditPopupRemoveFromStopListKey.
        /// </summary>
        public static readonly object RemoveFromStopListKey = new object();

        #endregion RemoveFromStopList

        #region PrintStopList

        public static readonly object PrintStopListKey = new object();

        #endregion PrintStopList

        #region InputDiscountCardNumber

        /// <summary>
        /// InputDiscountCardNumberKey and CloseInputDiscountCardNumberKey are separate objects.
        /// </summary>
        public static readonly object InputDiscountCardNumberKey = new object();

        #endregion InputDiscountCardNumber

        #region WaitingToCourierDeliveriesClearFilterSearchString

        public static readonly object WaitingToCourierDeliveriesClearFilterSearchStringKey = new object();

        #endregion WaitingToCourierDeliveriesClearFilterSearchString

        #region LockUIFromWaitingToCourierDeliveriesScreen

        public static readonly object LockUIFromWaitingToCourierDeliveriesScreenKey = new object();

        #endregion LockUIFromWaitingToCourierDeliveriesScreen

        #region PastOrderCashMemoChequePrint

        /// <summary>
        /// PastOrderCashMemoChequePrintKey, SearchAnotherPastOrderKey, PastOrderReturnKey and
        /// PastOrderSelectedKey are four past-order keys.
        /// </summary>
        public static readonly object PastOrderCashMemoChequePrintKey = new object();

        #endregion PastOrderCashMemoChequePrint

        #region SearchAnotherPastOrder

        public static readonly object SearchAnotherPastOrderKey = new object();

        #endregion SearchAnotherPastOrder

        #region PastOrderReturn

        public static readonly object PastOrderReturnKey = new object();

        #endregion PastOrderReturn

        #region PastOrderSelected

        public static readonly object PastOrderSelectedKey = new object();

        #endregion PastOrderSelected

        #region StopListProductAmountEditPopupAddToStopList

        /// <summary>
        /// The StopListProductAmountEditPopup keys for add, remove and amount selected are separate
        /// from ClearStopListKey.
        /// </summary>
        public static readonly object StopListProductAmountEditPopupAddToStopListKey = new object();

        #endregion StopListProductAmountEditPopupAddToStopList

        #region StopListProductAmountEditPopupRemoveFromStopList

        public static readonly object StopListProductAmountEditPopupRemoveFromStopListKey = new object();

        #endregion StopListProductAmountEditPopupRemoveFromStopList

        #region StopListProductAmountEditPopupAmountSelected

        public static readonly object StopListProductAmountEditPopupAmountSelectedKey = new object();

        #endregion StopListProductAmountEditPopupAmountSelected

        #region ClearStopList

        public static readonly object ClearStopListKey = new object();

        #endregion ClearStopList

        #region SearchItemEditButtonClick

        public static readonly object SearchItemEditButtonClickKey = new object();

        #endregion SearchItemEditButtonClick

        #region AddDeliveryDefaultGuest

        public static readonly object AddDeliveryDefaultGuestKey = new object();

        #endregion AddDeliveryDefaultGuest

        #region CloseInputDiscountCardNumber
        public static readonly object CloseInputDiscountCardNumberKey = new object();
        #endregion

        #region SearchCustomerDiscountCard

        /// <summary>
        /// SearchCustomerDiscountCardKey and NewCustomerDiscountCardKey are two distinct keys.
        /// </summary>
        public static readonly object SearchCustomerDiscountCardKey = new object();

        #endregion SearchCustomerDiscountCard

        #region NewCustomerDiscountCard

        public static readonly object NewCustomerDiscountCardKey = new object();

        #endregion NewCustomerDiscountCard

        #region ShowCustomerInfo

        public static readonly object ShowCustomerInfoKey = new object();

        #endregion ShowCustomerInfo

        #region SplitProductEqualParts

        /// <summary>
        /// SplitProductEqualPartsKey and SplitProductUnequalPartsKey are separate; no key holds a
        /// part count.
        /// </summary>
        public static readonly object SplitProductEqualPartsKey = new object();

        #endregion SplitProductEqualParts

        #region SplitProductUnequalParts

        public static readonly object SplitProductUnequalPartsKey = new object();

        #endregion SplitProductUnequalParts

        #region UnbindCustomer

        public static readonly object UnbindCustomerKey = new object();

        #endregion UnbindCustomer

        #region RegisterPhoneAndCardPair

        /// <summary>
        /// RegisterPhoneAndCardPairKey and ActivatePhoneAndCardByCodeKey are separate objects, and
        /// nothing here makes one follow the other.
        /// </summary>
        public static readonly object RegisterPhoneAndCardPairKey = new object();

        #endregion RegisterPhoneAndCardPair

        #region ActivatePhoneAndCardByCodeKey

        public static readonly object ActivatePhoneAndCardByCodeKey = new object();

        #endregion ActivatePhoneAndCardByCodeKey

        #region ReplenishBraratroNetCard

        /// <summary>
        /// ReplenishBraratroNetCardKey, BraratroNetCardViewOkKey and BraratroCardViewOkKey are
        /// three distinct keys.
        /// </summary>
        public static readonly object ReplenishBraratroNetCardKey = new object();

        #endregion ReplenishBraratroNetCard

        #region BraratroNetCardViewOk

        public static readonly object BraratroNetCardViewOkKey = new object();

        #endregion BraratroNetCardViewOk

        #region WalletItemChoose

        public static readonly object WalletItemChooseKey = new object();

        #endregion WalletItemChoose

        #region BraratroCardViewOk

        public static readonly object BraratroCardViewOkKey = new object();

        #endregion BraratroCardViewOk

        #region BraratroNetWizardForward

        /// <summary>
        /// The BraratroNetWizard keys for forward, back, cancel and set exact sum are separate
        /// objects.
        /// </summary>
        public static readonly object BraratroNetWizardForwardKey = new object();

        #endregion BraratroNetWizardForward

        #region BraratroNetWizardBack

        public static readonly object BraratroNetWizardBackKey = new object();

        #endregion BraratroNetWizardBack

        #region BraratroNetWizardCancel

        public static readonly object BraratroNetWizardCancelKey = new object();

        #endregion BraratroNetWizardCancel

        #region BraratroNetWizardSetExactSum

        public static readonly object BraratroNetWizardSetExactSumKey = new object();

        #endregion BraratroNetWizardSetExactSum

        #region EarlyProcessingAmountSetValue

        /// <summary>
        /// EarlyProcessingAmountSetValueKey differs from the PlusOne and MinusOne keys. None of the
        /// three carries a value, even though PlusOne and MinusOne name a step in the field name.
        /// </summary>
        public static readonly object EarlyProcessingAmountSetValueKey = new object();

        #endregion EarlyProcessingAmountSetValue

        #region EarlyProcessingAmountPlusOne

        public static readonly object EarlyProcessingAmountPlusOneKey = new object();

        #endregion EarlyProcessingAmountPlusOne

        #region EarlyProcessingAmountMinusOne

        public static readonly object EarlyProcessingAmountMinusOneKey = new object();

        #endregion EarlyProcessingAmountMinusOne

        #region SaveKitchenProductIdleStatus

        /// <summary>
        /// The seven SaveKitchenProduct status keys (Idle, Processing1 to Processing4, Processed,
        /// Served) are separate objects. The digits are part of the names only; no key holds a
        /// number, so any order among statuses is not defined here.
        /// </summary>
        public static readonly object SaveKitchenProductIdleStatusKey = new object();

        #endregion SaveKitchenProductIdleStatus

        #region SaveKitchenProductProcessing1Status

        public static readonly object SaveKitchenProductProcessing1StatusKey = new object();

        #endregion SaveKitchenProductProcessing1Status

        #region SaveKitchenProductProcessing2Status

        public static readonly object SaveKitchenProductProcessing2StatusKey = new object();

        #endregion SaveKitchenProductProcessing2Status

        #region SaveKitchenProductProcessing3Status

        public static readonly object SaveKitchenProductProcessing3StatusKey = new object();

        #endregion SaveKitchenProductProcessing3Status

        #region SaveKitchenProductProcessing4Status

        public static readonly object SaveKitchenProductProcessing4StatusKey = new object();

        #endregion SaveKitchenProductProcessing4Status

        #region SaveKitchenProductProcessedStatus

        public static readonly object SaveKitchenProductProcessedStatusKey = new object();

        #endregion SaveKitchenProductProcessedStatus

        #region SaveKitchenProductServedStatus

        public static readonly object SaveKitchenProductServedStatusKey = new object();

        #endregion SaveKitchenProductServedStatus

        #region ShowProductAssemblyChart

        /// <summary>
        /// ShowProductAssemblyChartKey differs from SelectProductAndShowAsemblyChartKey; refer to
        /// the second one exactly as spelled.
        /// </summary>
        public static readonly object ShowProductAssemblyChartKey = new object();

        #endregion ShowProductAssemblyChart

        #region ShowKitchenProductsFilterEditPopup

        public static readonly object ShowKitchenProductsFilterEditPopupKey = new object();

        #endregion ShowKitchenProductsFilterEditPopup

        #region ShowKitchenProductActionsPopup

        public static readonly object ShowKitchenProductActionsPopupKey = new object();

        #endregion ShowKitchenProductActionsPopup

        #region KitchenProductItemClick

        /// <summary>
        /// KitchenProductItemClickKey and KitchenProductItemMouseUpKey are separate, and the two
        /// amount keys repeat the click and mouse-up split.
        /// </summary>
        public static readonly object KitchenProductItemClickKey = new object();

        #endregion KitchenProductItemClick

        #region KitchenProductItemMouseUp

        public static readonly object KitchenProductItemMouseUpKey = new object();

        #endregion KitchenProductItemMouseUp

        #region KitchenProductItemAmountClick

        public static readonly object KitchenProductItemAmountClickKey = new object();

        #endregion KitchenProductItemAmountClick

        #region KitchenProductItemAmountMouseUp

        public static readonly object KitchenProductItemAmountMouseUpKey = new object();

        #endregion KitchenProductItemAmountMouseUp

        #region KitchenCourseItemClick

        public static readonly object KitchenCourseItemClickKey = new object();

        #endregion KitchenCourseItemClick

        #region ResetKitchenDisplayScrollPosition

        /// <summary>
        /// ResetKitchenDisplayScrollPositionKey differs from the scroll up and scroll down keys.
        /// </summary>
        public static readonly object ResetKitchenDisplayScrollPositionKey = new object();

        #endregion ResetKitchenDisplayScrollPosition

        #region ScrollDownOnProductsByProductsScreen

        /// <summary>
        /// ScrollDownOnProductsByProductsScreenKey and ScrollUpOnProductsByProductsScreenKey are
        /// two keys. Neither carries a distance, so the scroll amount is not set by the key.
        /// </summary>
        public static readonly object ScrollDownOnProductsByProductsScreenKey = new object();

        #endregion ScrollDownOnProductsByProductsScreen

        #region ScrollUpOnProductsByProductsScreen

        public static readonly object ScrollUpOnProductsByProductsScreenKey = new object();

        #endregion ScrollUpOnProductsByProductsScreen

        #region ShowKitchenProductsByOrderScreen

        /// <summary>
        /// The by-order, by-serve and by-products screen keys are three separate identities.
        /// </summary>
        public static readonly object ShowKitchenProductsByOrderScreenKey = new object();

        #endregion ShowKitchenProductsByOrderScreen

        #region ShowKitchenProductsByServeScreen

        public static readonly object ShowKitchenProductsByServeScreenKey = new object();

        #endregion ShowKitchenProductsByServeScreen

        #region ShowKitchenProductsByProductsScreen

        public static readonly object ShowKitchenProductsByProductsScreenKey = new object();

        #endregion ShowKitchenProductsByProductsScreen

        #region ShowKitchenItemsGroupActionsPopup

        public static readonly object ShowKitchenItemsGroupActionsPopupKey = new object();

        #endregion ShowKitchenItemsGroupActionsPopup

        #region ShowKitchenDeliveryCommentMessageBoxPopup

        public static readonly object ShowKitchenDeliveryCommentMessageBoxPopupKey = new object();

        #endregion ShowKitchenDeliveryCommentMessageBoxPopup

        #region KitchenItemsGroupHeaderMouseUp

        public static readonly object KitchenItemsGroupHeaderMouseUpKey = new object();

        #endregion KitchenItemsGroupHeaderMouseUp

        #region SwitchKitchenProductsStatusFilter

        /// <summary>
        /// SwitchKitchenProductsStatusFilterKey and SwitchKitchenProductsSectionFilterKey are
        /// separate from SaveKitchenProductsFilterKey.
        /// </summary>
        public static readonly object SwitchKitchenProductsStatusFilterKey = new object();

        #endregion SwitchKitchenProductsStatusFilter

        #region SwitchKitchenProductsSectionFilter

        public static readonly object SwitchKitchenProductsSectionFilterKey = new object();

        #endregion SwitchKitchenProductsSectionFilter

        #region FocusSelectedSection

        /// <summary>
        /// FocusSelectedSectionKey, FocusSelectedRegularStatusKey and FocusSelectedRecallStatusKey
        /// are three distinct focus keys.
        /// </summary>
        public static readonly object FocusSelectedSectionKey = new object();

        #endregion FocusSelectedSection

        #region FocusSelectedRegularStatus

        public static readonly object FocusSelectedRegularStatusKey = new object();

        #endregion FocusSelectedRegularStatus

        #region FocusSelectedRecallStatus

        public static readonly object FocusSelectedRecallStatusKey = new object();

        #endregion FocusSelectedRecallStatus

        #region SaveKitchenProductsFilter

        public static readonly object SaveKitchenProductsFilterKey = new object();

        #endregion SaveKitchenProductsFilter

        #region SelectProductAndShowAsemblyChart

        public static readonly object SelectProductAndShowAsemblyChartKey = new object();

        #endregion SelectProductAndShowAsemblyChart

        #region OpenOrderSelected

        /// <summary>
        /// OpenOrderSelectedKey differs from OpenOrderClickKey.
        /// </summary>
        public static readonly object OpenOrderSelectedKey = new object();

        #endregion OpenOrderSelected

        #region SuspendClientCardBoundOrderSearch

        /// <summary>
        /// Suspend and resume are separate keys. Nothing here counts nested suspends, so pairing a
        /// resume with each suspend is left to the code that uses the keys.
        /// </summary>
        public static readonly object SuspendClientCardBoundOrderSearchKey = new object();

        #endregion SuspendClientCardBoundOrderSearch

        #region ResumeClientCardBoundOrderSearch

        public static readonly object ResumeClientCardBoundOrderSearchKey = new object();

        #endregion ResumeClientCardBoundOrderSearch

        #region EnterConnectionCode

        /// <summary>
        /// A single key for entering a connection code; it holds no code.
        /// </summary>
        public static readonly object EnterConnectionCodeKey = new object();

        #endregion EnterConnectionCode

        #region CustomerEditCardTypeSelect

        /// <summary>
        /// CustomerEditCardTypeSelectKey and CustomerEditPriceCategorySelectKey are distinct from
        /// PriceCategoryClickKey.
        /// </summary>
        public static readonly object CustomerEditCardTypeSelectKey = new object();

        #endregion CustomerEditCardTypeSelect

        #region CustomerEditPriceCategorySelect

        public static readonly object CustomerEditPriceCategorySelectKey = new object();

        #endregion CustomerEditPriceCategorySelect

        #region SaveCustomerAndContinue

        /// <summary>
        /// SaveCustomerAndContinueKey is separate from the customer edit keys.
        /// </summary>
        public static readonly object SaveCustomerAndContinueKey = new object();

        #endregion SaveCustomerAndContinue

        #region ProductCommentEditCancel

        public static readonly object ProductCommentEditCancelKey = new object();

        #endregion ProductCommentEditCancel

        #region ProductCommentEditOk

        public static readonly object ProductCommentEditOkKey = new object();

        #endregion ProductCommentEditOk

        #region ProductCommentEditDelete

        public static readonly object ProductCommentEditDeleteKey = new object();

        #endregion ProductCommentEditDelete

        #region ProductOpenPriceEditCancel

        public static readonly object ProductOpenPriceEditCancelKey = new object();

        #endregion ProductOpenPriceEditCancel

        #region ProductOpenPriceEditOk

        public static readonly object ProductOpenPriceEditOkKey = new object();

        #endregion ProductOpenPriceEditOk

        #region DebtClick
        /// <summary>
        /// DebtClickKey and UpdateDebtsClickKey are separate objects, and neither is OpenDebtsKey.
        /// </summary>
        public static readonly object DebtClickKey = new object();
        #endregion
        #region UpdateDebtsClick
        public static readonly object UpdateDebtsClickKey = new object();
        #endregion

        #region CouponEditOk

        /// <summary>
        /// CouponEditOkKey and AddCouponKey are distinct.
        /// </summary>
        public static readonly object CouponEditOkKey = new object();

        #endregion CouponEditOk

        #region AddCoupon

        public static readonly object AddCouponKey = new object();

        #endregion AddCoupon

        #region EditCustomerReferrer

        /// <summary>
        /// The three referrer keys for edit, ok and delete are separate objects.
        /// </summary>
        public static readonly object EditCustomerReferrerKey = new object();

        #endregion EditCustomerReferrer

        #region EditCustomerReferrerOk

        public static readonly object EditCustomerReferrerOkKey = new object();

        #endregion EditCustomerReferrerOk

        #region EditCustomerReferrerDelete

        public static readonly object EditCustomerReferrerDeleteKey = new object();

        #endregion EditCustomerReferrerDelete
        
        #region MultiCashRegistersPaymentModeSelection_ShouldSplit

        /// <summary>
        /// The three MultiCashRegistersPaymentModeSelection keys (ShouldSplit, DontSplit and
        /// Cancel) stand for three outcomes by identity. The underscores are part of the field
        /// names.
        /// </summary>
        public static readonly object MultiCashRegistersPaymentModeSelection_ShouldSplitKey = new object();

        #endregion MultiCashRegistersPaymentModeSelection_ShouldSplit
        
        #region MultiCashRegistersPaymentModeSelection_DontSplit

        public static readonly object MultiCashRegistersPaymentModeSelection_DontSplitKey = new object();

        #endregion MultiCashRegistersPaymentModeSelection_DontSplit
        
        #region MultiCashRegistersPaymentModeSelection_Cancel

        public static readonly object MultiCashRegistersPaymentModeSelection_CancelKey = new object();

        #endregion MultiCashRegistersPaymentModeSelection_Cancel
        
        #region PreliminaryPaymentClick

        /// <summary>
        /// PreliminaryPaymentClickKey and ShowEmergencyPreliminaryPaymentKey are separate objects.
        /// </summary>
        public static readonly object PreliminaryPaymentClickKey = new object();

        #endregion PreliminaryPaymentClick

        #region ShowEmergencyPreliminaryPaymentKey

        public static readonly object ShowEmergencyPreliminaryPaymentKey = new object();

        #endregion ShowEmergencyPreliminaryPaymentKey

        #region ApplicationLoadingCancel

        /// <summary>
        /// ApplicationLoadingCancelKey and ApplicationLoadingAbortKey are two different keys, so
        /// cancel and abort do not share entries.
        /// </summary>
        public static readonly object ApplicationLoadingCancelKey = new object();

        #endregion ApplicationLoadingCancel

        #region ApplicationLoadingAbort

        public static readonly object ApplicationLoadingAbortKey = new object();

        #endregion ApplicationLoadingAbort

        #region CashServerStarted

        /// <summary>
        /// A single key for the cash server having started; it holds no server state.
        /// </summary>
        public static readonly object CashServerStartedKey = new object();

        #endregion CashServerStarted

        #region ReaderDeviceAddAutomaticallyKey

        /// <summary>
        /// ReaderDeviceAddAutomaticallyKey and ReaderDeviceAddManuallyKey are separate, and
        /// ReaderDeviceEditKey is a third.
        /// </summary>
        public static readonly object ReaderDeviceAddAutomaticallyKey = new object();

        #endregion ReaderDeviceAddAutomatically

        #region ReaderDeviceAddManually

        public static readonly object ReaderDeviceAddManuallyKey = new object();

        #endregion ReaderDeviceAddManually

        #region ReaderDeviceEditKey

        public static readonly object ReaderDeviceEditKey = new object();

        #endregion ReaderDeviceEdit

        #region ReaderDeviceSaveClick

        /// <summary>
        /// ReaderDeviceSaveClickKey differs from ReaderDeviceSaveKey, and
        /// ReaderDeviceRemoveClickKey differs from ReaderDeviceRemoveKey. A click key is not
        /// interchangeable with the action key it precedes.
        /// </summary>
        public static readonly object ReaderDeviceSaveClickKey = new object();

        #endregion ReaderDeviceSaveClick

        #region ReaderDeviceRemoveClick

        public static readonly object ReaderDeviceRemoveClickKey = new object();

        #endregion ReaderDeviceRemoveClick

        #region ReaderDeviceSave

        public static readonly object ReaderDeviceSaveKey = new object();

        #endregion ReaderDeviceSave

        #region ReaderDeviceRemove

        public static readonly object ReaderDeviceRemoveKey = new object();

        #endregion ReaderDeviceRemove

        #region ReaderDeviceSelectPosType

        /// <summary>
        /// The ReaderDeviceSelect keys for pos type, keyboard type, pos application device,
        /// keyboard application device and keyboard case conversion are five separate objects.
        /// </summary>
        public static readonly object ReaderDeviceSelectPosTypeKey = new object();

        #endregion ReaderDeviceSelectPosType

        #region ReaderDeviceSelectKeyboardType

        public static readonly object ReaderDeviceSelectKeyboardTypeKey = new object();

        #endregion ReaderDeviceSelectKeyboardType

        #region ReaderDeviceSelectPosApplicationDevice

        public static readonly object ReaderDeviceSelectPosApplicationDeviceKey = new object();

        #endregion ReaderDeviceSelectPosApplicationDevice

        #region ReaderDeviceSelectKeyboardApplicationDevice

        public static readonly object ReaderDeviceSelectKeyboardApplicationDeviceKey = new object();

        #endregion ReaderDeviceSelectKeyboardApplicationDevice

        #region ReaderDeviceSelectKeyboardCaseConversion

        public static readonly object ReaderDeviceSelectKeyboardCaseConversionKey = new object();

        #endregion ReaderDeviceSelectKeyboardCaseConversion

        #region CollectBraratroNetDiscountMarketingCampaigns

        public static readonly object CollectBraratroNetDiscountMarketingCampaignsKey = new object();

        #endregion CollectBraratroNetDiscountMarketingCampaigns

        #region RefreshCashDrawersList

        /// <summary>
        /// RefreshCashDrawersListKey, CashDrawerToUserBindKey, CashDrawerToUserUnBindKey,
        /// RecalculateCashDrawerKey and PayOutCashDrawerKey are distinct; note the capital B in
        /// UnBind.
        /// </summary>
        public static readonly object RefreshCashDrawersListKey = new object();

        #endregion RefreshCashDrawersList

        #region CashDrawerToUserBind

        public static readonly object CashDrawerToUserBindKey = new object();

        #endregion CashDrawerToUserBind

        #region CashDrawerToUserUnBind

        public static readonly object CashDrawerToUserUnBindKey = new object();

        #endregion CashDrawerToUserUnBind

        #region RecalculateCashDrawer

        public static readonly object RecalculateCashDrawerKey = new object();

        #endregion RecalculateCashDrawer

        #region PayOutCashDrawer

        public static readonly object PayOutCashDrawerKey = new object();

        #endregion PayOutCashDrawer
        
        #region WriteoffAllProductStocks
        
        /// <summary>
        /// WriteoffAllProductStocksKey, ShowProductStockActionsPopupKey,
        /// ExecuteProductStockActionKey and ProductStockActionUpdateWeightKey are four separate
        /// stock keys.
        /// </summary>
        public static readonly object WriteoffAllProductStocksKey = new object();
        
        #endregion WriteoffAllProductStocks

        #region ShowProductStockActionsPopup
        
        public static readonly object ShowProductStockActionsPopupKey = new object();
        
        #endregion ShowProductStockActionsPopup

        #region ExecuteProductStockAction
        
        public static readonly object ExecuteProductStockActionKey = new object();
        
        #endregion ExecuteProductStockAction
        
        #region ProductStockActionUpdateWeight
        
        public static readonly object ProductStockActionUpdateWeightKey = new object();
        
        #endregion ProductStockActionUpdateWeight

        #region PrintPriceTicketClick

        public static readonly object PrintPriceTicketClickKey = new object();

        #endregion PrintPriceTicketClick

        #region StringSearchCancel

        /// <summary>
        /// StringSearchCancelKey sits apart from the other StringSearch keys, but it is just as
        /// distinct from each of them.
        /// </summary>
        public static readonly object StringSearchCancelKey = new object();

        #endregion StringSearchCancel

        #region ExtendedNumericViewOk

        /// <summary>
        /// ExtendedNumericViewOkKey and KeyboardWindowViewOkKey are separate ok keys.
        /// </summary>
        public static readonly object ExtendedNumericViewOkKey = new object();

        #endregion ExtendedNumericViewOk

        #region KeyboardWindowViewOk

        public static readonly object KeyboardWindowViewOkKey = new object();

        #endregion KeyboardWindowViewOk

        #region MarkUnseal

        /// <summary>
        /// The field is EgaisMarkUnsealOperationsSaveKey although its region reads MarkUnseal.
        /// </summary>
        public static readonly object EgaisMarkUnsealOperationsSaveKey = new object();

        #endregion MarkUnseal

        #region SelectedActionChanged
        
        /// <summary>
        /// The field is EgaisSelectedActionChangedKey although its region reads
        /// SelectedActionChanged.
        /// </summary>
        public static readonly object EgaisSelectedActionChangedKey = new object();

        #endregion SelectedActionChanged
        
        #region EgaisSelectedOrganizationChanged

        
        /// <summary>
        /// EgaisSelectedOrganizationChangedKey and EgaisSelectedWriteoffTypeChangedKey are separate
        /// objects.
        /// </summary>
        public static readonly object EgaisSelectedOrganizationChangedKey = new object();

        #endregion EgaisSelectedOrganizationChanged
        
        #region EgaisSelectedWriteoffTypeChanged

        
        public static readonly object EgaisSelectedWriteoffTypeChangedKey = new object();

        #endregion EgaisSelectedWriteoffTypeChanged
        
        #region EgaisInvoicesListRefresh
        
        /// <summary>
        /// EgaisInvoicesListRefreshKey and EgaisInvoicesListClearSearchStringKey are distinct from
        /// EgaisInvoiceEditClearSearchStringKey.
        /// </summary>
        public static readonly object EgaisInvoicesListRefreshKey = new object();

        #endregion EgaisInvoicesListRefresh
        
        #region EgaisInvoicesListClearSearchString
        
        public static readonly object EgaisInvoicesListClearSearchStringKey = new object();

        #endregion EgaisInvoicesListClearSearchString
        #region EgaisIncomingInvoiceEdit
        
        /// <summary>
        /// EgaisIncomingInvoiceEditKey, EgaisIncomingInvoiceProblemKey and
        /// EgaisIncomingInvoiceConfirmKey are three separate invoice keys.
        /// </summary>
        public static readonly object EgaisIncomingInvoiceEditKey = new object();

        #endregion EgaisIncomingInvoiceEdit
        #region EgaisInvoiceEditClearSearchString
        
        public static readonly object EgaisInvoiceEditClearSearchStringKey = new object();

        #endregion EgaisInvoiceEditClearSearchString
        #region EgaisIncomingInvoiceProblem
        
        public static readonly object EgaisIncomingInvoiceProblemKey = new object();

        #endregion EgaisIncomingInvoiceProblem
        #region EgaisIncomingInvoiceConfirm
        
        public static readonly object EgaisIncomingInvoiceConfirmKey = new object();

        #endregion EgaisIncomingInvoiceConfirm

        #region EgaisIncomingInvoiceItemEdit
        
        /// <summary>
        /// The EgaisIncomingInvoiceItem keys for edit, mark-confirm clear, actual amount edit,
        /// save, cancel changes, additional operations and lock UI are each separate objects.
        /// </summary>
        public static readonly object EgaisIncomingInvoiceItemEditKey = new object();

        #endregion EgaisIncomingInvoiceItemEdit
        #region EgaisIncomingInvoiceItemMarkConfirmClear
        
        public static readonly object EgaisIncomingInvoiceItemMarkConfirmClearKey = new object();

        #endregion EgaisIncomingInvoiceItemMarkConfirmClear
        
        #region EgaisIncomingInvoiceItemActualAmountEdit
        
        public static readonly object EgaisIncomingInvoiceItemActualAmountEditKey = new object();

        #endregion EgaisIncomingInvoiceItemActualAmountEdit

        #region EgaisIncomingInvoiceItemSave
        
        public static readonly object EgaisIncomingInvoiceItemSaveKey = new object();
        
        #endregion EgaisIncomingInvoiceItemSave
        #region EgaisIncomingInvoiceItemCancelChanges
        
        public static readonly object EgaisIncomingInvoiceItemCancelChangesKey = new object();

        #endregion EgaisIncomingInvoiceItemCancelChanges
        #region EgaisIncomingInvoiceItemSwitchToAdditionalOperations
        
        public static readonly object EgaisIncomingInvoiceItemSwitchToAdditionalOperationsKey = new object();

        #endregion EgaisIncomingInvoiceItemSwitchToAdditionalOperations
        
        #region EgaisIncomingInvoiceItemLockUI

        public static readonly object EgaisIncomingInvoiceItemLockUIKey = new object();

        #endregion EgaisIncomingInvoiceItemLockUI
        #region CorrectionChequeChangeMode
        /// <summary>
        /// CorrectionChequeChangeModeKey holds no mode value, so the chosen mode is not readable
        /// from the key.
        /// </summary>
        public static readonly object CorrectionChequeChangeModeKey = new object();
        #endregion
        #region
        /// <summary>
        /// Several of the following regions have no label; this does not affect the fields, which
        /// are named as usual.
        /// </summary>
        public static readonly object CorrectionChequeSelectTaxSystemTypeKey = new object();
        #endregion
        #region
        public static readonly object CorrectionChequeSelectTypeKey = new object();
        #endregion
        #region
        public static readonly object CorrectionChequeSelectOperationKey = new object();
        #endregion
        #region
        public static readonly object CorrectionChequeSelectTaxRateKey = new object();
        #endregion
        #region
        public static readonly object CorrectionChequeSelectPaymentTypeKey = new object();
        #endregion
        #region
        /// <summary>
        /// CorrectionChequeSelectDocumentDateKey differs from every other date key in this list.
        /// </summary>
        public static readonly object CorrectionChequeSelectDocumentDateKey = new object();
        #endregion
        #region CorrectionChequePrint
        /// <summary>
        /// CorrectionChequePrintKey is distinct from CorrectionChequeKey.
        /// </summary>
        public static readonly object CorrectionChequePrintKey = new object();
        #endregion
        #region CorrectionChequeEditCalculationSum
        /// <summary>
        /// The six CorrectionChequeEdit sum keys (Calculation, Cash, Electronic, Prepay, Postpay,
        /// Consideration) are separate objects, and none of them holds an amount.
        /// </summary>
        public static readonly object CorrectionChequeEditCalculationSumKey = new object();
        #endregion
        #region CorrectionChequeEditCashSum
        public static readonly object CorrectionChequeEditCashSumKey = new object();
        #endregion
        #region CorrectionChequeEditElectronicSum
        public static readonly object CorrectionChequeEditElectronicSumKey = new object();
        #endregion
        #region CorrectionChequeEditPrepaySum
        public static readonly object CorrectionChequeEditPrepaySumKey = new object();
        #endregion
        #region CorrectionChequeEditPostpaySum
        public static readonly object CorrectionChequeEditPostpaySumKey = new object();
        #endregion
        #region CorrectionChequeEditConsiderationSum
        public static readonly object CorrectionChequeEditConsiderationSumKey = new object();
        #endregion
        #region CorrectionChequeEditTaxRateVat10
        /// <summary>
        /// The eight tax-rate keys from CorrectionChequeEditTaxRateVat10Key through
        /// CorrectionChequeEditTaxRateVat0Key are separate objects. The digits are only part of the
        /// names, and no key holds a rate value.
        /// </summary>
        public static readonly object CorrectionChequeEditTaxRateVat10Key = new object();
        #endregion
        #region CorrectionChequeEditTaxRateVat18
        public static readonly object CorrectionChequeEditTaxRateVat18Key = new object();
        #endregion

        #region CorrectionChequeEditTaxRateVat20
        public static readonly object CorrectionChequeEditTaxRateVat20Key = new object();
        #endregion
        #region CorrectionChequeEditTaxRateVat10to110
        public static readonly object CorrectionChequeEditTaxRateVat10To110Key = new object();
        #endregion
        #region CorrectionChequeEditTaxRateVat18to118
        public static readonly object CorrectionChequeEditTaxRateVat18To118Key = new object();
        #endregion
        #region CorrectionChequeEditTaxRateVat20to120
        public static readonly object CorrectionChequeEditTaxRateVat20To120Key = new object();
        #endregion

        #region CorrectionChequeEditTaxRateNoVat
        public static readonly object CorrectionChequeEditTaxRateNoVatKey = new object();
        #endregion
        #region CorrectionChequeEditTaxRateVat0
        public static readonly object CorrectionChequeEditTaxRateVat0Key = new object();
        #endregion
        #region
        /// <summary>
        /// SelectPaymentTypeKey differs from PaymentTypeSelectedKey, PrepayPaymentTypeSelectedKey,
        /// CorrectionChequeSelectPaymentTypeKey and CashRegisterEditPaymentTypeKey.
        /// </summary>
        public static readonly object SelectPaymentTypeKey = new object();
        #endregion
        #region ReturnCheque
        /// <summary>
        /// The field is PrintReturnChequeKey although its region reads ReturnCheque.
        /// </summary>
        public static readonly object PrintReturnChequeKey = new object();
        #endregion
        #region ReturnProductsChangeItemParent

        /// <summary>
        /// ReturnProductsChangeItemParentKey and ReturnProductsAdditionalOperationsKey are separate
        /// from ReturnProductsKey.
        /// </summary>
        public static readonly object ReturnProductsChangeItemParentKey = new object();

        #endregion ReturnProductsChangeItemParent

        #region ReturnProductsAdditionalOperations

        public static readonly object ReturnProductsAdditionalOperationsKey = new object();

        #endregion ReturnProductsAdditionalOperations

        #region ReturnProductsChooseRestaurantSection

        /// <summary>
        /// The ReturnProductsChoose keys for restaurant section, order type, taxation system and
        /// removal type are four separate objects.
        /// </summary>
        public static readonly object ReturnProductsChooseRestaurantSectionKey = new object();

        #endregion ReturnProductsChooseRestaurantSection

        #region ReturnProductsChooseOrderType

        public static readonly object ReturnProductsChooseOrderTypeKey = new object();

        #endregion ReturnProductsChooseOrderType

        #region ReturnProductsChooseTaxationSystem

        public static readonly object ReturnProductsChooseTaxationSystemKey = new object();

        #endregion ReturnProductsChooseTaxationSystem

        #region ReturnProductsChooseRemovalType

        public static readonly object ReturnProductsChooseRemovalTypeKey = new object();

        #endregion ReturnProductsChooseRemovalType

        #region PerformPluginActionForPastOrder
        

        /// <summary>
        /// PerformPluginActionForPastOrderKey differs from PluginButtonClickKey.
        /// </summary>
        public static readonly object PerformPluginActionForPastOrderKey = new object();

        #endregion PerformPluginActionForPastOrder

        #region OrganizationDetailsEditForReturnProductsClick

        public static readonly object OrganizationDetailsEditForReturnProductsClickKey = new object();

        #endregion OrganizationDetailsEditForReturnProductsClick

        #region ReturnProductItemMultipleSelectionAreaClick

        public static readonly object ReturnProductItemMultipleSelectionAreaClickKey = new object();

        #endregion ReturnProductItemMultipleSelectionAreaClick

        #region HardwareEdit

        /// <summary>
        /// HardwareEditKey, HardwareTestKey, HardwareEditSaveKey and HardwareDeviceAddKey are
        /// separate objects.
        /// </summary>
        public static readonly object HardwareEditKey = new object();

        #endregion HardwareEdit

        #region HardwareStartStop

        /// <summary>
        /// One key covers both start and stop. It carries no direction, so which of the two is
        /// meant cannot be learned from the key.
        /// </summary>
        public static readonly object HardwareStartStopKey = new object();

        #endregion HardwareStartStop

        #region HardwareTest

        public static readonly object HardwareTestKey = new object();

        #endregion HardwareTest

        #region HardwareEditSave

        public static readonly object HardwareEditSaveKey = new object();

        #endregion HardwareEditSave

        #region HardwareDeviceAdd

        public static readonly object HardwareDeviceAddKey = new object();

        #endregion HardwareDeviceAdd

        #region ScalesEditSaveClick

        /// <summary>
        /// The save-click keys for scales, external scales, printer and cash register are four
        /// separate objects, and HardwareEditSaveKey is a fifth.
        /// </summary>
        public static readonly object ScalesEditSaveClickKey = new object();

        #endregion ScalesEditSaveClick

        #region ExternalScalesEditSaveClick

        public static readonly object ExternalScalesEditSaveClickKey = new object();

        #endregion ExternalScalesEditSaveClick

        #region PrinterEditSaveClick

        public static readonly object PrinterEditSaveClickKey = new object();

        #endregion PrinterEditSaveClick

        #region CashRegisterEditSaveClick

        public static readonly object CashRegisterEditSaveClickKey = new object();

        #endregion CashRegisterEditSaveClick

        #region HardwareChangeModel

        /// <summary>
        /// HardwareChangeModelKey differs from HardwareChangeModelClickKey, and
        /// HardwareDeviceRemoveKey differs from HardwareDeviceRemoveClickKey.
        /// </summary>
        public static readonly object HardwareChangeModelKey = new object();

        #endregion HardwareChangeModel

        #region HardwareChangeModelClick

        public static readonly object HardwareChangeModelClickKey = new object();

        #endregion HardwareChangeModelClick

        #region HardwareDeviceRemove
        
        public static readonly object HardwareDeviceRemoveKey = new object();

        #endregion HardwareDeviceRemove

        #region HardwareDeviceRemoveClick

        public static readonly object HardwareDeviceRemoveClickKey = new object();

        #endregion HardwareDeviceRemoveClick

        #region ScalesEditBaud

        /// <summary>
        /// Each scales setting has its own edit key, from baud through time stable. None of these
        /// keys holds the setting's value.
        /// </summary>
        public static readonly object ScalesEditBaudKey = new object();

        #endregion ScalesEditBaud

        #region ScalesEditDescriptionWidth

        public static readonly object ScalesEditDescriptionWidthKey = new object();

        #endregion ScalesEditDescriptionWidth

        #region ScalesEditDriverType

        public static readonly object ScalesEditDriverTypeKey = new object();

        #endregion ScalesEditDriverType

        #region ScalesEditLocalUpd

        /// <summary>
        /// ScalesEditLocalUpdKey and ScalesEditRemoteUpdKey keep the spelling Upd, and
        /// ScalesEditRemoteTcpKey is a separate key; match each name exactly.
        /// </summary>
        public static readonly object ScalesEditLocalUpdKey = new object();

        #endregion ScalesEditLocalUpd

        #region ScalesEditPortNumber

        public static readonly object ScalesEditPortNumberKey = new object();

        #endregion ScalesEditPortNumber

        #region ScalesEditPortTimeout

        public static readonly object ScalesEditPortTimeoutKey = new object();

        #endregion ScalesEditPortTimeout

        #region ScalesEditPriceFormat

        public static readonly object ScalesEditPriceFormatKey = new object();

        #endregion ScalesEditPriceFormat

        #region ScalesEditPortType

        public static readonly object ScalesEditPortTypeKey = new object();

        #endregion ScalesEditPortType

        #region ScalesEditRemoteTcp

        public static readonly object ScalesEditRemoteTcpKey = new object();

        #endregion ScalesEditRemoteTcp

        #region ScalesEditRemoteUpd

        public static readonly object ScalesEditRemoteUpdKey = new object();

        #endregion ScalesEditRemoteUpd

        #region ScalesEditTerminal

        public static readonly object ScalesEditTerminalKey = new object();

        #endregion ScalesEditTerminal

        #region ScalesEditTimeStable

        public static readonly object ScalesEditTimeStableKey = new object();

        #endregion ScalesEditTimeStable

        #region PrinterEditBaud

        /// <summary>
        /// Each printer setting has its own edit key. PrinterEditBaudKey is distinct from
        /// ScalesEditBaudKey and CashRegisterEditBaudRateKey.
        /// </summary>
        public static readonly object PrinterEditBaudKey = new object();

        #endregion PrinterEditBaud

        #region PrinterEditDpi

        public static readonly object PrinterEditDpiKey = new object();

        #endregion PrinterEditDpi

        #region PrinterEditEmptyLines

        public static readonly object PrinterEditEmptyLinesKey = new object();

        #endregion PrinterEditEmptyLines

        #region PrinterEditFlowControl

        public static readonly object PrinterEditFlowControlKey = new object();

        #endregion PrinterEditFlowControl

        #region PrinterEditHorizontalMargin

        public static readonly object PrinterEditHorizontalMarginKey = new object();

        #endregion PrinterEditHorizontalMargin

        #region PrinterEditLabelHeight

        public static readonly object PrinterEditLabelHeightKey = new object();

        #endregion PrinterEditLabelHeight

        #region PrinterEditLabelWidth

        public static readonly object PrinterEditLabelWidthKey = new object();

        #endregion PrinterEditLabelWidth

        #region PrinterEditLinesCount

        public static readonly object PrinterEditLinesCountKey = new object();

        #endregion PrinterEditLinesCount

        #region PrinterEditPortNumber

        public static readonly object PrinterEditPortNumberKey = new object();

        #endregion PrinterEditPortNumber

        #region PrinterEditPortType

        public static readonly object PrinterEditPortTypeKey = new object();

        #endregion PrinterEditPortType

        #region PrinterEditPrinterName

        public static readonly object PrinterEditPrinterNameKey = new object();

        #endregion PrinterEditPrinterName

        #region PrinterEditFontFamily

        public static readonly object PrinterEditFontFamilyKey = new object();

        #endregion PrinterEditFontFamily

        #region PrinterEditFontSize

        public static readonly object PrinterEditFontSizeKey = new object();

        #endregion PrinterEditFontSize

        #region PrinterEditTextCommand

        /// <summary>
        /// The text, barcode, QR code and logo command keys are four separate objects.
        /// </summary>
        public static readonly object PrinterEditTextCommandKey = new object();

        #endregion PrinterEditTextCommand

        #region PrinterEditBarcodeCommand

        public static readonly object PrinterEditBarcodeCommandKey = new object();

        #endregion PrinterEditBarcodeCommand

        #region PrinterEditQrCodeCommand

        public static readonly object PrinterEditQrCodeCommandKey = new object();

        #endregion PrinterEditQrCodeCommand

        #region PrinterEditLogoCommand

        public static readonly object PrinterEditLogoCommandKey = new object();

        #endregion PrinterEditLogoCommand

        #region PrinterEditFontBold

        public static readonly object PrinterEditFontBoldKey = new object();

        #endregion PrinterEditFontBold
        #region PrinterEditProductId

        public static readonly object PrinterEditProductIdKey = new object();

        #endregion PrinterEditProductId
        #region PrinterEditPulsePort

        public static readonly object PrinterEditPulsePortKey = new object();

        #endregion PrinterEditPulsePort
        #region PrinterEditVerticalMargin

        public static readonly object PrinterEditVerticalMarginKey = new object();

        #endregion PrinterEditVerticalMargin
        #region PrinterEditSpoolerPingInterval

        /// <summary>
        /// PrinterEditSpoolerPingIntervalKey and PrinterEditSpoolerTaskExpiryDurationKey hold no
        /// durations; the values edited are not part of the keys.
        /// </summary>
        public static readonly object PrinterEditSpoolerPingIntervalKey = new object();

        #endregion PrinterEditSpoolerPingInterval
        #region PrinterEditSpoolerTaskExpiryDuration

        public static readonly object PrinterEditSpoolerTaskExpiryDurationKey = new object();

        #endregion PrinterEditSpoolerTaskExpiryDuration
        #region CashRegisterEditBaudRate

        public static readonly object CashRegisterEditBaudRateKey = new object();

        #endregion CashRegisterEditBaudRate

        #region CashRegisterEditCashDrawer
        /// <summary>
        /// The cash-drawer edit keys for drawer, COM port, cash register port and options are
        /// separate from the add, move and remove keys below.
        /// </summary>
        public static readonly object CashRegisterEditCashDrawerKey = new object();

        #endregion CashRegisterEditCashDrawer

        #region CashRegisterEditCashDrawerComPort
        public static readonly object CashRegisterEditCashDrawerComPortKey = new object();

        #endregion CashRegisterEditCashDrawerComPort

        #region CashRegisterEditCashDrawerCrPort
        public static readonly object CashRegisterEditCashDrawerCrPortKey = new object();

        #endregion CashRegisterEditCashDrawerCrPort

        #region CashRegisterEditCashDrawerOptions
        public static readonly object CashRegisterEditCashDrawerOptionsKey = new object();

        #endregion CashRegisterEditCashDrawerOptions

        #region CashRegisterEditCashNumber

        public static readonly object CashRegisterEditCashNumberKey = new object();

        #endregion CashRegisterEditCashNumber

        #region CashRegisterEditChequeTextAttributes

        public static readonly object CashRegisterEditChequeTextAttributesKey = new object();

        #endregion CashRegisterEditChequeTextAttributes

        #region CashRegisterEditChequeTextChars

        public static readonly object CashRegisterEditChequeTextCharsKey = new object();

        #endregion CashRegisterEditChequeTextChars

        #region CashRegisterEditCourierSettlementAddress

        public static readonly object CashRegisterEditCourierSettlementAddressKey = new object();

        #endregion CashRegisterEditCourierSettlementAddress

        #region CashRegisterEditCourierSettlementPlace

        public static readonly object CashRegisterEditCourierSettlementPlaceKey = new object();

        #endregion CashRegisterEditCourierSettlementPlace

        #region CashRegisterEditCustomerDisplayChars

        /// <summary>
        /// CashRegisterEditCustomerDisplayCharsKey and CashRegisterEditCustomerDisplayRowsKey are
        /// two keys; neither holds a count.
        /// </summary>
        public static readonly object CashRegisterEditCustomerDisplayCharsKey = new object();

        #endregion CashRegisterEditCustomerDisplayChars

        #region CashRegisterEditCustomerDisplayRows

        public static readonly object CashRegisterEditCustomerDisplayRowsKey = new object();

        #endregion CashRegisterEditCustomerDisplayRows

        #region CashRegisterEditCloseEncashmentSetup
        
        public static readonly object CashRegisterEditCloseEncashmentSetupKey = new object();

        #endregion CashRegisterEditCloseEncashmentSetup

        #region CashRegisterEditHostPort

        public static readonly object CashRegisterEditHostPortKey = new object();

        #endregion CashRegisterEditHostPort

        #region CashRegisterEditModel
        public static readonly object CashRegisterEditModelKey = new object();
        #endregion

        #region CashRegisterEditOfdVersion
        public static readonly object CashRegisterEditOfdVersionKey = new object();
        #endregion

        #region CashRegisterEditOposName

        public static readonly object CashRegisterEditOposNameKey = new object();

        #endregion CashRegisterEditOposName

        #region CashRegisterEditPassword

        /// <summary>
        /// This key is only an identity. It holds no password text, and no password is stored in
        /// this code.
        /// </summary>
        public static readonly object CashRegisterEditPasswordKey = new object();

        #endregion CashRegisterEditPassword

        #region CashRegisterEditPaymentType
        public static readonly object CashRegisterEditPaymentTypeKey = new object();
        #endregion

        #region CashRegisterEditPortNumber

        public static readonly object CashRegisterEditPortNumberKey = new object();

        #endregion CashRegisterEditPortNumber

        #region CashRegisterEditPortType

        public static readonly object CashRegisterEditPortTypeKey = new object();

        #endregion CashRegisterEditPortType

        #region CashRegisterEditPrepayRegisterId
        public static readonly object CashRegisterEditPrepayRegisterIdKey = new object();
        #endregion

        #region CashRegisterEditPrinter

        public static readonly object CashRegisterEditPrinterKey = new object();

        #endregion CashRegisterEditPrinter
        
        #region CashRegisterEditRestaurantPrintOption
        
        public static readonly object CashRegisterEditRestaurantPrintOptionKey = new object();

        #endregion CashRegisterEditRestaurantPrintOption

        #region CashRegisterEditTaxationSystem

        public static readonly object CashRegisterEditTaxationSystemKey = new object();

        #endregion CashRegisterEditTaxationSystem

        #region CashRegisterEditTaxCategory

        public static readonly object CashRegisterEditTaxCategoryKey = new object();

        #endregion CashRegisterEditTaxCategory

        #region CashRegisterEditUploadScheme

        public static readonly object CashRegisterEditUploadSchemeKey = new object();

        #endregion CashRegisterEditUploadScheme

        #region CashRegisterAddCashDrawer

        /// <summary>
        /// The add, move-down, move-up and remove cash-drawer keys are four separate objects. No
        /// key holds an index, so the drawer being moved is not identified by the key.
        /// </summary>
        public static readonly object CashRegisterAddCashDrawerKey = new object();

        #endregion CashRegisterAddCashDrawer

        #region CashRegisterMoveDownCashDrawer

        public static readonly object CashRegisterMoveDownCashDrawerKey = new object();

        #endregion CashRegisterMoveDownCashDrawer

        #region CashRegisterMoveUpCashDrawer

        public static readonly object CashRegisterMoveUpCashDrawerKey = new object();

        #endregion CashRegisterMoveUpCashDrawer

        #region CashRegisterRemoveCashDrawer

        public static readonly object CashRegisterRemoveCashDrawerKey = new object();

        #endregion CashRegisterRemoveCashDrawer

        #region HardwareEditEnumCustomSetting

        /// <summary>
        /// HardwareEditEnumCustomSettingKey and HardwareEditNumberCustomSettingKey are separate;
        /// the kind of custom setting is told only by which key is used.
        /// </summary>
        public static readonly object HardwareEditEnumCustomSettingKey = new object();

        #endregion HardwareEditEnumCustomSetting

        #region HardwareEditNumberCustomSetting

        public static readonly object HardwareEditNumberCustomSettingKey = new object();

        #endregion HardwareEditNumberCustomSetting

        #region StartExternalCompanySearch

        /// <summary>
        /// StartExternalCompanySearchKey and OpenOrUpdateExternalCompanySearchKey are distinct, so
        /// starting a search is not found under the open-or-update key.
        /// </summary>
        public static readonly object StartExternalCompanySearchKey = new object();

        #endregion StartExternalCompanySearch

        #region OpenOrUpdateExternalCompanySearch

        public static readonly object OpenOrUpdateExternalCompanySearchKey = new object();

        #endregion OpenOrUpdateExternalCompanySearch
        
        #region ExtendedNumericDefaultValueClicked
        
        /// <summary>
        /// ExtendedNumericDefaultValueClickedKey differs from ExtendedNumericViewOkKey.
        /// </summary>
        public static readonly object ExtendedNumericDefaultValueClickedKey = new object();
        
        #endregion ExtendedNumericDefaultValueClicked
        
        #region PublicAdministrationDocumentTypeSelected
        
        /// <summary>
        /// The last key in the list. Declaration order sets only when each field is initialised
        /// among these fields, not its identity, so a key added anywhere in the list behaves like
        /// the others.
        /// </summary>
        public static readonly object PublicAdministrationDocumentTypeSelectedKey = new object();
        
        #endregion PublicAdministrationDocumentTypeSelected

        #region DisconnectedItem

        // DisconnectedItem может меняться в разных версиях .NET Framework
        private static readonly object disconnectedItem = typeof(BindingExpressionBase).GetField("DisconnectedItem", BindingFlags.Static | BindingFlags.NonPublic)?.GetValue(null);

        #endregion DisconnectedItem
    }
}
