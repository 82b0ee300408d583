/*
 * Declares application-wide static events on the partial Events class, one region per event, each
 * tied to its own key field such as StopListKey. In each region, the On* methods raise the event
 * by handing that key, a string literal with the event's name, the sender and the arguments to
 * RaiseEvent or RaiseRoutedEvent. The public event's add/remove accessors register delegates under
 * the same key through AddHandler/RemoveHandler. The internal Preview event's accessors do the
 * same through AddPreviewHandler/RemovePreviewHandler. Most regions offer one raiser that forwards
 * caller-supplied RoutedEventArgs and one that passes RoutedEventArgsEmpty; a few carry typed
 * payloads wrapped in ModelEventArgs, and raisers and subscribers meet only through the shared
 * key.
 */
using System;
using System.Windows;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Data;
using Brarovo.Events;

namespace IxteMex.Common.MVCFramework
{
	public static partial class Events
	{
		#region MoveDishesToNewOrderOfOtherWaiter

		public static void OnMoveDishesToNewOrderOfOtherWaiter(object sender)
		{
            // This event has only a parameterless raiser, so each raise through this method
            // carries RoutedEventArgsEmpty and anything a handler needs beyond that must come
            // through sender.
            RaiseEvent(MoveDishesToNewOrderOfOtherWaiterKey, "MoveDishesToNewOrderOfOtherWaiter", sender, RoutedEventArgsEmpty);
		}
		
		/// <summary>
		/// Перенос блюд в отдельный чек при создании нового чека
		/// </summary>
		public static event EventHandler<RoutedEventArgs> MoveDishesToNewOrderOfOtherWaiter
		{
			// The accessors are explicit, so there is no compiler-generated backing delegate
			// field; += and -= are forwarded to AddHandler and RemoveHandler with this region's
			// key, and both must use the same key for a removal to match what was added.
			add { AddHandler(MoveDishesToNewOrderOfOtherWaiterKey, value); }
			remove { RemoveHandler(MoveDishesToNewOrderOfOtherWaiterKey, value); }
		}

		/// <summary>
		/// Declared internal, so only code in this assembly can attach preview handlers; they use
		/// the same key as the public event but go through the separate
		/// AddPreviewHandler/RemovePreviewHandler pair.
		/// </summary>
		internal static event EventHandler<RoutedEventArgs> PreviewMoveDishesToNewOrderOfOtherWaiter
		{
			add { AddPreviewHandler(MoveDishesToNewOrderOfOtherWaiterKey, value); }
			remove { RemovePreviewHandler(MoveDishesToNewOrderOfOtherWaiterKey, value); }
		}

		#endregion

		#region ChangeOrderGuestCount

		public static void OnChangeOrderGuestCount(object sender, RoutedEventArgs e)
		{
            // Passes the caller's RoutedEventArgs to RaiseEvent as is, without wrapping, so
            // properties the caller set, such as Source, stay visible to handlers.
            RaiseEvent(ChangeOrderGuestCountKey, "ChangeOrderGuestCount", sender, e);
		}

		public static void OnChangeOrderGuestCount(object sender)
		{
            // Same key and name as the two-argument overload, so both overloads reach the same
            // subscribers; this one substitutes RoutedEventArgsEmpty for callers that have no args
            // to forward.
            RaiseEvent(ChangeOrderGuestCountKey, "ChangeOrderGuestCount", sender, RoutedEventArgsEmpty);
		}
		
		public static event EventHandler<RoutedEventArgs> ChangeOrderGuestCount
		{
			// Subscribers to ChangeOrderGuestCount get the RoutedEventArgs from whichever raiser
			// was used: either the caller's own instance or RoutedEventArgsEmpty.
			add { AddHandler(ChangeOrderGuestCountKey, value); }
			remove { RemoveHandler(ChangeOrderGuestCountKey, value); }
		}

		internal static event EventHandler<RoutedEventArgs> PreviewChangeOrderGuestCount
		{
			add { AddPreviewHandler(ChangeOrderGuestCountKey, value); }
			remove { RemovePreviewHandler(ChangeOrderGuestCountKey, value); }
		}

		#endregion

		#region ShowDishPrices

		public static void OnShowDishPrices(object sender, RoutedEventArgs e)
		{
            // The literal "ShowDishPrices" repeats the event name instead of using nameof, so
            // renaming the event means updating each such string in the region by hand to keep
            // them matching.
            RaiseEvent(ShowDishPricesKey, "ShowDishPrices", sender, e);
		}

		public static void OnShowDishPrices(object sender)
		{
            // The parameterless form is the shortest way to trigger ShowDishPrices when the raiser
            // has no RoutedEventArgs of its own.
            RaiseEvent(ShowDishPricesKey, "ShowDishPrices", sender, RoutedEventArgsEmpty);
		}
		
		public static event EventHandler<RoutedEventArgs> ShowDishPrices
		{
			add { AddHandler(ShowDishPricesKey, value); }
			remove { RemoveHandler(ShowDishPricesKey, value); }
		}

		internal static event EventHandler<RoutedEventArgs> PreviewShowDishPrices
		{
			add { AddPreviewHandler(ShowDishPricesKey, value); }
			remove { RemovePreviewHandler(ShowDishPricesKey, value); }
		}

		#endregion
		#region ShowHideDishPricesAndStopListButton

		public static void OnShowHideDishPricesAndStopListButton(object sender, RoutedEventArgs e)
		{
            // Raises under ShowHideDishPricesAndStopListButtonKey, a different key field from the
            // one the HideDishPricesAndStopListButton region uses; a handler must subscribe to the
            // specific one of the two events it wants.
            RaiseEvent(ShowHideDishPricesAndStopListButtonKey, "ShowHideDishPricesAndStopListButton", sender, e);
		}

		public static void OnShowHideDishPricesAndStopListButton(object sender)
		{
            RaiseEvent(ShowHideDishPricesAndStopListButtonKey, "ShowHideDishPricesAndStopListButton", sender, RoutedEventArgsEmpty);
		}
		
		public static event EventHandler<RoutedEventArgs> ShowHideDishPricesAndStopListButton
		{
			add { AddHandler(ShowHideDishPricesAndStopListButtonKey, value); }
			remove { RemoveHandler(ShowHideDishPricesAndStopListButtonKey, value); }
		}

		/// <summary>
		/// Preview subscription for the show/hide event uses its own key, so preview handlers
		/// attached here are registered separately from those of the hide-only event below.
		/// </summary>
		internal static event EventHandler<RoutedEventArgs> PreviewShowHideDishPricesAndStopListButton
		{
			add { AddPreviewHandler(ShowHideDishPricesAndStopListButtonKey, value); }
			remove { RemovePreviewHandler(ShowHideDishPricesAndStopListButtonKey, value); }
		}

		#endregion

		#region HideDishPricesAndStopListButton

		public static void OnHideDishPricesAndStopListButton(object sender, RoutedEventArgs e)
		{
		    // Raises the hide-only variant under HideDishPricesAndStopListButtonKey with the
		    // caller's args.
		    RaiseEvent(HideDishPricesAndStopListButtonKey, "HideDishPricesAndStopListButton", sender, e);
		}

		public static void OnHideDishPricesAndStopListButton(object sender)
		{
            RaiseEvent(HideDishPricesAndStopListButtonKey, "HideDishPricesAndStopListButton", sender, RoutedEventArgsEmpty);
        }

		public static event EventHandler<RoutedEventArgs> HideDishPricesAndStopListButton
		{
			add { AddHandler(HideDishPricesAndStopListButtonKey, value); }
			remove { RemoveHandler(HideDishPricesAndStopListButtonKey, value); }
		}

		internal static event EventHandler<RoutedEventArgs> PreviewHideDishPricesAndStopListButton
		{
			add { AddPreviewHandler(HideDishPricesAndStopListButtonKey, value); }
			remove { RemovePreviewHandler(HideDishPricesAndStopListButtonKey, value); }
		}

		#endregion

		#region StopList

		public static void OnStopList(object sender, RoutedEventArgs e)
		{
		    // StopList follows the same two-overload pattern; choose this overload when handlers
		    // should see the originating RoutedEventArgs instead of RoutedEventArgsEmpty.
		    RaiseEvent(StopListKey, "StopList", sender, e);
		}

		public static void OnStopList(object sender)
		{
            RaiseEvent(StopListKey, "StopList", sender, RoutedEventArgsEmpty);
		}

		public static event EventHandler<RoutedEventArgs> StopList
		{
			// Adding a StopList handler only records it under StopListKey; nothing runs until
			// OnStopList is called.
			add { AddHandler(StopListKey, value); }
			remove { RemoveHandler(StopListKey, value); }
		}

		internal static event EventHandler<RoutedEventArgs> PreviewStopList
		{
			add { AddPreviewHandler(StopListKey, value); }
			remove { RemovePreviewHandler(StopListKey, value); }
		}

		#endregion

		#region BindOrderToClientCard
		
		public static void OnBindOrderToClientCard(object sender, RoutedEventArgs e)
		{
		    // Binding and unbinding use different key fields (BindOrderToClientCardKey,
		    // UnbindOrderFromClientCardKey), so code that follows the card binding of an order has
		    // to subscribe to both events.
		    RaiseEvent(BindOrderToClientCardKey, "BindOrderToClientCard", sender, e);
		}

		public static void OnBindOrderToClientCard(object sender)
		{
            // Raises with RoutedEventArgsEmpty, so these args carry no card or order; handlers
            // have to get them from sender or from other state.
            RaiseEvent(BindOrderToClientCardKey, "BindOrderToClientCard", sender, RoutedEventArgsEmpty);
        }

		/// <summary>
		/// Привязка чека к дисконтной карте
		/// </summary>
		public static event EventHandler<RoutedEventArgs> BindOrderToClientCard
		{
			add { AddHandler(BindOrderToClientCardKey, value); }
			remove { RemoveHandler(BindOrderToClientCardKey, value); }
		}

		internal static event EventHandler<RoutedEventArgs> PreviewBindOrderToClientCard
		{
			add { AddPreviewHandler(BindOrderToClientCardKey, value); }
			remove { RemovePreviewHandler(BindOrderToClientCardKey, value); }
		}

		#endregion

		#region ChangeCourseView

		public static void OnChangeCourseView(object sender, RoutedEventArgs e)
		{
		    // Forwards the caller's args unchanged under ChangeCourseViewKey.
		    RaiseEvent(ChangeCourseViewKey, "ChangeCourseView", sender, e);
		}

		public static void OnChangeCourseView(object sender)
		{
            RaiseEvent(ChangeCourseViewKey, "ChangeCourseView", sender, RoutedEventArgsEmpty);
        }
		
		public static event EventHandler<RoutedEventArgs> ChangeCourseView
		{
			add { AddHandler(ChangeCourseViewKey, value); }
			remove { RemoveHandler(ChangeCourseViewKey, value); }
		}

		internal static event EventHandler<RoutedEventArgs> PreviewChangeCourseView
		{
			add { AddPreviewHandler(ChangeCourseViewKey, value); }
			remove { RemovePreviewHandler(ChangeCourseViewKey, value); }
		}

		#endregion
		
		#region UnbindOrderFromClientCard
		
		public static void OnUnbindOrderFromClientCard(object sender, RoutedEventArgs e)
		{
		    // Counterpart of OnBindOrderToClientCard, raised under its own key so that bind
		    // handlers are not triggered by an unbind.
		    RaiseEvent(UnbindOrderFromClientCardKey, "UnbindOrderFromClientCard", sender, e);
		}

		public static void OnUnbindOrderFromClientCard(object sender)
		{
            RaiseEvent(UnbindOrderFromClientCardKey, "UnbindOrderFromClientCard", sender, RoutedEventArgsEmpty);
        }

		/// <summary>
		/// Отвязка чека от дисконтной карты
		/// </summary>
		public static event EventHandler<RoutedEventArgs> UnbindOrderFromClientCard
		{
			add { AddHandler(UnbindOrderFromClientCardKey, value); }
			remove { RemoveHandler(UnbindOrderFromClientCardKey, value); }
		}

		internal static event EventHandler<RoutedEventArgs> PreviewUnbindOrderFromClientCard
		{
			add { AddPreviewHandler(UnbindOrderFromClientCardKey, value); }
			remove { RemovePreviewHandler(UnbindOrderFromClientCardKey, value); }
		}

		#endregion

		#region UnsealTare
		
		public static void OnUnsealTare(object sender, RoutedEventArgs e)
		{
		    // Two-argument raiser for UnsealTare; the args are not inspected or changed here.
		    RaiseEvent(UnsealTareKey, "UnsealTare", sender, e);
		}

		public static void OnUnsealTare(object sender)
		{
            // Parameterless raiser for UnsealTare, using RoutedEventArgsEmpty.
            RaiseEvent(UnsealTareKey, "UnsealTare", sender, RoutedEventArgsEmpty);
        }

		/// <summary>
		/// Вскрыть тару
		/// </summary>
		public static event EventHandler<RoutedEventArgs> UnsealTare
		{
			add { AddHandler(UnsealTareKey, value); }
			remove { RemoveHandler(UnsealTareKey, value); }
		}

		internal static event EventHandler<RoutedEventArgs> PreviewUnsealTare
		{
			add { AddPreviewHandler(UnsealTareKey, value); }
			remove { RemovePreviewHandler(UnsealTareKey, value); }
		}

		#endregion

		#region ShowEgaisIncomingInvoices
		
		public static void OnShowEgaisIncomingInvoices(object sender, RoutedEventArgs e)
		{
		    // The string passed here must stay equal to the name used throughout this region,
		    // "ShowEgaisIncomingInvoices".
		    RaiseEvent(ShowEgaisIncomingInvoicesKey, "ShowEgaisIncomingInvoices", sender, e);
		}

		public static void OnShowEgaisIncomingInvoices(object sender)
		{
            RaiseEvent(ShowEgaisIncomingInvoicesKey, "ShowEgaisIncomingInvoices", sender, RoutedEventArgsEmpty);
        }

		/// <summary>
		/// Просмотр входящих накладных с EGAIS
		/// </summary>
		public static event EventHandler<RoutedEventArgs> ShowEgaisIncomingInvoices
		{
			add { AddHandler(ShowEgaisIncomingInvoicesKey, value); }
			remove { RemoveHandler(ShowEgaisIncomingInvoicesKey, value); }
		}

		internal static event EventHandler<RoutedEventArgs> PreviewShowEgaisIncomingInvoices
		{
			add { AddPreviewHandler(ShowEgaisIncomingInvoicesKey, value); }
			remove { RemovePreviewHandler(ShowEgaisIncomingInvoicesKey, value); }
		}

		#endregion

		#region OrderBill

		public static void OnOrderBill(object sender, RoutedEventArgs e)
		{
		    // OrderBill and OrderCancelBill below use different key fields, so handlers for one
		    // are not called when the other is raised.
		    RaiseEvent(OrderBillKey, "OrderBill", sender, e);
		}

		public static void OnOrderBill(object sender)
		{
            RaiseEvent(OrderBillKey, "OrderBill", sender, RoutedEventArgsEmpty);
        }
		
		public static event EventHandler<RoutedEventArgs> OrderBill
		{
			add { AddHandler(OrderBillKey, value); }
			remove { RemoveHandler(OrderBillKey, value); }
		}

		internal static event EventHandler<RoutedEventArgs> PreviewOrderBill
		{
			add { AddPreviewHandler(OrderBillKey, value); }
			remove { RemovePreviewHandler(OrderBillKey, value); }
		}

		#endregion

		#region OrderCancelBill
		
		public static void OnOrderCancelBill(object sender, RoutedEventArgs e)
		{
		    // Cancel counterpart of OnOrderBill, raised under OrderCancelBillKey.
		    RaiseEvent(OrderCancelBillKey, "OrderCancelBill", sender, e);
		}

		public static void OnOrderCancelBill(object sender)
		{
            RaiseEvent(OrderCancelBillKey, "OrderCancelBill", sender, RoutedEventArgsEmpty);
        }
		
		public static event EventHandler<RoutedEventArgs> OrderCancelBill
		{
			add { AddHandler(OrderCancelBillKey, value); }
			remove { RemoveHandler(OrderCancelBillKey, value); }
		}

		internal static event EventHandler<RoutedEventArgs> PreviewOrderCancelBill
		{
			add { AddPreviewHandler(OrderCancelBillKey, value); }
			remove { RemovePreviewHandler(OrderCancelBillKey, value); }
		}

		#endregion

		#region OrderPrint

		public static void OnOrderPrint(object sender, RoutedEventArgs e)
		{
		    // OrderPrint forwards the caller's args with no payload of its own; handlers must find
		    // the order to print through sender.
		    RaiseEvent(OrderPrintKey, "OrderPrint", sender, e);
		}

		public static void OnOrderPrint(object sender)
		{
            RaiseEvent(OrderPrintKey, "OrderPrint", sender, RoutedEventArgsEmpty);
        }

		public static event EventHandler<RoutedEventArgs> OrderPrint
		{
			add { AddHandler(OrderPrintKey, value); }
			remove { RemoveHandler(OrderPrintKey, value); }
		}

		internal static event EventHandler<RoutedEventArgs> PreviewOrderPrint
		{
			add { AddPreviewHandler(OrderPrintKey, value); }
			remove { RemovePreviewHandler(OrderPrintKey, value); }
		}

		#endregion

		#region OrderPayment

		public static void OnOrderPayment(object sender, RoutedEventArgs e)
		{
		    // OrderPayment carries plain RoutedEventArgs, unlike the emergency prepay event below,
		    // which declares an ICashRegister payload.
		    RaiseEvent(OrderPaymentKey, "OrderPayment", sender, e);
		}

		public static void OnOrderPayment(object sender)
		{
            RaiseEvent(OrderPaymentKey, "OrderPayment", sender, RoutedEventArgsEmpty);
		}

		public static event EventHandler<RoutedEventArgs> OrderPayment
		{
			add { AddHandler(OrderPaymentKey, value); }
			remove { RemoveHandler(OrderPaymentKey, value); }
		}

		internal static event EventHandler<RoutedEventArgs> PreviewOrderPayment
		{
			add { AddPreviewHandler(OrderPaymentKey, value); }
			remove { RemovePreviewHandler(OrderPaymentKey, value); }
		}

		#endregion

		#region OrderShowCustomerInfo

		public static void OnOrderShowCustomerInfo(object sender, RoutedEventArgs e)
		{
            // Forwards the caller's args under OrderShowCustomerInfoKey.
            RaiseEvent(OrderShowCustomerInfoKey, "OrderShowCustomerInfo", sender, e);
		}
		
		public static void OnOrderShowCustomerInfo(object sender)
		{
            RaiseEvent(OrderShowCustomerInfoKey, "OrderShowCustomerInfo", sender, RoutedEventArgsEmpty);
		}

		public static event EventHandler<RoutedEventArgs> OrderShowCustomerInfo
		{
			add { AddHandler(OrderShowCustomerInfoKey, value); }
			remove { RemoveHandler(OrderShowCustomerInfoKey, value); }
		}

		internal static event EventHandler<RoutedEventArgs> PreviewOrderShowCustomerInfo
		{
			add { AddPreviewHandler(OrderShowCustomerInfoKey, value); }
			remove { RemovePreviewHandler(OrderShowCustomerInfoKey, value); }
		}

		#endregion

		#region OrderGoToBanquet

		/// <summary>
		/// Создание банкета из заказа
		/// </summary>
		public static void OnOrderGoToBanquet(object sender, RoutedEventArgs e)
		{
            // The banquet event carries no order data in its args; handlers rely on sender for
            // context.
            RaiseEvent(OrderGoToBanquetKey, "OrderGoToBanquet", sender, e);
		}

		public static void OnOrderGoToBanquet(object sender)
		{
            RaiseEvent(OrderGoToBanquetKey, "OrderGoToBanquet", sender, RoutedEventArgsEmpty);
        }
		
		public static event EventHandler<RoutedEventArgs> OrderGoToBanquet
		{
			add { AddHandler(OrderGoToBanquetKey, value); }
			remove { RemoveHandler(OrderGoToBanquetKey, value); }
		}

		internal static event EventHandler<RoutedEventArgs> PreviewOrderGoToBanquet
		{
			add { AddPreviewHandler(OrderGoToBanquetKey, value); }
			remove { RemovePreviewHandler(OrderGoToBanquetKey, value); }
		}

		#endregion

		#region OrderSwitchTopCookingPriority

		public static void OnOrderSwitchTopCookingPriority(object sender, RoutedEventArgs e)
		{
            // Raises the cooking-priority switch with the caller's args; the method takes no
            // priority value, so it is up to handlers to decide what switching means.
            RaiseEvent(OrderSwitchTopCookingPriorityKey, "OrderSwitchTopCookingPriority", sender, e);
		}

		public static void OnOrderSwitchTopCookingPriority(object sender)
		{
            RaiseEvent(OrderSwitchTopCookingPriorityKey, "OrderSwitchTopCookingPriority", sender, RoutedEventArgsEmpty);
		}
		
		public static event EventHandler<RoutedEventArgs> OrderSwitchTopCookingPriority
		{
			add { AddHandler(OrderSwitchTopCookingPriorityKey, value); }
			remove { RemoveHandler(OrderSwitchTopCookingPriorityKey, value); }
		}

		internal static event EventHandler<RoutedEventArgs> PreviewOrderSwitchTopCookingPriority
		{
			add { AddPreviewHandler(OrderSwitchTopCookingPriorityKey, value); }
			remove { RemovePreviewHandler(OrderSwitchTopCookingPriorityKey, value); }
		}

		#endregion

		#region GoBackFromOrder

		public static void OnGoBackFromOrder(object sender, RoutedEventArgs e)
		{
            // Raises GoBackFromOrder with the caller's args, so handlers that save order data when
            // the user leaves order entry can inspect them.
            RaiseEvent(GoBackFromOrderKey, "GoBackFromOrder", sender, e);
		}

		public static void OnGoBackFromOrder(object sender)
		{
            RaiseEvent(GoBackFromOrderKey, "GoBackFromOrder", sender, RoutedEventArgsEmpty);
        }

		/// <summary>
		/// Событие перехода с оформления заказа на другую вкладку.
		/// Может использоваться из расширений для определения момента сохранения различной информации по заказу.
		/// </summary>
		public static event EventHandler<RoutedEventArgs> GoBackFromOrder
		{
			add { AddHandler(GoBackFromOrderKey, value); }
			remove { RemoveHandler(GoBackFromOrderKey, value); }
		}

		/// <summary>
		/// Extensions outside this assembly can attach only through the public GoBackFromOrder
		/// event above, because this preview variant is internal.
		/// </summary>
		internal static event EventHandler<RoutedEventArgs> PreviewGoBackFromOrder
		{
			add { AddPreviewHandler(GoBackFromOrderKey, value); }
			remove { RemovePreviewHandler(GoBackFromOrderKey, value); }
		}
		
		#endregion

		#region GoToLastClosedOrder
		
		public static void OnGoToLastClosedOrder(object sender, RoutedEventArgs e)
		{
            // Raises under GoToLastClosedOrderKey with the caller's args.
            RaiseEvent(GoToLastClosedOrderKey, "GoToLastClosedOrder", sender, e);
		}
		
		public static void OnGoToLastClosedOrder(object sender)
		{
            RaiseEvent(GoToLastClosedOrderKey, "GoToLastClosedOrder", sender, RoutedEventArgsEmpty);
		}

		public static event EventHandler<RoutedEventArgs> GoToLastClosedOrder
		{
			add { AddHandler(GoToLastClosedOrderKey, value); }
			remove { RemoveHandler(GoToLastClosedOrderKey, value); }
		}

		internal static event EventHandler<RoutedEventArgs> PreviewGoToLastClosedOrder
		{
			add { AddPreviewHandler(GoToLastClosedOrderKey, value); }
			remove { RemovePreviewHandler(GoToLastClosedOrderKey, value); }
		}
		
		#endregion

		#region GoToCurrentOrders
		
		public static void OnGoToCurrentOrders(object sender, RoutedEventArgs e)
		{
            // Raises under GoToCurrentOrdersKey with the caller's args.
            RaiseEvent(GoToCurrentOrdersKey, "GoToCurrentOrders", sender, e);
		}

		public static void OnGoToCurrentOrders(object sender)
		{
            RaiseEvent(GoToCurrentOrdersKey, "GoToCurrentOrders", sender, RoutedEventArgsEmpty);
        }

		public static event EventHandler<RoutedEventArgs> GoToCurrentOrders
		{
			add { AddHandler(GoToCurrentOrdersKey, value); }
			remove { RemoveHandler(GoToCurrentOrdersKey, value); }
		}

		internal static event EventHandler<RoutedEventArgs> PreviewGoToCurrentOrders
		{
			add { AddPreviewHandler(GoToCurrentOrdersKey, value); }
			remove { RemovePreviewHandler(GoToCurrentOrdersKey, value); }
		}

		#endregion

		#region OrderPrepay

		/// <summary>
		/// Предоплата
		/// </summary>
		public static void OnOrderPrepay(object sender, RoutedEventArgs e)
		{
            // Plain prepay carries RoutedEventArgs only; the emergency variant below is the one
            // typed for a cash register payload.
            RaiseEvent(OrderPrepayKey, "OrderPrepay", sender, e);
		}

		/// <summary>
		/// Предоплата
		/// </summary>
		public static void OnOrderPrepay(object sender)
		{
            RaiseEvent(OrderPrepayKey, "OrderPrepay", sender, RoutedEventArgsEmpty);
        }

		/// <summary>
		/// Предоплата
		/// </summary>
		public static event EventHandler<RoutedEventArgs> OrderPrepay
		{
			add { AddHandler(OrderPrepayKey, value); }
			remove { RemoveHandler(OrderPrepayKey, value); }
		}

		internal static event EventHandler<RoutedEventArgs> PreviewOrderPrepay
		{
			add { AddPreviewHandler(OrderPrepayKey, value); }
			remove { RemovePreviewHandler(OrderPrepayKey, value); }
		}

		#endregion

		#region OrderEmergencyPrepay

		/// <summary>
		/// Экстренная предоплата
		/// </summary>
		public static void OnOrderEmergencyPrepay(object sender, ICashRegister e)
		{
            // Wraps the register in a new ModelEventArgs<ICashRegister> on each call, matching the
            // type the OrderEmergencyPrepay subscribers are declared with; no null check is made
            // here, so a null register is wrapped as given.
            RaiseEvent(OrderEmergencyPrepayKey, "OrderEmergencyPrepay", sender, new ModelEventArgs<ICashRegister>(e));
		}

		/// <summary>
		/// Экстренная предоплата
		/// </summary>
		public static void OnOrderEmergencyPrepay(object sender, RoutedEventArgs e)
		{
            // Hands args the caller already built to RaiseRoutedEvent with ICashRegister as the
            // type argument instead of to RaiseEvent; only the two typed-payload events in this
            // file route RoutedEventArgs this way.
            RaiseRoutedEvent<ICashRegister>(OrderEmergencyPrepayKey, "OrderEmergencyPrepay", sender, e);
		}
		
		/// <summary>
		/// Экстренная предоплата
		/// </summary>
		public static void OnOrderEmergencyPrepay(object sender)
		{
            // Unlike the RoutedEventArgs overload above, this calls RaiseEvent directly with
            // RoutedEventArgsEmpty, so no ICashRegister value is supplied on this path.
            RaiseEvent(OrderEmergencyPrepayKey, "OrderEmergencyPrepay", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Subscribers are typed for ModelEventArgs&lt;ICashRegister&gt; and read the register from
		/// the args instead of receiving plain RoutedEventArgs.
		/// </summary>
		public static event EventHandler<ModelEventArgs<ICashRegister>> OrderEmergencyPrepay
		{
			add { AddHandler(OrderEmergencyPrepayKey, value); }
			remove { RemoveHandler(OrderEmergencyPrepayKey, value); }
		}

		internal static event EventHandler<ModelEventArgs<ICashRegister>> PreviewOrderEmergencyPrepay
		{
			add { AddPreviewHandler(OrderEmergencyPrepayKey, value); }
			remove { RemovePreviewHandler(OrderEmergencyPrepayKey, value); }
		}

		#endregion

		#region OrderClosed

		public static void OnOrderClosed(
			object sender, ModelEventArgs<IBaseOrderBuilder, ILockedObjectsToken> e)
		{
            // The single raiser for OrderClosed; the caller builds one ModelEventArgs holding both
            // the order builder and the locked-objects token, and it is passed through unchanged.
            RaiseEvent(OrderClosedKey, "OrderClosed", sender, e);
		}
		
		/// <summary>
		/// Handlers receive the order builder and the locked-objects token together; this region
		/// has no empty-args overload, so callers of OnOrderClosed must supply both.
		/// </summary>
		public static event EventHandler<ModelEventArgs<IBaseOrderBuilder, ILockedObjectsToken>> OrderClosed
		{
			add { AddHandler(OrderClosedKey, value); }
			remove { RemoveHandler(OrderClosedKey, value); }
		}

		internal static event EventHandler<ModelEventArgs<IBaseOrderBuilder, ILockedObjectsToken>> PreviewOrderClosed
		{
			add { AddPreviewHandler(OrderClosedKey, value); }
			remove { RemovePreviewHandler(OrderClosedKey, value); }
		}

		#endregion

		#region GoToNextSlotGroupClick
		
		public static void OnGoToNextSlotGroupClick(object sender, RoutedEventArgs e)
		{
            // Next and previous slot-group navigation are separate events with separate key
            // fields, so a handler that reacts to both directions must subscribe twice.
            RaiseEvent(GoToNextSlotGroupClickKey, "GoToNextSlotGroupClick", sender, e);
		}

		public static void OnGoToNextSlotGroupClick(object sender)
		{
            RaiseEvent(GoToNextSlotGroupClickKey, "GoToNextSlotGroupClick", sender, RoutedEventArgsEmpty);
        }
		
		public static event EventHandler<RoutedEventArgs> GoToNextSlotGroupClick
		{
			add { AddHandler(GoToNextSlotGroupClickKey, value); }
			remove { RemoveHandler(GoToNextSlotGroupClickKey, value); }
		}

		internal static event EventHandler<RoutedEventArgs> PreviewGoToNextSlotGroupClick
		{
			add { AddPreviewHandler(GoToNextSlotGroupClickKey, value); }
			remove { RemovePreviewHandler(GoToNextSlotGroupClickKey, value); }
		}

		#endregion

		#region GoToPreviousSlotGroupClick

		/// <summary>
		/// Переход к предыдущей группе слотов.
		/// </summary>
		public static void OnGoToPreviousSlotGroupClick(object sender, RoutedEventArgs e)
		{
            // Forwards the caller's args under GoToPreviousSlotGroupClickKey.
            RaiseEvent(GoToPreviousSlotGroupClickKey, "GoToPreviousSlotGroupClick", sender, e);
		}

		/// <summary>
		/// Переход к предыдущей группе слотов.
		/// </summary>
		public static void OnGoToPreviousSlotGroupClick(object sender)
		{
            // Parameterless previous-group raiser, passing RoutedEventArgsEmpty.
            RaiseEvent(GoToPreviousSlotGroupClickKey, "GoToPreviousSlotGroupClick", sender, RoutedEventArgsEmpty);
        }
		
		public static event EventHandler<RoutedEventArgs> GoToPreviousSlotGroupClick
		{
			add { AddHandler(GoToPreviousSlotGroupClickKey, value); }
			remove { RemoveHandler(GoToPreviousSlotGroupClickKey, value); }
		}

		internal static event EventHandler<RoutedEventArgs> PreviewGoToPreviousSlotGroupClick
		{
			add { AddPreviewHandler(GoToPreviousSlotGroupClickKey, value); }
			remove { RemovePreviewHandler(GoToPreviousSlotGroupClickKey, value); }
		}

		#endregion

		#region GenericNumpadAmountSelected

		public static void OnGenericNumpadAmountSelected(object sender, decimal e)
		{
		    // Wraps the amount in a new ModelEventArgs<decimal>, so handlers read it from the
		    // args; for example, choosing 12.5 on the numpad reaches subscribers as
		    // ModelEventArgs<decimal> carrying 12.5.
		    RaiseEvent(GenericNumpadAmountSelectedKey, "GenericNumpadAmountSelected", sender, new ModelEventArgs<decimal>(e));
		}

		/// <summary>
		/// Событие для передачи значения, выбранного пользователем в калькуляторе.
		/// Используется в качестве аргумента выбранное значение
		/// </summary>
		public static void OnGenericNumpadAmountSelected(object sender, RoutedEventArgs e)
        {
            // Takes args the caller already built and passes them to RaiseRoutedEvent with decimal
            // as the type argument, the same route the emergency prepay event uses.
            RaiseRoutedEvent<decimal>(GenericNumpadAmountSelectedKey, "GenericNumpadAmountSelected", sender, e);
        }

		public static void OnGenericNumpadAmountSelected(object sender)
		{
            // Calls RaiseEvent with RoutedEventArgsEmpty, so no amount is supplied by this
            // overload even though subscribers are typed for ModelEventArgs<decimal>.
            RaiseEvent(GenericNumpadAmountSelectedKey, "GenericNumpadAmountSelected", sender, RoutedEventArgsEmpty);
        }
		
		/// <summary>
		/// Both the public and the internal preview events here are declared for
		/// ModelEventArgs&lt;decimal&gt; and share GenericNumpadAmountSelectedKey.
		/// </summary>
		public static event EventHandler<ModelEventArgs<decimal>> GenericNumpadAmountSelected
		{
			add { AddHandler(GenericNumpadAmountSelectedKey, value); }
			remove { RemoveHandler(GenericNumpadAmountSelectedKey, value); }
		}

		internal static event EventHandler<ModelEventArgs<decimal>> PreviewGenericNumpadAmountSelected
		{
			add { AddPreviewHandler(GenericNumpadAmountSelectedKey, value); }
			remove { RemovePreviewHandler(GenericNumpadAmountSelectedKey, value); }
		}

		#endregion

		#region DateNumpadValueSelected
		
		public static void OnDateNumpadValueSelected(object sender, RoutedEventArgs e)
		{
            // Forwards the caller's RoutedEventArgs under DateNumpadValueSelectedKey through plain
            // RaiseEvent; this region has no overload that wraps a value, so whatever handlers
            // need must already be carried by e.
            RaiseEvent(DateNumpadValueSelectedKey, "DateNumpadValueSelected", sender, e);
		}

		#endregion
	}
}
