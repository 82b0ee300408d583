/*
 * Declares a batch of application-wide static events, each tied to one key field that links three
 * kinds of member: public add/remove accessors that go through AddHandler/RemoveHandler, internal
 * Preview accessors that go through AddPreviewHandler/RemovePreviewHandler, and On* methods that
 * raise under that same key. Plain events carry RoutedEventArgs. Model events carry
 * ModelEventArgs<T> wrapping a model interface, and their On* methods come in three overloads: one
 * taking a model, one taking RoutedEventArgs, and one taking only the sender. Nothing here holds
 * state of its own. A raiser reaches a subscriber only when both go through the same key field.
 */
namespace IxteMex.Common.MVCFramework
{
	public static partial class Events
	{
		/// <summary>
		/// Preview accessors for the status-filter switch, filed under
		/// SwitchKitchenProductsStatusFilterKey through the preview helper pair rather than
		/// AddHandler. Because the event is internal, only code in this assembly can subscribe
		/// here.
		/// </summary>
		internal  static event global::System.EventHandler<global::System.Windows.RoutedEventArgs> PreviewSwitchKitchenProductsStatusFilter
		{
			 add { AddPreviewHandler<global::System.Windows.RoutedEventArgs>(SwitchKitchenProductsStatusFilterKey, value); }
			 // Removal names the same key as the add accessor. If one accessor's key were changed
			 // without the other, a handler could be added under one key and then never be found
			 // for removal.
			 remove { RemovePreviewHandler(SwitchKitchenProductsStatusFilterKey, value); }
		}

		/// <summary>
		/// Forwards the caller's own RoutedEventArgs unchanged, so whatever the caller put on e
		/// reaches handlers as is. The string literal passed next to the key is the event's own
		/// name.
		/// </summary>
		public  static void OnSwitchKitchenProductsSectionFilter(
				object sender,
				global::System.Windows.RoutedEventArgs e)
		{
			RaiseEvent<global::System.Windows.RoutedEventArgs>(SwitchKitchenProductsSectionFilterKey, "SwitchKitchenProductsSectionFilter", sender, e);
		}
		/// <summary>
		/// Sender-only overload for callers that have no args object; it passes
		/// RoutedEventArgsEmpty in its place, under the same key as the two-argument form.
		/// </summary>
		public  static void OnSwitchKitchenProductsSectionFilter(
				object sender)
		{
			RaiseEvent<global::System.Windows.RoutedEventArgs>(SwitchKitchenProductsSectionFilterKey, "SwitchKitchenProductsSectionFilter", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// The handler type EventHandler&lt;RoutedEventArgs&gt; matches the
		/// RaiseEvent&lt;RoutedEventArgs&gt; type argument used by both
		/// OnSwitchKitchenProductsSectionFilter overloads, so handlers receive exactly what those
		/// methods pass.
		/// </summary>
		public  static event global::System.EventHandler<global::System.Windows.RoutedEventArgs> SwitchKitchenProductsSectionFilter
		{
			 add { AddHandler<global::System.Windows.RoutedEventArgs>(SwitchKitchenProductsSectionFilterKey, value); }
			 remove { RemoveHandler(SwitchKitchenProductsSectionFilterKey, value); }
		}

		/// <summary>
		/// Shares SwitchKitchenProductsSectionFilterKey with the public event above, but registers
		/// through AddPreviewHandler, so adding or removing here touches the preview registrations
		/// rather than the public ones.
		/// </summary>
		internal  static event global::System.EventHandler<global::System.Windows.RoutedEventArgs> PreviewSwitchKitchenProductsSectionFilter
		{
			 add { AddPreviewHandler<global::System.Windows.RoutedEventArgs>(SwitchKitchenProductsSectionFilterKey, value); }
			 remove { RemovePreviewHandler(SwitchKitchenProductsSectionFilterKey, value); }
		}

		/// <summary>
		/// Model overload: wraps the filter model in a new
		/// ModelEventArgs&lt;IKitchenSectionFilterModel&gt; on each call, the argument type that
		/// FocusSelectedSection handlers take. For example, OnFocusSelectedSection(this, section)
		/// reaches a handler h added with FocusSelectedSection += h, and h's e wraps section.
		/// </summary>
		public  static void OnFocusSelectedSection(
				object sender,
				IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen.IKitchenSectionFilterModel e)
		{
			// Here the type argument is the model interface, not the args type; the plain events
			// below pass the args type itself. A null model goes into the wrapper as is, because
			// nothing in this method checks for it.
			RaiseEvent<IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen.IKitchenSectionFilterModel>(FocusSelectedSectionKey, "FocusSelectedSection", sender, new global::IxteMex.Common.MVCFramework.ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen.IKitchenSectionFilterModel>(e));
		}
		/// <summary>
		/// Hands the caller's RoutedEventArgs to RaiseRoutedEvent under the same key as the model
		/// form, without wrapping it in ModelEventArgs. A bare null literal as the second argument
		/// matches both two-argument overloads, so such a call does not compile without a cast.
		/// </summary>
		public  static void OnFocusSelectedSection(
				object sender,
				global::System.Windows.RoutedEventArgs e)
		{
			RaiseRoutedEvent<IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen.IKitchenSectionFilterModel>(FocusSelectedSectionKey, "FocusSelectedSection", sender, e);
		}
		/// <summary>
		/// With no args, this overload takes the plain path, RaiseEvent&lt;RoutedEventArgs&gt; with
		/// RoutedEventArgsEmpty, as the non-model events do, still keyed by
		/// FocusSelectedSectionKey.
		/// </summary>
		public  static void OnFocusSelectedSection(
				object sender)
		{
			RaiseEvent<global::System.Windows.RoutedEventArgs>(FocusSelectedSectionKey, "FocusSelectedSection", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// The AddHandler type argument must stay equal to this delegate's argument type,
		/// ModelEventArgs&lt;IKitchenSectionFilterModel&gt;, because that is the type the model
		/// overload of OnFocusSelectedSection builds.
		/// </summary>
		public  static event global::System.EventHandler<global::IxteMex.Common.MVCFramework.ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen.IKitchenSectionFilterModel>> FocusSelectedSection
		{
			 add { AddHandler<global::IxteMex.Common.MVCFramework.ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen.IKitchenSectionFilterModel>>(FocusSelectedSectionKey, value); }
			 remove { RemoveHandler(FocusSelectedSectionKey, value); }
		}

		/// <summary>
		/// Internal preview hook for the section focus. It carries the same ModelEventArgs type as
		/// the public event and shares FocusSelectedSectionKey with it.
		/// </summary>
		internal  static event global::System.EventHandler<global::IxteMex.Common.MVCFramework.ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen.IKitchenSectionFilterModel>> PreviewFocusSelectedSection
		{
			 add { AddPreviewHandler<global::IxteMex.Common.MVCFramework.ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen.IKitchenSectionFilterModel>>(FocusSelectedSectionKey, value); }
			 remove { RemovePreviewHandler(FocusSelectedSectionKey, value); }
		}

		/// <summary>
		/// Same three-overload shape as the section focus, for IKitchenStatusFilterModel under
		/// FocusSelectedRegularStatusKey. The recall-status event further down takes the same model
		/// interface but names its own key, so the On* method chosen decides which key is raised.
		/// </summary>
		public  static void OnFocusSelectedRegularStatus(
				object sender,
				IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen.IKitchenStatusFilterModel e)
		{
			// A new wrapper is built for each raise, so handlers of one raise never share an args
			// object with those of another raise through this overload.
			RaiseEvent<IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen.IKitchenStatusFilterModel>(FocusSelectedRegularStatusKey, "FocusSelectedRegularStatus", sender, new global::IxteMex.Common.MVCFramework.ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen.IKitchenStatusFilterModel>(e));
		}
		/// <summary>
		/// Routed form for the regular status: the caller's RoutedEventArgs goes to
		/// RaiseRoutedEvent&lt;IKitchenStatusFilterModel&gt; without being wrapped.
		/// </summary>
		public  static void OnFocusSelectedRegularStatus(
				object sender,
				global::System.Windows.RoutedEventArgs e)
		{
			RaiseRoutedEvent<IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen.IKitchenStatusFilterModel>(FocusSelectedRegularStatusKey, "FocusSelectedRegularStatus", sender, e);
		}
		/// <summary>
		/// Sender only: falls back to RoutedEventArgsEmpty and RaiseEvent&lt;RoutedEventArgs&gt;,
		/// keyed by FocusSelectedRegularStatusKey.
		/// </summary>
		public  static void OnFocusSelectedRegularStatus(
				object sender)
		{
			RaiseEvent<global::System.Windows.RoutedEventArgs>(FocusSelectedRegularStatusKey, "FocusSelectedRegularStatus", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Subscribers get the status model inside ModelEventArgs&lt;IKitchenStatusFilterModel&gt;,
		/// matching what the model overload of OnFocusSelectedRegularStatus constructs.
		/// </summary>
		public  static event global::System.EventHandler<global::IxteMex.Common.MVCFramework.ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen.IKitchenStatusFilterModel>> FocusSelectedRegularStatus
		{
			 add { AddHandler<global::IxteMex.Common.MVCFramework.ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen.IKitchenStatusFilterModel>>(FocusSelectedRegularStatusKey, value); }
			 remove { RemoveHandler(FocusSelectedRegularStatusKey, value); }
		}

		/// <summary>
		/// Preview registration for the regular status. It is internal, and removal must name
		/// FocusSelectedRegularStatusKey as the add does.
		/// </summary>
		internal  static event global::System.EventHandler<global::IxteMex.Common.MVCFramework.ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen.IKitchenStatusFilterModel>> PreviewFocusSelectedRegularStatus
		{
			 add { AddPreviewHandler<global::IxteMex.Common.MVCFramework.ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen.IKitchenStatusFilterModel>>(FocusSelectedRegularStatusKey, value); }
			 remove { RemovePreviewHandler(FocusSelectedRegularStatusKey, value); }
		}

		/// <summary>
		/// Mirrors the regular-status overloads but uses FocusSelectedRecallStatusKey and the
		/// literal "FocusSelectedRecallStatus". Copying one set of overloads to make another
		/// requires changing both the key and the literal, because every method passes them
		/// separately.
		/// </summary>
		public  static void OnFocusSelectedRecallStatus(
				object sender,
				IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen.IKitchenStatusFilterModel e)
		{
			// The model type matches the regular-status event, so the same
			// IKitchenStatusFilterModel instance can be sent through either event. Only the key
			// differs.
			RaiseEvent<IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen.IKitchenStatusFilterModel>(FocusSelectedRecallStatusKey, "FocusSelectedRecallStatus", sender, new global::IxteMex.Common.MVCFramework.ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen.IKitchenStatusFilterModel>(e));
		}
		/// <summary>
		/// The routed args form goes to RaiseRoutedEvent with the status interface as type
		/// argument, like its regular-status counterpart.
		/// </summary>
		public  static void OnFocusSelectedRecallStatus(
				object sender,
				global::System.Windows.RoutedEventArgs e)
		{
			RaiseRoutedEvent<IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen.IKitchenStatusFilterModel>(FocusSelectedRecallStatusKey, "FocusSelectedRecallStatus", sender, e);
		}
		/// <summary>
		/// Sender-only raise of the recall status with RoutedEventArgsEmpty.
		/// </summary>
		public  static void OnFocusSelectedRecallStatus(
				object sender)
		{
			RaiseEvent<global::System.Windows.RoutedEventArgs>(FocusSelectedRecallStatusKey, "FocusSelectedRecallStatus", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Public subscription for the recall status, with args typed
		/// ModelEventArgs&lt;IKitchenStatusFilterModel&gt;.
		/// </summary>
		public  static event global::System.EventHandler<global::IxteMex.Common.MVCFramework.ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen.IKitchenStatusFilterModel>> FocusSelectedRecallStatus
		{
			 add { AddHandler<global::IxteMex.Common.MVCFramework.ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen.IKitchenStatusFilterModel>>(FocusSelectedRecallStatusKey, value); }
			 remove { RemoveHandler(FocusSelectedRecallStatusKey, value); }
		}

		/// <summary>
		/// Internal preview accessors for the recall status, sharing FocusSelectedRecallStatusKey
		/// with the public event.
		/// </summary>
		internal  static event global::System.EventHandler<global::IxteMex.Common.MVCFramework.ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen.IKitchenStatusFilterModel>> PreviewFocusSelectedRecallStatus
		{
			 add { AddPreviewHandler<global::IxteMex.Common.MVCFramework.ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen.IKitchenStatusFilterModel>>(FocusSelectedRecallStatusKey, value); }
			 remove { RemovePreviewHandler(FocusSelectedRecallStatusKey, value); }
		}

		/// <summary>
		/// A plain event with no model has only two raise overloads, both typed RoutedEventArgs,
		/// and no RaiseRoutedEvent path.
		/// </summary>
		public  static void OnSaveKitchenProductsFilter(
				object sender,
				global::System.Windows.RoutedEventArgs e)
		{
			RaiseEvent<global::System.Windows.RoutedEventArgs>(SaveKitchenProductsFilterKey, "SaveKitchenProductsFilter", sender, e);
		}
		/// <summary>
		/// Raises SaveKitchenProductsFilter with RoutedEventArgsEmpty when the caller has no args
		/// of its own.
		/// </summary>
		public  static void OnSaveKitchenProductsFilter(
				object sender)
		{
			RaiseEvent<global::System.Windows.RoutedEventArgs>(SaveKitchenProductsFilterKey, "SaveKitchenProductsFilter", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Handlers take RoutedEventArgs, the same type argument both OnSaveKitchenProductsFilter
		/// overloads use.
		/// </summary>
		public  static event global::System.EventHandler<global::System.Windows.RoutedEventArgs> SaveKitchenProductsFilter
		{
			 add { AddHandler<global::System.Windows.RoutedEventArgs>(SaveKitchenProductsFilterKey, value); }
			 remove { RemoveHandler(SaveKitchenProductsFilterKey, value); }
		}

		/// <summary>
		/// Preview accessors for the save event, going through the preview helpers under
		/// SaveKitchenProductsFilterKey.
		/// </summary>
		internal  static event global::System.EventHandler<global::System.Windows.RoutedEventArgs> PreviewSaveKitchenProductsFilter
		{
			 add { AddPreviewHandler<global::System.Windows.RoutedEventArgs>(SaveKitchenProductsFilterKey, value); }
			 remove { RemovePreviewHandler(SaveKitchenProductsFilterKey, value); }
		}

		/// <summary>
		/// The compiler does not tie the string literal to the member name, so renaming this event
		/// leaves "SelectProductAndShowAsemblyChart" unchanged unless it is edited by hand.
		/// </summary>
		public  static void OnSelectProductAndShowAsemblyChart(
				object sender,
				global::System.Windows.RoutedEventArgs e)
		{
			RaiseEvent<global::System.Windows.RoutedEventArgs>(SelectProductAndShowAsemblyChartKey, "SelectProductAndShowAsemblyChart", sender, e);
		}
		/// <summary>
		/// Sender-only variant; it passes RoutedEventArgsEmpty under
		/// SelectProductAndShowAsemblyChartKey.
		/// </summary>
		public  static void OnSelectProductAndShowAsemblyChart(
				object sender)
		{
			RaiseEvent<global::System.Windows.RoutedEventArgs>(SelectProductAndShowAsemblyChartKey, "SelectProductAndShowAsemblyChart", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Public subscription point; the add and remove accessors must keep naming the same key.
		/// </summary>
		public  static event global::System.EventHandler<global::System.Windows.RoutedEventArgs> SelectProductAndShowAsemblyChart
		{
			 add { AddHandler<global::System.Windows.RoutedEventArgs>(SelectProductAndShowAsemblyChartKey, value); }
			 remove { RemoveHandler(SelectProductAndShowAsemblyChartKey, value); }
		}

		/// <summary>
		/// Internal preview registration sharing the key of the public event above.
		/// </summary>
		internal  static event global::System.EventHandler<global::System.Windows.RoutedEventArgs> PreviewSelectProductAndShowAsemblyChart
		{
			 add { AddPreviewHandler<global::System.Windows.RoutedEventArgs>(SelectProductAndShowAsemblyChartKey, value); }
			 remove { RemovePreviewHandler(SelectProductAndShowAsemblyChartKey, value); }
		}

		/// <summary>
		/// Model overload for the opened-order model, IOpenedOrderInfoModel from the Orders
		/// namespace. It wraps the model in ModelEventArgs&lt;IOpenedOrderInfoModel&gt; for
		/// OpenOrderSelected handlers.
		/// </summary>
		public  static void OnOpenOrderSelected(
				object sender,
				IxteMex.Common.MVCFramework.ModelInterfaces.Orders.IOpenedOrderInfoModel e)
		{
			// The wrapper's type argument and RaiseEvent's type argument are both
			// IOpenedOrderInfoModel. Changing one without the other would give handlers an args
			// type that their delegate does not declare.
			RaiseEvent<IxteMex.Common.MVCFramework.ModelInterfaces.Orders.IOpenedOrderInfoModel>(OpenOrderSelectedKey, "OpenOrderSelected", sender, new global::IxteMex.Common.MVCFramework.ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.Orders.IOpenedOrderInfoModel>(e));
		}
		/// <summary>
		/// Routed form: the caller's RoutedEventArgs goes to
		/// RaiseRoutedEvent&lt;IOpenedOrderInfoModel&gt; under OpenOrderSelectedKey.
		/// </summary>
		public  static void OnOpenOrderSelected(
				object sender,
				global::System.Windows.RoutedEventArgs e)
		{
			RaiseRoutedEvent<IxteMex.Common.MVCFramework.ModelInterfaces.Orders.IOpenedOrderInfoModel>(OpenOrderSelectedKey, "OpenOrderSelected", sender, e);
		}
		/// <summary>
		/// With only a sender, this overload raises through the plain RoutedEventArgs path and
		/// RoutedEventArgsEmpty.
		/// </summary>
		public  static void OnOpenOrderSelected(
				object sender)
		{
			RaiseEvent<global::System.Windows.RoutedEventArgs>(OpenOrderSelectedKey, "OpenOrderSelected", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Handlers are declared for ModelEventArgs&lt;IOpenedOrderInfoModel&gt;, the type the
		/// model overload above builds.
		/// </summary>
		public  static event global::System.EventHandler<global::IxteMex.Common.MVCFramework.ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.Orders.IOpenedOrderInfoModel>> OpenOrderSelected
		{
			 add { AddHandler<global::IxteMex.Common.MVCFramework.ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.Orders.IOpenedOrderInfoModel>>(OpenOrderSelectedKey, value); }
			 remove { RemoveHandler(OpenOrderSelectedKey, value); }
		}

		/// <summary>
		/// Internal preview hook for order selection, sharing OpenOrderSelectedKey with the public
		/// event.
		/// </summary>
		internal  static event global::System.EventHandler<global::IxteMex.Common.MVCFramework.ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.Orders.IOpenedOrderInfoModel>> PreviewOpenOrderSelected
		{
			 add { AddPreviewHandler<global::IxteMex.Common.MVCFramework.ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.Orders.IOpenedOrderInfoModel>>(OpenOrderSelectedKey, value); }
			 remove { RemovePreviewHandler(OpenOrderSelectedKey, value); }
		}

		/// <summary>
		/// Suspend and resume of the client-card order search are two separate events with separate
		/// keys; nothing here links them or checks that they are called in order.
		/// </summary>
		public  static void OnSuspendClientCardBoundOrderSearch(
				object sender,
				global::System.Windows.RoutedEventArgs e)
		{
			RaiseEvent<global::System.Windows.RoutedEventArgs>(SuspendClientCardBoundOrderSearchKey, "SuspendClientCardBoundOrderSearch", sender, e);
		}
		/// <summary>
		/// Sender-only suspend raise with RoutedEventArgsEmpty.
		/// </summary>
		public  static void OnSuspendClientCardBoundOrderSearch(
				object sender)
		{
			RaiseEvent<global::System.Windows.RoutedEventArgs>(SuspendClientCardBoundOrderSearchKey, "SuspendClientCardBoundOrderSearch", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Public subscription point for the suspend event; its handlers take plain
		/// RoutedEventArgs.
		/// </summary>
		public  static event global::System.EventHandler<global::System.Windows.RoutedEventArgs> SuspendClientCardBoundOrderSearch
		{
			 add { AddHandler<global::System.Windows.RoutedEventArgs>(SuspendClientCardBoundOrderSearchKey, value); }
			 remove { RemoveHandler(SuspendClientCardBoundOrderSearchKey, value); }
		}

		/// <summary>
		/// Preview accessors for the suspend event under SuspendClientCardBoundOrderSearchKey.
		/// </summary>
		internal  static event global::System.EventHandler<global::System.Windows.RoutedEventArgs> PreviewSuspendClientCardBoundOrderSearch
		{
			 add { AddPreviewHandler<global::System.Windows.RoutedEventArgs>(SuspendClientCardBoundOrderSearchKey, value); }
			 remove { RemovePreviewHandler(SuspendClientCardBoundOrderSearchKey, value); }
		}

		/// <summary>
		/// Resume counterpart of the suspend event. It uses ResumeClientCardBoundOrderSearchKey, so
		/// subscribing to one of the pair does not register for the other.
		/// </summary>
		public  static void OnResumeClientCardBoundOrderSearch(
				object sender,
				global::System.Windows.RoutedEventArgs e)
		{
			RaiseEvent<global::System.Windows.RoutedEventArgs>(ResumeClientCardBoundOrderSearchKey, "ResumeClientCardBoundOrderSearch", sender, e);
		}
		/// <summary>
		/// Sender-only resume raise.
		/// </summary>
		public  static void OnResumeClientCardBoundOrderSearch(
				object sender)
		{
			RaiseEvent<global::System.Windows.RoutedEventArgs>(ResumeClientCardBoundOrderSearchKey, "ResumeClientCardBoundOrderSearch", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Public resume event; add and remove both name ResumeClientCardBoundOrderSearchKey.
		/// </summary>
		public  static event global::System.EventHandler<global::System.Windows.RoutedEventArgs> ResumeClientCardBoundOrderSearch
		{
			 add { AddHandler<global::System.Windows.RoutedEventArgs>(ResumeClientCardBoundOrderSearchKey, value); }
			 remove { RemoveHandler(ResumeClientCardBoundOrderSearchKey, value); }
		}

		/// <summary>
		/// Internal preview registration for the resume event.
		/// </summary>
		internal  static event global::System.EventHandler<global::System.Windows.RoutedEventArgs> PreviewResumeClientCardBoundOrderSearch
		{
			 add { AddPreviewHandler<global::System.Windows.RoutedEventArgs>(ResumeClientCardBoundOrderSearchKey, value); }
			 remove { RemovePreviewHandler(ResumeClientCardBoundOrderSearchKey, value); }
		}

		/// <summary>
		/// Forwards the caller's RoutedEventArgs under EnterConnectionCodeKey. The args carry
		/// nothing beyond what the caller supplies.
		/// </summary>
		public  static void OnEnterConnectionCode(
				object sender,
				global::System.Windows.RoutedEventArgs e)
		{
			RaiseEvent<global::System.Windows.RoutedEventArgs>(EnterConnectionCodeKey, "EnterConnectionCode", sender, e);
		}
		/// <summary>
		/// Sender-only overload, using RoutedEventArgsEmpty.
		/// </summary>
		public  static void OnEnterConnectionCode(
				object sender)
		{
			RaiseEvent<global::System.Windows.RoutedEventArgs>(EnterConnectionCodeKey, "EnterConnectionCode", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Public subscription for EnterConnectionCode with RoutedEventArgs handlers.
		/// </summary>
		public  static event global::System.EventHandler<global::System.Windows.RoutedEventArgs> EnterConnectionCode
		{
			 add { AddHandler<global::System.Windows.RoutedEventArgs>(EnterConnectionCodeKey, value); }
			 remove { RemoveHandler(EnterConnectionCodeKey, value); }
		}

		/// <summary>
		/// Preview accessors for EnterConnectionCode, reachable only from this assembly.
		/// </summary>
		internal  static event global::System.EventHandler<global::System.Windows.RoutedEventArgs> PreviewEnterConnectionCode
		{
			 add { AddPreviewHandler<global::System.Windows.RoutedEventArgs>(EnterConnectionCodeKey, value); }
			 remove { RemovePreviewHandler(EnterConnectionCodeKey, value); }
		}

		/// <summary>
		/// Raises the card-type selection under CustomerEditCardTypeSelectKey with the caller's
		/// args.
		/// </summary>
		public  static void OnCustomerEditCardTypeSelect(
				object sender,
				global::System.Windows.RoutedEventArgs e)
		{
			RaiseEvent<global::System.Windows.RoutedEventArgs>(CustomerEditCardTypeSelectKey, "CustomerEditCardTypeSelect", sender, e);
		}
		/// <summary>
		/// Sender-only raise of the card-type selection.
		/// </summary>
		public  static void OnCustomerEditCardTypeSelect(
				object sender)
		{
			RaiseEvent<global::System.Windows.RoutedEventArgs>(CustomerEditCardTypeSelectKey, "CustomerEditCardTypeSelect", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Public card-type selection event.
		/// </summary>
		public  static event global::System.EventHandler<global::System.Windows.RoutedEventArgs> CustomerEditCardTypeSelect
		{
			 add { AddHandler<global::System.Windows.RoutedEventArgs>(CustomerEditCardTypeSelectKey, value); }
			 remove { RemoveHandler(CustomerEditCardTypeSelectKey, value); }
		}

		/// <summary>
		/// Internal preview counterpart sharing CustomerEditCardTypeSelectKey.
		/// </summary>
		internal  static event global::System.EventHandler<global::System.Windows.RoutedEventArgs> PreviewCustomerEditCardTypeSelect
		{
			 add { AddPreviewHandler<global::System.Windows.RoutedEventArgs>(CustomerEditCardTypeSelectKey, value); }
			 remove { RemovePreviewHandler(CustomerEditCardTypeSelectKey, value); }
		}

		/// <summary>
		/// Raises the price-category selection under its own key, separate from the card-type
		/// selection above even though both take plain RoutedEventArgs.
		/// </summary>
		public  static void OnCustomerEditPriceCategorySelect(
				object sender,
				global::System.Windows.RoutedEventArgs e)
		{
			RaiseEvent<global::System.Windows.RoutedEventArgs>(CustomerEditPriceCategorySelectKey, "CustomerEditPriceCategorySelect", sender, e);
		}
		/// <summary>
		/// Sender-only raise of the price-category selection.
		/// </summary>
		public  static void OnCustomerEditPriceCategorySelect(
				object sender)
		{
			RaiseEvent<global::System.Windows.RoutedEventArgs>(CustomerEditPriceCategorySelectKey, "CustomerEditPriceCategorySelect", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Public price-category selection event.
		/// </summary>
		public  static event global::System.EventHandler<global::System.Windows.RoutedEventArgs> CustomerEditPriceCategorySelect
		{
			 add { AddHandler<global::System.Windows.RoutedEventArgs>(CustomerEditPriceCategorySelectKey, value); }
			 remove { RemoveHandler(CustomerEditPriceCategorySelectKey, value); }
		}

		/// <summary>
		/// Preview accessors for the price-category selection.
		/// </summary>
		internal  static event global::System.EventHandler<global::System.Windows.RoutedEventArgs> PreviewCustomerEditPriceCategorySelect
		{
			 add { AddPreviewHandler<global::System.Windows.RoutedEventArgs>(CustomerEditPriceCategorySelectKey, value); }
			 remove { RemovePreviewHandler(CustomerEditPriceCategorySelectKey, value); }
		}

		/// <summary>
		/// Raises SaveCustomerAndContinue with the caller's args.
		/// </summary>
		public  static void OnSaveCustomerAndContinue(
				object sender,
				global::System.Windows.RoutedEventArgs e)
		{
			RaiseEvent<global::System.Windows.RoutedEventArgs>(SaveCustomerAndContinueKey, "SaveCustomerAndContinue", sender, e);
		}
		/// <summary>
		/// Sender-only variant, using RoutedEventArgsEmpty.
		/// </summary>
		public  static void OnSaveCustomerAndContinue(
				object sender)
		{
			RaiseEvent<global::System.Windows.RoutedEventArgs>(SaveCustomerAndContinueKey, "SaveCustomerAndContinue", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Public subscription point for SaveCustomerAndContinue.
		/// </summary>
		public  static event global::System.EventHandler<global::System.Windows.RoutedEventArgs> SaveCustomerAndContinue
		{
			 add { AddHandler<global::System.Windows.RoutedEventArgs>(SaveCustomerAndContinueKey, value); }
			 remove { RemoveHandler(SaveCustomerAndContinueKey, value); }
		}

		/// <summary>
		/// Internal preview registration for SaveCustomerAndContinue.
		/// </summary>
		internal  static event global::System.EventHandler<global::System.Windows.RoutedEventArgs> PreviewSaveCustomerAndContinue
		{
			 add { AddPreviewHandler<global::System.Windows.RoutedEventArgs>(SaveCustomerAndContinueKey, value); }
			 remove { RemovePreviewHandler(SaveCustomerAndContinueKey, value); }
		}

		/// <summary>
		/// The product comment editor has three separate events, Cancel, Ok and Delete, each with
		/// its own key. Raising one does not go through the key of the others.
		/// </summary>
		public  static void OnProductCommentEditCancel(
				object sender,
				global::System.Windows.RoutedEventArgs e)
		{
			RaiseEvent<global::System.Windows.RoutedEventArgs>(ProductCommentEditCancelKey, "ProductCommentEditCancel", sender, e);
		}
		/// <summary>
		/// Sender-only cancel raise.
		/// </summary>
		public  static void OnProductCommentEditCancel(
				object sender)
		{
			RaiseEvent<global::System.Windows.RoutedEventArgs>(ProductCommentEditCancelKey, "ProductCommentEditCancel", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Public cancel event for the comment editor.
		/// </summary>
		public  static event global::System.EventHandler<global::System.Windows.RoutedEventArgs> ProductCommentEditCancel
		{
			 add { AddHandler<global::System.Windows.RoutedEventArgs>(ProductCommentEditCancelKey, value); }
			 remove { RemoveHandler(ProductCommentEditCancelKey, value); }
		}

		/// <summary>
		/// Preview accessors for the comment-edit cancel.
		/// </summary>
		internal  static event global::System.EventHandler<global::System.Windows.RoutedEventArgs> PreviewProductCommentEditCancel
		{
			 add { AddPreviewHandler<global::System.Windows.RoutedEventArgs>(ProductCommentEditCancelKey, value); }
			 remove { RemovePreviewHandler(ProductCommentEditCancelKey, value); }
		}

		/// <summary>
		/// Ok raise for the comment editor, under ProductCommentEditOkKey.
		/// </summary>
		public  static void OnProductCommentEditOk(
				object sender,
				global::System.Windows.RoutedEventArgs e)
		{
			RaiseEvent<global::System.Windows.RoutedEventArgs>(ProductCommentEditOkKey, "ProductCommentEditOk", sender, e);
		}
		/// <summary>
		/// Sender-only Ok raise.
		/// </summary>
		public  static void OnProductCommentEditOk(
				object sender)
		{
			RaiseEvent<global::System.Windows.RoutedEventArgs>(ProductCommentEditOkKey, "ProductCommentEditOk", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Public Ok event for the comment editor.
		/// </summary>
		public  static event global::System.EventHandler<global::System.Windows.RoutedEventArgs> ProductCommentEditOk
		{
			 add { AddHandler<global::System.Windows.RoutedEventArgs>(ProductCommentEditOkKey, value); }
			 remove { RemoveHandler(ProductCommentEditOkKey, value); }
		}

		/// <summary>
		/// Internal preview hook for the comment-edit Ok.
		/// </summary>
		internal  static event global::System.EventHandler<global::System.Windows.RoutedEventArgs> PreviewProductCommentEditOk
		{
			 add { AddPreviewHandler<global::System.Windows.RoutedEventArgs>(ProductCommentEditOkKey, value); }
			 remove { RemovePreviewHandler(ProductCommentEditOkKey, value); }
		}

		/// <summary>
		/// Delete raise for the comment editor, with the caller's args.
		/// </summary>
		public  static void OnProductCommentEditDelete(
				object sender,
				global::System.Windows.RoutedEventArgs e)
		{
			RaiseEvent<global::System.Windows.RoutedEventArgs>(ProductCommentEditDeleteKey, "ProductCommentEditDelete", sender, e);
		}
		/// <summary>
		/// Sender-only delete raise.
		/// </summary>
		public  static void OnProductCommentEditDelete(
				object sender)
		{
			RaiseEvent<global::System.Windows.RoutedEventArgs>(ProductCommentEditDeleteKey, "ProductCommentEditDelete", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Public delete event for the comment editor.
		/// </summary>
		public  static event global::System.EventHandler<global::System.Windows.RoutedEventArgs> ProductCommentEditDelete
		{
			 add { AddHandler<global::System.Windows.RoutedEventArgs>(ProductCommentEditDeleteKey, value); }
			 remove { RemoveHandler(ProductCommentEditDeleteKey, value); }
		}

		/// <summary>
		/// Preview accessors for the comment-edit delete.
		/// </summary>
		internal  static event global::System.EventHandler<global::System.Windows.RoutedEventArgs> PreviewProductCommentEditDelete
		{
			 add { AddPreviewHandler<global::System.Windows.RoutedEventArgs>(ProductCommentEditDeleteKey, value); }
			 remove { RemovePreviewHandler(ProductCommentEditDeleteKey, value); }
		}

		/// <summary>
		/// The open-price editor has its own Cancel and Ok events, keyed apart from the comment
		/// editor's events with the same suffixes.
		/// </summary>
		public  static void OnProductOpenPriceEditCancel(
				object sender,
				global::System.Windows.RoutedEventArgs e)
		{
			RaiseEvent<global::System.Windows.RoutedEventArgs>(ProductOpenPriceEditCancelKey, "ProductOpenPriceEditCancel", sender, e);
		}
		/// <summary>
		/// Sender-only cancel raise for the open-price editor.
		/// </summary>
		public  static void OnProductOpenPriceEditCancel(
				object sender)
		{
			RaiseEvent<global::System.Windows.RoutedEventArgs>(ProductOpenPriceEditCancelKey, "ProductOpenPriceEditCancel", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Public cancel event for the open-price editor.
		/// </summary>
		public  static event global::System.EventHandler<global::System.Windows.RoutedEventArgs> ProductOpenPriceEditCancel
		{
			 add { AddHandler<global::System.Windows.RoutedEventArgs>(ProductOpenPriceEditCancelKey, value); }
			 remove { RemoveHandler(ProductOpenPriceEditCancelKey, value); }
		}

		/// <summary>
		/// Internal preview registration for the open-price cancel.
		/// </summary>
		internal  static event global::System.EventHandler<global::System.Windows.RoutedEventArgs> PreviewProductOpenPriceEditCancel
		{
			 add { AddPreviewHandler<global::System.Windows.RoutedEventArgs>(ProductOpenPriceEditCancelKey, value); }
			 remove { RemovePreviewHandler(ProductOpenPriceEditCancelKey, value); }
		}

		/// <summary>
		/// Ok raise for the open-price editor under ProductOpenPriceEditOkKey.
		/// </summary>
		public  static void OnProductOpenPriceEditOk(
				object sender,
				global::System.Windows.RoutedEventArgs e)
		{
			RaiseEvent<global::System.Windows.RoutedEventArgs>(ProductOpenPriceEditOkKey, "ProductOpenPriceEditOk", sender, e);
		}
		/// <summary>
		/// Sender-only Ok raise for the open-price editor.
		/// </summary>
		public  static void OnProductOpenPriceEditOk(
				object sender)
		{
			RaiseEvent<global::System.Windows.RoutedEventArgs>(ProductOpenPriceEditOkKey, "ProductOpenPriceEditOk", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Public Ok event for the open-price editor.
		/// </summary>
		public  static event global::System.EventHandler<global::System.Windows.RoutedEventArgs> ProductOpenPriceEditOk
		{
			 add { AddHandler<global::System.Windows.RoutedEventArgs>(ProductOpenPriceEditOkKey, value); }
			 remove { RemoveHandler(ProductOpenPriceEditOkKey, value); }
		}

		/// <summary>
		/// Preview accessors for the open-price Ok.
		/// </summary>
		internal  static event global::System.EventHandler<global::System.Windows.RoutedEventArgs> PreviewProductOpenPriceEditOk
		{
			 add { AddPreviewHandler<global::System.Windows.RoutedEventArgs>(ProductOpenPriceEditOkKey, value); }
			 remove { RemovePreviewHandler(ProductOpenPriceEditOkKey, value); }
		}

		/// <summary>
		/// Model overload for a debt item: wraps IWaiterDebtItemModel, taken straight from the
		/// ModelInterfaces namespace, in ModelEventArgs for DebtClick handlers.
		/// </summary>
		public  static void OnDebtClick(
				object sender,
				IxteMex.Common.MVCFramework.ModelInterfaces.IWaiterDebtItemModel e)
		{
			RaiseEvent<IxteMex.Common.MVCFramework.ModelInterfaces.IWaiterDebtItemModel>(DebtClickKey, "DebtClick", sender, new global::IxteMex.Common.MVCFramework.ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.IWaiterDebtItemModel>(e));
		}
		/// <summary>
		/// Routed form of DebtClick: the caller's args go to
		/// RaiseRoutedEvent&lt;IWaiterDebtItemModel&gt; without being wrapped.
		/// </summary>
		public  static void OnDebtClick(
				object sender,
				global::System.Windows.RoutedEventArgs e)
		{
			RaiseRoutedEvent<IxteMex.Common.MVCFramework.ModelInterfaces.IWaiterDebtItemModel>(DebtClickKey, "DebtClick", sender, e);
		}
		/// <summary>
		/// Sender-only DebtClick, on the plain RoutedEventArgsEmpty path.
		/// </summary>
		public  static void OnDebtClick(
				object sender)
		{
			RaiseEvent<global::System.Windows.RoutedEventArgs>(DebtClickKey, "DebtClick", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Handlers receive ModelEventArgs&lt;IWaiterDebtItemModel&gt;, matching the model overload
		/// above.
		/// </summary>
		public  static event global::System.EventHandler<global::IxteMex.Common.MVCFramework.ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.IWaiterDebtItemModel>> DebtClick
		{
			 add { AddHandler<global::IxteMex.Common.MVCFramework.ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.IWaiterDebtItemModel>>(DebtClickKey, value); }
			 remove { RemoveHandler(DebtClickKey, value); }
		}

		/// <summary>
		/// Internal preview hook for DebtClick, sharing DebtClickKey with the public event.
		/// </summary>
		internal  static event global::System.EventHandler<global::IxteMex.Common.MVCFramework.ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.IWaiterDebtItemModel>> PreviewDebtClick
		{
			 add { AddPreviewHandler<global::IxteMex.Common.MVCFramework.ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.IWaiterDebtItemModel>>(DebtClickKey, value); }
			 remove { RemovePreviewHandler(DebtClickKey, value); }
		}

		/// <summary>
		/// UpdateDebtsClick carries no model, unlike DebtClick, so there is no model or routed
		/// overload here.
		/// </summary>
		public  static void OnUpdateDebtsClick(
				object sender,
				global::System.Windows.RoutedEventArgs e)
		{
			RaiseEvent<global::System.Windows.RoutedEventArgs>(UpdateDebtsClickKey, "UpdateDebtsClick", sender, e);
		}
		/// <summary>
		/// Sender-only raise of UpdateDebtsClick.
		/// </summary>
		public  static void OnUpdateDebtsClick(
				object sender)
		{
			RaiseEvent<global::System.Windows.RoutedEventArgs>(UpdateDebtsClickKey, "UpdateDebtsClick", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Public UpdateDebtsClick event with RoutedEventArgs handlers.
		/// </summary>
		public  static event global::System.EventHandler<global::System.Windows.RoutedEventArgs> UpdateDebtsClick
		{
			 add { AddHandler<global::System.Windows.RoutedEventArgs>(UpdateDebtsClickKey, value); }
			 remove { RemoveHandler(UpdateDebtsClickKey, value); }
		}

		/// <summary>
		/// Preview accessors for UpdateDebtsClick.
		/// </summary>
		internal  static event global::System.EventHandler<global::System.Windows.RoutedEventArgs> PreviewUpdateDebtsClick
		{
			 add { AddPreviewHandler<global::System.Windows.RoutedEventArgs>(UpdateDebtsClickKey, value); }
			 remove { RemovePreviewHandler(UpdateDebtsClickKey, value); }
		}

		/// <summary>
		/// Raises the coupon-edit Ok under CouponEditOkKey.
		/// </summary>
		public  static void OnCouponEditOk(
				object sender,
				global::System.Windows.RoutedEventArgs e)
		{
			RaiseEvent<global::System.Windows.RoutedEventArgs>(CouponEditOkKey, "CouponEditOk", sender, e);
		}
		/// <summary>
		/// Sender-only coupon-edit Ok raise.
		/// </summary>
		public  static void OnCouponEditOk(
				object sender)
		{
			RaiseEvent<global::System.Windows.RoutedEventArgs>(CouponEditOkKey, "CouponEditOk", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Public coupon-edit Ok event.
		/// </summary>
		public  static event global::System.EventHandler<global::System.Windows.RoutedEventArgs> CouponEditOk
		{
			 add { AddHandler<global::System.Windows.RoutedEventArgs>(CouponEditOkKey, value); }
			 remove { RemoveHandler(CouponEditOkKey, value); }
		}

		/// <summary>
		/// Internal preview registration for the coupon-edit Ok.
		/// </summary>
		internal  static event global::System.EventHandler<global::System.Windows.RoutedEventArgs> PreviewCouponEditOk
		{
			 add { AddPreviewHandler<global::System.Windows.RoutedEventArgs>(CouponEditOkKey, value); }
			 remove { RemovePreviewHandler(CouponEditOkKey, value); }
		}

		/// <summary>
		/// AddCoupon is keyed apart from CouponEditOk, so the two coupon events have separate
		/// subscribers.
		/// </summary>
		public  static void OnAddCoupon(
				object sender,
				global::System.Windows.RoutedEventArgs e)
		{
			RaiseEvent<global::System.Windows.RoutedEventArgs>(AddCouponKey, "AddCoupon", sender, e);
		}
		/// <summary>
		/// Sender-only AddCoupon raise.
		/// </summary>
		public  static void OnAddCoupon(
				object sender)
		{
			RaiseEvent<global::System.Windows.RoutedEventArgs>(AddCouponKey, "AddCoupon", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Public AddCoupon event.
		/// </summary>
		public  static event global::System.EventHandler<global::System.Windows.RoutedEventArgs> AddCoupon
		{
			 add { AddHandler<global::System.Windows.RoutedEventArgs>(AddCouponKey, value); }
			 remove { RemoveHandler(AddCouponKey, value); }
		}

		/// <summary>
		/// Preview accessors for AddCoupon.
		/// </summary>
		internal  static event global::System.EventHandler<global::System.Windows.RoutedEventArgs> PreviewAddCoupon
		{
			 add { AddPreviewHandler<global::System.Windows.RoutedEventArgs>(AddCouponKey, value); }
			 remove { RemovePreviewHandler(AddCouponKey, value); }
		}

		/// <summary>
		/// Raises EditCustomerReferrer with the caller's args under EditCustomerReferrerKey.
		/// </summary>
		public  static void OnEditCustomerReferrer(
				object sender,
				global::System.Windows.RoutedEventArgs e)
		{
			RaiseEvent<global::System.Windows.RoutedEventArgs>(EditCustomerReferrerKey, "EditCustomerReferrer", sender, e);
		}
		/// <summary>
		/// Sender-only raise of EditCustomerReferrer.
		/// </summary>
		public  static void OnEditCustomerReferrer(
				object sender)
		{
			RaiseEvent<global::System.Windows.RoutedEventArgs>(EditCustomerReferrerKey, "EditCustomerReferrer", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Public EditCustomerReferrer event; add and remove share one key.
		/// </summary>
		public  static event global::System.EventHandler<global::System.Windows.RoutedEventArgs> EditCustomerReferrer
		{
			 add { AddHandler<global::System.Windows.RoutedEventArgs>(EditCustomerReferrerKey, value); }
			 remove { RemoveHandler(EditCustomerReferrerKey, value); }
		}

		/// <summary>
		/// Internal preview registration for EditCustomerReferrer through the preview helper pair.
		/// </summary>
		internal  static event global::System.EventHandler<global::System.Windows.RoutedEventArgs> PreviewEditCustomerReferrer
		{
			 add { AddPreviewHandler<global::System.Windows.RoutedEventArgs>(EditCustomerReferrerKey, value); }
			 remove { RemovePreviewHandler(EditCustomerReferrerKey, value); }
		}
	}
}
