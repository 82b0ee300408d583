/*
 * Declares part of the static Events class as a set of application-wide events, all built on one
 * pattern. Each event has raise overloads that forward to the shared RaiseEvent or
 * RaiseRoutedEvent helpers, a public event whose accessors register handlers under a per-event
 * key, and an internal Preview event that registers under the same key through the preview
 * helpers. Events that carry a model wrap it in ModelEventArgs<T> before raising, and the rest
 * carry only RoutedEventArgs. All calls for one event pass the same key field and the event's own
 * name as a string, so a raiser and a subscriber meet only through that shared key.
 */
namespace IxteMex.Common.Ui.MvcFramework
{
	using System;
	using System.Windows;
	
	public static partial class Events
	{
		/// <summary>
		/// Raises StopListPreviousSize with a stop-list amount model. The model is wrapped in a new
		/// ModelEventArgs, so each raise gets its own args object holding the same model reference.
		/// </summary>
		public static void OnStopListPreviousSize(object sender, IxteMex.Common.Ui.MvcFramework.ModelInterfaces.IStopListProductAmountEditModel e)
		{
			// The type argument is the bare model interface while the args object is
			// ModelEventArgs of it. The key, the name string and both types must stay in step with
			// the event declaration below.
			RaiseEvent<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.IStopListProductAmountEditModel>(StopListPreviousSizeKey, "StopListPreviousSize", sender, new ModelEventArgs<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.IStopListProductAmountEditModel>(e));
		}
		
		/// <summary>
		/// Overload for routed-event handlers such as a XAML Click binding. It passes the incoming
		/// RoutedEventArgs through RaiseRoutedEvent, with the model interface as its type argument
		/// and no model object of its own.
		/// </summary>
		public static void OnStopListPreviousSize(object sender, RoutedEventArgs e)
		{
			RaiseRoutedEvent<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.IStopListProductAmountEditModel>(StopListPreviousSizeKey, "StopListPreviousSize", sender, e);
		}
		
		/// <summary>
		/// Parameterless-args overload for callers with no model and no routed args. It raises
		/// under the same key with the shared RoutedEventArgsEmpty instance and RoutedEventArgs as
		/// the type argument, so no model is sent.
		/// </summary>
		public static void OnStopListPreviousSize(object sender)
		{
			RaiseEvent<RoutedEventArgs>(StopListPreviousSizeKey, "StopListPreviousSize", sender, RoutedEventArgsEmpty);
		}
		
		/// <summary>
		/// Public subscription point. Handlers receive ModelEventArgs carrying the stop-list model,
		/// and storage is keyed by StopListPreviousSizeKey rather than a delegate field of this
		/// class.
		/// </summary>
		public static event EventHandler<ModelEventArgs<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.IStopListProductAmountEditModel>> StopListPreviousSize
		{
			add
			{
				// The handler type is given explicitly here, while RemoveHandler below takes only
				// the key and the delegate.
				AddHandler<ModelEventArgs<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.IStopListProductAmountEditModel>>(StopListPreviousSizeKey, value);
			}
			remove
			{
				// Removal uses the same key as add. A handler added under another key is not
				// matched here.
				RemoveHandler(StopListPreviousSizeKey, value);
			}
		}
		
		/// <summary>
		/// Internal, so only code in this assembly can subscribe. It shares StopListPreviousSizeKey
		/// with the public event and is kept apart only by the preview helpers.
		/// </summary>
		internal static event EventHandler<ModelEventArgs<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.IStopListProductAmountEditModel>> PreviewStopListPreviousSize
		{
			add
			{
				AddPreviewHandler<ModelEventArgs<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.IStopListProductAmountEditModel>>(StopListPreviousSizeKey, value);
			}
			remove
			{
				RemovePreviewHandler(StopListPreviousSizeKey, value);
			}
		}
		
		/// <summary>
		/// Raises SearchItemEditButtonClick with a string search item model. For example,
		/// OnSearchItemEditButtonClick(view, item) sends new
		/// ModelEventArgs&lt;IStringSearchItemModel&gt;(item) under SearchItemEditButtonClickKey.
		/// </summary>
		public static void OnSearchItemEditButtonClick(object sender, IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Search.IStringSearchItemModel e)
		{
			RaiseEvent<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Search.IStringSearchItemModel>(SearchItemEditButtonClickKey, "SearchItemEditButtonClick", sender, new ModelEventArgs<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Search.IStringSearchItemModel>(e));
		}
		
		/// <summary>
		/// Routed overload. It forwards the caller's RoutedEventArgs unchanged and names
		/// IStringSearchItemModel as the type argument, so RaiseRoutedEvent receives no item.
		/// </summary>
		public static void OnSearchItemEditButtonClick(object sender, RoutedEventArgs e)
		{
			RaiseRoutedEvent<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Search.IStringSearchItemModel>(SearchItemEditButtonClickKey, "SearchItemEditButtonClick", sender, e);
		}
		
		/// <summary>
		/// Raises with RoutedEventArgsEmpty under the same key, so no search item reaches
		/// subscribers through this path.
		/// </summary>
		public static void OnSearchItemEditButtonClick(object sender)
		{
			RaiseEvent<RoutedEventArgs>(SearchItemEditButtonClickKey, "SearchItemEditButtonClick", sender, RoutedEventArgsEmpty);
		}
		
		/// <summary>
		/// Public event for the search item edit button, typed to ModelEventArgs of the string
		/// search item model.
		/// </summary>
		public static event EventHandler<ModelEventArgs<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Search.IStringSearchItemModel>> SearchItemEditButtonClick
		{
			add
			{
				AddHandler<ModelEventArgs<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Search.IStringSearchItemModel>>(SearchItemEditButtonClickKey, value);
			}
			remove
			{
				RemoveHandler(SearchItemEditButtonClickKey, value);
			}
		}
		
		/// <summary>
		/// Internal preview counterpart registered under SearchItemEditButtonClickKey, the same key
		/// the public event uses.
		/// </summary>
		internal static event EventHandler<ModelEventArgs<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Search.IStringSearchItemModel>> PreviewSearchItemEditButtonClick
		{
			add
			{
				AddPreviewHandler<ModelEventArgs<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Search.IStringSearchItemModel>>(SearchItemEditButtonClickKey, value);
			}
			remove
			{
				RemovePreviewHandler(SearchItemEditButtonClickKey, value);
			}
		}
		
		/// <summary>
		/// Raises PrintDeliveryStickersForRegularOrderAmount, wrapping the print-stickers model in
		/// a fresh ModelEventArgs before handing it to RaiseEvent.
		/// </summary>
		public static void OnPrintDeliveryStickersForRegularOrderAmount(object sender, IxteMex.Common.Ui.MvcFramework.ModelInterfaces.IPrintDeliveryStickersForRegularOrderModel e)
		{
			RaiseEvent<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.IPrintDeliveryStickersForRegularOrderModel>(PrintDeliveryStickersForRegularOrderAmountKey, "PrintDeliveryStickersForRegularOrderAmount", sender, new ModelEventArgs<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.IPrintDeliveryStickersForRegularOrderModel>(e));
		}
		
		/// <summary>
		/// Routed overload for this event. It passes the incoming args to RaiseRoutedEvent with the
		/// print-stickers model type as the type argument.
		/// </summary>
		public static void OnPrintDeliveryStickersForRegularOrderAmount(object sender, RoutedEventArgs e)
		{
			RaiseRoutedEvent<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.IPrintDeliveryStickersForRegularOrderModel>(PrintDeliveryStickersForRegularOrderAmountKey, "PrintDeliveryStickersForRegularOrderAmount", sender, e);
		}
		
		/// <summary>
		/// Overload without args, raised with RoutedEventArgsEmpty and RoutedEventArgs as the type
		/// argument.
		/// </summary>
		public static void OnPrintDeliveryStickersForRegularOrderAmount(object sender)
		{
			RaiseEvent<RoutedEventArgs>(PrintDeliveryStickersForRegularOrderAmountKey, "PrintDeliveryStickersForRegularOrderAmount", sender, RoutedEventArgsEmpty);
		}
		
		/// <summary>
		/// Public event. Subscribers get the print-stickers model inside ModelEventArgs, keyed by
		/// PrintDeliveryStickersForRegularOrderAmountKey.
		/// </summary>
		public static event EventHandler<ModelEventArgs<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.IPrintDeliveryStickersForRegularOrderModel>> PrintDeliveryStickersForRegularOrderAmount
		{
			add
			{
				AddHandler<ModelEventArgs<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.IPrintDeliveryStickersForRegularOrderModel>>(PrintDeliveryStickersForRegularOrderAmountKey, value);
			}
			remove
			{
				RemoveHandler(PrintDeliveryStickersForRegularOrderAmountKey, value);
			}
		}
		
		/// <summary>
		/// Internal preview registration for the print-stickers event, sharing its key with the
		/// public event above.
		/// </summary>
		internal static event EventHandler<ModelEventArgs<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.IPrintDeliveryStickersForRegularOrderModel>> PreviewPrintDeliveryStickersForRegularOrderAmount
		{
			add
			{
				AddPreviewHandler<ModelEventArgs<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.IPrintDeliveryStickersForRegularOrderModel>>(PrintDeliveryStickersForRegularOrderAmountKey, value);
			}
			remove
			{
				RemovePreviewHandler(PrintDeliveryStickersForRegularOrderAmountKey, value);
			}
		}
		
		/// <summary>
		/// AddDeliveryDefaultGuest carries no model, so both raise overloads use
		/// RaiseEvent&lt;RoutedEventArgs&gt; rather than RaiseRoutedEvent. This overload forwards
		/// the caller's args as given.
		/// </summary>
		public static void OnAddDeliveryDefaultGuest(object sender, RoutedEventArgs e)
		{
			RaiseEvent<RoutedEventArgs>(AddDeliveryDefaultGuestKey, "AddDeliveryDefaultGuest", sender, e);
		}
		
		/// <summary>
		/// Same event raised with the shared RoutedEventArgsEmpty for callers that have no args to
		/// pass.
		/// </summary>
		public static void OnAddDeliveryDefaultGuest(object sender)
		{
			RaiseEvent<RoutedEventArgs>(AddDeliveryDefaultGuestKey, "AddDeliveryDefaultGuest", sender, RoutedEventArgsEmpty);
		}
		
		/// <summary>
		/// Handlers are typed to plain RoutedEventArgs here, matching the
		/// RaiseEvent&lt;RoutedEventArgs&gt; calls above.
		/// </summary>
		public static event EventHandler<RoutedEventArgs> AddDeliveryDefaultGuest
		{
			add
			{
				AddHandler<RoutedEventArgs>(AddDeliveryDefaultGuestKey, value);
			}
			remove
			{
				RemoveHandler(AddDeliveryDefaultGuestKey, value);
			}
		}
		
		/// <summary>
		/// Internal preview subscription, stored under AddDeliveryDefaultGuestKey like the public
		/// event.
		/// </summary>
		internal static event EventHandler<RoutedEventArgs> PreviewAddDeliveryDefaultGuest
		{
			add
			{
				AddPreviewHandler<RoutedEventArgs>(AddDeliveryDefaultGuestKey, value);
			}
			remove
			{
				RemovePreviewHandler(AddDeliveryDefaultGuestKey, value);
			}
		}
		
		/// <summary>
		/// Raises CloseInputDiscountCardNumber with the caller's RoutedEventArgs through
		/// RaiseEvent, since this event has no model type.
		/// </summary>
		public static void OnCloseInputDiscountCardNumber(object sender, RoutedEventArgs e)
		{
			RaiseEvent<RoutedEventArgs>(CloseInputDiscountCardNumberKey, "CloseInputDiscountCardNumber", sender, e);
		}
		
		/// <summary>
		/// Raises the same event with RoutedEventArgsEmpty.
		/// </summary>
		public static void OnCloseInputDiscountCardNumber(object sender)
		{
			RaiseEvent<RoutedEventArgs>(CloseInputDiscountCardNumberKey, "CloseInputDiscountCardNumber", sender, RoutedEventArgsEmpty);
		}
		
		/// <summary>
		/// Public event with RoutedEventArgs handlers, registered under
		/// CloseInputDiscountCardNumberKey.
		/// </summary>
		public static event EventHandler<RoutedEventArgs> CloseInputDiscountCardNumber
		{
			add
			{
				AddHandler<RoutedEventArgs>(CloseInputDiscountCardNumberKey, value);
			}
			remove
			{
				RemoveHandler(CloseInputDiscountCardNumberKey, value);
			}
		}
		
		/// <summary>
		/// Internal preview event on the same key. It can be subscribed only from this assembly.
		/// </summary>
		internal static event EventHandler<RoutedEventArgs> PreviewCloseInputDiscountCardNumber
		{
			add
			{
				AddPreviewHandler<RoutedEventArgs>(CloseInputDiscountCardNumberKey, value);
			}
			remove
			{
				RemovePreviewHandler(CloseInputDiscountCardNumberKey, value);
			}
		}
		
		/// <summary>
		/// Raises SearchCustomerDiscountCard with the given RoutedEventArgs. There is no model, so
		/// subscribers get only the args and the sender.
		/// </summary>
		public static void OnSearchCustomerDiscountCard(object sender, RoutedEventArgs e)
		{
			RaiseEvent<RoutedEventArgs>(SearchCustomerDiscountCardKey, "SearchCustomerDiscountCard", sender, e);
		}
		
		/// <summary>
		/// Same event raised with the shared empty args instance.
		/// </summary>
		public static void OnSearchCustomerDiscountCard(object sender)
		{
			RaiseEvent<RoutedEventArgs>(SearchCustomerDiscountCardKey, "SearchCustomerDiscountCard", sender, RoutedEventArgsEmpty);
		}
		
		/// <summary>
		/// Public subscription for SearchCustomerDiscountCard, keyed by
		/// SearchCustomerDiscountCardKey.
		/// </summary>
		public static event EventHandler<RoutedEventArgs> SearchCustomerDiscountCard
		{
			add
			{
				AddHandler<RoutedEventArgs>(SearchCustomerDiscountCardKey, value);
			}
			remove
			{
				RemoveHandler(SearchCustomerDiscountCardKey, value);
			}
		}
		
		/// <summary>
		/// Internal preview counterpart that shares SearchCustomerDiscountCardKey.
		/// </summary>
		internal static event EventHandler<RoutedEventArgs> PreviewSearchCustomerDiscountCard
		{
			add
			{
				AddPreviewHandler<RoutedEventArgs>(SearchCustomerDiscountCardKey, value);
			}
			remove
			{
				RemovePreviewHandler(SearchCustomerDiscountCardKey, value);
			}
		}
		
		/// <summary>
		/// Raises NewCustomerDiscountCard with the caller's RoutedEventArgs.
		/// </summary>
		public static void OnNewCustomerDiscountCard(object sender, RoutedEventArgs e)
		{
			RaiseEvent<RoutedEventArgs>(NewCustomerDiscountCardKey, "NewCustomerDiscountCard", sender, e);
		}
		
		/// <summary>
		/// Raises NewCustomerDiscountCard with RoutedEventArgsEmpty when the caller has no args.
		/// </summary>
		public static void OnNewCustomerDiscountCard(object sender)
		{
			RaiseEvent<RoutedEventArgs>(NewCustomerDiscountCardKey, "NewCustomerDiscountCard", sender, RoutedEventArgsEmpty);
		}
		
		/// <summary>
		/// Public event whose handlers take RoutedEventArgs, stored under
		/// NewCustomerDiscountCardKey.
		/// </summary>
		public static event EventHandler<RoutedEventArgs> NewCustomerDiscountCard
		{
			add
			{
				AddHandler<RoutedEventArgs>(NewCustomerDiscountCardKey, value);
			}
			remove
			{
				RemoveHandler(NewCustomerDiscountCardKey, value);
			}
		}
		
		/// <summary>
		/// Internal preview registration for NewCustomerDiscountCard on the same key.
		/// </summary>
		internal static event EventHandler<RoutedEventArgs> PreviewNewCustomerDiscountCard
		{
			add
			{
				AddPreviewHandler<RoutedEventArgs>(NewCustomerDiscountCardKey, value);
			}
			remove
			{
				RemovePreviewHandler(NewCustomerDiscountCardKey, value);
			}
		}
		
		/// <summary>
		/// Raises ShowCustomerInfo through RaiseEvent&lt;RoutedEventArgs&gt;, forwarding the
		/// caller's args as they are.
		/// </summary>
		public static void OnShowCustomerInfo(object sender, RoutedEventArgs e)
		{
			RaiseEvent<RoutedEventArgs>(ShowCustomerInfoKey, "ShowCustomerInfo", sender, e);
		}
		
		/// <summary>
		/// Raises ShowCustomerInfo with the shared empty args.
		/// </summary>
		public static void OnShowCustomerInfo(object sender)
		{
			RaiseEvent<RoutedEventArgs>(ShowCustomerInfoKey, "ShowCustomerInfo", sender, RoutedEventArgsEmpty);
		}
		
		/// <summary>
		/// Public ShowCustomerInfo event, keyed by ShowCustomerInfoKey.
		/// </summary>
		public static event EventHandler<RoutedEventArgs> ShowCustomerInfo
		{
			add
			{
				AddHandler<RoutedEventArgs>(ShowCustomerInfoKey, value);
			}
			remove
			{
				RemoveHandler(ShowCustomerInfoKey, value);
			}
		}
		
		/// <summary>
		/// Internal preview subscription for ShowCustomerInfo, using the same key as the public
		/// event.
		/// </summary>
		internal static event EventHandler<RoutedEventArgs> PreviewShowCustomerInfo
		{
			add
			{
				AddPreviewHandler<RoutedEventArgs>(ShowCustomerInfoKey, value);
			}
			remove
			{
				RemovePreviewHandler(ShowCustomerInfoKey, value);
			}
		}
		
		/// <summary>
		/// Raises SplitProductEqualParts with a split-product model wrapped in ModelEventArgs.
		/// SplitProductUnequalParts below uses the same model interface, and only the key and name
		/// separate the two events.
		/// </summary>
		public static void OnSplitProductEqualParts(object sender, IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ISplitProductModel e)
		{
			RaiseEvent<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ISplitProductModel>(SplitProductEqualPartsKey, "SplitProductEqualParts", sender, new ModelEventArgs<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ISplitProductModel>(e));
		}
		
		/// <summary>
		/// Routed overload. It forwards RoutedEventArgs with ISplitProductModel as the type
		/// argument under SplitProductEqualPartsKey.
		/// </summary>
		public static void OnSplitProductEqualParts(object sender, RoutedEventArgs e)
		{
			RaiseRoutedEvent<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ISplitProductModel>(SplitProductEqualPartsKey, "SplitProductEqualParts", sender, e);
		}
		
		/// <summary>
		/// Raises the equal-split event with RoutedEventArgsEmpty, so no split-product model is
		/// attached.
		/// </summary>
		public static void OnSplitProductEqualParts(object sender)
		{
			RaiseEvent<RoutedEventArgs>(SplitProductEqualPartsKey, "SplitProductEqualParts", sender, RoutedEventArgsEmpty);
		}
		
		/// <summary>
		/// Public equal-split event. A handler meant for unequal splits must subscribe to
		/// SplitProductUnequalParts instead, even though the handler type is identical.
		/// </summary>
		public static event EventHandler<ModelEventArgs<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ISplitProductModel>> SplitProductEqualParts
		{
			add
			{
				AddHandler<ModelEventArgs<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ISplitProductModel>>(SplitProductEqualPartsKey, value);
			}
			remove
			{
				RemoveHandler(SplitProductEqualPartsKey, value);
			}
		}
		
		/// <summary>
		/// Internal preview event for equal splits, on SplitProductEqualPartsKey.
		/// </summary>
		internal static event EventHandler<ModelEventArgs<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ISplitProductModel>> PreviewSplitProductEqualParts
		{
			add
			{
				AddPreviewHandler<ModelEventArgs<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ISplitProductModel>>(SplitProductEqualPartsKey, value);
			}
			remove
			{
				RemovePreviewHandler(SplitProductEqualPartsKey, value);
			}
		}
		
		/// <summary>
		/// Raises SplitProductUnequalParts. It differs from the equal-split raiser only in its key
		/// and name string, so copying code between the two needs both changed together.
		/// </summary>
		public static void OnSplitProductUnequalParts(object sender, IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ISplitProductModel e)
		{
			RaiseEvent<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ISplitProductModel>(SplitProductUnequalPartsKey, "SplitProductUnequalParts", sender, new ModelEventArgs<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ISplitProductModel>(e));
		}
		
		/// <summary>
		/// Routed overload for the unequal split, passing RoutedEventArgs with the split-product
		/// model type.
		/// </summary>
		public static void OnSplitProductUnequalParts(object sender, RoutedEventArgs e)
		{
			RaiseRoutedEvent<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ISplitProductModel>(SplitProductUnequalPartsKey, "SplitProductUnequalParts", sender, e);
		}
		
		/// <summary>
		/// Raises the unequal-split event with the shared empty args.
		/// </summary>
		public static void OnSplitProductUnequalParts(object sender)
		{
			RaiseEvent<RoutedEventArgs>(SplitProductUnequalPartsKey, "SplitProductUnequalParts", sender, RoutedEventArgsEmpty);
		}
		
		/// <summary>
		/// Public unequal-split event registered under SplitProductUnequalPartsKey.
		/// </summary>
		public static event EventHandler<ModelEventArgs<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ISplitProductModel>> SplitProductUnequalParts
		{
			add
			{
				AddHandler<ModelEventArgs<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ISplitProductModel>>(SplitProductUnequalPartsKey, value);
			}
			remove
			{
				RemoveHandler(SplitProductUnequalPartsKey, value);
			}
		}
		
		/// <summary>
		/// Internal preview counterpart for unequal splits, on the same key.
		/// </summary>
		internal static event EventHandler<ModelEventArgs<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ISplitProductModel>> PreviewSplitProductUnequalParts
		{
			add
			{
				AddPreviewHandler<ModelEventArgs<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ISplitProductModel>>(SplitProductUnequalPartsKey, value);
			}
			remove
			{
				RemovePreviewHandler(SplitProductUnequalPartsKey, value);
			}
		}
		
		/// <summary>
		/// Raises UnbindCustomer with the caller's RoutedEventArgs. This event has no model type.
		/// </summary>
		public static void OnUnbindCustomer(object sender, RoutedEventArgs e)
		{
			RaiseEvent<RoutedEventArgs>(UnbindCustomerKey, "UnbindCustomer", sender, e);
		}
		
		/// <summary>
		/// Raises UnbindCustomer with RoutedEventArgsEmpty.
		/// </summary>
		public static void OnUnbindCustomer(object sender)
		{
			RaiseEvent<RoutedEventArgs>(UnbindCustomerKey, "UnbindCustomer", sender, RoutedEventArgsEmpty);
		}
		
		/// <summary>
		/// Public UnbindCustomer event, keyed by UnbindCustomerKey.
		/// </summary>
		public static event EventHandler<RoutedEventArgs> UnbindCustomer
		{
			add
			{
				AddHandler<RoutedEventArgs>(UnbindCustomerKey, value);
			}
			remove
			{
				RemoveHandler(UnbindCustomerKey, value);
			}
		}
		
		/// <summary>
		/// Internal preview registration for UnbindCustomer on the same key.
		/// </summary>
		internal static event EventHandler<RoutedEventArgs> PreviewUnbindCustomer
		{
			add
			{
				AddPreviewHandler<RoutedEventArgs>(UnbindCustomerKey, value);
			}
			remove
			{
				RemovePreviewHandler(UnbindCustomerKey, value);
			}
		}
		
		/// <summary>
		/// Raises BraratroCardViewOk with the given RoutedEventArgs through RaiseEvent.
		/// </summary>
		public static void OnBraratroCardViewOk(object sender, RoutedEventArgs e)
		{
			RaiseEvent<RoutedEventArgs>(BraratroCardViewOkKey, "BraratroCardViewOk", sender, e);
		}
		
		/// <summary>
		/// Raises BraratroCardViewOk with the shared empty args.
		/// </summary>
		public static void OnBraratroCardViewOk(object sender)
		{
			RaiseEvent<RoutedEventArgs>(BraratroCardViewOkKey, "BraratroCardViewOk", sender, RoutedEventArgsEmpty);
		}
		
		/// <summary>
		/// Public BraratroCardViewOk event, stored under BraratroCardViewOkKey.
		/// </summary>
		public static event EventHandler<RoutedEventArgs> BraratroCardViewOk
		{
			add
			{
				AddHandler<RoutedEventArgs>(BraratroCardViewOkKey, value);
			}
			remove
			{
				RemoveHandler(BraratroCardViewOkKey, value);
			}
		}
		
		/// <summary>
		/// Internal preview counterpart that uses BraratroCardViewOkKey.
		/// </summary>
		internal static event EventHandler<RoutedEventArgs> PreviewBraratroCardViewOk
		{
			add
			{
				AddPreviewHandler<RoutedEventArgs>(BraratroCardViewOkKey, value);
			}
			remove
			{
				RemovePreviewHandler(BraratroCardViewOkKey, value);
			}
		}
		
		/// <summary>
		/// Raises EarlyProcessingAmountSetValue with a kitchen product action model. The SetValue,
		/// PlusOne and MinusOne events all carry IKitchenProductActionModel, so handlers tell them
		/// apart only by which event they joined.
		/// </summary>
		public static void OnEarlyProcessingAmountSetValue(object sender, IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen.IKitchenProductActionModel e)
		{
			RaiseEvent<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen.IKitchenProductActionModel>(EarlyProcessingAmountSetValueKey, "EarlyProcessingAmountSetValue", sender, new ModelEventArgs<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen.IKitchenProductActionModel>(e));
		}
		
		/// <summary>
		/// Routed overload. It forwards RoutedEventArgs with IKitchenProductActionModel as the type
		/// argument under EarlyProcessingAmountSetValueKey.
		/// </summary>
		public static void OnEarlyProcessingAmountSetValue(object sender, RoutedEventArgs e)
		{
			RaiseRoutedEvent<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen.IKitchenProductActionModel>(EarlyProcessingAmountSetValueKey, "EarlyProcessingAmountSetValue", sender, e);
		}
		
		/// <summary>
		/// Raises SetValue with RoutedEventArgsEmpty and no kitchen model.
		/// </summary>
		public static void OnEarlyProcessingAmountSetValue(object sender)
		{
			RaiseEvent<RoutedEventArgs>(EarlyProcessingAmountSetValueKey, "EarlyProcessingAmountSetValue", sender, RoutedEventArgsEmpty);
		}
		
		/// <summary>
		/// Public SetValue event, whose handlers receive the kitchen model inside ModelEventArgs.
		/// </summary>
		public static event EventHandler<ModelEventArgs<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen.IKitchenProductActionModel>> EarlyProcessingAmountSetValue
		{
			add
			{
				AddHandler<ModelEventArgs<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen.IKitchenProductActionModel>>(EarlyProcessingAmountSetValueKey, value);
			}
			remove
			{
				RemoveHandler(EarlyProcessingAmountSetValueKey, value);
			}
		}
		
		/// <summary>
		/// Internal preview event for SetValue on the same key.
		/// </summary>
		internal static event EventHandler<ModelEventArgs<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen.IKitchenProductActionModel>> PreviewEarlyProcessingAmountSetValue
		{
			add
			{
				AddPreviewHandler<ModelEventArgs<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen.IKitchenProductActionModel>>(EarlyProcessingAmountSetValueKey, value);
			}
			remove
			{
				RemovePreviewHandler(EarlyProcessingAmountSetValueKey, value);
			}
		}
		
		/// <summary>
		/// Raises EarlyProcessingAmountPlusOne, wrapping the kitchen model in a new ModelEventArgs.
		/// The event itself passes no amount, so any change must come from handlers acting on the
		/// model.
		/// </summary>
		public static void OnEarlyProcessingAmountPlusOne(object sender, IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen.IKitchenProductActionModel e)
		{
			RaiseEvent<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen.IKitchenProductActionModel>(EarlyProcessingAmountPlusOneKey, "EarlyProcessingAmountPlusOne", sender, new ModelEventArgs<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen.IKitchenProductActionModel>(e));
		}
		
		/// <summary>
		/// Routed overload for PlusOne, forwarding the caller's RoutedEventArgs.
		/// </summary>
		public static void OnEarlyProcessingAmountPlusOne(object sender, RoutedEventArgs e)
		{
			RaiseRoutedEvent<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen.IKitchenProductActionModel>(EarlyProcessingAmountPlusOneKey, "EarlyProcessingAmountPlusOne", sender, e);
		}
		
		/// <summary>
		/// Raises PlusOne with the shared empty args.
		/// </summary>
		public static void OnEarlyProcessingAmountPlusOne(object sender)
		{
			RaiseEvent<RoutedEventArgs>(EarlyProcessingAmountPlusOneKey, "EarlyProcessingAmountPlusOne", sender, RoutedEventArgsEmpty);
		}
		
		/// <summary>
		/// Public PlusOne event keyed by EarlyProcessingAmountPlusOneKey.
		/// </summary>
		public static event EventHandler<ModelEventArgs<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen.IKitchenProductActionModel>> EarlyProcessingAmountPlusOne
		{
			add
			{
				AddHandler<ModelEventArgs<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen.IKitchenProductActionModel>>(EarlyProcessingAmountPlusOneKey, value);
			}
			remove
			{
				RemoveHandler(EarlyProcessingAmountPlusOneKey, value);
			}
		}
		
		/// <summary>
		/// Internal preview registration for PlusOne.
		/// </summary>
		internal static event EventHandler<ModelEventArgs<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen.IKitchenProductActionModel>> PreviewEarlyProcessingAmountPlusOne
		{
			add
			{
				AddPreviewHandler<ModelEventArgs<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen.IKitchenProductActionModel>>(EarlyProcessingAmountPlusOneKey, value);
			}
			remove
			{
				RemovePreviewHandler(EarlyProcessingAmountPlusOneKey, value);
			}
		}
		
		/// <summary>
		/// Raises EarlyProcessingAmountMinusOne with the kitchen model. As with PlusOne, no amount
		/// travels with the event.
		/// </summary>
		public static void OnEarlyProcessingAmountMinusOne(object sender, IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen.IKitchenProductActionModel e)
		{
			RaiseEvent<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen.IKitchenProductActionModel>(EarlyProcessingAmountMinusOneKey, "EarlyProcessingAmountMinusOne", sender, new ModelEventArgs<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen.IKitchenProductActionModel>(e));
		}
		
		/// <summary>
		/// Routed overload for MinusOne, with IKitchenProductActionModel as the type argument.
		/// </summary>
		public static void OnEarlyProcessingAmountMinusOne(object sender, RoutedEventArgs e)
		{
			RaiseRoutedEvent<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen.IKitchenProductActionModel>(EarlyProcessingAmountMinusOneKey, "EarlyProcessingAmountMinusOne", sender, e);
		}
		
		/// <summary>
		/// Raises MinusOne with RoutedEventArgsEmpty.
		/// </summary>
		public static void OnEarlyProcessingAmountMinusOne(object sender)
		{
			RaiseEvent<RoutedEventArgs>(EarlyProcessingAmountMinusOneKey, "EarlyProcessingAmountMinusOne", sender, RoutedEventArgsEmpty);
		}
		
		/// <summary>
		/// Public MinusOne event keyed by EarlyProcessingAmountMinusOneKey.
		/// </summary>
		public static event EventHandler<ModelEventArgs<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen.IKitchenProductActionModel>> EarlyProcessingAmountMinusOne
		{
			add
			{
				AddHandler<ModelEventArgs<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen.IKitchenProductActionModel>>(EarlyProcessingAmountMinusOneKey, value);
			}
			remove
			{
				RemoveHandler(EarlyProcessingAmountMinusOneKey, value);
			}
		}
		
		/// <summary>
		/// Internal preview registration for MinusOne on the same key.
		/// </summary>
		internal static event EventHandler<ModelEventArgs<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen.IKitchenProductActionModel>> PreviewEarlyProcessingAmountMinusOne
		{
			add
			{
				AddPreviewHandler<ModelEventArgs<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen.IKitchenProductActionModel>>(EarlyProcessingAmountMinusOneKey, value);
			}
			remove
			{
				RemovePreviewHandler(EarlyProcessingAmountMinusOneKey, value);
			}
		}
		
		/// <summary>
		/// Raises SaveKitchenProductIdleStatus with the kitchen model. The Idle, Processing1 and
		/// Processing2 save events share this model type and differ only by key and name.
		/// </summary>
		public static void OnSaveKitchenProductIdleStatus(object sender, IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen.IKitchenProductActionModel e)
		{
			RaiseEvent<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen.IKitchenProductActionModel>(SaveKitchenProductIdleStatusKey, "SaveKitchenProductIdleStatus", sender, new ModelEventArgs<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen.IKitchenProductActionModel>(e));
		}
		
		/// <summary>
		/// Routed overload for the idle-status save, forwarding the caller's args.
		/// </summary>
		public static void OnSaveKitchenProductIdleStatus(object sender, RoutedEventArgs e)
		{
			RaiseRoutedEvent<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen.IKitchenProductActionModel>(SaveKitchenProductIdleStatusKey, "SaveKitchenProductIdleStatus", sender, e);
		}
		
		/// <summary>
		/// Raises the idle-status save with the shared empty args.
		/// </summary>
		public static void OnSaveKitchenProductIdleStatus(object sender)
		{
			RaiseEvent<RoutedEventArgs>(SaveKitchenProductIdleStatusKey, "SaveKitchenProductIdleStatus", sender, RoutedEventArgsEmpty);
		}
		
		/// <summary>
		/// Public idle-status event keyed by SaveKitchenProductIdleStatusKey.
		/// </summary>
		public static event EventHandler<ModelEventArgs<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen.IKitchenProductActionModel>> SaveKitchenProductIdleStatus
		{
			add
			{
				AddHandler<ModelEventArgs<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen.IKitchenProductActionModel>>(SaveKitchenProductIdleStatusKey, value);
			}
			remove
			{
				RemoveHandler(SaveKitchenProductIdleStatusKey, value);
			}
		}
		
		/// <summary>
		/// Internal preview event for the idle status, sharing its key.
		/// </summary>
		internal static event EventHandler<ModelEventArgs<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen.IKitchenProductActionModel>> PreviewSaveKitchenProductIdleStatus
		{
			add
			{
				AddPreviewHandler<ModelEventArgs<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen.IKitchenProductActionModel>>(SaveKitchenProductIdleStatusKey, value);
			}
			remove
			{
				RemovePreviewHandler(SaveKitchenProductIdleStatusKey, value);
			}
		}
		
		/// <summary>
		/// Raises SaveKitchenProductProcessing1Status with the kitchen model in ModelEventArgs.
		/// </summary>
		public static void OnSaveKitchenProductProcessing1Status(object sender, IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen.IKitchenProductActionModel e)
		{
			RaiseEvent<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen.IKitchenProductActionModel>(SaveKitchenProductProcessing1StatusKey, "SaveKitchenProductProcessing1Status", sender, new ModelEventArgs<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen.IKitchenProductActionModel>(e));
		}
		
		/// <summary>
		/// Routed overload for Processing1, with IKitchenProductActionModel as the type argument.
		/// </summary>
		public static void OnSaveKitchenProductProcessing1Status(object sender, RoutedEventArgs e)
		{
			RaiseRoutedEvent<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen.IKitchenProductActionModel>(SaveKitchenProductProcessing1StatusKey, "SaveKitchenProductProcessing1Status", sender, e);
		}
		
		/// <summary>
		/// Raises Processing1 with RoutedEventArgsEmpty.
		/// </summary>
		public static void OnSaveKitchenProductProcessing1Status(object sender)
		{
			RaiseEvent<RoutedEventArgs>(SaveKitchenProductProcessing1StatusKey, "SaveKitchenProductProcessing1Status", sender, RoutedEventArgsEmpty);
		}
		
		/// <summary>
		/// Public Processing1 event keyed by SaveKitchenProductProcessing1StatusKey.
		/// </summary>
		public static event EventHandler<ModelEventArgs<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen.IKitchenProductActionModel>> SaveKitchenProductProcessing1Status
		{
			add
			{
				AddHandler<ModelEventArgs<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen.IKitchenProductActionModel>>(SaveKitchenProductProcessing1StatusKey, value);
			}
			remove
			{
				RemoveHandler(SaveKitchenProductProcessing1StatusKey, value);
			}
		}
		
		/// <summary>
		/// Internal preview registration for Processing1 on the same key.
		/// </summary>
		internal static event EventHandler<ModelEventArgs<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen.IKitchenProductActionModel>> PreviewSaveKitchenProductProcessing1Status
		{
			add
			{
				AddPreviewHandler<ModelEventArgs<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen.IKitchenProductActionModel>>(SaveKitchenProductProcessing1StatusKey, value);
			}
			remove
			{
				RemovePreviewHandler(SaveKitchenProductProcessing1StatusKey, value);
			}
		}
		
		/// <summary>
		/// Raises SaveKitchenProductProcessing2Status under SaveKitchenProductProcessing2StatusKey
		/// with the kitchen model wrapped in a new ModelEventArgs.
		/// </summary>
		public static void OnSaveKitchenProductProcessing2Status(object sender, IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen.IKitchenProductActionModel e)
		{
			RaiseEvent<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen.IKitchenProductActionModel>(SaveKitchenProductProcessing2StatusKey, "SaveKitchenProductProcessing2Status", sender, new ModelEventArgs<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen.IKitchenProductActionModel>(e));
		}
		
		/// <summary>
		/// Routed overload for Processing2. It forwards RoutedEventArgs with the kitchen model type
		/// as the type argument.
		/// </summary>
		public static void OnSaveKitchenProductProcessing2Status(object sender, RoutedEventArgs e)
		{
			RaiseRoutedEvent<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen.IKitchenProductActionModel>(SaveKitchenProductProcessing2StatusKey, "SaveKitchenProductProcessing2Status", sender, e);
		}
		
		/// <summary>
		/// Raises Processing2 with the shared RoutedEventArgsEmpty and no model.
		/// </summary>
		public static void OnSaveKitchenProductProcessing2Status(object sender)
		{
			RaiseEvent<RoutedEventArgs>(SaveKitchenProductProcessing2StatusKey, "SaveKitchenProductProcessing2Status", sender, RoutedEventArgsEmpty);
		}
	}
}
