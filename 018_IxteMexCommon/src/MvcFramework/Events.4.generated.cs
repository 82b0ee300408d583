/*
 * Lets views and controllers raise and subscribe to named application events, such as kitchen item
 * clicks, scrolling and screen switches, through one static class. Each event has a key constant
 * that ties its raising methods, its public event accessor and its internal Preview accessor to
 * the same registration. The On... methods are the raise side: they pass the key, the event name
 * as a string literal, the sender and an argument object to RaiseEvent or RaiseRoutedEvent. The
 * add and remove accessors are the subscribe side and forward to AddHandler, RemoveHandler,
 * AddPreviewHandler or RemovePreviewHandler with that same key. Overloads differ only in the
 * argument object they hand on.
 */
using System;
using System.Windows;

namespace IxteMex.Common.MVCFramework
{
    /// <summary>
    /// Set of predefined callbacks.
    /// </summary>
	public static partial class Events
	{
		/// <summary>
		/// This event has a single raise overload, taking only the sender, so callers cannot supply
		/// their own arguments. RoutedEventArgsEmpty is passed in their place.
		/// </summary>
		public static void OnShowProductAssemblyChart(object sender)
		{
			// The name literal is typed separately from the event member, so renaming the event
			// does not change this string.
			RaiseEvent<RoutedEventArgs>(ShowProductAssemblyChartKey, "ShowProductAssemblyChart", sender, RoutedEventArgsEmpty);
		}

        /// <summary>
        /// The accessors do not store handlers in a compiler-generated delegate field. They hand
        /// each subscription to AddHandler or RemoveHandler under ShowProductAssemblyChartKey, so
        /// the subscription state lives wherever that key is registered. To unsubscribe, pass the
        /// same delegate that was added.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ShowProductAssemblyChart 
        {
            add { AddHandler(ShowProductAssemblyChartKey, value); }
            remove { RemoveHandler(ShowProductAssemblyChartKey, value); }
        }

		/// <summary>
		/// This internal Preview accessor uses the same key as the public event, but goes through
		/// AddPreviewHandler and RemovePreviewHandler. Preview and normal subscribers therefore
		/// share one key and are kept apart only by which helper registers them.
		/// </summary>
		internal static event EventHandler<RoutedEventArgs> PreviewShowProductAssemblyChart
		{
			add { AddPreviewHandler(ShowProductAssemblyChartKey, value); }
			remove { RemovePreviewHandler(ShowProductAssemblyChartKey, value); }
		}
		/// <summary>
		/// This overload passes the caller's RoutedEventArgs on unchanged. For plain events like
		/// this one, both overloads call RaiseEvent&lt;RoutedEventArgs&gt;.
		/// </summary>
		public static void OnShowKitchenProductsFilterEditPopup(object sender, RoutedEventArgs e)
		{
			RaiseEvent<RoutedEventArgs>(ShowKitchenProductsFilterEditPopupKey, "ShowKitchenProductsFilterEditPopup", sender, e);
		}
		/// <summary>
		/// This sender-only form is the same raise as the overload above, with RoutedEventArgsEmpty
		/// used as the argument.
		/// </summary>
		public static void OnShowKitchenProductsFilterEditPopup(object sender)
		{
			RaiseEvent<RoutedEventArgs>(ShowKitchenProductsFilterEditPopupKey, "ShowKitchenProductsFilterEditPopup", sender, RoutedEventArgsEmpty);
		}

        public static event EventHandler<RoutedEventArgs> ShowKitchenProductsFilterEditPopup 
        {
            add { AddHandler(ShowKitchenProductsFilterEditPopupKey, value); }
            remove { RemoveHandler(ShowKitchenProductsFilterEditPopupKey, value); }
        }

		internal static event EventHandler<RoutedEventArgs> PreviewShowKitchenProductsFilterEditPopup
		{
			add { AddPreviewHandler(ShowKitchenProductsFilterEditPopupKey, value); }
			remove { RemovePreviewHandler(ShowKitchenProductsFilterEditPopupKey, value); }
		}
		/// <summary>
		/// This model overload wraps the item in a new
		/// ModelEventArgs&lt;IKitchenBlockOrderItemModel&gt; before raising, which matches the
		/// argument type the public event's handlers expect. Every call builds its own wrapper.
		/// </summary>
		public static void OnShowKitchenProductActionsPopup(object sender, IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen.IKitchenBlockOrderItemModel e)
		{
			RaiseEvent<IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen.IKitchenBlockOrderItemModel>(ShowKitchenProductActionsPopupKey, "ShowKitchenProductActionsPopup", sender, new ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen.IKitchenBlockOrderItemModel>(e));
		}
		/// <summary>
		/// With a caller-built RoutedEventArgs, this overload goes through RaiseRoutedEvent with
		/// the model type as the type argument, not RaiseEvent&lt;RoutedEventArgs&gt;. So the same
		/// key is raised by a different helper depending on which overload is chosen.
		/// </summary>
		public static void OnShowKitchenProductActionsPopup(object sender, RoutedEventArgs e)
		{
			RaiseRoutedEvent<IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen.IKitchenBlockOrderItemModel>(ShowKitchenProductActionsPopupKey, "ShowKitchenProductActionsPopup", sender, e);
		}
		/// <summary>
		/// The sender-only overload raises with RaiseEvent&lt;RoutedEventArgs&gt; and
		/// RoutedEventArgsEmpty, the same call shape the plain events use. The public event's
		/// handlers, however, are declared for ModelEventArgs&lt;IKitchenBlockOrderItemModel&gt;.
		/// </summary>
		public static void OnShowKitchenProductActionsPopup(object sender)
		{
			RaiseEvent<RoutedEventArgs>(ShowKitchenProductActionsPopupKey, "ShowKitchenProductActionsPopup", sender, RoutedEventArgsEmpty);
		}

        /// <summary>
        /// Subscribers receive a ModelEventArgs wrapping the order item. Registration is routed by
        /// ShowKitchenProductActionsPopupKey, the key all three raise overloads above use.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen.IKitchenBlockOrderItemModel>> ShowKitchenProductActionsPopup 
        {
            add { AddHandler(ShowKitchenProductActionsPopupKey, value); }
            remove { RemoveHandler(ShowKitchenProductActionsPopupKey, value); }
        }

		/// <summary>
		/// This is the internal Preview side of the same key, typed with the same ModelEventArgs as
		/// the public event.
		/// </summary>
		internal static event EventHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen.IKitchenBlockOrderItemModel>> PreviewShowKitchenProductActionsPopup
		{
			add { AddPreviewHandler(ShowKitchenProductActionsPopupKey, value); }
			remove { RemovePreviewHandler(ShowKitchenProductActionsPopupKey, value); }
		}
		/// <summary>
		/// This event follows the same three-overload pattern as ShowKitchenProductActionsPopup:
		/// the model is wrapped in ModelEventArgs, a RoutedEventArgs goes to RaiseRoutedEvent, and
		/// a bare sender gets RoutedEventArgsEmpty. All three use KitchenProductItemClickKey.
		/// </summary>
		public static void OnKitchenProductItemClick(object sender, IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen.IKitchenBlockOrderItemModel e)
		{
			RaiseEvent<IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen.IKitchenBlockOrderItemModel>(KitchenProductItemClickKey, "KitchenProductItemClick", sender, new ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen.IKitchenBlockOrderItemModel>(e));
		}
		/// <summary>
		/// The caller's RoutedEventArgs is forwarded to RaiseRoutedEvent, typed with the order item
		/// model.
		/// </summary>
		public static void OnKitchenProductItemClick(object sender, RoutedEventArgs e)
		{
			RaiseRoutedEvent<IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen.IKitchenBlockOrderItemModel>(KitchenProductItemClickKey, "KitchenProductItemClick", sender, e);
		}
		public static void OnKitchenProductItemClick(object sender)
		{
			RaiseEvent<RoutedEventArgs>(KitchenProductItemClickKey, "KitchenProductItemClick", sender, RoutedEventArgsEmpty);
		}

        /// <summary>
        /// The public click subscription is keyed by KitchenProductItemClickKey. It is registered
        /// separately from the MouseUp event below, so subscribing to one does not deliver the
        /// other.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen.IKitchenBlockOrderItemModel>> KitchenProductItemClick 
        {
            add { AddHandler(KitchenProductItemClickKey, value); }
            remove { RemoveHandler(KitchenProductItemClickKey, value); }
        }

		/// <summary>
		/// Internal preview registration for item clicks; it uses the same key as the public event.
		/// </summary>
		internal static event EventHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen.IKitchenBlockOrderItemModel>> PreviewKitchenProductItemClick
		{
			add { AddPreviewHandler(KitchenProductItemClickKey, value); }
			remove { RemovePreviewHandler(KitchenProductItemClickKey, value); }
		}
		/// <summary>
		/// MouseUp on an order item uses its own key, KitchenProductItemMouseUpKey, and the same
		/// wrap-and-raise steps as the click overloads above.
		/// </summary>
		public static void OnKitchenProductItemMouseUp(object sender, IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen.IKitchenBlockOrderItemModel e)
		{
			RaiseEvent<IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen.IKitchenBlockOrderItemModel>(KitchenProductItemMouseUpKey, "KitchenProductItemMouseUp", sender, new ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen.IKitchenBlockOrderItemModel>(e));
		}
		public static void OnKitchenProductItemMouseUp(object sender, RoutedEventArgs e)
		{
			RaiseRoutedEvent<IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen.IKitchenBlockOrderItemModel>(KitchenProductItemMouseUpKey, "KitchenProductItemMouseUp", sender, e);
		}
		public static void OnKitchenProductItemMouseUp(object sender)
		{
			RaiseEvent<RoutedEventArgs>(KitchenProductItemMouseUpKey, "KitchenProductItemMouseUp", sender, RoutedEventArgsEmpty);
		}

        /// <summary>
        /// Handlers receive the order item wrapped in ModelEventArgs when raised through the model
        /// overload.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen.IKitchenBlockOrderItemModel>> KitchenProductItemMouseUp 
        {
            add { AddHandler(KitchenProductItemMouseUpKey, value); }
            remove { RemoveHandler(KitchenProductItemMouseUpKey, value); }
        }

		/// <summary>
		/// This is the preview counterpart of KitchenProductItemMouseUp, registered under the same
		/// key through AddPreviewHandler.
		/// </summary>
		internal static event EventHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen.IKitchenBlockOrderItemModel>> PreviewKitchenProductItemMouseUp
		{
			add { AddPreviewHandler(KitchenProductItemMouseUpKey, value); }
			remove { RemovePreviewHandler(KitchenProductItemMouseUpKey, value); }
		}
		/// <summary>
		/// This click on an item's amount is a separate event from a click on the item itself,
		/// because it uses KitchenProductItemAmountClickKey. The raise steps are the same as for
		/// the item click.
		/// </summary>
		public static void OnKitchenProductItemAmountClick(object sender, IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen.IKitchenBlockOrderItemModel e)
		{
			RaiseEvent<IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen.IKitchenBlockOrderItemModel>(KitchenProductItemAmountClickKey, "KitchenProductItemAmountClick", sender, new ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen.IKitchenBlockOrderItemModel>(e));
		}
		/// <summary>
		/// The caller's RoutedEventArgs goes through RaiseRoutedEvent with the order item model as
		/// the type argument.
		/// </summary>
		public static void OnKitchenProductItemAmountClick(object sender, RoutedEventArgs e)
		{
			RaiseRoutedEvent<IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen.IKitchenBlockOrderItemModel>(KitchenProductItemAmountClickKey, "KitchenProductItemAmountClick", sender, e);
		}
		public static void OnKitchenProductItemAmountClick(object sender)
		{
			RaiseEvent<RoutedEventArgs>(KitchenProductItemAmountClickKey, "KitchenProductItemAmountClick", sender, RoutedEventArgsEmpty);
		}

        /// <summary>
        /// The public amount-click event carries the same order item model type as the item click
        /// events.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen.IKitchenBlockOrderItemModel>> KitchenProductItemAmountClick 
        {
            add { AddHandler(KitchenProductItemAmountClickKey, value); }
            remove { RemoveHandler(KitchenProductItemAmountClickKey, value); }
        }

		/// <summary>
		/// This internal preview accessor shares KitchenProductItemAmountClickKey with the public
		/// event.
		/// </summary>
		internal static event EventHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen.IKitchenBlockOrderItemModel>> PreviewKitchenProductItemAmountClick
		{
			add { AddPreviewHandler(KitchenProductItemAmountClickKey, value); }
			remove { RemovePreviewHandler(KitchenProductItemAmountClickKey, value); }
		}
		/// <summary>
		/// MouseUp on the amount area has its own key, KitchenProductItemAmountMouseUpKey. The
		/// model overload wraps the item in a fresh ModelEventArgs.
		/// </summary>
		public static void OnKitchenProductItemAmountMouseUp(object sender, IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen.IKitchenBlockOrderItemModel e)
		{
			RaiseEvent<IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen.IKitchenBlockOrderItemModel>(KitchenProductItemAmountMouseUpKey, "KitchenProductItemAmountMouseUp", sender, new ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen.IKitchenBlockOrderItemModel>(e));
		}
		/// <summary>
		/// This routed overload forwards the caller's arguments to RaiseRoutedEvent under the
		/// amount MouseUp key.
		/// </summary>
		public static void OnKitchenProductItemAmountMouseUp(object sender, RoutedEventArgs e)
		{
			RaiseRoutedEvent<IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen.IKitchenBlockOrderItemModel>(KitchenProductItemAmountMouseUpKey, "KitchenProductItemAmountMouseUp", sender, e);
		}
		public static void OnKitchenProductItemAmountMouseUp(object sender)
		{
			RaiseEvent<RoutedEventArgs>(KitchenProductItemAmountMouseUpKey, "KitchenProductItemAmountMouseUp", sender, RoutedEventArgsEmpty);
		}

        /// <summary>
        /// Subscribers are registered under KitchenProductItemAmountMouseUpKey only, so they are
        /// not called for the other amount or item events.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen.IKitchenBlockOrderItemModel>> KitchenProductItemAmountMouseUp 
        {
            add { AddHandler(KitchenProductItemAmountMouseUpKey, value); }
            remove { RemoveHandler(KitchenProductItemAmountMouseUpKey, value); }
        }

		/// <summary>
		/// This is the preview registration for the amount MouseUp key, added and removed through
		/// the preview helpers.
		/// </summary>
		internal static event EventHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen.IKitchenBlockOrderItemModel>> PreviewKitchenProductItemAmountMouseUp
		{
			add { AddPreviewHandler(KitchenProductItemAmountMouseUpKey, value); }
			remove { RemovePreviewHandler(KitchenProductItemAmountMouseUpKey, value); }
		}
		/// <summary>
		/// Unlike the order item events above, the model here is IKitchenBlockCourseItemModel, and
		/// it is wrapped in ModelEventArgs of that type.
		/// </summary>
		public static void OnKitchenCourseItemClick(object sender, IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen.IKitchenBlockCourseItemModel e)
		{
			RaiseEvent<IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen.IKitchenBlockCourseItemModel>(KitchenCourseItemClickKey, "KitchenCourseItemClick", sender, new ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen.IKitchenBlockCourseItemModel>(e));
		}
		/// <summary>
		/// RaiseRoutedEvent is given IKitchenBlockCourseItemModel as its type argument, matching
		/// the model overload above.
		/// </summary>
		public static void OnKitchenCourseItemClick(object sender, RoutedEventArgs e)
		{
			RaiseRoutedEvent<IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen.IKitchenBlockCourseItemModel>(KitchenCourseItemClickKey, "KitchenCourseItemClick", sender, e);
		}
		public static void OnKitchenCourseItemClick(object sender)
		{
			RaiseEvent<RoutedEventArgs>(KitchenCourseItemClickKey, "KitchenCourseItemClick", sender, RoutedEventArgsEmpty);
		}

        /// <summary>
        /// Handlers are typed for ModelEventArgs&lt;IKitchenBlockCourseItemModel&gt;, not for the
        /// order item model used by the product item events.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen.IKitchenBlockCourseItemModel>> KitchenCourseItemClick 
        {
            add { AddHandler(KitchenCourseItemClickKey, value); }
            remove { RemoveHandler(KitchenCourseItemClickKey, value); }
        }

		/// <summary>
		/// This internal preview accessor uses KitchenCourseItemClickKey, the key of the public
		/// course click event.
		/// </summary>
		internal static event EventHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen.IKitchenBlockCourseItemModel>> PreviewKitchenCourseItemClick
		{
			add { AddPreviewHandler(KitchenCourseItemClickKey, value); }
			remove { RemovePreviewHandler(KitchenCourseItemClickKey, value); }
		}
		/// <summary>
		/// This is a plain event with no model overload: both overloads call
		/// RaiseEvent&lt;RoutedEventArgs&gt;, one with the caller's arguments and one with
		/// RoutedEventArgsEmpty.
		/// </summary>
		public static void OnResetKitchenDisplayScrollPosition(object sender, RoutedEventArgs e)
		{
			RaiseEvent<RoutedEventArgs>(ResetKitchenDisplayScrollPositionKey, "ResetKitchenDisplayScrollPosition", sender, e);
		}
		public static void OnResetKitchenDisplayScrollPosition(object sender)
		{
			RaiseEvent<RoutedEventArgs>(ResetKitchenDisplayScrollPositionKey, "ResetKitchenDisplayScrollPosition", sender, RoutedEventArgsEmpty);
		}

        /// <summary>
        /// Handlers take plain RoutedEventArgs and are stored under
        /// ResetKitchenDisplayScrollPositionKey.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ResetKitchenDisplayScrollPosition 
        {
            add { AddHandler(ResetKitchenDisplayScrollPositionKey, value); }
            remove { RemoveHandler(ResetKitchenDisplayScrollPositionKey, value); }
        }

		/// <summary>
		/// Preview subscribers for the scroll reset are registered under the same key through
		/// AddPreviewHandler.
		/// </summary>
		internal static event EventHandler<RoutedEventArgs> PreviewResetKitchenDisplayScrollPosition
		{
			add { AddPreviewHandler(ResetKitchenDisplayScrollPositionKey, value); }
			remove { RemovePreviewHandler(ResetKitchenDisplayScrollPositionKey, value); }
		}
		/// <summary>
		/// Scrolling down and scrolling up are two separate events with separate keys. A handler
		/// must subscribe to each direction it wants to receive.
		/// </summary>
		public static void OnScrollDownOnProductsByProductsScreen(object sender, RoutedEventArgs e)
		{
			RaiseEvent<RoutedEventArgs>(ScrollDownOnProductsByProductsScreenKey, "ScrollDownOnProductsByProductsScreen", sender, e);
		}
		public static void OnScrollDownOnProductsByProductsScreen(object sender)
		{
			RaiseEvent<RoutedEventArgs>(ScrollDownOnProductsByProductsScreenKey, "ScrollDownOnProductsByProductsScreen", sender, RoutedEventArgsEmpty);
		}

        /// <summary>
        /// This subscription is registered under ScrollDownOnProductsByProductsScreenKey only.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ScrollDownOnProductsByProductsScreen 
        {
            add { AddHandler(ScrollDownOnProductsByProductsScreenKey, value); }
            remove { RemoveHandler(ScrollDownOnProductsByProductsScreenKey, value); }
        }

		/// <summary>
		/// This is the internal preview accessor for the scroll-down key.
		/// </summary>
		internal static event EventHandler<RoutedEventArgs> PreviewScrollDownOnProductsByProductsScreen
		{
			add { AddPreviewHandler(ScrollDownOnProductsByProductsScreenKey, value); }
			remove { RemovePreviewHandler(ScrollDownOnProductsByProductsScreenKey, value); }
		}
		/// <summary>
		/// This mirrors the scroll-down overloads above, with ScrollUpOnProductsByProductsScreenKey
		/// and the name literal for the up direction.
		/// </summary>
		public static void OnScrollUpOnProductsByProductsScreen(object sender, RoutedEventArgs e)
		{
			RaiseEvent<RoutedEventArgs>(ScrollUpOnProductsByProductsScreenKey, "ScrollUpOnProductsByProductsScreen", sender, e);
		}
		public static void OnScrollUpOnProductsByProductsScreen(object sender)
		{
			RaiseEvent<RoutedEventArgs>(ScrollUpOnProductsByProductsScreenKey, "ScrollUpOnProductsByProductsScreen", sender, RoutedEventArgsEmpty);
		}

        /// <summary>
        /// Handlers receive plain RoutedEventArgs. With the sender-only overload, that is
        /// RoutedEventArgsEmpty.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ScrollUpOnProductsByProductsScreen 
        {
            add { AddHandler(ScrollUpOnProductsByProductsScreenKey, value); }
            remove { RemoveHandler(ScrollUpOnProductsByProductsScreenKey, value); }
        }

		/// <summary>
		/// This internal preview registration uses the scroll-up key.
		/// </summary>
		internal static event EventHandler<RoutedEventArgs> PreviewScrollUpOnProductsByProductsScreen
		{
			add { AddPreviewHandler(ScrollUpOnProductsByProductsScreenKey, value); }
			remove { RemovePreviewHandler(ScrollUpOnProductsByProductsScreenKey, value); }
		}
		/// <summary>
		/// This is one of three separate screen-switch events: by order, by serve and by products.
		/// Each has its own key and plain RoutedEventArgs.
		/// </summary>
		public static void OnShowKitchenProductsByOrderScreen(object sender, RoutedEventArgs e)
		{
			RaiseEvent<RoutedEventArgs>(ShowKitchenProductsByOrderScreenKey, "ShowKitchenProductsByOrderScreen", sender, e);
		}
		public static void OnShowKitchenProductsByOrderScreen(object sender)
		{
			RaiseEvent<RoutedEventArgs>(ShowKitchenProductsByOrderScreenKey, "ShowKitchenProductsByOrderScreen", sender, RoutedEventArgsEmpty);
		}

        /// <summary>
        /// Subscribers to this screen switch are stored under ShowKitchenProductsByOrderScreenKey.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ShowKitchenProductsByOrderScreen 
        {
            add { AddHandler(ShowKitchenProductsByOrderScreenKey, value); }
            remove { RemoveHandler(ShowKitchenProductsByOrderScreenKey, value); }
        }

		/// <summary>
		/// This preview accessor shares the by-order screen key.
		/// </summary>
		internal static event EventHandler<RoutedEventArgs> PreviewShowKitchenProductsByOrderScreen
		{
			add { AddPreviewHandler(ShowKitchenProductsByOrderScreenKey, value); }
			remove { RemovePreviewHandler(ShowKitchenProductsByOrderScreenKey, value); }
		}
		/// <summary>
		/// The by-serve screen switch follows the same two-overload plain pattern under its own
		/// key.
		/// </summary>
		public static void OnShowKitchenProductsByServeScreen(object sender, RoutedEventArgs e)
		{
			RaiseEvent<RoutedEventArgs>(ShowKitchenProductsByServeScreenKey, "ShowKitchenProductsByServeScreen", sender, e);
		}
		public static void OnShowKitchenProductsByServeScreen(object sender)
		{
			RaiseEvent<RoutedEventArgs>(ShowKitchenProductsByServeScreenKey, "ShowKitchenProductsByServeScreen", sender, RoutedEventArgsEmpty);
		}

        /// <summary>
        /// Handlers are registered under ShowKitchenProductsByServeScreenKey.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ShowKitchenProductsByServeScreen 
        {
            add { AddHandler(ShowKitchenProductsByServeScreenKey, value); }
            remove { RemoveHandler(ShowKitchenProductsByServeScreenKey, value); }
        }

		/// <summary>
		/// This internal preview registration uses the by-serve screen key.
		/// </summary>
		internal static event EventHandler<RoutedEventArgs> PreviewShowKitchenProductsByServeScreen
		{
			add { AddPreviewHandler(ShowKitchenProductsByServeScreenKey, value); }
			remove { RemovePreviewHandler(ShowKitchenProductsByServeScreenKey, value); }
		}
		/// <summary>
		/// The by-products screen switch is plain too: no model is carried, and only
		/// RoutedEventArgs reach the handlers.
		/// </summary>
		public static void OnShowKitchenProductsByProductsScreen(object sender, RoutedEventArgs e)
		{
			RaiseEvent<RoutedEventArgs>(ShowKitchenProductsByProductsScreenKey, "ShowKitchenProductsByProductsScreen", sender, e);
		}
		public static void OnShowKitchenProductsByProductsScreen(object sender)
		{
			RaiseEvent<RoutedEventArgs>(ShowKitchenProductsByProductsScreenKey, "ShowKitchenProductsByProductsScreen", sender, RoutedEventArgsEmpty);
		}

        /// <summary>
        /// This public subscription is keyed by ShowKitchenProductsByProductsScreenKey.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ShowKitchenProductsByProductsScreen 
        {
            add { AddHandler(ShowKitchenProductsByProductsScreenKey, value); }
            remove { RemoveHandler(ShowKitchenProductsByProductsScreenKey, value); }
        }

		/// <summary>
		/// This preview accessor uses the by-products screen key.
		/// </summary>
		internal static event EventHandler<RoutedEventArgs> PreviewShowKitchenProductsByProductsScreen
		{
			add { AddPreviewHandler(ShowKitchenProductsByProductsScreenKey, value); }
			remove { RemovePreviewHandler(ShowKitchenProductsByProductsScreenKey, value); }
		}
		/// <summary>
		/// The events from here on carry an IKitchenBlock, a whole block rather than a single item,
		/// wrapped in ModelEventArgs&lt;IKitchenBlock&gt;.
		/// </summary>
		public static void OnShowKitchenItemsGroupActionsPopup(object sender, IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen.IKitchenBlock e)
		{
			RaiseEvent<IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen.IKitchenBlock>(ShowKitchenItemsGroupActionsPopupKey, "ShowKitchenItemsGroupActionsPopup", sender, new ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen.IKitchenBlock>(e));
		}
		/// <summary>
		/// RaiseRoutedEvent is given IKitchenBlock as its type argument for the caller-supplied
		/// arguments.
		/// </summary>
		public static void OnShowKitchenItemsGroupActionsPopup(object sender, RoutedEventArgs e)
		{
			RaiseRoutedEvent<IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen.IKitchenBlock>(ShowKitchenItemsGroupActionsPopupKey, "ShowKitchenItemsGroupActionsPopup", sender, e);
		}
		public static void OnShowKitchenItemsGroupActionsPopup(object sender)
		{
			RaiseEvent<RoutedEventArgs>(ShowKitchenItemsGroupActionsPopupKey, "ShowKitchenItemsGroupActionsPopup", sender, RoutedEventArgsEmpty);
		}

        /// <summary>
        /// Handlers are typed for ModelEventArgs&lt;IKitchenBlock&gt; and stored under
        /// ShowKitchenItemsGroupActionsPopupKey.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen.IKitchenBlock>> ShowKitchenItemsGroupActionsPopup 
        {
            add { AddHandler(ShowKitchenItemsGroupActionsPopupKey, value); }
            remove { RemoveHandler(ShowKitchenItemsGroupActionsPopupKey, value); }
        }

		/// <summary>
		/// This internal preview accessor uses the same group actions key.
		/// </summary>
		internal static event EventHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen.IKitchenBlock>> PreviewShowKitchenItemsGroupActionsPopup
		{
			add { AddPreviewHandler(ShowKitchenItemsGroupActionsPopupKey, value); }
			remove { RemovePreviewHandler(ShowKitchenItemsGroupActionsPopupKey, value); }
		}
		/// <summary>
		/// The delivery comment popup event also wraps an IKitchenBlock, but under its own key, so
		/// it is raised independently of the group actions popup.
		/// </summary>
		public static void OnShowKitchenDeliveryCommentMessageBoxPopup(object sender, IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen.IKitchenBlock e)
		{
			RaiseEvent<IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen.IKitchenBlock>(ShowKitchenDeliveryCommentMessageBoxPopupKey, "ShowKitchenDeliveryCommentMessageBoxPopup", sender, new ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen.IKitchenBlock>(e));
		}
		/// <summary>
		/// This routed overload forwards the caller's arguments under
		/// ShowKitchenDeliveryCommentMessageBoxPopupKey.
		/// </summary>
		public static void OnShowKitchenDeliveryCommentMessageBoxPopup(object sender, RoutedEventArgs e)
		{
			RaiseRoutedEvent<IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen.IKitchenBlock>(ShowKitchenDeliveryCommentMessageBoxPopupKey, "ShowKitchenDeliveryCommentMessageBoxPopup", sender, e);
		}
		public static void OnShowKitchenDeliveryCommentMessageBoxPopup(object sender)
		{
			RaiseEvent<RoutedEventArgs>(ShowKitchenDeliveryCommentMessageBoxPopupKey, "ShowKitchenDeliveryCommentMessageBoxPopup", sender, RoutedEventArgsEmpty);
		}

        /// <summary>
        /// Subscribers receive the block wrapped in ModelEventArgs when raised through the model
        /// overload.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen.IKitchenBlock>> ShowKitchenDeliveryCommentMessageBoxPopup 
        {
            add { AddHandler(ShowKitchenDeliveryCommentMessageBoxPopupKey, value); }
            remove { RemoveHandler(ShowKitchenDeliveryCommentMessageBoxPopupKey, value); }
        }

		/// <summary>
		/// This preview registration uses the delivery comment key.
		/// </summary>
		internal static event EventHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen.IKitchenBlock>> PreviewShowKitchenDeliveryCommentMessageBoxPopup
		{
			add { AddPreviewHandler(ShowKitchenDeliveryCommentMessageBoxPopupKey, value); }
			remove { RemovePreviewHandler(ShowKitchenDeliveryCommentMessageBoxPopupKey, value); }
		}
		/// <summary>
		/// MouseUp on a group header carries the block itself, wrapped in
		/// ModelEventArgs&lt;IKitchenBlock&gt;.
		/// </summary>
		public static void OnKitchenItemsGroupHeaderMouseUp(object sender, IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen.IKitchenBlock e)
		{
			RaiseEvent<IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen.IKitchenBlock>(KitchenItemsGroupHeaderMouseUpKey, "KitchenItemsGroupHeaderMouseUp", sender, new ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen.IKitchenBlock>(e));
		}
		/// <summary>
		/// RaiseRoutedEvent is typed with IKitchenBlock for the header MouseUp key.
		/// </summary>
		public static void OnKitchenItemsGroupHeaderMouseUp(object sender, RoutedEventArgs e)
		{
			RaiseRoutedEvent<IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen.IKitchenBlock>(KitchenItemsGroupHeaderMouseUpKey, "KitchenItemsGroupHeaderMouseUp", sender, e);
		}
		public static void OnKitchenItemsGroupHeaderMouseUp(object sender)
		{
			RaiseEvent<RoutedEventArgs>(KitchenItemsGroupHeaderMouseUpKey, "KitchenItemsGroupHeaderMouseUp", sender, RoutedEventArgsEmpty);
		}

        /// <summary>
        /// This public event is keyed by KitchenItemsGroupHeaderMouseUpKey.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen.IKitchenBlock>> KitchenItemsGroupHeaderMouseUp 
        {
            add { AddHandler(KitchenItemsGroupHeaderMouseUpKey, value); }
            remove { RemoveHandler(KitchenItemsGroupHeaderMouseUpKey, value); }
        }

		/// <summary>
		/// This internal preview accessor uses the header MouseUp key.
		/// </summary>
		internal static event EventHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen.IKitchenBlock>> PreviewKitchenItemsGroupHeaderMouseUp
		{
			add { AddPreviewHandler(KitchenItemsGroupHeaderMouseUpKey, value); }
			remove { RemovePreviewHandler(KitchenItemsGroupHeaderMouseUpKey, value); }
		}
		/// <summary>
		/// The status filter switch is a plain event: both overloads use
		/// RaiseEvent&lt;RoutedEventArgs&gt;.
		/// </summary>
		public static void OnSwitchKitchenProductsStatusFilter(object sender, RoutedEventArgs e)
		{
			RaiseEvent<RoutedEventArgs>(SwitchKitchenProductsStatusFilterKey, "SwitchKitchenProductsStatusFilter", sender, e);
		}
		public static void OnSwitchKitchenProductsStatusFilter(object sender)
		{
			RaiseEvent<RoutedEventArgs>(SwitchKitchenProductsStatusFilterKey, "SwitchKitchenProductsStatusFilter", sender, RoutedEventArgsEmpty);
		}

        /// <summary>
        /// Handlers for the status filter switch are registered and removed only through AddHandler
        /// and RemoveHandler under SwitchKitchenProductsStatusFilterKey.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> SwitchKitchenProductsStatusFilter 
        {
            add { AddHandler(SwitchKitchenProductsStatusFilterKey, value); }
            remove { RemoveHandler(SwitchKitchenProductsStatusFilterKey, value); }
        }

	}
}
