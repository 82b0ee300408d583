/*
 * Holds an order's item collections, its batch-update and save logic, its client card binding
 * refresh, and the dependency property registrations that the UI binds to. Save marks the order as
 * needing a save and ORs in any force request. Outside a batch it saves at once; inside one,
 * nothing happens until the outermost EndBatchUpdate brings the count back to zero.
 * PerformBatchChanges then clears discounts if that was requested, and then calls
 * SaveOrderInternal. SaveOrderInternal checks the lock and the guest invariant, passes the
 * builder's base order to Update, and then either hands off to DelayedSaveDelivery or saves
 * BaseOrder directly. Dependency properties are registered on one static tracker, most as
 * read-only keys paired with public DependencyProperty fields.
 */
using System;
using System.Reactive;
using System.Windows;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;

namespace IxteMex.Model {
	#region OrderModel (comments separate object events hierarchy)

	internal sealed partial class OrderModel : DisposableModelBase<OrderModel>, ILockableWithDependents, IOrderModel {
		#region Fields

		/// <summary>
		/// Three thresholds of 8, named for guests, combos and products; they are not read anywhere
		/// in this part of the class.
		/// </summary>
		private const int MinimumGuestCountForBatchUpdate = 8;
		private const int MinimumComboCountForBatchUpdate= 8;
		private const int MinimumProductCountForBatchUpdate = 8;

		#region Linear

		/// <summary>
		/// Not readonly and null until the first read of Linear, which fills it once through
		/// GetLinear and returns the cached instance after that.
		/// </summary>
		private IReadOnlyObservableCollection<IOrderItemModel> linear;
		/// <summary>
		/// Linear tree views named per grouping (guests, products, courses, not-deleted products);
		/// they are readonly, so each instance is fixed once the constructor has set it.
		/// </summary>
		private readonly LinearTreeReadOnlyObservableCollection<IOrderItemModel> linearGuests;
		private readonly LinearTreeReadOnlyObservableCollection<IOrderItemModel> linearProducts;
		private readonly LinearTreeReadOnlyObservableCollection<IOrderItemModel> linearCourses;
		private readonly LinearTreeReadOnlyObservableCollection<IOrderItemModel> notDeletedLinearProducts;

		#endregion Linear

		#region Main collections

		/// <summary>
		/// The main entity sets; the public collection properties expose only their ReadOnlyView,
		/// so outside code can observe these sets but not change them.
		/// </summary>
		private readonly EntityObservableSet<IOrderItemWithChildrenModelBase> products;
		private readonly EntityObservableSet<IOrderItemRootModel> productsWithCompounds;
		private readonly EntityObservableSet<IOrderItemModel> productsWithCompoundsAndCombos;
		private readonly EntityObservableSet<IOrderItemRootModel>						productsForCourseView;
		private readonly EntityObservableSet<IOrderItemGuestModel> guests;
		/// <summary>
		/// Courses is the only main collection held in a sorted set; the rest are plain
		/// EntityObservableSet instances.
		/// </summary>
		private readonly SortedEntityObservableSet<IOrderItemCourseModel> courses;
		private readonly EntityObservableSet<IOrderItemComboModel> combos;

		#endregion Main collections

		#region Filtered collections

		/// <summary>
		/// An observer of Unit, so any value pushed into it carries no data and works purely as a
		/// signal.
		/// </summary>
		private readonly IObserver<Unit> currentVisibleOrderItemsRefilterObserver;

		/// <summary>
		/// The filtered collections are returned directly by NotDeletedProducts,
		/// NotDeletedProductsWithCompounds and ProductsWithOpenPriceConflict, not through a
		/// ReadOnlyView.
		/// </summary>
		private readonly ReadOnlyFilterCollection<IOrderItemWithChildrenModelBase> notDeletedProducts;
		private readonly ReadOnlyFilterCollection<IOrderItemRootModel> notDeletedProductsWithCompounds;
		/// <summary>
		/// The field backing the not-deleted products, compounds and combos view; no public
		/// property for it appears in this part of the class.
		/// </summary>
		private readonly ReadOnlyFilterCollection<IOrderItemModel> notDeletedProductsWithCompoundsAndCombos;
		private readonly ReadOnlyFilterCollection<IOrderItemWithChildrenModelBase> productsWithOpenPriceConflict;

		#endregion Filtered collections
		#region Discounts

		/// <summary>
		/// Applied discounts of the order; the Internal suffix separates the field from whatever
		/// surface exposes it.
		/// </summary>
		private readonly ObservableCollectionEx<IAppliedDiscountItem> discountsInternal;

		#endregion Discounts

		#region Tables

		/// <summary>
		/// Tables the order is bound to, kept as an observable collection so that views can follow
		/// changes.
		/// </summary>
		private readonly ObservableCollectionEx<ITableModel> tables;

		#endregion Tables

		#region Collapsible collections

		/// <summary>
		/// Collapsible wrappers over linear lists, one grouped by guests and one by courses.
		/// </summary>
		private readonly ReadOnlyCollapsibleObservableCollection<IOrderItemModel> collapsibleGuestsLinear;
		private readonly ReadOnlyCollapsibleObservableCollection<IOrderItemModel> collapsibleCoursesLinear;

		#endregion Collapsible collections

		/// <summary>
		/// A flag for the update that happens while the order is being opened; it is kept apart
		/// from the IsUpdating dependency property.
		/// </summary>
		private bool isUpdatingOnOpening;

		#endregion Fields

		#region BatchUpdate

		/// <summary>
		/// Nesting depth of batch updates. The lock is taken only when the depth goes from 0 to 1,
		/// and pending work runs only when it returns to 0.
		/// </summary>
		private int BatchUpdateCount { get; set; }

		/// <summary>
		/// Set by every Save call and cleared only in PerformBatchChanges after SaveOrderInternal
		/// returns. If the save throws, the flag stays set and the next batch end retries it.
		/// </summary>
		private bool NeedToSave { get; set; }

		/// <summary>
		/// Требуется ли очистить состав скидок заказа при удалении всех блюд. См. DEV-99157 "Очищение списка примененных скидок"
		/// </summary>
		private bool NeedToClearDiscountsIfOrderIsEmpty { get; set; }

		/// <summary>
		/// Lock acquired by the outermost BeginBatchUpdate and disposed by the matching
		/// EndBatchUpdate. It stays null when that outermost begin ran while IsUpdating was true.
		/// </summary>
		private ILockHolder BatchUpdateLockHolder { get; set; }

		/// <summary>
		/// The first entry (count 0) takes the lock with GetLockSilent unless the model is
		/// updating; nested entries only raise the count. Example: two nested begins give a count
		/// of 2 and a single lock holder, which is released after the second end.
		/// </summary>
		private void BeginBatchUpdate(ILockedObjectsToken token) {
			if (BatchUpdateCount == 0 && !IsUpdating) {
				BatchUpdateLockHolder = this.GetLockSilent(token);
			}
			BatchUpdateCount++;
		}

		/// <summary>
		/// Mirrors BeginBatchUpdate. An unbalanced call with a count of 0 throws before any state
		/// changes; inner ends only decrement; the end that reaches 0 runs the deferred work.
		/// </summary>
		private void EndBatchUpdate() {
			if (BatchUpdateCount == 0) {
				throw new InvalidOperationException("Order not in batch update");
			}

			// Decrementing before the early return means an inner end from 3 leaves 2 and does no
			// work. Only the step from 1 to 0 gets past this point.
			BatchUpdateCount--;
			if (BatchUpdateCount > 0) {
				return;
			}

			try {
				// The deferred save runs under the batch lock's LockedObjects, not under any token
				// given to Save during the batch. With no lock holder, null is passed on.
				PerformBatchChanges(BatchUpdateLockHolder?.LockedObjects);
			}
			finally {
				if (BatchUpdateLockHolder != null) {
					BatchUpdateLockHolder.Dispose();
					BatchUpdateLockHolder = null;
				}
			}
		}

		/// <summary>
		/// Runs the pending actions in a fixed order: discounts are cleared first, so the save that
		/// follows writes the order without them. The changedByWaiter flag reaches this method only
		/// from a direct Save; batch ends use the default of true.
		/// </summary>
		private void PerformBatchChanges(ILockedObjectsToken lockedObjects, bool changedByWaiter = true) {
			if (NeedToClearDiscountsIfOrderIsEmpty) {
				ClearDiscountsIfOrderIsEmpty();
				// Each flag is reset only after its action has completed. An exception leaves the
				// flag set, and the action runs again at the next flush.
				NeedToClearDiscountsIfOrderIsEmpty = false;
			}

			if (NeedToSave) {
				// Passes the accumulated ForceSave, so a force request made by any Save within the
				// batch applies to the single combined save.
				SaveOrderInternal(lockedObjects, ForceSave, changedByWaiter);
				NeedToSave = false;
				// Both flags are cleared even when SaveOrderInternal returned early because the
				// model was updating, so that save request is dropped and not deferred.
				ForceSave = false;
			}
		}

		/// <summary>
		/// Set to true by SaveOrderInternal for banquet orders on the direct save path. It is
		/// public so other code can read the flag and clear it.
		/// </summary>
		public bool NeedToSaveReserve { get; set; }

		/// <summary>
		/// When assigned, SaveOrderInternal calls this handler with the token and force flag in
		/// place of BaseOrder.Save. On that path neither BaseOrder.Save nor the banquet reserve
		/// flag is touched here.
		/// </summary>
		public DelayedDeliverySavingHandler DelayedSaveDelivery { get; set; }

		#endregion

		/// <summary>
		/// Wraps this model and the token in a BatchUpdateHolder and returns it as IDisposable, so
		/// a caller can scope it with a using block.
		/// </summary>
		public IDisposable InBatchUpdate(ILockedObjectsToken token) {
			return new BatchUpdateHolder(this, token);
		}

		/// <summary>
		/// Shortcut for a save without force that counts as a change made by the waiter.
		/// </summary>
		public void Save(ILockedObjectsToken token) {
			Save(token, false, true);
		}

		/// <summary>
		/// The null check comes before any flag is touched, so a null token fails even inside a
		/// batch. Example: inside a batch, Save(t, true) followed by Save(t, false) leaves
		/// ForceSave true. The outermost EndBatchUpdate then saves once, with force and with
		/// changedByWaiter true whatever value was passed.
		/// </summary>
		public void Save(ILockedObjectsToken token, bool forceSave, bool changedByWaiter = true) {
			if (token == null) {
				throw new ArgumentNullException(nameof(token));
			}

			NeedToSave = true;
			// The OR keeps a force request from being cancelled by a later non-forced Save before
			// the flush.
			ForceSave |= forceSave;
			// Outside any batch the save happens at once, using the caller's token and
			// changedByWaiter value.
			if (BatchUpdateCount == 0) {
				PerformBatchChanges(token, changedByWaiter);
			}
		}

		/// <summary>
		/// Accumulated force request; only PerformBatchChanges resets it, after a save attempt.
		/// </summary>
		private bool ForceSave { get; set; }

		// В истории на эту функцию завязана часть залогированных событий
		private void SaveOrderInternal(ILockedObjectsToken token, bool forceSave, bool changedByWaiter = true) {
			// While the model is updating, nothing is verified, stamped or saved.
			if (IsUpdating) {
				return;
			}

			// Checks that the token holds the lock on this order before any time stamp or update
			// is made.
			token.VerifyLock(this);

			// Runs before Update and saving, so an order in a bad state never reaches
			// BaseOrder.Save or the delivery handler.
			CheckConsistency();

			if (changedByWaiter) {
				// Only changes made by the waiter move the last-change time forward; saves with
				// changedByWaiter false leave it unchanged.
				Services.Orders.ResetLastChangeTimeByWaiterToNow(Builder);
			}

			// BaseOrder receives the builder's current state through Update before either save
			// path runs, so both paths see the same data.
			Update(Builder.ToBaseOrder());

			if (DelayedSaveDelivery != null) {
				DelayedSaveDelivery(token, forceSave);
			}
			else {
				// For banquet orders the reserve flag is raised before BaseOrder.Save on this path
				// only.
				if (BaseOrder.IsBanquetOrder()) {
					NeedToSaveReserve = true; // see: Services.Orders.SaveBanquetEvent()
				}
				BaseOrder.Save(token);
			}
		}

		/// <summary>
		/// Invariant: an order that is not DELETED must have at least one guest. A deleted order
		/// may have zero guests; any other status with zero guests throws.
		/// </summary>
		private void CheckConsistency() {
			if (Builder.Status != OrderStatus.DELETED && Guests.Count == 0) {
				throw new InvalidOperationException("Cannot save order while it is in inconsistent state: non-deleted order must have at least one guest.");
			}
		}

		/// <summary>
		/// Keeps ClientCardBinding in step with the builder. A builder that is not an
		/// ICommonOrderBuilder leaves the binding as it is.
		/// </summary>
		private void UpdateTableServiceCardBinding() {
			if (!(Builder is ICommonOrderBuilder orderBuilder)) {
				return;
			}

			// A binding on a builder that is not a table-service order means the model was built
			// for another order type, which is treated as an error and not silently cleared.
			if (!orderBuilder.IsTableServiceOrder() && ClientCardBinding != null) {
				throw new InvalidOperationException("This model was previously created with another base order type.");
			}
			if (!orderBuilder.IsTableServiceOrder()) {
				return;
			}
			// A table-service order with no card number has no binding.
			if (orderBuilder.ClientCardNumber == null) {
				ClientCardBinding = null;
				return;
			}
			// When the card track is unchanged, the existing binding is kept and no new one is
			// requested from ModelFactory.
			if (ClientCardBinding != null && ClientCardBinding.CardTrack == orderBuilder.ClientCardNumber) {
				return;
			}
			// A new or changed card number gets a fresh binding built from the number and the
			// client payments limit.
			ClientCardBinding = ModelFactory.GetClientCardBinding(orderBuilder.ClientCardNumber, orderBuilder.ClientPaymentsLimit);
		}

		#region Collections

		/// <summary> Линейное представление состава заказа </summary>
		public IReadOnlyObservableCollection<IOrderItemModel> Linear => linear ?? (linear = GetLinear());

        /// <summary>
        /// A get-only auto property, so it can be assigned only in the constructor or an
        /// initializer.
        /// </summary>
        public IReadOnlyObservableCollection<IOrderItemModel> ItemsInMultipleSelection { get; }

        ////////////////////////////////////////////////////////////////////////////////////////////////////////////

        #region Relative to waiter

        /// <summary> Блюда и продукты заказа (т.е. не добавки, не комбо и не скидочки); на них можно ставить курсы </summary>
        public IReadOnlyObservableCollection<IOrderItemWithChildrenModelBase> Products => products.ReadOnlyView;

		/// <summary> Блюда и продукты заказа с рассаженным по их нутрянке составом </summary>
		public IReadOnlyObservableCollection<IOrderItemRootModel> ProductsWithCompounds => productsWithCompounds.ReadOnlyView;

		/// <summary> Блюда, продукты и комбо заказа с рассаженным по их нутрянке составом </summary>
		public IReadOnlyObservableCollection<IOrderItemModel> ProductsWithCompoundsAndCombos => productsWithCompoundsAndCombos.ReadOnlyView;

		/// <summary> Введено для решения DEV-26168 </summary>
		public IReadOnlyObservableCollection<IOrderItemRootModel> ProductsWithCourse => productsForCourseView.ReadOnlyView;

		/// <summary> Гости заказа </summary>
		public IReadOnlyObservableCollection<IOrderItemGuestModel> Guests => guests.ReadOnlyView;

		/// <summary> Курсы заказа </summary>
		public IReadOnlyObservableCollection<IOrderItemCourseModel> Courses => courses.ReadOnlyView;

		/// <summary> Комбо заказа (с рассаженными по ним добавками) </summary>
		public IReadOnlyObservableCollection<IOrderItemComboModel> Combos => combos.ReadOnlyView;

		#endregion Relative to waiter

		#region Filtered

		/// <summary>
		/// Also get-only, so the instance is fixed once the constructor has run.
		/// </summary>
		public IReadOnlyObservableCollection<IOrderItemModel> CurrentVisibleOrderItemsLinear { get; }

		/// <summary> Неудаленные блюда и продукты заказа (т.е. не добавки, не комбо и не скидочки); на них можно ставить курсы  </summary>
		public IReadOnlyObservableCollection<IOrderItemWithChildrenModelBase> NotDeletedProducts => notDeletedProducts;

		/// <summary> Неудаленные блюда и продукты заказа с рассаженным по их нутрянке составом</summary>
		public IReadOnlyObservableCollection<IOrderItemRootModel> NotDeletedProductsWithCompounds => notDeletedProductsWithCompounds;

		/// <summary>
		/// Products whose open price is in conflict, exposed straight from the filtered collection.
		/// </summary>
		public IReadOnlyObservableCollection<IOrderItemWithChildrenModelBase> ProductsWithOpenPriceConflict => productsWithOpenPriceConflict;

		#endregion Filtered

		#endregion Collections

		////////////////////////////////////////////////////////////////////////////////////////////////////////////

		#region Dependency properties

		private static readonly DependenciesTracker<OrderModel> Tracker = new DependenciesTracker<OrderModel>();

		#region Base order fields

		#region Price category

		/// <summary>
		/// Registered as writable through Register, with no key. Tracker is declared above, and
		/// static initializers run in textual order, so any registration placed above it would call
		/// Register on null.
		/// </summary>
		public static readonly DependencyProperty PriceCategoryProperty = Tracker.Register(x => x.PriceCategory);

		/// <summary>
		/// Read-only pattern: a key from RegisterReadOnly is needed to set the value, and the
		/// public field below exposes only the DependencyProperty for binding. Each key must stay
		/// above its public field, or that field's initializer would read a null key and the type
		/// initializer would throw.
		/// </summary>
		private static readonly DependencyPropertyKey DefaultPriceCategoryPropertyKey = Tracker.RegisterReadOnly(x => x.DefaultPriceCategory);
		public static readonly DependencyProperty DefaultPriceCategoryProperty = DefaultPriceCategoryPropertyKey.DependencyProperty;

		#endregion Price category

		#region IsDonated

		/// <summary>
		/// Prepayment sum of the order; read-only, so it changes only through its private key.
		/// </summary>
		private static readonly DependencyPropertyKey PrepaySumPropertyKey = Tracker.RegisterReadOnly(x => x.PrepaySum);
		public static readonly DependencyProperty PrepaySumProperty = PrepaySumPropertyKey.DependencyProperty;

		private static readonly DependencyPropertyKey IsDonatedPropertyKey = Tracker.RegisterReadOnly(x => x.IsDonated);
		public static readonly DependencyProperty IsDonatedProperty = IsDonatedPropertyKey.DependencyProperty;

		/// <summary>
		/// This key is internal, unlike most, so other types in this assembly can set IsBill.
		/// </summary>
		internal static readonly DependencyPropertyKey IsBillPropertyKey = Tracker.RegisterReadOnly(x => x.IsBill);
		public static readonly DependencyProperty IsBillProperty = IsBillPropertyKey.DependencyProperty;

		/// <summary>
		/// Editability and the Can* flags that follow are read-only to outside code; their values
		/// are set through their private keys.
		/// </summary>
		private static readonly DependencyPropertyKey IsEditablePropertyKey = Tracker.RegisterReadOnly(x => x.IsEditable);
		public static readonly DependencyProperty IsEditableProperty = IsEditablePropertyKey.DependencyProperty;

		private static readonly DependencyPropertyKey IsFullSumPrepaidPropertyKey = Tracker.RegisterReadOnly(x => x.IsFullSumPrepaid);
		public static readonly DependencyProperty IsFullSumPrepaidProperty = IsFullSumPrepaidPropertyKey.DependencyProperty;

		private static readonly DependencyPropertyKey CanBillPropertyKey = Tracker.RegisterReadOnly(x => x.CanBill);
		public static readonly DependencyProperty CanBillProperty = CanBillPropertyKey.DependencyProperty;

		private static readonly DependencyPropertyKey CanCancelBillPropertyKey = Tracker.RegisterReadOnly(x => x.CanCancelBill);
		public static readonly DependencyProperty CanCancelBillProperty = CanCancelBillPropertyKey.DependencyProperty;

		private static readonly DependencyPropertyKey ShowRePrintButtonPropertyKey = Tracker.RegisterReadOnly(x => x.ShowRePrintButton);
		public static readonly DependencyProperty ShowRePrintButtonProperty = ShowRePrintButtonPropertyKey.DependencyProperty;

		private static readonly DependencyPropertyKey CanPayPropertyKey = Tracker.RegisterReadOnly(x => x.CanPay);
		public static readonly DependencyProperty CanPayProperty = CanPayPropertyKey.DependencyProperty;

		private static readonly DependencyPropertyKey CanPrepayPropertyKey = Tracker.RegisterReadOnly(x => x.CanPrepay);
		public static readonly DependencyProperty CanPrepayProperty = CanPrepayPropertyKey.DependencyProperty;

		private static readonly DependencyPropertyKey CanSplitPropertyKey = Tracker.RegisterReadOnly(x => x.CanSplit);
		public static readonly DependencyProperty CanSplitProperty = CanSplitPropertyKey.DependencyProperty;

		private static readonly DependencyPropertyKey CanMovePropertyKey = Tracker.RegisterReadOnly(x => x.CanMove);
		public static readonly DependencyProperty CanMoveProperty = CanMovePropertyKey.DependencyProperty;

		private static readonly DependencyPropertyKey CanDeletePropertyKey = Tracker.RegisterReadOnly(x => x.CanDelete);
		public static readonly DependencyProperty CanDeleteProperty = CanDeletePropertyKey.DependencyProperty;

		/// <summary>
		/// Two separate add-guest flags, a general one and one named for the view.
		/// </summary>
		private static readonly DependencyPropertyKey CanAddGuestPropertyKey = Tracker.RegisterReadOnly(x => x.CanAddGuest);
		public static readonly DependencyProperty CanAddGuestProperty = CanAddGuestPropertyKey.DependencyProperty;

		private static readonly DependencyPropertyKey CanAddGuestFromViewPropertyKey = Tracker.RegisterReadOnly(x => x.CanAddGuestFromView);
		public static readonly DependencyProperty CanAddGuestFromViewProperty = CanAddGuestFromViewPropertyKey.DependencyProperty;

		private static readonly DependencyPropertyKey CanPrintPropertyKey = Tracker.RegisterReadOnly(x => x.CanPrint);
		public static readonly DependencyProperty CanPrintProperty = CanPrintPropertyKey.DependencyProperty;

		/// <summary>
		/// Flags for actions on the current selection: delete, copy, raise amount and lower amount.
		/// </summary>
		private static readonly DependencyPropertyKey CanDeleteSelectionPropertyKey = Tracker.RegisterReadOnly(x => x.CanDeleteSelection);
		public static readonly DependencyProperty CanDeleteSelectionProperty = CanDeleteSelectionPropertyKey.DependencyProperty;

		private static readonly DependencyPropertyKey CanCopySelectedItemsPropertyKey = Tracker.RegisterReadOnly(x => x.CanCopySelectedItems);
		public static readonly DependencyProperty CanCopySelectedItemsProperty = CanCopySelectedItemsPropertyKey.DependencyProperty;

		private static readonly DependencyPropertyKey CanIncreaseSelectionAmountPropertyKey = Tracker.RegisterReadOnly(x => x.CanIncreaseSelectionAmount);
		public static readonly DependencyProperty CanIncreaseSelectionAmountProperty = CanIncreaseSelectionAmountPropertyKey.DependencyProperty;

		private static readonly DependencyPropertyKey CanDecreaseSelectionAmountPropertyKey = Tracker.RegisterReadOnly(x => x.CanDecreaseSelectionAmount);
		public static readonly DependencyProperty CanDecreaseSelectionAmountProperty = CanDecreaseSelectionAmountPropertyKey.DependencyProperty;

		private static readonly DependencyPropertyKey CanChangeAmountPropertyKey = Tracker.RegisterReadOnly(x => x.CanChangeAmount);
		public static readonly DependencyProperty CanChangeAmountProperty = CanChangeAmountPropertyKey.DependencyProperty;

		private static readonly DependencyPropertyKey CanSelectItemPropertyKey = Tracker.RegisterReadOnly(x => x.CanSelectItem);
		public static readonly DependencyProperty CanSelectItemProperty = CanSelectItemPropertyKey.DependencyProperty;

		private static readonly DependencyPropertyKey CanOrderTablePropertyKey = Tracker.RegisterReadOnly(x => x.CanOrderTable);
		public static readonly DependencyProperty CanOrderTableProperty = CanOrderTablePropertyKey.DependencyProperty;

		/// <summary>
		/// Flags that describe which products the order holds: not deleted, printed and then
		/// deleted, only such, and cooking completed.
		/// </summary>
		private static readonly DependencyPropertyKey HaveNotDeletedProductsPropertyKey = Tracker.RegisterReadOnly(x => x.HaveNotDeletedProducts);
		public static readonly DependencyProperty HaveNotDeletedProductsProperty = HaveNotDeletedProductsPropertyKey.DependencyProperty;

		private static readonly DependencyPropertyKey HavePrintedDeletedProductsPropertyKey = Tracker.RegisterReadOnly(x => x.HavePrintedDeletedProducts);
		public static readonly DependencyProperty HavePrintedDeletedProductsProperty = HavePrintedDeletedProductsPropertyKey.DependencyProperty;

		private static readonly DependencyPropertyKey HaveOnlyPrintedDeletedProductsPropertyKey = Tracker.RegisterReadOnly(x => x.HaveOnlyPrintedDeletedProducts);
		public static readonly DependencyProperty HaveOnlyPrintedDeletedProductsProperty = HaveOnlyPrintedDeletedProductsPropertyKey.DependencyProperty;

		private static readonly DependencyPropertyKey HaveCookingCompletedProductsPropertyKey = Tracker.RegisterReadOnly(x => x.HaveCookingCompletedProducts);
		public static readonly DependencyProperty HaveCookingCompletedProductsProperty = HaveCookingCompletedProductsPropertyKey.DependencyProperty;

		/// <summary>
		/// Banquet and reserve flags; the combined one covers orders that are reserves already or
		/// can become one.
		/// </summary>
		private static readonly DependencyPropertyKey IsBanquetOrderPropertyKey = Tracker.RegisterReadOnly(x => x.IsBanquetOrder);
		public static readonly DependencyProperty IsBanquetOrderProperty = IsBanquetOrderPropertyKey.DependencyProperty;

		private static readonly DependencyPropertyKey IsReserveOrderPropertyKey = Tracker.RegisterReadOnly(x => x.IsReserveOrder);
		public static readonly DependencyProperty IsReserveOrderProperty = IsReserveOrderPropertyKey.DependencyProperty;

		private static readonly DependencyPropertyKey IsReserveOrderOrCanConvertToReserveOrderPropertyKey = Tracker.RegisterReadOnly(x => x.IsReserveOrderOrCanConvertToReserveOrder);
		public static readonly DependencyProperty IsReserveOrderOrCanConvertToReserveOrderProperty = IsReserveOrderOrCanConvertToReserveOrderPropertyKey.DependencyProperty;

		private static readonly DependencyPropertyKey IsEInvoiceOrganizationSelectedPropertyKey = Tracker.RegisterReadOnly(x => x.IsEInvoiceOrganizationSelected);
		public static readonly DependencyProperty IsEInvoiceOrganizationSelectedProperty = IsEInvoiceOrganizationSelectedPropertyKey.DependencyProperty;

		/// <summary>
		/// Writable, so callers may set the top cooking priority directly.
		/// </summary>
		public static readonly DependencyProperty IsTopCookingPriorityProperty = Tracker.Register(x => x.IsTopCookingPriority);

		/// <summary>
		/// Position of this order in the waiter's order list, read-only.
		/// </summary>
		private static readonly DependencyPropertyKey PositionInWaiterOrdersPropertyKey = Tracker.RegisterReadOnly(x => x.PositionInWaiterOrders);
		public static readonly DependencyProperty PositionInWaiterOrdersProperty = PositionInWaiterOrdersPropertyKey.DependencyProperty;

		#endregion

		#endregion Base order fields

		#region Guests

		/// <summary>
		/// Guest count the order started with, held apart from the live Guests collection.
		/// </summary>
		private static readonly DependencyPropertyKey InitialGuestCountPropertyKey = Tracker.RegisterReadOnly(x => x.InitialGuestCount);
		public static readonly DependencyProperty InitialGuestCountProperty = InitialGuestCountPropertyKey.DependencyProperty;

		#endregion Guests

		#region Submodels

		/// <summary> Текущая выделенная позиция заказа. Это привязывается к свойству SelectedItem компонента OrderItemView, который является основным
		/// компонентом, лежащим на вкладке Заказ основного окна. Также это свойство задействовано при отрисовке всех меню, у которых Target - OrderItemView. </summary>
		public static readonly DependencyProperty SelectedItemProperty = Tracker.Register(x => x.SelectedItem);

		/// <summary>
		/// The current guest, course, product and compound are read-only; only this class sets them
		/// through the keys, while SelectedItem above stays writable.
		/// </summary>
		private static readonly DependencyPropertyKey CurrentGuestPropertyKey = Tracker.RegisterReadOnly(x => x.CurrentGuest);
		public static readonly DependencyProperty CurrentGuestProperty = CurrentGuestPropertyKey.DependencyProperty;

		private static readonly DependencyPropertyKey CurrentCoursePropertyKey = Tracker.RegisterReadOnly(x => x.CurrentCourse);
		public static readonly DependencyProperty CurrentCourseProperty = CurrentCoursePropertyKey.DependencyProperty;

		private static readonly DependencyPropertyKey CurrentProductPropertyKey = Tracker.RegisterReadOnly(x => x.CurrentProduct);
		public static readonly DependencyProperty CurrentProductProperty = CurrentProductPropertyKey.DependencyProperty;

		private static readonly DependencyPropertyKey CurrentCompoundPropertyKey = Tracker.RegisterReadOnly(x => x.CurrentCompound);
		public static readonly DependencyProperty CurrentCompoundProperty = CurrentCompoundPropertyKey.DependencyProperty;

		/// <summary>
		/// Итоговый размер текущего блюда, с учётом размера его родителя
		/// <para/>
		/// Полезное использование этого свойства: отображает размер выбранного блюда.
		/// Если весь заказ выделен, или если выделено комбо - размер не отображается.
		/// </summary>
		private static readonly DependencyPropertyKey		CurrentProductSizePropertyKey
			= Tracker.RegisterReadOnly(x => x.CurrentProductSize);
		/// <summary>
		/// Public side of the current product size; binding targets can read it but not set it.
		/// </summary>
		public static readonly DependencyProperty			CurrentProductSizeProperty = CurrentProductSizePropertyKey.DependencyProperty;

		#endregion Submodels

		#region State and mode

		/// <summary>
		/// Internal key, so State can be set from elsewhere in this assembly.
		/// </summary>
		internal static readonly DependencyPropertyKey StatePropertyKey = Tracker.RegisterReadOnly(x => x.State);
		public static readonly DependencyProperty StateProperty = StatePropertyKey.DependencyProperty;

		/// <summary>
		/// Mode has a private key, unlike State.
		/// </summary>
		private static readonly DependencyPropertyKey ModePropertyKey = Tracker.RegisterReadOnly(x => x.Mode);
		public static readonly DependencyProperty ModeProperty = ModePropertyKey.DependencyProperty;

		#endregion State and mode

		#region Prices

		/// <summary>
		/// Sum is set only through its private key; the total sums below have internal keys.
		/// </summary>
		private static readonly DependencyPropertyKey SumPropertyKey = Tracker.RegisterReadOnly(x => x.Sum);
		public static readonly DependencyProperty SumProperty = SumPropertyKey.DependencyProperty;

		internal static readonly DependencyPropertyKey TotalSumPropertyKey = Tracker.RegisterReadOnly(x => x.TotalSum);
		public static readonly DependencyProperty TotalSumProperty = TotalSumPropertyKey.DependencyProperty;

		/// <summary>
		/// Total VAT sum; its internal key allows setting from other types in this assembly.
		/// </summary>
		internal static readonly DependencyPropertyKey TotalVatSumPropertyKey = Tracker.RegisterReadOnly(x => x.TotalVatSum);
		public static readonly DependencyProperty TotalVatSumProperty = TotalVatSumPropertyKey.DependencyProperty;

		#endregion Prices

		#region Guest crad binding

		/// <summary>
		/// UpdateTableServiceCardBinding assigns ClientCardBinding, clearing it or replacing it as
		/// the builder's card number changes.
		/// </summary>
		private static readonly DependencyPropertyKey ClientCardBindingPropertyKey = Tracker.RegisterReadOnly(x => x.ClientCardBinding);
		public static readonly DependencyProperty ClientCardBindingProperty = ClientCardBindingPropertyKey.DependencyProperty;

		#endregion Guest crad binding

		#region Product list & lookup & tables

		/// <summary>
		/// Product list as a string, read-only.
		/// </summary>
		private static readonly DependencyPropertyKey ProductListStringViewPropertyKey = Tracker.RegisterReadOnly(x => x.ProductListStringView);
		public static readonly DependencyProperty ProductListStringViewProperty = ProductListStringViewPropertyKey.DependencyProperty;

		#endregion Product list & lookup & tables

		/// <summary>
		/// Internal key, so Waiter can be assigned from other code in this assembly.
		/// </summary>
		internal static readonly DependencyPropertyKey WaiterPropertyKey = Tracker.RegisterReadOnly(x => x.Waiter);
		public static readonly DependencyProperty WaiterProperty = WaiterPropertyKey.DependencyProperty;

		/// <summary>
		/// The first table and the section of the order, both read-only.
		/// </summary>
		private static readonly DependencyPropertyKey FirstTablePropertyKey = Tracker.RegisterReadOnly(x => x.FirstTable);
		public static readonly DependencyProperty FirstTableProperty = FirstTablePropertyKey.DependencyProperty;

		private static readonly DependencyPropertyKey SectionPropertyKey = Tracker.RegisterReadOnly(x => x.Section);
		public static readonly DependencyProperty SectionProperty = SectionPropertyKey.DependencyProperty;

		#region Time

		/// <summary>
		/// Time stamps of the order (open, paid service start, precheque, last print), all
		/// read-only.
		/// </summary>
		private static readonly DependencyPropertyKey OpenTimePropertyKey = Tracker.RegisterReadOnly(x => x.OpenTime);
		public static readonly DependencyProperty OpenTimeProperty = OpenTimePropertyKey.DependencyProperty;

		private static readonly DependencyPropertyKey StartedTimePayServicePropertyKey = Tracker.RegisterReadOnly(x => x.StartedTimePayService);
		public static readonly DependencyProperty StartedTimePayServiceProperty = StartedTimePayServicePropertyKey.DependencyProperty;

		private static readonly DependencyPropertyKey PrechequeTimePropertyKey = Tracker.RegisterReadOnly(x => x.PrechequeTime);
		public static readonly DependencyProperty PrechequeTimeProperty = PrechequeTimePropertyKey.DependencyProperty;

		private static readonly DependencyPropertyKey LastPrintTimePropertyKey = Tracker.RegisterReadOnly(x => x.LastPrintTime);
		public static readonly DependencyProperty LastPrintTimeProperty = LastPrintTimePropertyKey.DependencyProperty;

		#endregion Time

		/// <summary>
		/// Reserve id and whether a real waiter is assigned, both read-only.
		/// </summary>
		private static readonly DependencyPropertyKey ReserveIdPropertyKey = Tracker.RegisterReadOnly(x => x.ReserveId);
		public static readonly DependencyProperty ReserveIdProperty = ReserveIdPropertyKey.DependencyProperty;

		private static readonly DependencyPropertyKey HasRealWaiterPropertyKey = Tracker.RegisterReadOnly(x => x.HasRealWaiter);
		public static readonly DependencyProperty HasRealWaiterProperty = HasRealWaiterPropertyKey.DependencyProperty;

		/// <summary>
		/// Writable display filters: one shows only items that are not deleted, not delivered or
		/// prechequed, and one switches to the course view.
		/// </summary>
		public static readonly DependencyProperty ShowOnlyNotDeletedNotDeliveredOrPrechequedItemsProperty = Tracker.Register(x => x.ShowOnlyNotDeletedNotDeliveredOrPrechequedItems);

		public static readonly DependencyProperty IsCourseViewModeProperty = Tracker.Register(x => x.IsCourseViewMode);

		/// <summary>
		/// Prepay presence and the copy-of-storned flag, read-only.
		/// </summary>
		private static readonly DependencyPropertyKey HasPrepayPropertyKey = Tracker.RegisterReadOnly(x => x.HasPrepay);
		public static readonly DependencyProperty HasPrepayProperty = HasPrepayPropertyKey.DependencyProperty;

		private static readonly DependencyPropertyKey IsCopyOfStornedPropertyKey = Tracker.RegisterReadOnly(x => x.IsCopyOfStorned);
		public static readonly DependencyProperty IsCopyOfStornedProperty = IsCopyOfStornedPropertyKey.DependencyProperty;

		#region Buttons availability

		/// <summary>
		/// The one button flag in this group registered as writable; the other Show* flags are
		/// read-only.
		/// </summary>
		public static readonly DependencyProperty ShowStopListButtonProperty = Tracker.Register(x => x.ShowStopListButton);

		/// <summary>
		/// Visibility of the precheque, print, course, comment, open price, price list and size
		/// buttons, each set only through its private key.
		/// </summary>
		private static readonly DependencyPropertyKey ShowPrechequeButtonPropertyKey = Tracker.RegisterReadOnly(x => x.ShowPrechequeButton);
		public static readonly DependencyProperty ShowPrechequeButtonProperty = ShowPrechequeButtonPropertyKey.DependencyProperty;

		private static readonly DependencyPropertyKey ShowPrintButtonPropertyKey = Tracker.RegisterReadOnly(x => x.ShowPrintButton);
		public static readonly DependencyProperty ShowPrintButtonProperty = ShowPrintButtonPropertyKey.DependencyProperty;

		private static readonly DependencyPropertyKey ShowCourseButtonsPropertyKey = Tracker.RegisterReadOnly(x => x.ShowCourseButtons);
		public static readonly DependencyProperty ShowCourseButtonsProperty = ShowCourseButtonsPropertyKey.DependencyProperty;

		private static readonly DependencyPropertyKey ShowEditProductCommentButtonPropertyKey = Tracker.RegisterReadOnly(x => x.ShowEditProductCommentButton);
		public static readonly DependencyProperty ShowEditProductCommentButtonProperty = ShowEditProductCommentButtonPropertyKey.DependencyProperty;

		private static readonly DependencyPropertyKey ShowEditProductOpenPriceButtonPropertyKey = Tracker.RegisterReadOnly(x => x.ShowEditProductOpenPriceButton);
		public static readonly DependencyProperty ShowEditProductOpenPriceButtonProperty = ShowEditProductOpenPriceButtonPropertyKey.DependencyProperty;

		private static readonly DependencyPropertyKey ShowChangePriceListDocumentButtonPropertyKey = Tracker.RegisterReadOnly(x => x.ShowChangePriceListDocumentButton);
		public static readonly DependencyProperty ShowChangePriceListDocumentButtonProperty = ShowChangePriceListDocumentButtonPropertyKey.DependencyProperty;

		private static readonly DependencyPropertyKey ShowSelectAdditionalInactivePriceListDocumentButtonPropertyKey = Tracker.RegisterReadOnly(x => x.ShowSelectAdditionalInactivePriceListDocumentButton);
		public static readonly DependencyProperty ShowSelectAdditionalInactivePriceListDocumentButtonProperty = ShowSelectAdditionalInactivePriceListDocumentButtonPropertyKey.DependencyProperty;

		private static readonly DependencyPropertyKey ShowSelectSizeButtonPropertyKey = Tracker.RegisterReadOnly(x => x.ShowSelectSizeButton);
		public static readonly DependencyProperty ShowSelectSizeButtonProperty = ShowSelectSizeButtonPropertyKey.DependencyProperty;

		#endregion Buttons availability

		#region Discounts sum

		/// <summary>
		/// Average discount and increase percentages, plus a flag choosing between them, all
		/// read-only.
		/// </summary>
		private static readonly DependencyPropertyKey AverageDiscountPercentPropertyKey = Tracker.RegisterReadOnly(x => x.AverageDiscountPercent);
		public static readonly DependencyProperty AverageDiscountPercentProperty = AverageDiscountPercentPropertyKey.DependencyProperty;

		private static readonly DependencyPropertyKey AverageIncreasePercentPropertyKey = Tracker.RegisterReadOnly(x => x.AverageIncreasePercent);
		public static readonly DependencyProperty AverageIncreasePercentProperty = AverageIncreasePercentPropertyKey.DependencyProperty;

		private static readonly DependencyPropertyKey IsAverageIncreasePropertyKey = Tracker.RegisterReadOnly(x => x.IsAverageIncrease);
		public static readonly DependencyProperty IsAverageIncreaseProperty = IsAverageIncreasePropertyKey.DependencyProperty;

		#endregion Discounts sum

		/// <summary>
		/// Whether taxes are included in prices, read-only.
		/// </summary>
		private static readonly DependencyPropertyKey AreTaxesIncludedPropertyKey = Tracker.RegisterReadOnly(x => x.AreTaxesIncluded);
		public static readonly DependencyProperty AreTaxesIncludedProperty = AreTaxesIncludedPropertyKey.DependencyProperty;

		#region MixButton

		/// <summary>
		/// The mix button has separate visibility and enabled state, so it can be shown but
		/// disabled.
		/// </summary>
		private static readonly DependencyPropertyKey IsMixButtonVisiblePropertyKey = Tracker.RegisterReadOnly(x => x.IsMixButtonVisible);
		public static readonly DependencyProperty IsMixButtonVisibleProperty = IsMixButtonVisiblePropertyKey.DependencyProperty;

		private static readonly DependencyPropertyKey IsMixButtonEnabledPropertyKey = Tracker.RegisterReadOnly(x => x.IsMixButtonEnabled);
		public static readonly DependencyProperty IsMixButtonEnabledProperty = IsMixButtonEnabledPropertyKey.DependencyProperty;

		#endregion

		#region ScanMarkButton

		/// <summary>
		/// The scan mark button has the same enabled and visible split.
		/// </summary>
		private static readonly DependencyPropertyKey IsScanMarkButtonEnabledPropertyKey = Tracker.RegisterReadOnly(x => x.IsScanMarkButtonEnabled);
		public static readonly DependencyProperty IsScanMarkButtonEnabledProperty = IsScanMarkButtonEnabledPropertyKey.DependencyProperty;

		private static readonly DependencyPropertyKey IsScanMarkButtonVisiblePropertyKey = Tracker.RegisterReadOnly(x => x.IsScanMarkButtonVisible);
		public static readonly DependencyProperty IsScanMarkButtonVisibleProperty = IsScanMarkButtonVisiblePropertyKey.DependencyProperty;

		#endregion

		#region OrderType

		/// <summary>
		/// DisplayGuests is writable, while OrderType is read-only.
		/// </summary>
		public static readonly DependencyProperty DisplayGuestsProperty = Tracker.Register(x => x.DisplayGuests);

		private static readonly DependencyPropertyKey OrderTypePropertyKey = Tracker.RegisterReadOnly(x => x.OrderType);
		public static readonly DependencyProperty OrderTypeProperty = OrderTypePropertyKey.DependencyProperty;

		#endregion OrderType

		/// <summary>
		/// Writable price list settings: active document names, the document chosen by schedule,
		/// and whether the base document is used.
		/// </summary>
		public static readonly DependencyProperty ActivePriceListDocumentsNameProperty = Tracker.Register(x => x.ActivePriceListDocumentsName);

		public static readonly DependencyProperty SelectedPriceListDocumentByScheduleProperty = Tracker.Register(x => x.SelectedPriceListDocumentBySchedule);

		public static readonly DependencyProperty UseBasePriceListDocumentProperty = Tracker.Register(x => x.UseBasePriceListDocument);

		/// <summary>
		/// Visibility of the unseal tare button, read-only.
		/// </summary>
		private static readonly DependencyPropertyKey ShowUnsealTareButtonPropertyKey = Tracker.RegisterReadOnly(x => x.ShowUnsealTareButton);
		public static readonly DependencyProperty ShowUnsealTareButtonProperty = ShowUnsealTareButtonPropertyKey.DependencyProperty;

		/// <summary>
		/// Writable flag for active price list documents by schedule.
		/// </summary>
		public static readonly DependencyProperty HasActivePriceListDocumentsByScheduleProperty = Tracker.Register(x => x.HasActivePriceListDocumentsBySchedule);

		#region Updating
		/// <summary>
		/// Read-only from outside. While it is true, BeginBatchUpdate takes no lock and
		/// SaveOrderInternal returns without saving.
		/// </summary>
		private static readonly DependencyPropertyKey IsUpdatingPropertyKey = Tracker.RegisterReadOnly(x => x.IsUpdating);
		public static readonly DependencyProperty IsUpdatingProperty = IsUpdatingPropertyKey.DependencyProperty;
		#endregion Updating

		#region OrderEditing
		/// <summary>
		/// Visibility of the compound item and combo edit buttons, read-only.
		/// </summary>
		private static readonly DependencyPropertyKey ShowEditCompoundItemButtonPropertyKey = Tracker.RegisterReadOnly(x => x.ShowEditCompoundItemButton);
		public static readonly DependencyProperty ShowEditCompoundItemButtonProperty = ShowEditCompoundItemButtonPropertyKey.DependencyProperty;

		private static readonly DependencyPropertyKey ShowEditComboButtonPropertyKey = Tracker.RegisterReadOnly(x => x.ShowEditComboButton);
		public static readonly DependencyProperty ShowEditComboButtonProperty = ShowEditComboButtonPropertyKey.DependencyProperty;
		#endregion OrderEditing

		#region SelectedItems
		/// <summary>
		/// Whether every item is selected, read-only.
		/// </summary>
		private static readonly DependencyPropertyKey AllItemsSelectedPropertyKey = Tracker.RegisterReadOnly(x => x.AllItemsSelected);
		public static readonly DependencyProperty AllItemsSelectedProperty = AllItemsSelectedPropertyKey.DependencyProperty;
		#endregion SelectedItems

		/// <summary>
		/// Whether a customer is bound to the order, read-only.
		/// </summary>
		private static readonly DependencyPropertyKey CustomerBindedPropertyKey = Tracker.RegisterReadOnly(x => x.CustomerBinded);

		public static readonly DependencyProperty CustomerBindedProperty = CustomerBindedPropertyKey.DependencyProperty;

		/// <summary>
		/// Tab name, external number and source key, each read-only.
		/// </summary>
		private static readonly DependencyPropertyKey TabNamePropertyKey = Tracker.RegisterReadOnly(x => x.TabName);
		public static readonly DependencyProperty TabNameProperty = TabNamePropertyKey.DependencyProperty;

		private static readonly DependencyPropertyKey ExternalNumberPropertyKey = Tracker.RegisterReadOnly(x => x.ExternalNumber);
		public static readonly DependencyProperty ExternalNumberProperty = ExternalNumberPropertyKey.DependencyProperty;

		private static readonly DependencyPropertyKey SourceKeyPropertyKey = Tracker.RegisterReadOnly(x => x.SourceKey);
		public static readonly DependencyProperty SourceKeyProperty = SourceKeyPropertyKey.DependencyProperty;

		/// <summary>
		/// Whether the order sits on the default table, read-only.
		/// </summary>
		private static readonly DependencyPropertyKey IsOnDefaultTablePropertyKey = Tracker.RegisterReadOnly(x => x.IsOnDefaultTable);

		public static readonly DependencyProperty IsOnDefaultTableProperty = IsOnDefaultTablePropertyKey.DependencyProperty;

		/// <summary>
		/// Visibility of the e-invoice organization details button, read-only.
		/// </summary>
		private static readonly DependencyPropertyKey ShowEInvoiceOrganizationDetailsButtonPropertyKey = Tracker.RegisterReadOnly(x => x.ShowEInvoiceOrganizationDetailsButton);
		public static readonly DependencyProperty ShowEInvoiceOrganizationDetailsButtonProperty = ShowEInvoiceOrganizationDetailsButtonPropertyKey.DependencyProperty;

		#region NoPrint

		/// <summary>
		/// No-print exit state and the visibility of its button, both read-only.
		/// </summary>
		private static readonly DependencyPropertyKey IsExitNoPrintActivePropertyKey = Tracker.RegisterReadOnly(x => x.IsExitNoPrintActive);
		public static readonly DependencyProperty IsExitNoPrintActiveProperty = IsExitNoPrintActivePropertyKey.DependencyProperty;

		private static readonly DependencyPropertyKey ShowExitNoPrintButtonPropertyKey = Tracker.RegisterReadOnly(x => x.ShowExitNoPrintButton);
		public static readonly DependencyProperty ShowExitNoPrintButtonProperty = ShowExitNoPrintButtonPropertyKey.DependencyProperty;

		#endregion NoPrint

		#endregion Dependency properties
	}

	#endregion OrderModel (comments separate object events hierarchy)
}
