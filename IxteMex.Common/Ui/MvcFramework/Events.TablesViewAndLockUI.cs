using System;
using System.Windows;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;

// ReSharper disable once CheckNamespace
namespace IxteMex.Common.Ui.MvcFramework
{
	public static partial class Events
	{
		/// <summary>Обработчик события на нажатие SwitchToSectionSchemaClick</summary>
		public static event EventHandler<RoutedEventArgs> SwitchToSectionSchemaClick
		{
			add
			{
				// Every public event in this class stores its handlers through AddHandler under a
				// per-event key instead of in a field, so subscriptions live in the shared store
				// of this static class. A handler that is never removed stays registered for as
				// long as that store holds it.
				AddHandler(SwitchToSectionSchemaClickKey, value);
			}
			remove
			{
				// Removal goes by the same key, so a handler has to be removed from the same event
				// it was added to, or it stays registered.
				RemoveHandler(SwitchToSectionSchemaClickKey, value);
			}
		}

		/// <summary>Обработчик события на нажатие PreviewSwitchToSectionSchemaClick</summary>
		internal static event EventHandler<RoutedEventArgs> PreviewSwitchToSectionSchemaClick
		{
			add
			{
				// The preview event uses the same key as the public event but goes through
				// AddPreviewHandler. The preview events are internal, so only code in this
				// assembly can subscribe to them, while the public event stays open to all
				// screens.
				AddPreviewHandler(SwitchToSectionSchemaClickKey, value);
			}
			remove
			{
				RemovePreviewHandler(SwitchToSectionSchemaClickKey, value);
			}
		}

		/// <summary>Сгенерировать событие SwitchToByWaiterClick</summary> 
		public static void OnSwitchToByWaiterClick(Object sender, RoutedEventArgs e)
		{
			// The name string is passed alongside the key. It must match the key's event exactly,
			// since a copy-paste mismatch would raise under one key while reporting another name.
			RaiseEvent(SwitchToByWaiterClickKey, "SwitchToByWaiterClick", sender, e);
		}
		/// <summary>Сгенерировать событие SwitchToByWaiterClick с аргументами по умолчанию ,</summary> 
		public static void OnSwitchToByWaiterClick(Object sender)
		{
			// The single-argument overload raises with the shared RoutedEventArgsEmpty instance,
			// so every such raise hands handlers the same arguments object.
			RaiseEvent(SwitchToByWaiterClickKey, "SwitchToByWaiterClick", sender, RoutedEventArgsEmpty);
		}

		/// <summary>Обработчик события на нажатие SwitchToByWaiterClick</summary>
		public static event EventHandler<RoutedEventArgs> SwitchToByWaiterClick
		{
			add
			{
				AddHandler(SwitchToByWaiterClickKey, value);
			}
			remove
			{
				RemoveHandler(SwitchToByWaiterClickKey, value);
			}
		}

		/// <summary>Обработчик события на нажатие PreviewSwitchToByWaiterClick</summary>
		internal static event EventHandler<RoutedEventArgs> PreviewSwitchToByWaiterClick
		{
			add
			{
				AddPreviewHandler(SwitchToByWaiterClickKey, value);
			}
			remove
			{
				RemovePreviewHandler(SwitchToByWaiterClickKey, value);
			}
		}

		/// <summary>Сгенерировать событие SwitchToTabsByWaiterClick</summary> 
		public static void OnSwitchToTabsByWaiterClick(Object sender, RoutedEventArgs e)
		{
			RaiseEvent(SwitchToTabsByWaiterClickKey, "SwitchToTabsByWaiterClick", sender, e);
		}
		/// <summary>Сгенерировать событие SwitchToTabsByWaiterClick с аргументами по умолчанию ,</summary> 
		public static void OnSwitchToTabsByWaiterClick(Object sender)
		{
			RaiseEvent(SwitchToTabsByWaiterClickKey, "SwitchToTabsByWaiterClick", sender, RoutedEventArgsEmpty);
		}

		/// <summary>Обработчик события на нажатие SwitchToTabsByWaiterClick</summary>
		public static event EventHandler<RoutedEventArgs> SwitchToTabsByWaiterClick
		{
			add
			{
				AddHandler(SwitchToTabsByWaiterClickKey, value);
			}
			remove
			{
				RemoveHandler(SwitchToTabsByWaiterClickKey, value);
			}
		}

		/// <summary>Обработчик события на нажатие PreviewSwitchToTabsByWaiterClick</summary>
		internal static event EventHandler<RoutedEventArgs> PreviewSwitchToTabsByWaiterClick
		{
			add
			{
				AddPreviewHandler(SwitchToTabsByWaiterClickKey, value);
			}
			remove
			{
				RemovePreviewHandler(SwitchToTabsByWaiterClickKey, value);
			}
		}

		/// <summary>Сгенерировать событие SwitchToAllTablesClick</summary> 
		public static void OnSwitchToAllTablesClick(Object sender, RoutedEventArgs e)
		{
			RaiseEvent(SwitchToAllTablesClickKey, "SwitchToAllTablesClick", sender, e);
		}
		/// <summary>Сгенерировать событие SwitchToAllTablesClick с аргументами по умолчанию ,</summary> 
		public static void OnSwitchToAllTablesClick(Object sender)
		{
			RaiseEvent(SwitchToAllTablesClickKey, "SwitchToAllTablesClick", sender, RoutedEventArgsEmpty);
		}

		/// <summary>Обработчик события на нажатие SwitchToAllTablesClick</summary>
		public static event EventHandler<RoutedEventArgs> SwitchToAllTablesClick
		{
			add
			{
				AddHandler(SwitchToAllTablesClickKey, value);
			}
			remove
			{
				RemoveHandler(SwitchToAllTablesClickKey, value);
			}
		}

		/// <summary>Обработчик события на нажатие PreviewSwitchToAllTablesClick</summary>
		internal static event EventHandler<RoutedEventArgs> PreviewSwitchToAllTablesClick
		{
			add
			{
				AddPreviewHandler(SwitchToAllTablesClickKey, value);
			}
			remove
			{
				RemovePreviewHandler(SwitchToAllTablesClickKey, value);
			}
		}

		/// <summary>Сгенерировать событие SwitchToAdditionalOperations</summary> 
		public static void OnSwitchToAdditionalOperations(Object sender, RoutedEventArgs e)
		{
			RaiseEvent(SwitchToAdditionalOperationsKey, "SwitchToAdditionalOperations", sender, e);
		}
		/// <summary>Сгенерировать событие SwitchToAdditionalOperations с аргументами по умолчанию ,</summary> 
		public static void OnSwitchToAdditionalOperations(Object sender)
		{
			RaiseEvent(SwitchToAdditionalOperationsKey, "SwitchToAdditionalOperations", sender, RoutedEventArgsEmpty);
		}

		/// <summary>Обработчик события на нажатие SwitchToAdditionalOperations</summary>
		public static event EventHandler<RoutedEventArgs> SwitchToAdditionalOperations
		{
			add
			{
				AddHandler(SwitchToAdditionalOperationsKey, value);
			}
			remove
			{
				RemoveHandler(SwitchToAdditionalOperationsKey, value);
			}
		}

		/// <summary>Обработчик события на нажатие PreviewSwitchToAdditionalOperations</summary>
		internal static event EventHandler<RoutedEventArgs> PreviewSwitchToAdditionalOperations
		{
			add
			{
				AddPreviewHandler(SwitchToAdditionalOperationsKey, value);
			}
			remove
			{
				RemovePreviewHandler(SwitchToAdditionalOperationsKey, value);
			}
		}

		/// <summary>Сгенерировать событие BeforeSwitchToAdditionalOperationsFromReserveEdit</summary> 
		public static void OnBeforeSwitchToAdditionalOperationsFromReserveEdit(Object sender, RoutedEventArgs e)
		{
			// This event is named separately from SwitchToAdditionalOperations and has its own
			// key, so raising it never calls handlers subscribed to SwitchToAdditionalOperations.
			RaiseEvent(BeforeSwitchToAdditionalOperationsFromReserveEditKey, "BeforeSwitchToAdditionalOperationsFromReserveEdit", sender, e);
		}
		/// <summary>Сгенерировать событие BeforeSwitchToAdditionalOperationsFromReserveEdit с аргументами по умолчанию ,</summary> 
		public static void OnBeforeSwitchToAdditionalOperationsFromReserveEdit(Object sender)
		{
			RaiseEvent(BeforeSwitchToAdditionalOperationsFromReserveEditKey, "BeforeSwitchToAdditionalOperationsFromReserveEdit", sender, RoutedEventArgsEmpty);
		}

		/// <summary>Обработчик события на нажатие BeforeSwitchToAdditionalOperationsFromReserveEdit</summary>
		public static event EventHandler<RoutedEventArgs> BeforeSwitchToAdditionalOperationsFromReserveEdit
		{
			add
			{
				AddHandler(BeforeSwitchToAdditionalOperationsFromReserveEditKey, value);
			}
			remove
			{
				RemoveHandler(BeforeSwitchToAdditionalOperationsFromReserveEditKey, value);
			}
		}

		/// <summary>Обработчик события на нажатие PreviewBeforeSwitchToAdditionalOperationsFromReserveEdit</summary>
		internal static event EventHandler<RoutedEventArgs> PreviewBeforeSwitchToAdditionalOperationsFromReserveEdit
		{
			add
			{
				AddPreviewHandler(BeforeSwitchToAdditionalOperationsFromReserveEditKey, value);
			}
			remove
			{
				RemovePreviewHandler(BeforeSwitchToAdditionalOperationsFromReserveEditKey, value);
			}
		}

		/// <summary>Сгенерировать событие LockUI</summary> 
		public static void OnLockUI(Object sender, RoutedEventArgs e)
		{
			// LockUI, LockUIWithCheckAuthType and UnlockUI each have their own key. Raising one
			// never calls handlers subscribed to another, so a screen that must react to every
			// kind of lock has to subscribe to each one.
			RaiseEvent(LockUIKey, "LockUI", sender, e);
		}
		/// <summary>Сгенерировать событие LockUI с аргументами по умолчанию ,</summary> 
		public static void OnLockUI(Object sender)
		{
			RaiseEvent(LockUIKey, "LockUI", sender, RoutedEventArgsEmpty);
		}

		/// <summary>Обработчик события на нажатие LockUI</summary>
		public static event EventHandler<RoutedEventArgs> LockUI
		{
			add
			{
				AddHandler(LockUIKey, value);
			}
			remove
			{
				RemoveHandler(LockUIKey, value);
			}
		}

		/// <summary>Обработчик события на нажатие PreviewLockUI</summary>
		internal static event EventHandler<RoutedEventArgs> PreviewLockUI
		{
			add
			{
				AddPreviewHandler(LockUIKey, value);
			}
			remove
			{
				RemovePreviewHandler(LockUIKey, value);
			}
		}

		/// <summary>Сгенерировать событие LockUIWithCheckAuthType</summary> 
		public static void OnLockUIWithCheckAuthType(Object sender, RoutedEventArgs e)
		{
			RaiseEvent(LockUIWithCheckAuthTypeKey, "LockUIWithCheckAuthType", sender, e);
		}
		/// <summary>Сгенерировать событие LockUIWithCheckAuthType с аргументами по умолчанию ,</summary> 
		public static void OnLockUIWithCheckAuthType(Object sender)
		{
			RaiseEvent(LockUIWithCheckAuthTypeKey, "LockUIWithCheckAuthType", sender, RoutedEventArgsEmpty);
		}

		/// <summary>Обработчик события на нажатие LockUIWithCheckAuthType</summary>
		public static event EventHandler<RoutedEventArgs> LockUIWithCheckAuthType
		{
			add
			{
				AddHandler(LockUIWithCheckAuthTypeKey, value);
			}
			remove
			{
				RemoveHandler(LockUIWithCheckAuthTypeKey, value);
			}
		}

		/// <summary>Обработчик события на нажатие PreviewLockUIWithCheckAuthType</summary>
		internal static event EventHandler<RoutedEventArgs> PreviewLockUIWithCheckAuthType
		{
			add
			{
				AddPreviewHandler(LockUIWithCheckAuthTypeKey, value);
			}
			remove
			{
				RemovePreviewHandler(LockUIWithCheckAuthTypeKey, value);
			}
		}

		/// <summary>Сгенерировать событие UnlockUI</summary> 
		public static void OnUnlockUI(Object sender, RoutedEventArgs e)
		{
			RaiseEvent(UnlockUIKey, "UnlockUI", sender, e);
		}
		/// <summary>Сгенерировать событие UnlockUI с аргументами по умолчанию ,</summary> 
		public static void OnUnlockUI(Object sender)
		{
			RaiseEvent(UnlockUIKey, "UnlockUI", sender, RoutedEventArgsEmpty);
		}

		/// <summary>Обработчик события на нажатие UnlockUI</summary>
		public static event EventHandler<RoutedEventArgs> UnlockUI
		{
			add
			{
				AddHandler(UnlockUIKey, value);
			}
			remove
			{
				RemoveHandler(UnlockUIKey, value);
			}
		}

		/// <summary>Обработчик события на нажатие PreviewUnlockUI</summary>
		internal static event EventHandler<RoutedEventArgs> PreviewUnlockUI
		{
			add
			{
				AddPreviewHandler(UnlockUIKey, value);
			}
			remove
			{
				RemovePreviewHandler(UnlockUIKey, value);
			}
		}

		/// <summary>Сгенерировать событие OpenTechSupportInfo</summary> 
		public static void OnOpenTechSupportInfo(Object sender, RoutedEventArgs e)
		{
			RaiseEvent(OpenTechSupportInfoKey, "OpenTechSupportInfo", sender, e);
		}
		/// <summary>Сгенерировать событие OpenTechSupportInfo с аргументами по умолчанию ,</summary> 
		public static void OnOpenTechSupportInfo(Object sender)
		{
			RaiseEvent(OpenTechSupportInfoKey, "OpenTechSupportInfo", sender, RoutedEventArgsEmpty);
		}

		/// <summary>Обработчик события на нажатие OpenTechSupportInfo</summary>
		public static event EventHandler<RoutedEventArgs> OpenTechSupportInfo
		{
			add
			{
				AddHandler(OpenTechSupportInfoKey, value);
			}
			remove
			{
				RemoveHandler(OpenTechSupportInfoKey, value);
			}
		}

		/// <summary>Обработчик события на нажатие PreviewOpenTechSupportInfo</summary>
		internal static event EventHandler<RoutedEventArgs> PreviewOpenTechSupportInfo
		{
			add
			{
				AddPreviewHandler(OpenTechSupportInfoKey, value);
			}
			remove
			{
				RemovePreviewHandler(OpenTechSupportInfoKey, value);
			}
		}

		/// <summary>Сгенерировать событие BeforeLockUIByTimer</summary> 
		public static void OnBeforeLockUIByTimer(Object sender, RoutedEventArgs e)
		{
			// BeforeLockUIByTimer and BeforeLockUIByKey are separate keys. Handlers that must run
			// before any lock need to subscribe to both.
			RaiseEvent(BeforeLockUIByTimerKey, "BeforeLockUIByTimer", sender, e);
		}
		/// <summary>Сгенерировать событие BeforeLockUIByTimer с аргументами по умолчанию ,</summary> 
		public static void OnBeforeLockUIByTimer(Object sender)
		{
			RaiseEvent(BeforeLockUIByTimerKey, "BeforeLockUIByTimer", sender, RoutedEventArgsEmpty);
		}

		/// <summary>Обработчик события на нажатие BeforeLockUIByTimer</summary>
		public static event EventHandler<RoutedEventArgs> BeforeLockUIByTimer
		{
			add
			{
				AddHandler(BeforeLockUIByTimerKey, value);
			}
			remove
			{
				RemoveHandler(BeforeLockUIByTimerKey, value);
			}
		}

		/// <summary>Обработчик события на нажатие PreviewBeforeLockUIByTimer</summary>
		internal static event EventHandler<RoutedEventArgs> PreviewBeforeLockUIByTimer
		{
			add
			{
				AddPreviewHandler(BeforeLockUIByTimerKey, value);
			}
			remove
			{
				RemovePreviewHandler(BeforeLockUIByTimerKey, value);
			}
		}

		/// <summary>Сгенерировать событие BeforeLockUIByKey</summary> 
		public static void OnBeforeLockUIByKey(Object sender, RoutedEventArgs e)
		{
			// The key name doubles the word Key because the event itself is named
			// BeforeLockUIByKey. Keep the pattern of event name plus Key when adding events.
			RaiseEvent(BeforeLockUIByKeyKey, "BeforeLockUIByKey", sender, e);
		}
		/// <summary>Сгенерировать событие BeforeLockUIByKey с аргументами по умолчанию ,</summary> 
		public static void OnBeforeLockUIByKey(Object sender)
		{
			RaiseEvent(BeforeLockUIByKeyKey, "BeforeLockUIByKey", sender, RoutedEventArgsEmpty);
		}

		/// <summary>Обработчик события на нажатие BeforeLockUIByKey</summary>
		public static event EventHandler<RoutedEventArgs> BeforeLockUIByKey
		{
			add
			{
				AddHandler(BeforeLockUIByKeyKey, value);
			}
			remove
			{
				RemoveHandler(BeforeLockUIByKeyKey, value);
			}
		}

		/// <summary>Обработчик события на нажатие PreviewBeforeLockUIByKey</summary>
		internal static event EventHandler<RoutedEventArgs> PreviewBeforeLockUIByKey
		{
			add
			{
				AddPreviewHandler(BeforeLockUIByKeyKey, value);
			}
			remove
			{
				RemovePreviewHandler(BeforeLockUIByKeyKey, value);
			}
		}

		/// <summary>Сгенерировать событие ReserveBlockUI</summary> 
		public static void OnReserveBlockUI(Object sender, RoutedEventArgs e)
		{
			// ReserveBlockUI has its own key, separate from LockUI, so raising it never calls
			// LockUI handlers.
			RaiseEvent(ReserveBlockUIKey, "ReserveBlockUI", sender, e);
		}
		/// <summary>Сгенерировать событие ReserveBlockUI с аргументами по умолчанию ,</summary> 
		public static void OnReserveBlockUI(Object sender)
		{
			RaiseEvent(ReserveBlockUIKey, "ReserveBlockUI", sender, RoutedEventArgsEmpty);
		}

		/// <summary>Обработчик события на нажатие ReserveBlockUI</summary>
		public static event EventHandler<RoutedEventArgs> ReserveBlockUI
		{
			add
			{
				AddHandler(ReserveBlockUIKey, value);
			}
			remove
			{
				RemoveHandler(ReserveBlockUIKey, value);
			}
		}

		/// <summary>Обработчик события на нажатие PreviewReserveBlockUI</summary>
		internal static event EventHandler<RoutedEventArgs> PreviewReserveBlockUI
		{
			add
			{
				AddPreviewHandler(ReserveBlockUIKey, value);
			}
			remove
			{
				RemovePreviewHandler(ReserveBlockUIKey, value);
			}
		}

		/// <summary>Сгенерировать событие ShowReservesClick</summary> 
		public static void OnShowReservesClick(Object sender, RoutedEventArgs e)
		{
			RaiseEvent(ShowReservesClickKey, "ShowReservesClick", sender, e);
		}
		/// <summary>Сгенерировать событие ShowReservesClick с аргументами по умолчанию ,</summary> 
		public static void OnShowReservesClick(Object sender)
		{
			RaiseEvent(ShowReservesClickKey, "ShowReservesClick", sender, RoutedEventArgsEmpty);
		}

		/// <summary>Обработчик события на нажатие ShowReservesClick</summary>
		public static event EventHandler<RoutedEventArgs> ShowReservesClick
		{
			add
			{
				AddHandler(ShowReservesClickKey, value);
			}
			remove
			{
				RemoveHandler(ShowReservesClickKey, value);
			}
		}

		/// <summary>Обработчик события на нажатие PreviewShowReservesClick</summary>
		internal static event EventHandler<RoutedEventArgs> PreviewShowReservesClick
		{
			add
			{
				AddPreviewHandler(ShowReservesClickKey, value);
			}
			remove
			{
				RemovePreviewHandler(ShowReservesClickKey, value);
			}
		}

		/// <summary>Сгенерировать событие CarryOverOrderClick</summary> 
		public static void OnCarryOverOrderClick(Object sender, RoutedEventArgs e)
		{
			// CarryOverOrderClick and CarryOverOrderOperation are raised under different keys.
			// Raising the click does not by itself raise the operation event.
			RaiseEvent(CarryOverOrderClickKey, "CarryOverOrderClick", sender, e);
		}
		/// <summary>Сгенерировать событие CarryOverOrderClick с аргументами по умолчанию ,</summary> 
		public static void OnCarryOverOrderClick(Object sender)
		{
			RaiseEvent(CarryOverOrderClickKey, "CarryOverOrderClick", sender, RoutedEventArgsEmpty);
		}

		/// <summary>Обработчик события на нажатие CarryOverOrderClick</summary>
		public static event EventHandler<RoutedEventArgs> CarryOverOrderClick
		{
			add
			{
				AddHandler(CarryOverOrderClickKey, value);
			}
			remove
			{
				RemoveHandler(CarryOverOrderClickKey, value);
			}
		}

		/// <summary>Обработчик события на нажатие PreviewCarryOverOrderClick</summary>
		internal static event EventHandler<RoutedEventArgs> PreviewCarryOverOrderClick
		{
			add
			{
				AddPreviewHandler(CarryOverOrderClickKey, value);
			}
			remove
			{
				RemovePreviewHandler(CarryOverOrderClickKey, value);
			}
		}

		/// <summary>Сгенерировать событие CarryOverOrderOperation</summary> 
		public static void OnCarryOverOrderOperation(Object sender, RoutedEventArgs e)
		{
			// This is a separate key from CarryOverOrderClick, so handlers of one never see raises
			// of the other.
			RaiseEvent(CarryOverOrderOperationKey, "CarryOverOrderOperation", sender, e);
		}
		/// <summary>Сгенерировать событие CarryOverOrderOperation с аргументами по умолчанию ,</summary> 
		public static void OnCarryOverOrderOperation(Object sender)
		{
			RaiseEvent(CarryOverOrderOperationKey, "CarryOverOrderOperation", sender, RoutedEventArgsEmpty);
		}

		/// <summary>Обработчик события на нажатие CarryOverOrderOperation</summary>
		public static event EventHandler<RoutedEventArgs> CarryOverOrderOperation
		{
			add
			{
				AddHandler(CarryOverOrderOperationKey, value);
			}
			remove
			{
				RemoveHandler(CarryOverOrderOperationKey, value);
			}
		}

		/// <summary>Обработчик события на нажатие PreviewCarryOverOrderOperation</summary>
		internal static event EventHandler<RoutedEventArgs> PreviewCarryOverOrderOperation
		{
			add
			{
				AddPreviewHandler(CarryOverOrderOperationKey, value);
			}
			remove
			{
				RemovePreviewHandler(CarryOverOrderOperationKey, value);
			}
		}

		/// <summary>Сгенерировать событие DeleteOrderClick</summary> 
		public static void OnDeleteOrderClick(Object sender, RoutedEventArgs e)
		{
			// The order actions (delete, bill, pay on waiter and quick receipt) all carry plain
			// RoutedEventArgs. Any order data must reach handlers through the sender or the
			// arguments object the caller passes.
			RaiseEvent(DeleteOrderClickKey, "DeleteOrderClick", sender, e);
		}
		/// <summary>Сгенерировать событие DeleteOrderClick с аргументами по умолчанию ,</summary> 
		public static void OnDeleteOrderClick(Object sender)
		{
			RaiseEvent(DeleteOrderClickKey, "DeleteOrderClick", sender, RoutedEventArgsEmpty);
		}

		/// <summary>Обработчик события на нажатие DeleteOrderClick</summary>
		public static event EventHandler<RoutedEventArgs> DeleteOrderClick
		{
			add
			{
				AddHandler(DeleteOrderClickKey, value);
			}
			remove
			{
				RemoveHandler(DeleteOrderClickKey, value);
			}
		}

		/// <summary>Обработчик события на нажатие PreviewDeleteOrderClick</summary>
		internal static event EventHandler<RoutedEventArgs> PreviewDeleteOrderClick
		{
			add
			{
				AddPreviewHandler(DeleteOrderClickKey, value);
			}
			remove
			{
				RemovePreviewHandler(DeleteOrderClickKey, value);
			}
		}

		/// <summary>Сгенерировать событие BillOrderClick</summary> 
		public static void OnBillOrderClick(Object sender, RoutedEventArgs e)
		{
			RaiseEvent(BillOrderClickKey, "BillOrderClick", sender, e);
		}
		/// <summary>Сгенерировать событие BillOrderClick с аргументами по умолчанию ,</summary> 
		public static void OnBillOrderClick(Object sender)
		{
			RaiseEvent(BillOrderClickKey, "BillOrderClick", sender, RoutedEventArgsEmpty);
		}

		/// <summary>Обработчик события на нажатие BillOrderClick</summary>
		public static event EventHandler<RoutedEventArgs> BillOrderClick
		{
			add
			{
				AddHandler(BillOrderClickKey, value);
			}
			remove
			{
				RemoveHandler(BillOrderClickKey, value);
			}
		}

		/// <summary>Обработчик события на нажатие PreviewBillOrderClick</summary>
		internal static event EventHandler<RoutedEventArgs> PreviewBillOrderClick
		{
			add
			{
				AddPreviewHandler(BillOrderClickKey, value);
			}
			remove
			{
				RemovePreviewHandler(BillOrderClickKey, value);
			}
		}

		/// <summary>Сгенерировать событие PayOrderOnWaiterClick</summary> 
		public static void OnPayOrderOnWaiterClick(Object sender, RoutedEventArgs e)
		{
			// The default overload passes the shared RoutedEventArgsEmpty, so handlers get no
			// order-specific data on that path.
			RaiseEvent(PayOrderOnWaiterClickKey, "PayOrderOnWaiterClick", sender, e);
		}
		/// <summary>Сгенерировать событие PayOrderOnWaiterClick с аргументами по умолчанию ,</summary> 
		public static void OnPayOrderOnWaiterClick(Object sender)
		{
			RaiseEvent(PayOrderOnWaiterClickKey, "PayOrderOnWaiterClick", sender, RoutedEventArgsEmpty);
		}

		/// <summary>Обработчик события на нажатие PayOrderOnWaiterClick</summary>
		public static event EventHandler<RoutedEventArgs> PayOrderOnWaiterClick
		{
			add
			{
				AddHandler(PayOrderOnWaiterClickKey, value);
			}
			remove
			{
				RemoveHandler(PayOrderOnWaiterClickKey, value);
			}
		}

		/// <summary>Обработчик события на нажатие PreviewPayOrderOnWaiterClick</summary>
		internal static event EventHandler<RoutedEventArgs> PreviewPayOrderOnWaiterClick
		{
			add
			{
				AddPreviewHandler(PayOrderOnWaiterClickKey, value);
			}
			remove
			{
				RemovePreviewHandler(PayOrderOnWaiterClickKey, value);
			}
		}

		/// <summary>Сгенерировать событие FastChequeClick</summary> 
		public static void OnFastChequeClick(Object sender, RoutedEventArgs e)
		{
			// Like the other order actions, this has its own key, and the name string must match
			// it.
			RaiseEvent(FastChequeClickKey, "FastChequeClick", sender, e);
		}
		/// <summary>Сгенерировать событие FastChequeClick с аргументами по умолчанию ,</summary> 
		public static void OnFastChequeClick(Object sender)
		{
			RaiseEvent(FastChequeClickKey, "FastChequeClick", sender, RoutedEventArgsEmpty);
		}

		/// <summary>Обработчик события на нажатие FastChequeClick</summary>
		public static event EventHandler<RoutedEventArgs> FastChequeClick
		{
			add
			{
				AddHandler(FastChequeClickKey, value);
			}
			remove
			{
				RemoveHandler(FastChequeClickKey, value);
			}
		}

		/// <summary>Обработчик события на нажатие PreviewFastChequeClick</summary>
		internal static event EventHandler<RoutedEventArgs> PreviewFastChequeClick
		{
			add
			{
				AddPreviewHandler(FastChequeClickKey, value);
			}
			remove
			{
				RemovePreviewHandler(FastChequeClickKey, value);
			}
		}

		/// <summary>Сгенерировать событие TableClick</summary> 
		public static void OnTableClick(Object sender, ITableModel e)
		{
			// The model is wrapped in a new ModelEventArgs for each raise, so handlers of
			// TableClick always receive the table model passed here and not the sender's routed
			// arguments.
			RaiseEvent(TableClickKey, "TableClick", sender, new ModelEventArgs<ITableModel>(e));
		}
		/// <summary>Сгенерировать событие TableClick</summary> 
		public static void OnTableClick(Object sender, RoutedEventArgs e)
		{
			// This overload takes plain RoutedEventArgs but goes through RaiseRoutedEvent with
			// ITableModel as the type argument, so TableClick can be raised from a routed WPF
			// click as well as from a model. Keep the type argument the same as the one in the
			// TableClick event declaration.
			RaiseRoutedEvent<ITableModel>(TableClickKey, "TableClick", sender, e);
		}
		/// <summary>Сгенерировать событие TableClick с аргументами по умолчанию ,</summary> 
		public static void OnTableClick(Object sender)
		{
			// This overload passes the shared RoutedEventArgsEmpty and not a ModelEventArgs, so no
			// table model is supplied on this path.
			RaiseEvent(TableClickKey, "TableClick", sender, RoutedEventArgsEmpty);
		}

		/// <summary>Обработчик события на нажатие TableClick</summary>
		public static event EventHandler<ModelEventArgs<ITableModel>> TableClick
		{
			// Unlike the view-switch events, TableClick is typed with ModelEventArgs<ITableModel>,
			// so subscribers receive the model through the arguments.
			add
			{
				AddHandler(TableClickKey, value);
			}
			remove
			{
				RemoveHandler(TableClickKey, value);
			}
		}

		/// <summary>Обработчик события на нажатие TableClick</summary>
		internal static event EventHandler<ModelEventArgs<ITableModel>> PreviewTableClick
		{
			add
			{
				// The preview handler is registered under TableClickKey, the same key as the
				// public TableClick event. The two are told apart only by AddPreviewHandler versus
				// AddHandler, so renaming or splitting the key must change both events together.
				AddPreviewHandler(TableClickKey, value);
			}
			remove
			{
				RemovePreviewHandler(TableClickKey, value);
			}
		}

		/// <summary>Сгенерировать событие OrderClick</summary> 
		public static void OnOrderClick(Object sender, IWaiterSlot e)
		{
			// As with TableClick, the waiter slot is wrapped in a new ModelEventArgs<IWaiterSlot>.
			// The event is named OrderClick but its payload is IWaiterSlot, so handlers must
			// expect that type.
			RaiseEvent(OrderClickKey, "OrderClick", sender, new ModelEventArgs<IWaiterSlot>(e));
		}
		/// <summary>Сгенерировать событие OrderClick</summary> 
		public static void OnOrderClick(Object sender, RoutedEventArgs e)
		{
			// The type argument IWaiterSlot has to match the OrderClick event declaration, or the
			// routed raise path and the subscribed handlers will disagree on the argument type.
			RaiseRoutedEvent<IWaiterSlot>(OrderClickKey, "OrderClick", sender, e);
		}
		/// <summary>Сгенерировать событие OrderClick с аргументами по умолчанию ,</summary> 
		public static void OnOrderClick(Object sender)
		{
			// No waiter slot is supplied on this path; only the shared RoutedEventArgsEmpty is
			// passed.
			RaiseEvent(OrderClickKey, "OrderClick", sender, RoutedEventArgsEmpty);
		}

		/// <summary>Обработчик события на нажатие OrderClick</summary>
		public static event EventHandler<ModelEventArgs<IWaiterSlot>> OrderClick
		{
			// OrderClick handlers are typed with ModelEventArgs<IWaiterSlot>.
			add
			{
				AddHandler(OrderClickKey, value);
			}
			remove
			{
				RemoveHandler(OrderClickKey, value);
			}
		}

		/// <summary>Обработчик события на нажатие OrderClick</summary>
		internal static event EventHandler<ModelEventArgs<IWaiterSlot>> PreviewOrderClick
		{
			add
			{
				AddPreviewHandler(OrderClickKey, value);
			}
			remove
			{
				RemovePreviewHandler(OrderClickKey, value);
			}
		}

		/// <summary>Сгенерировать событие WaiterClick</summary> 
		public static void OnWaiterClick(Object sender, IWaiterModel e)
		{
			// The waiter model is wrapped in a new ModelEventArgs<IWaiterModel> for each raise.
			RaiseEvent(WaiterClickKey, "WaiterClick", sender, new ModelEventArgs<IWaiterModel>(e));
		}
		/// <summary>Сгенерировать событие WaiterClick</summary> 
		public static void OnWaiterClick(Object sender, RoutedEventArgs e)
		{
			// The routed overload uses IWaiterModel as the type argument, matching the WaiterClick
			// event declaration.
			RaiseRoutedEvent<IWaiterModel>(WaiterClickKey, "WaiterClick", sender, e);
		}
		/// <summary>Сгенерировать событие WaiterClick с аргументами по умолчанию ,</summary> 
		public static void OnWaiterClick(Object sender)
		{
			// No waiter model is supplied on this path; only the shared RoutedEventArgsEmpty is
			// passed.
			RaiseEvent(WaiterClickKey, "WaiterClick", sender, RoutedEventArgsEmpty);
		}

		/// <summary>Обработчик события на нажатие WaiterClick</summary>
		public static event EventHandler<ModelEventArgs<IWaiterModel>> WaiterClick
		{
			// WaiterClick handlers are typed with ModelEventArgs<IWaiterModel>.
			add
			{
				AddHandler(WaiterClickKey, value);
			}
			remove
			{
				RemoveHandler(WaiterClickKey, value);
			}
		}

		/// <summary>Обработчик события на нажатие WaiterClick</summary>
		internal static event EventHandler<ModelEventArgs<IWaiterModel>> PreviewWaiterClick
		{
			add
			{
				AddPreviewHandler(WaiterClickKey, value);
			}
			remove
			{
				RemovePreviewHandler(WaiterClickKey, value);
			}
		}

		/// <summary>Сгенерировать событие WaiterSwitchToByTablesClick</summary> 
		public static void OnWaiterSwitchToByTablesClick(Object sender, ISlotGroup e)
		{
			// WaiterSwitchToByTablesClick and WaiterSlotGroupClick both carry ISlotGroup. They are
			// kept apart only by their keys and name strings, so copying one raise method into the
			// other must change the key and the name together.
			RaiseEvent(WaiterSwitchToByTablesClickKey, "WaiterSwitchToByTablesClick", sender, new ModelEventArgs<ISlotGroup>(e));
		}
		/// <summary>Сгенерировать событие WaiterSwitchToByTablesClick</summary> 
		public static void OnWaiterSwitchToByTablesClick(Object sender, RoutedEventArgs e)
		{
			// The routed overload uses ISlotGroup as the type argument, matching the event
			// declaration.
			RaiseRoutedEvent<ISlotGroup>(WaiterSwitchToByTablesClickKey, "WaiterSwitchToByTablesClick", sender, e);
		}
		/// <summary>Сгенерировать событие WaiterSwitchToByTablesClick с аргументами по умолчанию ,</summary> 
		public static void OnWaiterSwitchToByTablesClick(Object sender)
		{
			// No slot group is supplied on this path; only the shared RoutedEventArgsEmpty is
			// passed.
			RaiseEvent(WaiterSwitchToByTablesClickKey, "WaiterSwitchToByTablesClick", sender, RoutedEventArgsEmpty);
		}

		/// <summary>Обработчик события на нажатие WaiterSwitchToByTablesClick</summary>
		public static event EventHandler<ModelEventArgs<ISlotGroup>> WaiterSwitchToByTablesClick
		{
			// WaiterSwitchToByTablesClick handlers are typed with ModelEventArgs<ISlotGroup>, the
			// same payload type as WaiterSlotGroupClick.
			add
			{
				AddHandler(WaiterSwitchToByTablesClickKey, value);
			}
			remove
			{
				RemoveHandler(WaiterSwitchToByTablesClickKey, value);
			}
		}

		/// <summary>Обработчик события на нажатие WaiterSwitchToByTablesClick</summary>
		internal static event EventHandler<ModelEventArgs<ISlotGroup>> PreviewWaiterSwitchToByTablesClick
		{
			add
			{
				AddPreviewHandler(WaiterSwitchToByTablesClickKey, value);
			}
			remove
			{
				RemovePreviewHandler(WaiterSwitchToByTablesClickKey, value);
			}
		}

		/// <summary>Сгенерировать событие WaiterSlotGroupClick</summary> 
		public static void OnWaiterSlotGroupClick(Object sender, ISlotGroup e)
		{
			// This wraps the group the same way WaiterSwitchToByTablesClick does, but raises it
			// under WaiterSlotGroupClickKey.
			RaiseEvent(WaiterSlotGroupClickKey, "WaiterSlotGroupClick", sender, new ModelEventArgs<ISlotGroup>(e));
		}
		/// <summary>Сгенерировать событие WaiterSlotGroupClick</summary> 
		public static void OnWaiterSlotGroupClick(Object sender, RoutedEventArgs e)
		{
			// The routed overload uses ISlotGroup as the type argument, matching the
			// WaiterSlotGroupClick event declaration.
			RaiseRoutedEvent<ISlotGroup>(WaiterSlotGroupClickKey, "WaiterSlotGroupClick", sender, e);
		}
		/// <summary>Сгенерировать событие WaiterSlotGroupClick с аргументами по умолчанию ,</summary> 
		public static void OnWaiterSlotGroupClick(Object sender)
		{
			// No slot group is supplied on this path; only the shared RoutedEventArgsEmpty is
			// passed.
			RaiseEvent(WaiterSlotGroupClickKey, "WaiterSlotGroupClick", sender, RoutedEventArgsEmpty);
		}

		/// <summary>Обработчик события на нажатие WaiterSlotGroupClick</summary>
		public static event EventHandler<ModelEventArgs<ISlotGroup>> WaiterSlotGroupClick
		{
			// WaiterSlotGroupClick handlers receive ModelEventArgs<ISlotGroup>, the same payload
			// type as WaiterSwitchToByTablesClick but under a different key.
			add
			{
				AddHandler(WaiterSlotGroupClickKey, value);
			}
			remove
			{
				RemoveHandler(WaiterSlotGroupClickKey, value);
			}
		}

		/// <summary>Обработчик события на нажатие WaiterSlotGroupClick</summary>
		internal static event EventHandler<ModelEventArgs<ISlotGroup>> PreviewWaiterSlotGroupClick
		{
			add
			{
				AddPreviewHandler(WaiterSlotGroupClickKey, value);
			}
			remove
			{
				RemovePreviewHandler(WaiterSlotGroupClickKey, value);
			}
		}

	}
}
