/*
 * Declares static events, each identified by its own key, for UI locking, reserves, order actions
 * and waiter, table and slot-group clicks. Every event has a public subscription whose add and
 * remove accessors pass the delegate to AddHandler or RemoveHandler under the event's key. Each
 * also has an internal Preview twin that registers through AddPreviewHandler and
 * RemovePreviewHandler under that same key, so both handler lists belong to one logical event. The
 * On... raisers pass the key, the event's name as a string, the sender and the arguments to
 * RaiseEvent; the one-argument overloads substitute the shared RoutedEventArgsEmpty. The events
 * that carry a model add two more raisers: one wraps a model in ModelEventArgs<T>, the other
 * forwards a plain RoutedEventArgs to RaiseRoutedEvent<T>.
 */
using System;
using System.Windows;
using IxteMex.Common.MVCFramework.ModelInterfaces;

namespace IxteMex.Common.MVCFramework
{
  public static partial class Events
  {
    #region SwitchToTabsByWaiterClick
    /// <summary>
    /// Subscription is keyed by SwitchToTabsByWaiterClickKey instead of a backing delegate field,
    /// so handlers live in whatever store AddHandler maintains for that key.
    /// </summary>
    public static event EventHandler<RoutedEventArgs> SwitchToTabsByWaiterClick
    {
      // Adding the same delegate twice goes through AddHandler both times; whether duplicates are
      // kept is decided there, not here.
      add { AddHandler(SwitchToTabsByWaiterClickKey, value); }
      remove { RemoveHandler(SwitchToTabsByWaiterClickKey, value); }
    }

    /// <summary>
    /// Internal, so only code in this assembly can register preview handlers; it shares
    /// SwitchToTabsByWaiterClickKey with the public event above.
    /// </summary>
    internal static event EventHandler<RoutedEventArgs> PreviewSwitchToTabsByWaiterClick
    {
      // Uses the preview-specific helpers, which keeps preview subscribers in a separate
      // registration from those added through the public accessor.
      add { AddPreviewHandler(SwitchToTabsByWaiterClickKey, value); }
      remove { RemovePreviewHandler(SwitchToTabsByWaiterClickKey, value); }
    }
    #endregion
    #region SwitchToAllTablesClick
    /// <summary>
    /// Lets a caller forward the args it already has, such as those from a WPF click, instead of
    /// the shared empty instance.
    /// </summary>
    public static void OnSwitchToAllTablesClick(object sender, RoutedEventArgs e)
    {
      // The name string must stay in step with the event name; every raiser in this class passes
      // exactly its event's name.
      RaiseEvent(SwitchToAllTablesClickKey, "SwitchToAllTablesClick", sender, e);
    }

    /// <summary>
    /// Convenience overload for callers with no args; it shares the key and name with the overload
    /// above.
    /// </summary>
    public static void OnSwitchToAllTablesClick(object sender)
    {
      // RoutedEventArgsEmpty is one shared instance, so handlers should not store or mutate it
      // expecting per-raise data.
      RaiseEvent(SwitchToAllTablesClickKey, "SwitchToAllTablesClick", sender, RoutedEventArgsEmpty);
    }

    /// <summary>
    /// Handlers for this event receive whatever RoutedEventArgs the raiser passed, which is
    /// RoutedEventArgsEmpty when the one-argument raiser is used.
    /// </summary>
    public static event EventHandler<RoutedEventArgs> SwitchToAllTablesClick
    {
      add { AddHandler(SwitchToAllTablesClickKey, value); }
      remove { RemoveHandler(SwitchToAllTablesClickKey, value); }
    }

    /// <summary>
    /// Same key as SwitchToAllTablesClick, so a raise through OnSwitchToAllTablesClick addresses
    /// both preview and public handlers under one event.
    /// </summary>
    internal static event EventHandler<RoutedEventArgs> PreviewSwitchToAllTablesClick
    {
      add { AddPreviewHandler(SwitchToAllTablesClickKey, value); }
      remove { RemovePreviewHandler(SwitchToAllTablesClickKey, value); }
    }
    #endregion
    #region SwitchToAdditionalOperations
    /// <summary>
    /// Raises under SwitchToAdditionalOperationsKey; changing the key here without changing the
    /// accessors would make raises miss every subscriber.
    /// </summary>
    public static void OnSwitchToAdditionalOperations(object sender, RoutedEventArgs e)
    {
      RaiseEvent(SwitchToAdditionalOperationsKey, "SwitchToAdditionalOperations", sender, e);
    }

    /// <summary>
    /// Substitutes RoutedEventArgsEmpty so handlers always get a non-null args object from this
    /// path.
    /// </summary>
    public static void OnSwitchToAdditionalOperations(object sender)
    {
      RaiseEvent(SwitchToAdditionalOperationsKey, "SwitchToAdditionalOperations", sender, RoutedEventArgsEmpty);
    }

    public static event EventHandler<RoutedEventArgs> SwitchToAdditionalOperations
    {
      add { AddHandler(SwitchToAdditionalOperationsKey, value); }
      remove { RemoveHandler(SwitchToAdditionalOperationsKey, value); }
    }

    /// <summary>
    /// Preview registrations for this event use the same key as the public accessors, so both refer
    /// to one event entry.
    /// </summary>
    internal static event EventHandler<RoutedEventArgs> PreviewSwitchToAdditionalOperations
    {
      add { AddPreviewHandler(SwitchToAdditionalOperationsKey, value); }
      remove { RemovePreviewHandler(SwitchToAdditionalOperationsKey, value); }
    }
    #endregion

    #region BeforeSwitchToAdditionalOperationsFromReserveEdit
    /// <summary>
    /// Uses a key distinct from SwitchToAdditionalOperationsKey, so subscribers to one of these two
    /// events are not invoked when the other is raised.
    /// </summary>
    public static void OnBeforeSwitchToAdditionalOperationsFromReserveEdit(object sender, RoutedEventArgs e)
    {
      // Forwards the caller's args unchanged; the name passed matches the public event declared
      // below.
      RaiseEvent(BeforeSwitchToAdditionalOperationsFromReserveEditKey, "BeforeSwitchToAdditionalOperationsFromReserveEdit", sender, e);
    }

    public static void OnBeforeSwitchToAdditionalOperationsFromReserveEdit(object sender)
    {
      RaiseEvent(BeforeSwitchToAdditionalOperationsFromReserveEditKey, "BeforeSwitchToAdditionalOperationsFromReserveEdit", sender, RoutedEventArgsEmpty);
    }

    /// <summary>
    /// Subscribers receive plain RoutedEventArgs, so no model or payload travels with this event
    /// beyond the sender.
    /// </summary>
    public static event EventHandler<RoutedEventArgs> BeforeSwitchToAdditionalOperationsFromReserveEdit
    {
      add { AddHandler(BeforeSwitchToAdditionalOperationsFromReserveEditKey, value); }
      remove { RemoveHandler(BeforeSwitchToAdditionalOperationsFromReserveEditKey, value); }
    }

    internal static event EventHandler<RoutedEventArgs> PreviewBeforeSwitchToAdditionalOperationsFromReserveEdit
    {
      add { AddPreviewHandler(BeforeSwitchToAdditionalOperationsFromReserveEditKey, value); }
      remove { RemovePreviewHandler(BeforeSwitchToAdditionalOperationsFromReserveEditKey, value); }
    }
    #endregion

    #region LockUI
    /// <summary>
    /// Raises LockUI with the caller's args; the sender passes through untouched for handlers to
    /// inspect.
    /// </summary>
    public static void OnLockUI(object sender, RoutedEventArgs e)
    {
      RaiseEvent(LockUIKey, "LockUI", sender, e);
    }

    /// <summary>
    /// Overload for callers without args; it is equivalent to calling the two-argument form with
    /// RoutedEventArgsEmpty.
    /// </summary>
    public static void OnLockUI(object sender)
    {
      RaiseEvent(LockUIKey, "LockUI", sender, RoutedEventArgsEmpty);
    }

    public static event EventHandler<RoutedEventArgs> LockUI
    {
      add { AddHandler(LockUIKey, value); }
      remove { RemoveHandler(LockUIKey, value); }
    }

    /// <summary>
    /// Internal preview subscription for LockUI, sharing LockUIKey with the public event.
    /// </summary>
    internal static event EventHandler<RoutedEventArgs> PreviewLockUI
    {
      add { AddPreviewHandler(LockUIKey, value); }
      remove { RemovePreviewHandler(LockUIKey, value); }
    }
    #endregion

    #region LockUIWithCheckAuthType
    /// <summary>
    /// Has its own LockUIWithCheckAuthTypeKey, so handlers of LockUI are not reached by this raiser
    /// and vice versa.
    /// </summary>
    public static void OnLockUIWithCheckAuthType(object sender, RoutedEventArgs e)
    {
      RaiseEvent(LockUIWithCheckAuthTypeKey, "LockUIWithCheckAuthType", sender, e);
    }

    /// <summary>
    /// Uses the shared empty args, giving handlers no data beyond the sender.
    /// </summary>
    public static void OnLockUIWithCheckAuthType(object sender)
    {
      RaiseEvent(LockUIWithCheckAuthTypeKey, "LockUIWithCheckAuthType", sender, RoutedEventArgsEmpty);
    }

    public static event EventHandler<RoutedEventArgs> LockUIWithCheckAuthType
    {
      add { AddHandler(LockUIWithCheckAuthTypeKey, value); }
      remove { RemoveHandler(LockUIWithCheckAuthTypeKey, value); }
    }

    internal static event EventHandler<RoutedEventArgs> PreviewLockUIWithCheckAuthType
    {
      add { AddPreviewHandler(LockUIWithCheckAuthTypeKey, value); }
      remove { RemovePreviewHandler(LockUIWithCheckAuthTypeKey, value); }
    }
    #endregion

    #region UnlockUI
    /// <summary>
    /// Raises under UnlockUIKey, which is separate from both lock keys; unlocking reaches only
    /// UnlockUI subscribers.
    /// </summary>
    public static void OnUnlockUI(object sender, RoutedEventArgs e)
    {
      RaiseEvent(UnlockUIKey, "UnlockUI", sender, e);
    }

    /// <summary>
    /// Substitutes RoutedEventArgsEmpty for callers that have no args of their own.
    /// </summary>
    public static void OnUnlockUI(object sender)
    {
      RaiseEvent(UnlockUIKey, "UnlockUI", sender, RoutedEventArgsEmpty);
    }

    public static event EventHandler<RoutedEventArgs> UnlockUI
    {
      add { AddHandler(UnlockUIKey, value); }
      remove { RemoveHandler(UnlockUIKey, value); }
    }

    internal static event EventHandler<RoutedEventArgs> PreviewUnlockUI
    {
      add { AddPreviewHandler(UnlockUIKey, value); }
      remove { RemovePreviewHandler(UnlockUIKey, value); }
    }
    #endregion

    #region OpenTechSupportInfo
    /// <summary>
    /// Forwards the caller's args for OpenTechSupportInfo under OpenTechSupportInfoKey.
    /// </summary>
    public static void OnOpenTechSupportInfo(object sender, RoutedEventArgs e)
    {
      RaiseEvent(OpenTechSupportInfoKey, "OpenTechSupportInfo", sender, e);
    }

    /// <summary>
    /// Parameterless-args form; the key and name match the two-argument raiser exactly.
    /// </summary>
    public static void OnOpenTechSupportInfo(object sender)
    {
      RaiseEvent(OpenTechSupportInfoKey, "OpenTechSupportInfo", sender, RoutedEventArgsEmpty);
    }

    public static event EventHandler<RoutedEventArgs> OpenTechSupportInfo
    {
      add { AddHandler(OpenTechSupportInfoKey, value); }
      remove { RemoveHandler(OpenTechSupportInfoKey, value); }
    }

    internal static event EventHandler<RoutedEventArgs> PreviewOpenTechSupportInfo
    {
      add { AddPreviewHandler(OpenTechSupportInfoKey, value); }
      remove { RemovePreviewHandler(OpenTechSupportInfoKey, value); }
    }
    #endregion
    #region BeforeLockUIByTimer
    /// <summary>
    /// Keyed separately from LockUIKey, so raising this event does not by itself reach LockUI
    /// subscribers.
    /// </summary>
    public static void OnBeforeLockUIByTimer(object sender, RoutedEventArgs e)
    {
      RaiseEvent(BeforeLockUIByTimerKey, "BeforeLockUIByTimer", sender, e);
    }

    /// <summary>
    /// Supplies RoutedEventArgsEmpty, so handlers cannot tell this path from a two-argument call
    /// that passed that same instance.
    /// </summary>
    public static void OnBeforeLockUIByTimer(object sender)
    {
      RaiseEvent(BeforeLockUIByTimerKey, "BeforeLockUIByTimer", sender, RoutedEventArgsEmpty);
    }

    public static event EventHandler<RoutedEventArgs> BeforeLockUIByTimer
    {
      add { AddHandler(BeforeLockUIByTimerKey, value); }
      remove { RemoveHandler(BeforeLockUIByTimerKey, value); }
    }

    internal static event EventHandler<RoutedEventArgs> PreviewBeforeLockUIByTimer
    {
      add { AddPreviewHandler(BeforeLockUIByTimerKey, value); }
      remove { RemovePreviewHandler(BeforeLockUIByTimerKey, value); }
    }
    #endregion
    #region BeforeLockUIByKey
    /// <summary>
    /// BeforeLockUIByKeyKey is the key field for the event named BeforeLockUIByKey; the doubled
    /// suffix is part of the field name.
    /// </summary>
    public static void OnBeforeLockUIByKey(object sender, RoutedEventArgs e)
    {
      RaiseEvent(BeforeLockUIByKeyKey, "BeforeLockUIByKey", sender, e);
    }

    /// <summary>
    /// Calls RaiseEvent with the same key and name as the overload above, only swapping in the
    /// shared empty args.
    /// </summary>
    public static void OnBeforeLockUIByKey(object sender)
    {
      RaiseEvent(BeforeLockUIByKeyKey, "BeforeLockUIByKey", sender, RoutedEventArgsEmpty);
    }

    public static event EventHandler<RoutedEventArgs> BeforeLockUIByKey
    {
      add { AddHandler(BeforeLockUIByKeyKey, value); }
      remove { RemoveHandler(BeforeLockUIByKeyKey, value); }
    }

    internal static event EventHandler<RoutedEventArgs> PreviewBeforeLockUIByKey
    {
      add { AddPreviewHandler(BeforeLockUIByKeyKey, value); }
      remove { RemovePreviewHandler(BeforeLockUIByKeyKey, value); }
    }
    #endregion
    #region ReserveBlockUI
    /// <summary>
    /// Raises ReserveBlockUI with the caller's args under ReserveBlockUIKey.
    /// </summary>
    public static void OnReserveBlockUI(object sender, RoutedEventArgs e)
    {
      RaiseEvent(ReserveBlockUIKey, "ReserveBlockUI", sender, e);
    }

    /// <summary>
    /// Shared empty args are passed, so handlers get only the sender.
    /// </summary>
    public static void OnReserveBlockUI(object sender)
    {
      RaiseEvent(ReserveBlockUIKey, "ReserveBlockUI", sender, RoutedEventArgsEmpty);
    }

    public static event EventHandler<RoutedEventArgs> ReserveBlockUI
    {
      add { AddHandler(ReserveBlockUIKey, value); }
      remove { RemoveHandler(ReserveBlockUIKey, value); }
    }

    internal static event EventHandler<RoutedEventArgs> PreviewReserveBlockUI
    {
      add { AddPreviewHandler(ReserveBlockUIKey, value); }
      remove { RemovePreviewHandler(ReserveBlockUIKey, value); }
    }
    #endregion

    #region ShowReservesClick
    /// <summary>
    /// Forwards the caller's args for ShowReservesClick unchanged.
    /// </summary>
    public static void OnShowReservesClick(object sender, RoutedEventArgs e)
    {
      RaiseEvent(ShowReservesClickKey, "ShowReservesClick", sender, e);
    }

    /// <summary>
    /// Overload without args; handlers still receive a non-null RoutedEventArgs.
    /// </summary>
    public static void OnShowReservesClick(object sender)
    {
      RaiseEvent(ShowReservesClickKey, "ShowReservesClick", sender, RoutedEventArgsEmpty);
    }

    public static event EventHandler<RoutedEventArgs> ShowReservesClick
    {
      add { AddHandler(ShowReservesClickKey, value); }
      remove { RemoveHandler(ShowReservesClickKey, value); }
    }

    internal static event EventHandler<RoutedEventArgs> PreviewShowReservesClick
    {
      add { AddPreviewHandler(ShowReservesClickKey, value); }
      remove { RemovePreviewHandler(ShowReservesClickKey, value); }
    }
    #endregion

    #region CarryOverOrderClick
    /// <summary>
    /// CarryOverOrderClick and CarryOverOrderOperation use separate keys, so subscribers of one are
    /// not invoked by the other's raisers.
    /// </summary>
    public static void OnCarryOverOrderClick(object sender, RoutedEventArgs e)
    {
      RaiseEvent(CarryOverOrderClickKey, "CarryOverOrderClick", sender, e);
    }

    public static void OnCarryOverOrderClick(object sender)
    {
      RaiseEvent(CarryOverOrderClickKey, "CarryOverOrderClick", sender, RoutedEventArgsEmpty);
    }

    public static event EventHandler<RoutedEventArgs> CarryOverOrderClick
    {
      add { AddHandler(CarryOverOrderClickKey, value); }
      remove { RemoveHandler(CarryOverOrderClickKey, value); }
    }

    internal static event EventHandler<RoutedEventArgs> PreviewCarryOverOrderClick
    {
      add { AddPreviewHandler(CarryOverOrderClickKey, value); }
      remove { RemovePreviewHandler(CarryOverOrderClickKey, value); }
    }
    #endregion
    #region CarryOverOrderOperation
    /// <summary>
    /// Raises CarryOverOrderOperation under its own key with the caller's args.
    /// </summary>
    public static void OnCarryOverOrderOperation(object sender, RoutedEventArgs e)
    {
      RaiseEvent(CarryOverOrderOperationKey, "CarryOverOrderOperation", sender, e);
    }

    public static void OnCarryOverOrderOperation(object sender)
    {
      RaiseEvent(CarryOverOrderOperationKey, "CarryOverOrderOperation", sender, RoutedEventArgsEmpty);
    }

    public static event EventHandler<RoutedEventArgs> CarryOverOrderOperation
    {
      add { AddHandler(CarryOverOrderOperationKey, value); }
      remove { RemoveHandler(CarryOverOrderOperationKey, value); }
    }

    internal static event EventHandler<RoutedEventArgs> PreviewCarryOverOrderOperation
    {
      add { AddPreviewHandler(CarryOverOrderOperationKey, value); }
      remove { RemovePreviewHandler(CarryOverOrderOperationKey, value); }
    }
    #endregion

    #region DeleteOrderClick
    /// <summary>
    /// Forwards the caller's args for DeleteOrderClick under DeleteOrderClickKey.
    /// </summary>
    public static void OnDeleteOrderClick(object sender, RoutedEventArgs e)
    {
      RaiseEvent(DeleteOrderClickKey, "DeleteOrderClick", sender, e);
    }

    /// <summary>
    /// Uses RoutedEventArgsEmpty; the key and name match the overload above.
    /// </summary>
    public static void OnDeleteOrderClick(object sender)
    {
      RaiseEvent(DeleteOrderClickKey, "DeleteOrderClick", sender, RoutedEventArgsEmpty);
    }

    public static event EventHandler<RoutedEventArgs> DeleteOrderClick
    {
      add { AddHandler(DeleteOrderClickKey, value); }
      remove { RemoveHandler(DeleteOrderClickKey, value); }
    }

    internal static event EventHandler<RoutedEventArgs> PreviewDeleteOrderClick
    {
      add { AddPreviewHandler(DeleteOrderClickKey, value); }
      remove { RemovePreviewHandler(DeleteOrderClickKey, value); }
    }
    #endregion

    #region BillOrderClick
    /// <summary>
    /// Raises BillOrderClick with the caller's args.
    /// </summary>
    public static void OnBillOrderClick(object sender, RoutedEventArgs e)
    {
      RaiseEvent(BillOrderClickKey, "BillOrderClick", sender, e);
    }

    public static void OnBillOrderClick(object sender)
    {
      RaiseEvent(BillOrderClickKey, "BillOrderClick", sender, RoutedEventArgsEmpty);
    }

    public static event EventHandler<RoutedEventArgs> BillOrderClick
    {
      add { AddHandler(BillOrderClickKey, value); }
      remove { RemoveHandler(BillOrderClickKey, value); }
    }

    internal static event EventHandler<RoutedEventArgs> PreviewBillOrderClick
    {
      add { AddPreviewHandler(BillOrderClickKey, value); }
      remove { RemovePreviewHandler(BillOrderClickKey, value); }
    }
    #endregion

    #region PayOrderOnWaiterClick
    /// <summary>
    /// Raises PayOrderOnWaiterClick with the caller's args under its own key.
    /// </summary>
    public static void OnPayOrderOnWaiterClick(object sender, RoutedEventArgs e)
    {
      RaiseEvent(PayOrderOnWaiterClickKey, "PayOrderOnWaiterClick", sender, e);
    }

    public static void OnPayOrderOnWaiterClick(object sender)
    {
      RaiseEvent(PayOrderOnWaiterClickKey, "PayOrderOnWaiterClick", sender, RoutedEventArgsEmpty);
    }

    public static event EventHandler<RoutedEventArgs> PayOrderOnWaiterClick
    {
      add { AddHandler(PayOrderOnWaiterClickKey, value); }
      remove { RemoveHandler(PayOrderOnWaiterClickKey, value); }
    }

    internal static event EventHandler<RoutedEventArgs> PreviewPayOrderOnWaiterClick
    {
      add { AddPreviewHandler(PayOrderOnWaiterClickKey, value); }
      remove { RemovePreviewHandler(PayOrderOnWaiterClickKey, value); }
    }
    #endregion

    #region FastChequeClick
    /// <summary>
    /// Raises FastChequeClick with the caller's args; the sender passes through unchanged.
    /// </summary>
    public static void OnFastChequeClick(object sender, RoutedEventArgs e)
    {
      RaiseEvent(FastChequeClickKey, "FastChequeClick", sender, e);
    }

    public static void OnFastChequeClick(object sender)
    {
      RaiseEvent(FastChequeClickKey, "FastChequeClick", sender, RoutedEventArgsEmpty);
    }

    public static event EventHandler<RoutedEventArgs> FastChequeClick
    {
      add { AddHandler(FastChequeClickKey, value); }
      remove { RemoveHandler(FastChequeClickKey, value); }
    }

    internal static event EventHandler<RoutedEventArgs> PreviewFastChequeClick
    {
      add { AddPreviewHandler(FastChequeClickKey, value); }
      remove { RemovePreviewHandler(FastChequeClickKey, value); }
    }
    #endregion

    #region TableClick
    /// <summary>
    /// Typed raiser: wraps the table model in a new ModelEventArgs&lt;ITableModel&gt;, so
    /// subscribers read the model from the args rather than the sender.
    /// </summary>
    public static void OnTableClick(object sender, ITableModel e)
    {
      // The explicit type argument picks the generic RaiseEvent overload, matching the
      // ModelEventArgs<ITableModel> handler type of TableClick.
      RaiseEvent<ITableModel>(TableClickKey, "TableClick", sender, new ModelEventArgs<ITableModel>(e));
    }

    /// <summary>
    /// For callers holding only RoutedEventArgs, such as from a WPF control; this goes through
    /// RaiseRoutedEvent&lt;ITableModel&gt; instead of RaiseEvent, so no ModelEventArgs is built
    /// here.
    /// </summary>
    public static void OnTableClick(object sender, RoutedEventArgs e)
    {
      RaiseRoutedEvent<ITableModel>(TableClickKey, "TableClick", sender, e);
    }

    /// <summary>
    /// Calls the non-generic RaiseEvent with RoutedEventArgsEmpty under TableClickKey, so no table
    /// model is supplied on this path.
    /// </summary>
    public static void OnTableClick(object sender)
    {
      RaiseEvent(TableClickKey, "TableClick", sender, RoutedEventArgsEmpty);
    }

    /// <summary>
    /// Subscribers are typed for ModelEventArgs&lt;ITableModel&gt;, but all three raisers above
    /// share TableClickKey and feed this event.
    /// </summary>
    public static event EventHandler<ModelEventArgs<ITableModel>> TableClick
    {
      add { AddHandler(TableClickKey, value); }
      remove { RemoveHandler(TableClickKey, value); }
    }

    /// <summary>
    /// Preview subscribers use the same model-args handler type and key as TableClick.
    /// </summary>
    internal static event EventHandler<ModelEventArgs<ITableModel>> PreviewTableClick
    {
      add { AddPreviewHandler(TableClickKey, value); }
      remove { RemovePreviewHandler(TableClickKey, value); }
    }
    #endregion
    #region OrderClick
    /// <summary>
    /// Wraps the IWaiterSlot in ModelEventArgs&lt;IWaiterSlot&gt;; a null slot is wrapped as given,
    /// because no check is made here.
    /// </summary>
    public static void OnOrderClick(object sender, IWaiterSlot e)
    {
      RaiseEvent<IWaiterSlot>(OrderClickKey, "OrderClick", sender, new ModelEventArgs<IWaiterSlot>(e));
    }

    /// <summary>
    /// Routes plain RoutedEventArgs through RaiseRoutedEvent&lt;IWaiterSlot&gt; with the same key
    /// as the typed raiser.
    /// </summary>
    public static void OnOrderClick(object sender, RoutedEventArgs e)
    {
      RaiseRoutedEvent<IWaiterSlot>(OrderClickKey, "OrderClick", sender, e);
    }

    /// <summary>
    /// Non-generic path with shared empty args; handlers receive no waiter slot from it.
    /// </summary>
    public static void OnOrderClick(object sender)
    {
      RaiseEvent(OrderClickKey, "OrderClick", sender, RoutedEventArgsEmpty);
    }

    /// <summary>
    /// Handlers get ModelEventArgs&lt;IWaiterSlot&gt;, matching the type argument used by the typed
    /// raiser above.
    /// </summary>
    public static event EventHandler<ModelEventArgs<IWaiterSlot>> OrderClick
    {
      add { AddHandler(OrderClickKey, value); }
      remove { RemoveHandler(OrderClickKey, value); }
    }

    internal static event EventHandler<ModelEventArgs<IWaiterSlot>> PreviewOrderClick
    {
      add { AddPreviewHandler(OrderClickKey, value); }
      remove { RemovePreviewHandler(OrderClickKey, value); }
    }
    #endregion
    #region WaiterClick
    /// <summary>
    /// Wraps the waiter model in ModelEventArgs&lt;IWaiterModel&gt; before raising under
    /// WaiterClickKey.
    /// </summary>
    public static void OnWaiterClick(object sender, IWaiterModel e)
    {
      RaiseEvent<IWaiterModel>(WaiterClickKey, "WaiterClick", sender, new ModelEventArgs<IWaiterModel>(e));
    }

    /// <summary>
    /// Plain-args path through RaiseRoutedEvent&lt;IWaiterModel&gt;, keyed the same as the typed
    /// raiser.
    /// </summary>
    public static void OnWaiterClick(object sender, RoutedEventArgs e)
    {
      RaiseRoutedEvent<IWaiterModel>(WaiterClickKey, "WaiterClick", sender, e);
    }

    /// <summary>
    /// Raises with RoutedEventArgsEmpty, so no waiter model is attached.
    /// </summary>
    public static void OnWaiterClick(object sender)
    {
      RaiseEvent(WaiterClickKey, "WaiterClick", sender, RoutedEventArgsEmpty);
    }

    public static event EventHandler<ModelEventArgs<IWaiterModel>> WaiterClick
    {
      add { AddHandler(WaiterClickKey, value); }
      remove { RemoveHandler(WaiterClickKey, value); }
    }

    internal static event EventHandler<ModelEventArgs<IWaiterModel>> PreviewWaiterClick
    {
      add { AddPreviewHandler(WaiterClickKey, value); }
      remove { RemovePreviewHandler(WaiterClickKey, value); }
    }
    #endregion

    #region WaiterSwitchToByTablesClick
    /// <summary>
    /// Both this event and WaiterSlotGroupClick carry ISlotGroup, but each has its own key, so
    /// handlers of one do not fire for the other.
    /// </summary>
    public static void OnWaiterSwitchToByTablesClick(object sender, ISlotGroup e)
    {
      RaiseEvent<ISlotGroup>(WaiterSwitchToByTablesClickKey, "WaiterSwitchToByTablesClick", sender, new ModelEventArgs<ISlotGroup>(e));
    }

    /// <summary>
    /// Plain-args path through RaiseRoutedEvent&lt;ISlotGroup&gt; under
    /// WaiterSwitchToByTablesClickKey.
    /// </summary>
    public static void OnWaiterSwitchToByTablesClick(object sender, RoutedEventArgs e)
    {
      RaiseRoutedEvent<ISlotGroup>(WaiterSwitchToByTablesClickKey, "WaiterSwitchToByTablesClick", sender, e);
    }

    /// <summary>
    /// Shared empty args; no slot group is supplied on this path.
    /// </summary>
    public static void OnWaiterSwitchToByTablesClick(object sender)
    {
      RaiseEvent(WaiterSwitchToByTablesClickKey, "WaiterSwitchToByTablesClick", sender, RoutedEventArgsEmpty);
    }

    public static event EventHandler<ModelEventArgs<ISlotGroup>> WaiterSwitchToByTablesClick
    {
      add { AddHandler(WaiterSwitchToByTablesClickKey, value); }
      remove { RemoveHandler(WaiterSwitchToByTablesClickKey, value); }
    }

    internal static event EventHandler<ModelEventArgs<ISlotGroup>> PreviewWaiterSwitchToByTablesClick
    {
      add { AddPreviewHandler(WaiterSwitchToByTablesClickKey, value); }
      remove { RemovePreviewHandler(WaiterSwitchToByTablesClickKey, value); }
    }
    #endregion

    #region WaiterSlotGroupClick
    /// <summary>
    /// Wraps the slot group in ModelEventArgs&lt;ISlotGroup&gt; for WaiterSlotGroupClick
    /// subscribers.
    /// </summary>
    public static void OnWaiterSlotGroupClick(object sender, ISlotGroup e)
    {
      RaiseEvent<ISlotGroup>(WaiterSlotGroupClickKey, "WaiterSlotGroupClick", sender, new ModelEventArgs<ISlotGroup>(e));
    }

    /// <summary>
    /// Forwards plain RoutedEventArgs through RaiseRoutedEvent&lt;ISlotGroup&gt; under
    /// WaiterSlotGroupClickKey.
    /// </summary>
    public static void OnWaiterSlotGroupClick(object sender, RoutedEventArgs e)
    {
      RaiseRoutedEvent<ISlotGroup>(WaiterSlotGroupClickKey, "WaiterSlotGroupClick", sender, e);
    }

    /// <summary>
    /// Raises with RoutedEventArgsEmpty and no slot group.
    /// </summary>
    public static void OnWaiterSlotGroupClick(object sender)
    {
      RaiseEvent(WaiterSlotGroupClickKey, "WaiterSlotGroupClick", sender, RoutedEventArgsEmpty);
    }

    public static event EventHandler<ModelEventArgs<ISlotGroup>> WaiterSlotGroupClick
    {
      add { AddHandler(WaiterSlotGroupClickKey, value); }
      remove { RemoveHandler(WaiterSlotGroupClickKey, value); }
    }

    internal static event EventHandler<ModelEventArgs<ISlotGroup>> PreviewWaiterSlotGroupClick
    {
      add { AddPreviewHandler(WaiterSlotGroupClickKey, value); }
      remove { RemovePreviewHandler(WaiterSlotGroupClickKey, value); }
    }
    #endregion

    #region WaiterSlotGroupFlushClick
    /// <summary>
    /// Unlike WaiterSlotGroupClick, this event carries no model: handlers receive plain
    /// RoutedEventArgs only.
    /// </summary>
    public static void OnWaiterSlotGroupFlushClick(object sender, RoutedEventArgs e)
    {
      RaiseEvent(WaiterSlotGroupFlushClickKey, "WaiterSlotGroupFlushClick", sender, e);
    }

    /// <summary>
    /// Overload without args; the key and name match the raiser above.
    /// </summary>
    public static void OnWaiterSlotGroupFlushClick(object sender)
    {
      RaiseEvent(WaiterSlotGroupFlushClickKey, "WaiterSlotGroupFlushClick", sender, RoutedEventArgsEmpty);
    }

    public static event EventHandler<RoutedEventArgs> WaiterSlotGroupFlushClick
    {
      add { AddHandler(WaiterSlotGroupFlushClickKey, value); }
      remove { RemoveHandler(WaiterSlotGroupFlushClickKey, value); }
    }

    internal static event EventHandler<RoutedEventArgs> PreviewWaiterSlotGroupFlushClick
    {
      add { AddPreviewHandler(WaiterSlotGroupFlushClickKey, value); }
      remove { RemovePreviewHandler(WaiterSlotGroupFlushClickKey, value); }
    }
    #endregion

    #region ShowAllWaiterOrdersClick
    /// <summary>
    /// Raises ShowAllWaiterOrdersClick with the caller's args under its own key.
    /// </summary>
    public static void OnShowAllWaiterOrdersClick(object sender, RoutedEventArgs e)
    {
      RaiseEvent(ShowAllWaiterOrdersClickKey, "ShowAllWaiterOrdersClick", sender, e);
    }

    /// <summary>
    /// Uses the shared empty args for callers that have none.
    /// </summary>
    public static void OnShowAllWaiterOrdersClick(object sender)
    {
      RaiseEvent(ShowAllWaiterOrdersClickKey, "ShowAllWaiterOrdersClick", sender, RoutedEventArgsEmpty);
    }

    public static event EventHandler<RoutedEventArgs> ShowAllWaiterOrdersClick
    {
      add { AddHandler(ShowAllWaiterOrdersClickKey, value); }
      remove { RemoveHandler(ShowAllWaiterOrdersClickKey, value); }
    }

    /// <summary>
    /// Internal preview registration for ShowAllWaiterOrdersClick, sharing its key with the public
    /// accessors.
    /// </summary>
    internal static event EventHandler<RoutedEventArgs> PreviewShowAllWaiterOrdersClick
    {
      add { AddPreviewHandler(ShowAllWaiterOrdersClickKey, value); }
      remove { RemovePreviewHandler(ShowAllWaiterOrdersClickKey, value); }
    }
    #endregion
  }
}
