/*
 * Routes named application events through a static hub: each event has a key, and handlers are
 * kept per key in two caches, a preview list and a main list. Subscribing through an event's add
 * accessor stores the delegate via AddHandler, which rejects static methods and, for handlers on a
 * ControllerBase, also hands the key and handler to that controller. Raising goes through an On…
 * method: the sender must be active, the action name is logged, then preview handlers run before
 * main handlers, and handlers on a controller whose EventBound is false are skipped. Routed
 * overloads take the model from the DataContext of the event source and may mark the routed event
 * handled. Only handlers whose delegate type matches the argument type of the raise are called.
 */
namespace IxteMex.Common.MVCFramework {
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Runtime.CompilerServices;
	using System.Windows;
	using IxteMex.Common.MVCFramework.ModelInterfaces;
	using IxteMex.Common.MVCFramework.ModelInterfaces.PersonalInformation;
	using IxteMex.Common.AttachedServices;
	using Brarovo.Framework.Common;
	using Brarovo.Framework.Common.Helpers;
	using IxteMex.Common.Utils;

	public static partial class Events {
		/// <summary>
		/// Stores the handler under key in the given cache. Delegates with no Target, which means
		/// static methods, are rejected with NotSupportedException before anything is stored.
		/// List.Add does not check for duplicates, so subscribing the same handler twice makes it
		/// run twice per raise and needs two removals.
		/// </summary>
		private static void AddHandler<T>(Cache<object, List<Delegate>> list, object key, EventHandler<T> handler) where T : EventArgs {
			if (handler.Target == null) {
				throw new NotSupportedException(@"The event handler must be an instance member. Static methods are not supported");
			}
			list[key].Add(handler);

			// The as-cast yields null for any target that is not a ControllerBase, so other
			// instance handlers are stored but not passed to AddToUnsubscribe.
			var target = handler.Target as ControllerBase;
			if(target != null) {
				target.AddToUnsubscribe(key, handler);
			}
		}
		/// <summary>
		/// List.Remove drops only the first matching entry and returns false, ignored here, when
		/// none matches. Delegate equality compares target and method, so a newly created delegate
		/// for the same instance method removes the stored one.
		/// </summary>
		private static void RemoveHandler(Cache<object, List<Delegate>> list, object key, Delegate handler) {
			list[key].Remove(handler);
		}
		/// <summary>
		/// Main-phase subscription; these handlers run after every preview handler stored under the
		/// same key.
		/// </summary>
		private static void AddHandler<T>(object key, EventHandler<T> handler) where T : EventArgs {
			AddHandler(EventList, key, handler);
		}

		/// <summary>
		/// Internal, so code in this assembly can detach by key and delegate without going through
		/// an event accessor.
		/// </summary>
		internal static void RemoveHandler(object key, Delegate handler) {
			RemoveHandler(EventList, key, handler);
		}

		/// <summary>
		/// Preview subscription uses the same keys as the main events but a separate cache, so
		/// preview and main handlers for one event are kept in different lists.
		/// </summary>
		private static void AddPreviewHandler<T>(object key, EventHandler<T> handler) where T : EventArgs {
			AddHandler(PreviewEventList, key, handler);
		}

		internal static void RemovePreviewHandler(object key, Delegate handler) {
			RemoveHandler(PreviewEventList, key, handler);
		}

		/// <summary>
		/// Raise path for plain EventArgs. Order matters: an inactive sender stops everything,
		/// including the log entry; otherwise the action name is logged, all preview handlers run,
		/// then the main handlers. If a preview handler throws, the main handlers for that raise do
		/// not run.
		/// </summary>
		private static void RaiseEvent<T>(object key, string name, object sender, T e) where T : EventArgs {
			if (!IsControlActive(name, sender)) {
				return;
			}
			ActionLog.Instance.LogAction(name);
			RaiseEvent(PreviewEventList[key], sender, e);
			RaiseEvent(EventList[key], sender, e);
		}
		/// <summary>
		/// Turns a routed UI event into a model event whose model is the DataContext of the element
		/// in e.Source. e.Source is cast directly to FrameworkElement, so a source of another type
		/// throws InvalidCastException.
		/// </summary>
		private static void RaiseRoutedEvent<T>(object key, string name, object sender, RoutedEventArgs e) {
			var el = (FrameworkElement)e.Source;
			var dc = el.DataContext;
			// disconnectedItem is compared by reference; an element whose DataContext is that item
			// raises nothing and only writes a debug line.
			if (disconnectedItem != null && dc == disconnectedItem) {
				LogFactory.Instance.GetLogger(typeof(Events)).DebugFormat("Skipped “{0}” event, because DataContext of {1} is disconnected", name, sender);
				return;
			}
			// When the element's HandleOnClick attached value is true, the routed event is marked
			// handled so WPF stops routing it further. This happens before the activity check in
			// RaiseEvent, so an inactive sender still consumes the event.
			if (AdditionalProps.GetHandleOnClick(el)) {
				e.Handled = true;
			}
			// The DataContext is cast to T: a mismatched type throws InvalidCastException, and for
			// a value type such as KeyValuePair<string, object> a null DataContext throws
			// NullReferenceException on unboxing. The element travels with the model.
			RaiseEvent(key, name, sender, new ModelEventArgs<T>((T)el.DataContext, el));
		}

		/// <summary>
		/// A ModelEventArgs&lt;T&gt; argument binds to this overload rather than the plain one
		/// above, because C# prefers the more specific parameter type. The only difference is that
		/// the model is logged with the action name.
		/// </summary>
		private static void RaiseEvent<T>(object key, string name, object sender, ModelEventArgs<T> e) {
			if (!IsControlActive(name, sender)) {
				return;
			}
			ActionLog.Instance.LogAction(name, e.Model);
			RaiseEvent(PreviewEventList[key], sender, e);
			RaiseEvent(EventList[key], sender, e);
		}

		/// <summary>
		/// Anything that is not a FrameworkElement, a null sender included, counts as active, so
		/// events raised from code with a non-element sender always go through. For elements the
		/// IsControlActive extension decides, and a refusal is logged at debug level with the
		/// element's Name.
		/// </summary>
		private static bool IsControlActive(string name, object sender) {
			var el = sender as FrameworkElement;
			if (el == null) {
				return true;
			}
			if (el.IsControlActive()) {
				return true;
			}
			LogFactory.Instance.GetLogger(typeof(Events)).DebugFormat("Skipped “{0}” event. “{1}” is not active", name, el.Name);
			return false;			
		}

		/// <summary>
		/// Controller handlers run only while their EventBound is true; handlers on any other
		/// target always run. OfType keeps only delegates whose runtime type is
		/// EventHandler&lt;T&gt; for the T of this call, so the argument type chosen by the caller
		/// decides which subscribers are reached. ToList takes a snapshot first, so a handler that
		/// subscribes or unsubscribes during the raise does not disturb enumeration of the live
		/// list; the change applies from the next raise. An exception from one handler stops the
		/// rest.
		/// </summary>
		private static void RaiseEvent<T>(IEnumerable<Delegate> handlers, object sender, T e) where T : EventArgs {
			handlers.Where(h => !(h.Target is ControllerBase) || ((ControllerBase)h.Target).EventBound).OfType<EventHandler<T>>().ToList().ForEach(d => d(sender, e));
		}

		/// <summary>
		/// Each event below follows one pattern: an On… method taking the UI arguments, an On…
		/// overload taking only the sender, a public event on the main list and an internal
		/// Preview… event on the preview list, all sharing one key and one action name for logging.
		/// </summary>
		public static void OnGoBack(object sender, RoutedEventArgs e) {
			RaiseEvent(GoBackKey, "GoBack", sender, e);
		}

		/// <summary>
		/// Sender-only form for raising from code; RoutedEventArgsEmpty is passed as the arguments,
		/// so T is RoutedEventArgs and matches the GoBack handlers.
		/// </summary>
		public static void OnGoBack(object sender) {
			RaiseEvent(GoBackKey, "GoBack", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// The accessors keep no backing field: += stores the handler in the shared cache under
		/// GoBackKey, and a static method cannot subscribe because AddHandler throws.
		/// </summary>
		public static event EventHandler<RoutedEventArgs> GoBack {
			add {
				AddHandler(GoBackKey, value);
			}
			remove {
				RemoveHandler(GoBackKey, value);
			}
		}

		/// <summary>
		/// Internal preview phase of GoBack; subscribers here are called on every GoBack raise
		/// before the public subscribers.
		/// </summary>
		internal static event EventHandler<RoutedEventArgs> PreviewGoBack {
			add {
				AddPreviewHandler(GoBackKey, value);
			}
			remove {
				RemovePreviewHandler(GoBackKey, value);
			}
		}
		
		/// <summary>
		/// Raises under OpenPersonalSessionKey, reaching the EventHandler&lt;RoutedEventArgs&gt;
		/// subscribers of both phases.
		/// </summary>
		public static void OnOpenPersonalSession(object sender, RoutedEventArgs e) {
			RaiseEvent(OpenPersonalSessionKey, "OpenPersonalSession", sender, e);
		}

		public static void OnOpenPersonalSession(object sender) {
			RaiseEvent(OpenPersonalSessionKey, "OpenPersonalSession", sender, RoutedEventArgsEmpty);
		}

		public static event EventHandler<RoutedEventArgs> OpenPersonalSession {
			add {
				AddHandler(OpenPersonalSessionKey, value);
			}
			remove {
				RemoveHandler(OpenPersonalSessionKey, value);
			}
		}

		internal static event EventHandler<RoutedEventArgs> PreviewOpenPersonalSession {
			add {
				AddPreviewHandler(OpenPersonalSessionKey, value);
			}
			remove {
				RemovePreviewHandler(OpenPersonalSessionKey, value);
			}
		}

		/// <summary>
		/// Same raise path as OpenPersonalSession, under its own key and action name.
		/// </summary>
		public static void OnClosePersonalSession(object sender, RoutedEventArgs e) {
			RaiseEvent(ClosePersonalSessionKey, "ClosePersonalSession", sender, e);
		}

		public static void OnClosePersonalSession(object sender) {
			RaiseEvent(ClosePersonalSessionKey, "ClosePersonalSession", sender, RoutedEventArgsEmpty);
		}

		public static event EventHandler<RoutedEventArgs> ClosePersonalSession {
			add {
				AddHandler(ClosePersonalSessionKey, value);
			}
			remove {
				RemoveHandler(ClosePersonalSessionKey, value);
			}
		}

		internal static event EventHandler<RoutedEventArgs> PreviewClosePersonalSession {
			add {
				AddPreviewHandler(ClosePersonalSessionKey, value);
			}
			remove {
				RemovePreviewHandler(ClosePersonalSessionKey, value);
			}
		}

		/// <summary>
		/// Both ChangeRole overloads log the action as "ChangeRole" before calling handlers.
		/// </summary>
		public static void OnChangeRole(object sender, RoutedEventArgs e) {
			RaiseEvent(ChangeRoleKey, "ChangeRole", sender, e);
		}

		public static void OnChangeRole(object sender) {
			RaiseEvent(ChangeRoleKey, "ChangeRole", sender, RoutedEventArgsEmpty);
		}

		public static event EventHandler<RoutedEventArgs> ChangeRole {
			add {
				AddHandler(ChangeRoleKey, value);
			}
			remove {
				RemoveHandler(ChangeRoleKey, value);
			}
		}

		internal static event EventHandler<RoutedEventArgs> PreviewChangeRole {
			add {
				AddPreviewHandler(ChangeRoleKey, value);
			}
			remove {
				RemovePreviewHandler(ChangeRoleKey, value);
			}
		}

		/// <summary>
		/// Raises NavigateToOrdersView with the routed arguments passed through unchanged; no model
		/// is extracted here.
		/// </summary>
		public static void OnNavigateToOrdersView(object sender, RoutedEventArgs e) {
			RaiseEvent(NavigateToOrdersViewKey, "NavigateToOrdersView", sender, e);
		}

		public static void OnNavigateToOrdersView(object sender) {
			RaiseEvent(NavigateToOrdersViewKey, "NavigateToOrdersView", sender, RoutedEventArgsEmpty);
		}

		public static event EventHandler<RoutedEventArgs> NavigateToOrdersView {
			add {
				AddHandler(NavigateToOrdersViewKey, value);
			}
			remove {
				RemoveHandler(NavigateToOrdersViewKey, value);
			}
		}

		internal static event EventHandler<RoutedEventArgs> PreviewNavigateToOrdersView {
			add {
				AddPreviewHandler(NavigateToOrdersViewKey, value);
			}
			remove {
				RemovePreviewHandler(NavigateToOrdersViewKey, value);
			}
		}

		/// <summary>
		/// RefreshPersonalPage uses the plain RoutedEventArgs path, so HandleOnClick is not
		/// consulted.
		/// </summary>
		public static void OnRefreshPersonalPage(object sender, RoutedEventArgs e) {
			RaiseEvent(RefreshPersonalPageKey, "RefreshPersonalPage", sender, e);
		}

		public static void OnRefreshPersonalPage(object sender) {
			RaiseEvent(RefreshPersonalPageKey, "RefreshPersonalPage", sender, RoutedEventArgsEmpty);
		}

		public static event EventHandler<RoutedEventArgs> RefreshPersonalPage {
			add {
				AddHandler(RefreshPersonalPageKey, value);
			}
			remove {
				RemoveHandler(RefreshPersonalPageKey, value);
			}
		}

		internal static event EventHandler<RoutedEventArgs> PreviewRefreshPersonalPage {
			add {
				AddPreviewHandler(RefreshPersonalPageKey, value);
			}
			remove {
				RemovePreviewHandler(RefreshPersonalPageKey, value);
			}
		}

		/// <summary>
		/// Raises with a model supplied directly; the ModelEventArgs is built from the model alone,
		/// with no element, and goes through the model overload so the model is logged.
		/// </summary>
		public static void OnShowIncentiveProgramDetails(object sender, IPersonalMonthIncentiveProgramInfo e) {
			RaiseEvent(ShowIncentiveProgramDetailsKey, "ShowIncentiveProgramDetails", sender, new ModelEventArgs<IPersonalMonthIncentiveProgramInfo>(e));
		}

		/// <summary>
		/// Routed form: the model is read from the DataContext of e.Source, and HandleOnClick may
		/// mark the event handled; see RaiseRoutedEvent.
		/// </summary>
		public static void OnShowIncentiveProgramDetails(object sender, RoutedEventArgs e) {
			RaiseRoutedEvent<IPersonalMonthIncentiveProgramInfo>(ShowIncentiveProgramDetailsKey, "ShowIncentiveProgramDetails", sender, e);
		}

		public static void OnShowIncentiveProgramDetails(object sender) {
			RaiseEvent(ShowIncentiveProgramDetailsKey, "ShowIncentiveProgramDetails", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Handlers receive ModelEventArgs&lt;IPersonalMonthIncentiveProgramInfo&gt;, so only
		/// raises whose argument has that exact type reach them.
		/// </summary>
		public static event EventHandler<ModelEventArgs<IPersonalMonthIncentiveProgramInfo>> ShowIncentiveProgramDetails {
			add {
				AddHandler(ShowIncentiveProgramDetailsKey, value);
			}
			remove {
				RemoveHandler(ShowIncentiveProgramDetailsKey, value);
			}
		}

		internal static event EventHandler<ModelEventArgs<IPersonalMonthIncentiveProgramInfo>> PreviewShowIncentiveProgramDetails {
			add {
				AddPreviewHandler(ShowIncentiveProgramDetailsKey, value);
			}
			remove {
				RemovePreviewHandler(ShowIncentiveProgramDetailsKey, value);
			}
		}

		/// <summary>
		/// LayoutClick passes the routed arguments through without touching Handled.
		/// </summary>
		public static void OnLayoutClick(object sender, RoutedEventArgs e) {
			RaiseEvent(LayoutClickKey, "LayoutClick", sender, e);
		}

		public static void OnLayoutClick(object sender) {
			RaiseEvent(LayoutClickKey, "LayoutClick", sender, RoutedEventArgsEmpty);
		}

		public static event EventHandler<RoutedEventArgs> LayoutClick {
			add {
				AddHandler(LayoutClickKey, value);
			}
			remove {
				RemoveHandler(LayoutClickKey, value);
			}
		}

		internal static event EventHandler<RoutedEventArgs> PreviewLayoutClick {
			add {
				AddPreviewHandler(LayoutClickKey, value);
			}
			remove {
				RemovePreviewHandler(LayoutClickKey, value);
			}
		}

		/// <summary>
		/// Takes plain EventArgs, so T is EventArgs, matching the EventHandler&lt;EventArgs&gt;
		/// subscribers of KeyboardOpened.
		/// </summary>
		public static void OnKeyboardOpened(object sender, EventArgs e) {
			RaiseEvent(KeyboardOpenedKey, "KeyboardOpened", sender, e);
		}

		public static void OnKeyboardOpened(object sender) {
			// The cast to EventArgs fixes T as EventArgs; without it T would be RoutedEventArgs
			// and the type filter in the handler loop would skip every KeyboardOpened subscriber.
			RaiseEvent(KeyboardOpenedKey, "KeyboardOpened", sender, (EventArgs)RoutedEventArgsEmpty);
		}

		public static event EventHandler<EventArgs> KeyboardOpened {
			add {
				AddHandler(KeyboardOpenedKey, value);
			}
			remove {
				RemoveHandler(KeyboardOpenedKey, value);
			}
		}

		internal static event EventHandler<EventArgs> PreviewKeyboardOpened {
			add {
				AddPreviewHandler(KeyboardOpenedKey, value);
			}
			remove {
				RemovePreviewHandler(KeyboardOpenedKey, value);
			}
		}

		public static void OnKeyboardClosed(object sender, EventArgs e) {
			RaiseEvent(KeyboardClosedKey, "KeyboardClosed", sender, e);
		}

		public static void OnKeyboardClosed(object sender) {
			// Same cast as in OnKeyboardOpened, for the same reason: it keeps T equal to the
			// EventArgs handler type of KeyboardClosed.
			RaiseEvent(KeyboardClosedKey, "KeyboardClosed", sender, (EventArgs)RoutedEventArgsEmpty);
		}

		public static event EventHandler<EventArgs> KeyboardClosed {
			add {
				AddHandler(KeyboardClosedKey, value);
			}
			remove {
				RemoveHandler(KeyboardClosedKey, value);
			}
		}

		internal static event EventHandler<EventArgs> PreviewKeyboardClosed {
			add {
				AddPreviewHandler(KeyboardClosedKey, value);
			}
			remove {
				RemovePreviewHandler(KeyboardClosedKey, value);
			}
		}

		/// <summary>
		/// OpenInternalKeyboard uses RoutedEventArgs, unlike the two keyboard events above, so its
		/// raises use RoutedEventArgsEmpty without a cast.
		/// </summary>
		public static void OnOpenInternalKeyboard(object sender, RoutedEventArgs e) {
			RaiseEvent(OpenInternalKeyboardKey, "OpenInternalKeyboard", sender, e);
		}

		public static void OnOpenInternalKeyboard(object sender) {
			RaiseEvent(OpenInternalKeyboardKey, "OpenInternalKeyboard", sender, RoutedEventArgsEmpty);
		}

		public static event EventHandler<RoutedEventArgs> OpenInternalKeyboard {
			add {
				AddHandler(OpenInternalKeyboardKey, value);
			}
			remove {
				RemoveHandler(OpenInternalKeyboardKey, value);
			}
		}

		internal static event EventHandler<RoutedEventArgs> PreviewOpenInternalKeyboard {
			add {
				AddPreviewHandler(OpenInternalKeyboardKey, value);
			}
			remove {
				RemovePreviewHandler(OpenInternalKeyboardKey, value);
			}
		}

		/// <summary>
		/// Raises DateTimeDialogOk; its preview subscribers run before the public ones.
		/// </summary>
		public static void OnDateTimeDialogOk(object sender, RoutedEventArgs e) {
			RaiseEvent(DateTimeDialogOkKey, "DateTimeDialogOk", sender, e);
		}

		public static void OnDateTimeDialogOk(object sender) {
			RaiseEvent(DateTimeDialogOkKey, "DateTimeDialogOk", sender, RoutedEventArgsEmpty);
		}

		public static event EventHandler<RoutedEventArgs> DateTimeDialogOk {
			add {
				AddHandler(DateTimeDialogOkKey, value);
			}
			remove {
				RemoveHandler(DateTimeDialogOkKey, value);
			}
		}

		internal static event EventHandler<RoutedEventArgs> PreviewDateTimeDialogOk {
			add {
				AddPreviewHandler(DateTimeDialogOkKey, value);
			}
			remove {
				RemovePreviewHandler(DateTimeDialogOkKey, value);
			}
		}

		public static void OnDateTimeDialogAdditionalButtonClick(object sender, RoutedEventArgs e) {
			RaiseEvent(DateTimeDialogAdditionalButtonClickKey, "DateTimeDialogAdditionalButtonClick", sender, e);
		}

		public static void OnDateTimeDialogAdditionalButtonClick(object sender) {
			RaiseEvent(DateTimeDialogAdditionalButtonClickKey, "DateTimeDialogAdditionalButtonClick", sender, RoutedEventArgsEmpty);
		}

		public static event EventHandler<RoutedEventArgs> DateTimeDialogAdditionalButtonClick {
			add {
				AddHandler(DateTimeDialogAdditionalButtonClickKey, value);
			}
			remove {
				RemoveHandler(DateTimeDialogAdditionalButtonClickKey, value);
			}
		}

		internal static event EventHandler<RoutedEventArgs> PreviewDateTimeDialogAdditionalButtonClick {
			add {
				AddPreviewHandler(DateTimeDialogAdditionalButtonClickKey, value);
			}
			remove {
				RemovePreviewHandler(DateTimeDialogAdditionalButtonClickKey, value);
			}
		}

		/// <summary>
		/// TimeSpanDialogOk and TimeSpanDialogByDefault use separate keys, so a handler on one
		/// never sees raises of the other.
		/// </summary>
		public static void OnTimeSpanDialogOk(object sender, RoutedEventArgs e) {
			RaiseEvent(TimeSpanDialogOkKey, "TimeSpanDialogOk", sender, e);
		}

		public static void OnTimeSpanDialogOk(object sender) {
			RaiseEvent(TimeSpanDialogOkKey, "TimeSpanDialogOk", sender, RoutedEventArgsEmpty);
		}

		public static event EventHandler<RoutedEventArgs> TimeSpanDialogOk {
			add {
				AddHandler(TimeSpanDialogOkKey, value);
			}
			remove {
				RemoveHandler(TimeSpanDialogOkKey, value);
			}
		}

		internal static event EventHandler<RoutedEventArgs> PreviewTimeSpanDialogOk {
			add {
				AddPreviewHandler(TimeSpanDialogOkKey, value);
			}
			remove {
				RemovePreviewHandler(TimeSpanDialogOkKey, value);
			}
		}

		public static void OnTimeSpanDialogByDefault(object sender, RoutedEventArgs e) {
			RaiseEvent(TimeSpanDialogByDefaultKey, "TimeSpanDialogByDefault", sender, e);
		}

		public static void OnTimeSpanDialogByDefault(object sender) {
			RaiseEvent(TimeSpanDialogByDefaultKey, "TimeSpanDialogByDefault", sender, RoutedEventArgsEmpty);
		}

		public static event EventHandler<RoutedEventArgs> TimeSpanDialogByDefault {
			add {
				AddHandler(TimeSpanDialogByDefaultKey, value);
			}
			remove {
				RemoveHandler(TimeSpanDialogByDefaultKey, value);
			}
		}

		internal static event EventHandler<RoutedEventArgs> PreviewTimeSpanDialogByDefault {
			add {
				AddPreviewHandler(TimeSpanDialogByDefaultKey, value);
			}
			remove {
				RemovePreviewHandler(TimeSpanDialogByDefaultKey, value);
			}
		}

		/// <summary>
		/// Raises PayInOutOk through the plain path; an inactive sender element suppresses both the
		/// raise and its log entry.
		/// </summary>
		public static void OnPayInOutOk(object sender, RoutedEventArgs e) {
			RaiseEvent(PayInOutOkKey, "PayInOutOk", sender, e);
		}

		public static void OnPayInOutOk(object sender) {
			RaiseEvent(PayInOutOkKey, "PayInOutOk", sender, RoutedEventArgsEmpty);
		}

		public static event EventHandler<RoutedEventArgs> PayInOutOk {
			add {
				AddHandler(PayInOutOkKey, value);
			}
			remove {
				RemoveHandler(PayInOutOkKey, value);
			}
		}

		internal static event EventHandler<RoutedEventArgs> PreviewPayInOutOk {
			add {
				AddPreviewHandler(PayInOutOkKey, value);
			}
			remove {
				RemovePreviewHandler(PayInOutOkKey, value);
			}
		}

		public static void OnPayInOutExactSum(object sender, RoutedEventArgs e) {
			RaiseEvent(PayInOutExactSumKey, "PayInOutExactSum", sender, e);
		}

		public static void OnPayInOutExactSum(object sender) {
			RaiseEvent(PayInOutExactSumKey, "PayInOutExactSum", sender, RoutedEventArgsEmpty);
		}

		public static event EventHandler<RoutedEventArgs> PayInOutExactSum {
			add {
				AddHandler(PayInOutExactSumKey, value);
			}
			remove {
				RemoveHandler(PayInOutExactSumKey, value);
			}
		}

		internal static event EventHandler<RoutedEventArgs> PreviewPayInOutExactSum {
			add {
				AddPreviewHandler(PayInOutExactSumKey, value);
			}
			remove {
				RemovePreviewHandler(PayInOutExactSumKey, value);
			}
		}

		/// <summary>
		/// Wraps the given pair as the model; KeyValuePair is a struct, so the pair is copied into
		/// the event args.
		/// </summary>
		public static void OnEdelweissGuestSelected(object sender, KeyValuePair<string, object> e) {
			RaiseEvent(EdelweissGuestSelectedKey, "EdelweissGuestSelected", sender, new ModelEventArgs<KeyValuePair<string, object>>(e));
		}

		/// <summary>
		/// The DataContext of e.Source must be a boxed KeyValuePair&lt;string, object&gt;; another
		/// type or null throws when unboxed.
		/// </summary>
		public static void OnEdelweissGuestSelected(object sender, RoutedEventArgs e) {
			RaiseRoutedEvent<KeyValuePair<string, object>>(EdelweissGuestSelectedKey, "EdelweissGuestSelected", sender, e);
		}

		public static void OnEdelweissGuestSelected(object sender) {
			// With no pair available, default(KeyValuePair<string, object>) is sent, whose Key and
			// Value are both null, so handlers have to tolerate a null key.
			RaiseEvent(EdelweissGuestSelectedKey, "EdelweissGuestSelected", sender, new ModelEventArgs<KeyValuePair<string, object>>(default(KeyValuePair<string, object>)));
		}

		public static event EventHandler<ModelEventArgs<KeyValuePair<string, object>>> EdelweissGuestSelected {
			add {
				AddHandler(EdelweissGuestSelectedKey, value);
			}
			remove {
				RemoveHandler(EdelweissGuestSelectedKey, value);
			}
		}

		internal static event EventHandler<ModelEventArgs<KeyValuePair<string, object>>> PreviewEdelweissGuestSelected {
			add {
				AddPreviewHandler(EdelweissGuestSelectedKey, value);
			}
			remove {
				RemovePreviewHandler(EdelweissGuestSelectedKey, value);
			}
		}

		public static void OnSelectPayInOutContragent(object sender, RoutedEventArgs e) {
			RaiseEvent(SelectPayInOutContragentKey, "SelectPayInOutContragent", sender, e);
		}

		public static void OnSelectPayInOutContragent(object sender) {
			RaiseEvent(SelectPayInOutContragentKey, "SelectPayInOutContragent", sender, RoutedEventArgsEmpty);
		}

		public static event EventHandler<RoutedEventArgs> SelectPayInOutContragent {
			add {
				AddHandler(SelectPayInOutContragentKey, value);
			}
			remove {
				RemoveHandler(SelectPayInOutContragentKey, value);
			}
		}

		internal static event EventHandler<RoutedEventArgs> PreviewSelectPayInOutContragent {
			add {
				AddPreviewHandler(SelectPayInOutContragentKey, value);
			}
			remove {
				RemovePreviewHandler(SelectPayInOutContragentKey, value);
			}
		}

		/// <summary>
		/// RestartApplication follows the same pattern; the name string is what ActionLog records
		/// for it.
		/// </summary>
		public static void OnRestartApplication(object sender, RoutedEventArgs e) {
			RaiseEvent(RestartApplicationKey, "RestartApplication", sender, e);
		}

		public static void OnRestartApplication(object sender) {
			RaiseEvent(RestartApplicationKey, "RestartApplication", sender, RoutedEventArgsEmpty);
		}

		public static event EventHandler<RoutedEventArgs> RestartApplication {
			add {
				AddHandler(RestartApplicationKey, value);
			}
			remove {
				RemoveHandler(RestartApplicationKey, value);
			}
		}

		internal static event EventHandler<RoutedEventArgs> PreviewRestartApplication {
			add {
				AddPreviewHandler(RestartApplicationKey, value);
			}
			remove {
				RemovePreviewHandler(RestartApplicationKey, value);
			}
		}

		/// <summary>
		/// IgnoreError raises through the plain path under IgnoreErrorKey.
		/// </summary>
		public static void OnIgnoreError(object sender, RoutedEventArgs e) {
			RaiseEvent(IgnoreErrorKey, "IgnoreError", sender, e);
		}

		public static void OnIgnoreError(object sender) {
			RaiseEvent(IgnoreErrorKey, "IgnoreError", sender, RoutedEventArgsEmpty);
		}

		public static event EventHandler<RoutedEventArgs> IgnoreError {
			add {
				AddHandler(IgnoreErrorKey, value);
			}
			remove {
				RemoveHandler(IgnoreErrorKey, value);
			}
		}

		internal static event EventHandler<RoutedEventArgs> PreviewIgnoreError {
			add {
				AddPreviewHandler(IgnoreErrorKey, value);
			}
			remove {
				RemovePreviewHandler(IgnoreErrorKey, value);
			}
		}

		/// <summary>
		/// SwitchToSectionSchemaClick passes the routed arguments through unchanged.
		/// </summary>
		public static void OnSwitchToSectionSchemaClick(object sender, RoutedEventArgs e) {
			RaiseEvent(SwitchToSectionSchemaClickKey, "SwitchToSectionSchemaClick", sender, e);
		}

		public static void OnSwitchToSectionSchemaClick(object sender) {
			RaiseEvent(SwitchToSectionSchemaClickKey, "SwitchToSectionSchemaClick", sender, RoutedEventArgsEmpty);
		}

		public static event EventHandler<RoutedEventArgs> SwitchToSectionSchemaClick {
			add {
				AddHandler(SwitchToSectionSchemaClickKey, value);
			}
			remove {
				RemoveHandler(SwitchToSectionSchemaClickKey, value);
			}
		}

		internal static event EventHandler<RoutedEventArgs> PreviewSwitchToSectionSchemaClick {
			add {
				AddPreviewHandler(SwitchToSectionSchemaClickKey, value);
			}
			remove {
				RemovePreviewHandler(SwitchToSectionSchemaClickKey, value);
			}
		}

		/// <summary>
		/// SwitchToByWaiterClick, like the other click events here, relies on the sender element
		/// being active.
		/// </summary>
		public static void OnSwitchToByWaiterClick(object sender, RoutedEventArgs e) {
			RaiseEvent(SwitchToByWaiterClickKey, "SwitchToByWaiterClick", sender, e);
		}

		public static void OnSwitchToByWaiterClick(object sender) {
			RaiseEvent(SwitchToByWaiterClickKey, "SwitchToByWaiterClick", sender, RoutedEventArgsEmpty);
		}

		public static event EventHandler<RoutedEventArgs> SwitchToByWaiterClick {
			add {
				AddHandler(SwitchToByWaiterClickKey, value);
			}
			remove {
				RemoveHandler(SwitchToByWaiterClickKey, value);
			}
		}

		internal static event EventHandler<RoutedEventArgs> PreviewSwitchToByWaiterClick {
			add {
				AddPreviewHandler(SwitchToByWaiterClickKey, value);
			}
			remove {
				RemovePreviewHandler(SwitchToByWaiterClickKey, value);
			}
		}

		/// <summary>
		/// Raises SwitchToTabsByWaiterClick with the given routed arguments.
		/// </summary>
		public static void OnSwitchToTabsByWaiterClick(object sender, RoutedEventArgs e) {
			RaiseEvent(SwitchToTabsByWaiterClickKey, "SwitchToTabsByWaiterClick", sender, e);
		}

		/// <summary>
		/// Sender-only form of SwitchToTabsByWaiterClick, raised under the same key and action
		/// name.
		/// </summary>
		public static void OnSwitchToTabsByWaiterClick(object sender) {
			RaiseEvent(SwitchToTabsByWaiterClickKey, "SwitchToTabsByWaiterClick", sender, RoutedEventArgsEmpty);
		}
	}
}
