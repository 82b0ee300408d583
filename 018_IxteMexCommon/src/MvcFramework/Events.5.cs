/*
 * Exposes static application events for orders, tables, order items and modifiers. No event has
 * its own delegate field; each is stored under a per-event key in a shared registry. Each public
 * event's add and remove accessors pass the subscriber to AddHandler or RemoveHandler with that
 * key, and a matching internal Preview event registers under the same key through the preview
 * helpers. Events are raised through the On methods, which pass the key, the event name as a
 * string, the sender and an argument object to RaiseEvent, or to RaiseRoutedEvent<T> when WPF
 * RoutedEventArgs arrive for a model-typed event. Most model-typed events have three On overloads
 * (model, routed args, sender only), and plain events have two.
 */
using System;
using System.Windows;
using IxteMex.Common.MVCFramework.ModelInterfaces;
using IxteMex.Common.MVCFramework.ModelInterfaces.Orders;

namespace IxteMex.Common.MVCFramework
{
	public static partial class Events
	{
		#region AllWaiterOrdersOrderClick

		/// <summary>
		/// Handlers go through AddHandler and RemoveHandler under AllWaiterOrdersOrderClickKey.
		/// Because the accessors are custom and back no field, C# will not let code invoke this
		/// event directly, so it must be raised through one of the OnAllWaiterOrdersOrderClick
		/// overloads below.
		/// </summary>
		public static event EventHandler<ModelEventArgs<IOpenedOrderInfoModel>> AllWaiterOrdersOrderClick
		{
			add { AddHandler(AllWaiterOrdersOrderClickKey, value); }
			remove { RemoveHandler(AllWaiterOrdersOrderClickKey, value); }
		}

		/// <summary>
		/// Internal, so only this assembly can subscribe. Preview handlers use the same key as the
		/// public event and are kept apart from it by going through AddPreviewHandler and
		/// RemovePreviewHandler, not by a separate key.
		/// </summary>
		internal static event EventHandler<ModelEventArgs<IOpenedOrderInfoModel>> PreviewAllWaiterOrdersOrderClick
		{
			add { AddPreviewHandler(AllWaiterOrdersOrderClickKey, value); }
			remove { RemovePreviewHandler(AllWaiterOrdersOrderClickKey, value); }
		}

		/// <summary>
		/// Builds a new ModelEventArgs&lt;IOpenedOrderInfoModel&gt; around the order on every call.
		/// The string literal equals the event's name, so renaming the event means editing the
		/// literal in all three overloads.
		/// </summary>
		public static void OnAllWaiterOrdersOrderClick(object sender, IOpenedOrderInfoModel e)
		{
			RaiseEvent(AllWaiterOrdersOrderClickKey, "AllWaiterOrdersOrderClick", sender, new ModelEventArgs<IOpenedOrderInfoModel>(e));
		}

		/// <summary>
		/// Takes RoutedEventArgs the caller already holds. The type argument IOpenedOrderInfoModel
		/// tells RaiseRoutedEvent which model type the subscribers' ModelEventArgs carry, since e
		/// itself is untyped.
		/// </summary>
		public static void OnAllWaiterOrdersOrderClick(object sender, RoutedEventArgs e)
		{
			RaiseRoutedEvent<IOpenedOrderInfoModel>(AllWaiterOrdersOrderClickKey, "AllWaiterOrdersOrderClick", sender, e);
		}

		/// <summary>
		/// Sender-only form. It passes RoutedEventArgsEmpty rather than a ModelEventArgs, so no
		/// order model is supplied to RaiseEvent on this path.
		/// </summary>
		public static void OnAllWaiterOrdersOrderClick(object sender)
		{
			RaiseEvent(AllWaiterOrdersOrderClickKey, "AllWaiterOrdersOrderClick", sender, RoutedEventArgsEmpty);
		}

		#endregion

		#region AllWaiterOrdersAddOrder

		/// <summary>
		/// Plain event: subscribers receive RoutedEventArgs with no model wrapper, so this region
		/// has no model-taking On overload, only the routed-args and sender-only forms.
		/// </summary>
		public static event EventHandler<RoutedEventArgs> AllWaiterOrdersAddOrder
		{
			add { AddHandler(AllWaiterOrdersAddOrderKey, value); }
			remove { RemoveHandler(AllWaiterOrdersAddOrderKey, value); }
		}

		/// <summary>
		/// Registers under AllWaiterOrdersAddOrderKey, the same key as the public
		/// AllWaiterOrdersAddOrder event, but through the preview helpers.
		/// </summary>
		internal static event EventHandler<RoutedEventArgs> PreviewAllWaiterOrdersAddOrder
		{
			add { AddPreviewHandler(AllWaiterOrdersAddOrderKey, value); }
			remove { RemovePreviewHandler(AllWaiterOrdersAddOrderKey, value); }
		}

		/// <summary>
		/// Hands e to RaiseEvent unchanged. Unlike the model-typed events, the routed-args overload
		/// does not go through RaiseRoutedEvent&lt;T&gt;, because there is no model type to name.
		/// </summary>
		public static void OnAllWaiterOrdersAddOrder(object sender, RoutedEventArgs e)
		{
			RaiseEvent(AllWaiterOrdersAddOrderKey, "AllWaiterOrdersAddOrder", sender, e);
		}

		/// <summary>
		/// Sender-only form: RoutedEventArgsEmpty stands in for caller-supplied arguments.
		/// </summary>
		public static void OnAllWaiterOrdersAddOrder(object sender)
		{
			RaiseEvent(AllWaiterOrdersAddOrderKey, "AllWaiterOrdersAddOrder", sender, RoutedEventArgsEmpty);
		}

		#endregion

		#region AllWaiterOrdersDeleteOrder

		/// <summary>
		/// Same key-based pattern as AllWaiterOrdersAddOrder, keyed by
		/// AllWaiterOrdersDeleteOrderKey. The arguments carry no order model.
		/// </summary>
		public static event EventHandler<RoutedEventArgs> AllWaiterOrdersDeleteOrder
		{
			add { AddHandler(AllWaiterOrdersDeleteOrderKey, value); }
			remove { RemoveHandler(AllWaiterOrdersDeleteOrderKey, value); }
		}

		internal static event EventHandler<RoutedEventArgs> PreviewAllWaiterOrdersDeleteOrder
		{
			add { AddPreviewHandler(AllWaiterOrdersDeleteOrderKey, value); }
			remove { RemovePreviewHandler(AllWaiterOrdersDeleteOrderKey, value); }
		}

		/// <summary>
		/// Passes e to RaiseEvent unchanged under AllWaiterOrdersDeleteOrderKey.
		/// </summary>
		public static void OnAllWaiterOrdersDeleteOrder(object sender, RoutedEventArgs e)
		{
			RaiseEvent(AllWaiterOrdersDeleteOrderKey, "AllWaiterOrdersDeleteOrder", sender, e);
		}

		public static void OnAllWaiterOrdersDeleteOrder(object sender)
		{
			RaiseEvent(AllWaiterOrdersDeleteOrderKey, "AllWaiterOrdersDeleteOrder", sender, RoutedEventArgsEmpty);
		}

		#endregion

		#region SelectAllTables

		/// <summary>
		/// Plain routed-args event under SelectAllTablesKey. Handlers get only the sender and the
		/// args, with no table collection attached.
		/// </summary>
		public static event EventHandler<RoutedEventArgs> SelectAllTables
		{
			add { AddHandler(SelectAllTablesKey, value); }
			remove { RemoveHandler(SelectAllTablesKey, value); }
		}

		internal static event EventHandler<RoutedEventArgs> PreviewSelectAllTables
		{
			add { AddPreviewHandler(SelectAllTablesKey, value); }
			remove { RemovePreviewHandler(SelectAllTablesKey, value); }
		}

		/// <summary>
		/// Forwards caller-supplied RoutedEventArgs as they are.
		/// </summary>
		public static void OnSelectAllTables(object sender, RoutedEventArgs e)
		{
			RaiseEvent(SelectAllTablesKey, "SelectAllTables", sender, e);
		}

		public static void OnSelectAllTables(object sender)
		{
			RaiseEvent(SelectAllTablesKey, "SelectAllTables", sender, RoutedEventArgsEmpty);
		}

		#endregion

		#region ColorTableClick

		/// <summary>
		/// Plain routed-args event keyed by ColorTableClickKey. Its internal preview twin below
		/// registers under the same key.
		/// </summary>
		public static event EventHandler<RoutedEventArgs> ColorTableClick
		{
			add { AddHandler(ColorTableClickKey, value); }
			remove { RemoveHandler(ColorTableClickKey, value); }
		}

		internal static event EventHandler<RoutedEventArgs> PreviewColorTableClick
		{
			add { AddPreviewHandler(ColorTableClickKey, value); }
			remove { RemovePreviewHandler(ColorTableClickKey, value); }
		}

		public static void OnColorTableClick(object sender, RoutedEventArgs e)
		{
			RaiseEvent(ColorTableClickKey, "ColorTableClick", sender, e);
		}

		/// <summary>
		/// Raises with RoutedEventArgsEmpty, for callers that have no routed args of their own.
		/// </summary>
		public static void OnColorTableClick(object sender)
		{
			RaiseEvent(ColorTableClickKey, "ColorTableClick", sender, RoutedEventArgsEmpty);
		}

		#endregion

		#region CompleteTablesSelection

		/// <summary>
		/// Plain routed-args event under CompleteTablesSelectionKey. The selected tables are not
		/// part of the arguments.
		/// </summary>
		public static event EventHandler<RoutedEventArgs> CompleteTablesSelection
		{
			add { AddHandler(CompleteTablesSelectionKey, value); }
			remove { RemoveHandler(CompleteTablesSelectionKey, value); }
		}

		internal static event EventHandler<RoutedEventArgs> PreviewCompleteTablesSelection
		{
			add { AddPreviewHandler(CompleteTablesSelectionKey, value); }
			remove { RemovePreviewHandler(CompleteTablesSelectionKey, value); }
		}

		/// <summary>
		/// Forwards e to RaiseEvent with the CompleteTablesSelection name literal, which must stay
		/// equal to the event name.
		/// </summary>
		public static void OnCompleteTablesSelection(object sender, RoutedEventArgs e)
		{
			RaiseEvent(CompleteTablesSelectionKey, "CompleteTablesSelection", sender, e);
		}

		public static void OnCompleteTablesSelection(object sender)
		{
			RaiseEvent(CompleteTablesSelectionKey, "CompleteTablesSelection", sender, RoutedEventArgsEmpty);
		}

		#endregion

		#region TableMouseHold

		/// <summary>
		/// Carries an ITableModel. TableTouchHold below has the same shape but is registered under
		/// its own key field, TableTouchHoldKey.
		/// </summary>
		public static event EventHandler<ModelEventArgs<ITableModel>> TableMouseHold
		{
			add { AddHandler(TableMouseHoldKey, value); }
			remove { RemoveHandler(TableMouseHoldKey, value); }
		}

		internal static event EventHandler<ModelEventArgs<ITableModel>> PreviewTableMouseHold
		{
			add { AddPreviewHandler(TableMouseHoldKey, value); }
			remove { RemovePreviewHandler(TableMouseHoldKey, value); }
		}

		/// <summary>
		/// Wraps the table in a fresh ModelEventArgs&lt;ITableModel&gt; before raising.
		/// </summary>
		public static void OnTableMouseHold(object sender, ITableModel e)
		{
			RaiseEvent(TableMouseHoldKey, "TableMouseHold", sender, new ModelEventArgs<ITableModel>(e));
		}

		public static void OnTableMouseHold(object sender, RoutedEventArgs e)
		{
			// RaiseRoutedEvent<ITableModel> receives the routed args together with the model type
			// the subscribers expect.
			RaiseRoutedEvent<ITableModel>(TableMouseHoldKey, "TableMouseHold", sender, e);
		}

		public static void OnTableMouseHold(object sender)
		{
			// Uses RoutedEventArgsEmpty, so this path supplies no ITableModel.
			RaiseEvent(TableMouseHoldKey, "TableMouseHold", sender, RoutedEventArgsEmpty);
		}

		#endregion

		#region TableTouchHold

		/// <summary>
		/// Touch counterpart of TableMouseHold, keyed by TableTouchHoldKey, with the same three
		/// raise overloads.
		/// </summary>
		public static event EventHandler<ModelEventArgs<ITableModel>> TableTouchHold
		{
			add { AddHandler(TableTouchHoldKey, value); }
			remove { RemoveHandler(TableTouchHoldKey, value); }
		}

		internal static event EventHandler<ModelEventArgs<ITableModel>> PreviewTableTouchHold
		{
			add { AddPreviewHandler(TableTouchHoldKey, value); }
			remove { RemovePreviewHandler(TableTouchHoldKey, value); }
		}

		public static void OnTableTouchHold(object sender, ITableModel e)
		{
			RaiseEvent(TableTouchHoldKey, "TableTouchHold", sender, new ModelEventArgs<ITableModel>(e));
		}

		public static void OnTableTouchHold(object sender, RoutedEventArgs e)
		{
			// Routed-args form, typed to ITableModel like the mouse variant.
			RaiseRoutedEvent<ITableModel>(TableTouchHoldKey, "TableTouchHold", sender, e);
		}

		public static void OnTableTouchHold(object sender)
		{
			RaiseEvent(TableTouchHoldKey, "TableTouchHold", sender, RoutedEventArgsEmpty);
		}

		#endregion

		#region ChooseAnotherAlertedOrder

		/// <summary>
		/// Carries an IOpenedOrderInfoModel, the same payload type as AllWaiterOrdersOrderClick but
		/// under ChooseAnotherAlertedOrderKey.
		/// </summary>
		public static event EventHandler<ModelEventArgs<IOpenedOrderInfoModel>> ChooseAnotherAlertedOrder
		{
			add { AddHandler(ChooseAnotherAlertedOrderKey, value); }
			remove { RemoveHandler(ChooseAnotherAlertedOrderKey, value); }
		}

		internal static event EventHandler<ModelEventArgs<IOpenedOrderInfoModel>> PreviewChooseAnotherAlertedOrder
		{
			add { AddPreviewHandler(ChooseAnotherAlertedOrderKey, value); }
			remove { RemovePreviewHandler(ChooseAnotherAlertedOrderKey, value); }
		}

		public static void OnChooseAnotherAlertedOrder(object sender, IOpenedOrderInfoModel e)
		{
			// Wraps the order in ModelEventArgs<IOpenedOrderInfoModel> under the
			// ChooseAnotherAlertedOrder name.
			RaiseEvent(ChooseAnotherAlertedOrderKey, "ChooseAnotherAlertedOrder", sender, new ModelEventArgs<IOpenedOrderInfoModel>(e));
		}

		public static void OnChooseAnotherAlertedOrder(object sender, RoutedEventArgs e)
		{
			RaiseRoutedEvent<IOpenedOrderInfoModel>(ChooseAnotherAlertedOrderKey, "ChooseAnotherAlertedOrder", sender, e);
		}

		public static void OnChooseAnotherAlertedOrder(object sender)
		{
			// Sender-only form: no order model reaches subscribers.
			RaiseEvent(ChooseAnotherAlertedOrderKey, "ChooseAnotherAlertedOrder", sender, RoutedEventArgsEmpty);
		}

		#endregion

		#region ResetLastChangeTimeByWaiter

		/// <summary>
		/// Payload is an IAlertModel, not an order or table model, wrapped in
		/// ModelEventArgs&lt;IAlertModel&gt;.
		/// </summary>
		public static event EventHandler<ModelEventArgs<IAlertModel>> ResetLastChangeTimeByWaiter
		{
			add { AddHandler(ResetLastChangeTimeByWaiterKey, value); }
			remove { RemoveHandler(ResetLastChangeTimeByWaiterKey, value); }
		}

		internal static event EventHandler<ModelEventArgs<IAlertModel>> PreviewResetLastChangeTimeByWaiter
		{
			add { AddPreviewHandler(ResetLastChangeTimeByWaiterKey, value); }
			remove { RemovePreviewHandler(ResetLastChangeTimeByWaiterKey, value); }
		}

		public static void OnResetLastChangeTimeByWaiter(object sender, IAlertModel e)
		{
			// Builds a new ModelEventArgs<IAlertModel> around the alert on every call.
			RaiseEvent(ResetLastChangeTimeByWaiterKey, "ResetLastChangeTimeByWaiter", sender, new ModelEventArgs<IAlertModel>(e));
		}

		public static void OnResetLastChangeTimeByWaiter(object sender, RoutedEventArgs e)
		{
			// The type argument IAlertModel must match the event's ModelEventArgs type declared
			// above.
			RaiseRoutedEvent<IAlertModel>(ResetLastChangeTimeByWaiterKey, "ResetLastChangeTimeByWaiter", sender, e);
		}

		public static void OnResetLastChangeTimeByWaiter(object sender)
		{
			RaiseEvent(ResetLastChangeTimeByWaiterKey, "ResetLastChangeTimeByWaiter", sender, RoutedEventArgsEmpty);
		}

		#endregion

		#region SplitItem

		/// <summary>
		/// Plain routed-args event under SplitItemKey. The item to split is not carried in the
		/// arguments.
		/// </summary>
		public static event EventHandler<RoutedEventArgs> SplitItem
		{
			add { AddHandler(SplitItemKey, value); }
			remove { RemoveHandler(SplitItemKey, value); }
		}

		internal static event EventHandler<RoutedEventArgs> PreviewSplitItem
		{
			add { AddPreviewHandler(SplitItemKey, value); }
			remove { RemovePreviewHandler(SplitItemKey, value); }
		}

		/// <summary>
		/// Forwards e unchanged.
		/// </summary>
		public static void OnSplitItem(object sender, RoutedEventArgs e)
		{
			RaiseEvent(SplitItemKey, "SplitItem", sender, e);
		}

		public static void OnSplitItem(object sender)
		{
			RaiseEvent(SplitItemKey, "SplitItem", sender, RoutedEventArgsEmpty);
		}

		#endregion

		#region OrderItemMinus

		/// <summary>
		/// OrderItemMinus, OrderItemPlus, OrderItemDelete, OrderItemDeleteByCode and
		/// OrderItemQuantityChange all use plain RoutedEventArgs with their own key fields and the
		/// two-overload raise pattern.
		/// </summary>
		public static event EventHandler<RoutedEventArgs> OrderItemMinus
		{
			add { AddHandler(OrderItemMinusKey, value); }
			remove { RemoveHandler(OrderItemMinusKey, value); }
		}

		internal static event EventHandler<RoutedEventArgs> PreviewOrderItemMinus
		{
			add { AddPreviewHandler(OrderItemMinusKey, value); }
			remove { RemovePreviewHandler(OrderItemMinusKey, value); }
		}

		public static void OnOrderItemMinus(object sender, RoutedEventArgs e)
		{
			// Forwards e to RaiseEvent under OrderItemMinusKey.
			RaiseEvent(OrderItemMinusKey, "OrderItemMinus", sender, e);
		}

		public static void OnOrderItemMinus(object sender)
		{
			RaiseEvent(OrderItemMinusKey, "OrderItemMinus", sender, RoutedEventArgsEmpty);
		}

		#endregion

		#region OrderItemPlus

		/// <summary>
		/// Plain routed-args event keyed by OrderItemPlusKey.
		/// </summary>
		public static event EventHandler<RoutedEventArgs> OrderItemPlus
		{
			add { AddHandler(OrderItemPlusKey, value); }
			remove { RemoveHandler(OrderItemPlusKey, value); }
		}

		internal static event EventHandler<RoutedEventArgs> PreviewOrderItemPlus
		{
			add { AddPreviewHandler(OrderItemPlusKey, value); }
			remove { RemovePreviewHandler(OrderItemPlusKey, value); }
		}

		public static void OnOrderItemPlus(object sender, RoutedEventArgs e)
		{
			RaiseEvent(OrderItemPlusKey, "OrderItemPlus", sender, e);
		}

		public static void OnOrderItemPlus(object sender)
		{
			RaiseEvent(OrderItemPlusKey, "OrderItemPlus", sender, RoutedEventArgsEmpty);
		}

		#endregion

		#region OrderItemDelete

		/// <summary>
		/// Plain routed-args event keyed by OrderItemDeleteKey.
		/// </summary>
		public static event EventHandler<RoutedEventArgs> OrderItemDelete
		{
			add { AddHandler(OrderItemDeleteKey, value); }
			remove { RemoveHandler(OrderItemDeleteKey, value); }
		}

		internal static event EventHandler<RoutedEventArgs> PreviewOrderItemDelete
		{
			add { AddPreviewHandler(OrderItemDeleteKey, value); }
			remove { RemovePreviewHandler(OrderItemDeleteKey, value); }
		}

		public static void OnOrderItemDelete(object sender, RoutedEventArgs e)
		{
			RaiseEvent(OrderItemDeleteKey, "OrderItemDelete", sender, e);
		}

		public static void OnOrderItemDelete(object sender)
		{
			RaiseEvent(OrderItemDeleteKey, "OrderItemDelete", sender, RoutedEventArgsEmpty);
		}

		#endregion

		#region OrderItemDeleteByCode

		/// <summary>
		/// Separate key from OrderItemDelete, so the two delete events are subscribed to
		/// independently.
		/// </summary>
		public static event EventHandler<RoutedEventArgs> OrderItemDeleteByCode
		{
			add { AddHandler(OrderItemDeleteByCodeKey, value); }
			remove { RemoveHandler(OrderItemDeleteByCodeKey, value); }
		}

		internal static event EventHandler<RoutedEventArgs> PreviewOrderItemDeleteByCode
		{
			add { AddPreviewHandler(OrderItemDeleteByCodeKey, value); }
			remove { RemovePreviewHandler(OrderItemDeleteByCodeKey, value); }
		}

		public static void OnOrderItemDeleteByCode(object sender, RoutedEventArgs e)
		{
			// Forwards e under OrderItemDeleteByCodeKey with the matching name literal.
			RaiseEvent(OrderItemDeleteByCodeKey, "OrderItemDeleteByCode", sender, e);
		}

		public static void OnOrderItemDeleteByCode(object sender)
		{
			RaiseEvent(OrderItemDeleteByCodeKey, "OrderItemDeleteByCode", sender, RoutedEventArgsEmpty);
		}

		#endregion

		#region OrderItemQuantityChange

		/// <summary>
		/// Plain routed-args event under OrderItemQuantityChangeKey. The new quantity is not part
		/// of the arguments.
		/// </summary>
		public static event EventHandler<RoutedEventArgs> OrderItemQuantityChange
		{
			add { AddHandler(OrderItemQuantityChangeKey, value); }
			remove { RemoveHandler(OrderItemQuantityChangeKey, value); }
		}

		internal static event EventHandler<RoutedEventArgs> PreviewOrderItemQuantityChange
		{
			add { AddPreviewHandler(OrderItemQuantityChangeKey, value); }
			remove { RemovePreviewHandler(OrderItemQuantityChangeKey, value); }
		}

		public static void OnOrderItemQuantityChange(object sender, RoutedEventArgs e)
		{
			RaiseEvent(OrderItemQuantityChangeKey, "OrderItemQuantityChange", sender, e);
		}

		public static void OnOrderItemQuantityChange(object sender)
		{
			RaiseEvent(OrderItemQuantityChangeKey, "OrderItemQuantityChange", sender, RoutedEventArgsEmpty);
		}

		#endregion

		#region OrderItemSelectCourse

		/// <summary>
		/// Payload is a plain int, not a model interface, which shows ModelEventArgs&lt;T&gt; is
		/// used with value types too.
		/// </summary>
		public static event EventHandler<ModelEventArgs<int>> OrderItemSelectCourse
		{
			add { AddHandler(OrderItemSelectCourseKey, value); }
			remove { RemoveHandler(OrderItemSelectCourseKey, value); }
		}

		internal static event EventHandler<ModelEventArgs<int>> PreviewOrderItemSelectCourse
		{
			add { AddPreviewHandler(OrderItemSelectCourseKey, value); }
			remove { RemovePreviewHandler(OrderItemSelectCourseKey, value); }
		}

		public static void OnOrderItemSelectCourse(object sender, int e)
		{
			// Example: OnOrderItemSelectCourse(this, 2) raises with a new ModelEventArgs<int>
			// built from 2.
			RaiseEvent(OrderItemSelectCourseKey, "OrderItemSelectCourse", sender, new ModelEventArgs<int>(e));
		}

		public static void OnOrderItemSelectCourse(object sender, RoutedEventArgs e)
		{
			// Passes int as the type argument so RaiseRoutedEvent works with the int payload type.
			RaiseRoutedEvent<int>(OrderItemSelectCourseKey, "OrderItemSelectCourse", sender, e);
		}

		public static void OnOrderItemSelectCourse(object sender)
		{
			// Sender-only form sends RoutedEventArgsEmpty, so no course number is supplied on this
			// path.
			RaiseEvent(OrderItemSelectCourseKey, "OrderItemSelectCourse", sender, RoutedEventArgsEmpty);
		}

		#endregion

		#region OrderItemServed

		/// <summary>
		/// Carries the IOrderItemModel that was served. OrderItemUnServed below has the same
		/// payload type under its own key.
		/// </summary>
		public static event EventHandler<ModelEventArgs<IOrderItemModel>> OrderItemServed
		{
			add { AddHandler(OrderItemServedKey, value); }
			remove { RemoveHandler(OrderItemServedKey, value); }
		}

		internal static event EventHandler<ModelEventArgs<IOrderItemModel>> PreviewOrderItemServed
		{
			add { AddPreviewHandler(OrderItemServedKey, value); }
			remove { RemovePreviewHandler(OrderItemServedKey, value); }
		}

		public static void OnOrderItemServed(object sender, IOrderItemModel e)
		{
			// Wraps the item in ModelEventArgs<IOrderItemModel> under the OrderItemServed name.
			RaiseEvent(OrderItemServedKey, "OrderItemServed", sender, new ModelEventArgs<IOrderItemModel>(e));
		}

		public static void OnOrderItemServed(object sender, RoutedEventArgs e)
		{
			RaiseRoutedEvent<IOrderItemModel>(OrderItemServedKey, "OrderItemServed", sender, e);
		}

		public static void OnOrderItemServed(object sender)
		{
			RaiseEvent(OrderItemServedKey, "OrderItemServed", sender, RoutedEventArgsEmpty);
		}

		#endregion

		#region OrderItemUnServed

		/// <summary>
		/// Counterpart of OrderItemServed, keyed by OrderItemUnServedKey.
		/// </summary>
		public static event EventHandler<ModelEventArgs<IOrderItemModel>> OrderItemUnServed
		{
			add { AddHandler(OrderItemUnServedKey, value); }
			remove { RemoveHandler(OrderItemUnServedKey, value); }
		}

		internal static event EventHandler<ModelEventArgs<IOrderItemModel>> PreviewOrderItemUnServed
		{
			add { AddPreviewHandler(OrderItemUnServedKey, value); }
			remove { RemovePreviewHandler(OrderItemUnServedKey, value); }
		}

		public static void OnOrderItemUnServed(object sender, IOrderItemModel e)
		{
			// Wraps the item in a new ModelEventArgs<IOrderItemModel> under the OrderItemUnServed
			// name.
			RaiseEvent(OrderItemUnServedKey, "OrderItemUnServed", sender, new ModelEventArgs<IOrderItemModel>(e));
		}

		public static void OnOrderItemUnServed(object sender, RoutedEventArgs e)
		{
			RaiseRoutedEvent<IOrderItemModel>(OrderItemUnServedKey, "OrderItemUnServed", sender, e);
		}

		public static void OnOrderItemUnServed(object sender)
		{
			RaiseEvent(OrderItemUnServedKey, "OrderItemUnServed", sender, RoutedEventArgsEmpty);
		}

		#endregion

		#region ShowOrderItemTooltip

		/// <summary>
		/// Carries the IOrderItemModel whose tooltip is requested, under ShowOrderItemTooltipKey.
		/// </summary>
		public static event EventHandler<ModelEventArgs<IOrderItemModel>> ShowOrderItemTooltip
		{
			add { AddHandler(ShowOrderItemTooltipKey, value); }
			remove { RemoveHandler(ShowOrderItemTooltipKey, value); }
		}

		internal static event EventHandler<ModelEventArgs<IOrderItemModel>> PreviewShowOrderItemTooltip
		{
			add { AddPreviewHandler(ShowOrderItemTooltipKey, value); }
			remove { RemovePreviewHandler(ShowOrderItemTooltipKey, value); }
		}

		public static void OnShowOrderItemTooltip(object sender, IOrderItemModel e)
		{
			RaiseEvent(ShowOrderItemTooltipKey, "ShowOrderItemTooltip", sender, new ModelEventArgs<IOrderItemModel>(e));
		}

		public static void OnShowOrderItemTooltip(object sender, RoutedEventArgs e)
		{
			// Routed-args form, typed to IOrderItemModel.
			RaiseRoutedEvent<IOrderItemModel>(ShowOrderItemTooltipKey, "ShowOrderItemTooltip", sender, e);
		}

		public static void OnShowOrderItemTooltip(object sender)
		{
			RaiseEvent(ShowOrderItemTooltipKey, "ShowOrderItemTooltip", sender, RoutedEventArgsEmpty);
		}

		#endregion

		#region GroupModifierPartPlus

		/// <summary>
		/// Payload is an IOrderItemChildModifierProxy rather than the order item itself.
		/// </summary>
		public static event EventHandler<ModelEventArgs<IOrderItemChildModifierProxy>> GroupModifierPartPlus
		{
			add { AddHandler(GroupModifierPartPlusKey, value); }
			remove { RemoveHandler(GroupModifierPartPlusKey, value); }
		}

		internal static event EventHandler<ModelEventArgs<IOrderItemChildModifierProxy>> PreviewGroupModifierPartPlus
		{
			add { AddPreviewHandler(GroupModifierPartPlusKey, value); }
			remove { RemovePreviewHandler(GroupModifierPartPlusKey, value); }
		}

		public static void OnGroupModifierPartPlus(object sender, IOrderItemChildModifierProxy e)
		{
			// Wraps the proxy in ModelEventArgs<IOrderItemChildModifierProxy> before raising.
			RaiseEvent(GroupModifierPartPlusKey, "GroupModifierPartPlus", sender, new ModelEventArgs<IOrderItemChildModifierProxy>(e));
		}

		public static void OnGroupModifierPartPlus(object sender, RoutedEventArgs e)
		{
			RaiseRoutedEvent<IOrderItemChildModifierProxy>(GroupModifierPartPlusKey, "GroupModifierPartPlus", sender, e);
		}

		public static void OnGroupModifierPartPlus(object sender)
		{
			RaiseEvent(GroupModifierPartPlusKey, "GroupModifierPartPlus", sender, RoutedEventArgsEmpty);
		}

		#endregion

		#region GroupModifierPartMinus

		/// <summary>
		/// Raises under GroupModifierPartMinusKey with the proxy wrapped in ModelEventArgs. This
		/// region declares only this model-taking overload, with no event accessors and no
		/// routed-args or sender-only forms beside it.
		/// </summary>
		public static void OnGroupModifierPartMinus(object sender, IOrderItemChildModifierProxy e)
		{
			RaiseEvent(GroupModifierPartMinusKey, "GroupModifierPartMinus", sender, new ModelEventArgs<IOrderItemChildModifierProxy>(e));
		}

		#endregion
	}
}
