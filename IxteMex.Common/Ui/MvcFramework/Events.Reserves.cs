/*
 * Declares, as part of the static Events class, a set of named UI events for attendance tracking,
 * navigation and the reserves list and editor, each tied to a key field such as
 * SwitchAttendanceStateKey. Public On methods raise an event by passing its key, a name literal,
 * the sender and an args object to RaiseEvent or RaiseRoutedEvent. Public events and internal
 * Preview events hand subscriptions to AddHandler/RemoveHandler and
 * AddPreviewHandler/RemovePreviewHandler under that same key. The key is the only link between a
 * raise and its subscribers, so every member for one name must use the same key. Events that carry
 * an attendance or reserve model wrap it in ModelEventArgs before raising.
 */
namespace IxteMex.Common.Ui.MvcFramework
{

    public static partial class Events
    {
        /// <summary>
        /// Internal, so only code in this assembly can subscribe. Add and remove both pass
        /// EmployeeAttendanceFromPopupClickKey, so removing a handler uses the same key it was
        /// registered under.
        /// </summary>
        internal static event System.EventHandler<IxteMex.Common.Ui.MvcFramework.ModelEventArgs<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement.IAttendanceModel>> PreviewEmployeeAttendanceFromPopupClick
        {
            add
            {
                // The type argument is the full ModelEventArgs<IAttendanceModel>, matching the
                // event's delegate type, so handlers take the wrapped attendance model rather than
                // bare RoutedEventArgs.
                AddPreviewHandler<IxteMex.Common.Ui.MvcFramework.ModelEventArgs<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement.IAttendanceModel>>(EmployeeAttendanceFromPopupClickKey, value);
            }
            remove
            {
                RemovePreviewHandler(EmployeeAttendanceFromPopupClickKey, value);
            }
        }

        /// <summary>
        /// The (object, RoutedEventArgs) signature matches WPF's RoutedEventHandler, so this
        /// overload can be attached directly to a control's routed event such as Click. The
        /// incoming e is passed on exactly as received.
        /// </summary>
        public static void OnApplyEmployeeAttendancesChanges(object sender, System.Windows.RoutedEventArgs e)
        {
            // The name is a string literal, not nameof, so renaming the event does not update it.
            // Keep it equal to the event name by hand.
            RaiseEvent<System.Windows.RoutedEventArgs>(ApplyEmployeeAttendancesChangesKey, "ApplyEmployeeAttendancesChanges", sender, e);
        }

        /// <summary>
        /// Use this overload when code has no routed args to pass. The static RoutedEventArgsEmpty
        /// value is passed instead of creating new args on each call.
        /// </summary>
        public static void OnApplyEmployeeAttendancesChanges(object sender)
        {
            RaiseEvent<System.Windows.RoutedEventArgs>(ApplyEmployeeAttendancesChangesKey, "ApplyEmployeeAttendancesChanges", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Custom add and remove accessors leave no compiler-generated delegate field, so this
        /// event cannot be invoked like a method. It is raised only through the
        /// OnApplyEmployeeAttendancesChanges overloads.
        /// </summary>
        public static event System.EventHandler<System.Windows.RoutedEventArgs> ApplyEmployeeAttendancesChanges
        {
            add
            {
                // The key and type argument must agree with those the On methods above pass.
                // Otherwise the handler is registered under a key that no raise here uses.
                AddHandler<System.Windows.RoutedEventArgs>(ApplyEmployeeAttendancesChangesKey, value);
            }
            remove
            {
                RemoveHandler(ApplyEmployeeAttendancesChangesKey, value);
            }
        }

        /// <summary>
        /// Preview counterpart of ApplyEmployeeAttendancesChanges, internal to this assembly. It
        /// registers under the same ApplyEmployeeAttendancesChangesKey; a different key would place
        /// its subscribers under a key the On methods never pass.
        /// </summary>
        internal static event System.EventHandler<System.Windows.RoutedEventArgs> PreviewApplyEmployeeAttendancesChanges
        {
            add
            {
                AddPreviewHandler<System.Windows.RoutedEventArgs>(ApplyEmployeeAttendancesChangesKey, value);
            }
            remove
            {
                RemovePreviewHandler(ApplyEmployeeAttendancesChangesKey, value);
            }
        }

        /// <summary>
        /// Lets a view forward one of its own routed events, such as a button click, into
        /// SwitchToPersonalPage without writing a handler body.
        /// </summary>
        public static void OnSwitchToPersonalPage(object sender, System.Windows.RoutedEventArgs e)
        {
            RaiseEvent<System.Windows.RoutedEventArgs>(SwitchToPersonalPageKey, "SwitchToPersonalPage", sender, e);
        }

        /// <summary>
        /// Raises the event from code. Handlers typed on RoutedEventArgs still receive an args
        /// value, the shared RoutedEventArgsEmpty, rather than one built for this call.
        /// </summary>
        public static void OnSwitchToPersonalPage(object sender)
        {
            RaiseEvent<System.Windows.RoutedEventArgs>(SwitchToPersonalPageKey, "SwitchToPersonalPage", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Subscribers use EventHandler&lt;RoutedEventArgs&gt;, so one handler method fits both
        /// this event and PreviewSwitchToPersonalPage below.
        /// </summary>
        public static event System.EventHandler<System.Windows.RoutedEventArgs> SwitchToPersonalPage
        {
            add
            {
                AddHandler<System.Windows.RoutedEventArgs>(SwitchToPersonalPageKey, value);
            }
            remove
            {
                // To unsubscribe, pass the same delegate that was added. The accessor forwards it
                // unchanged with SwitchToPersonalPageKey.
                RemoveHandler(SwitchToPersonalPageKey, value);
            }
        }

        /// <summary>
        /// Internal preview registration for the same key. Code outside this assembly can reach
        /// only the public event.
        /// </summary>
        internal static event System.EventHandler<System.Windows.RoutedEventArgs> PreviewSwitchToPersonalPage
        {
            add
            {
                AddPreviewHandler<System.Windows.RoutedEventArgs>(SwitchToPersonalPageKey, value);
            }
            remove
            {
                RemovePreviewHandler(SwitchToPersonalPageKey, value);
            }
        }

        /// <summary>
        /// Wraps the attendance model in a new ModelEventArgs&lt;IAttendanceModel&gt; before
        /// raising. Here the RaiseEvent type argument is the model interface, not the args type as
        /// in the RoutedEventArgs overloads. Example: OnAttendanceDeleteFromPopupClick(popup,
        /// attendance) raises under AttendanceDeleteFromPopupClickKey with args that wrap
        /// attendance.
        /// </summary>
        public static void OnAttendanceDeleteFromPopupClick(object sender, IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement.IAttendanceModel e)
        {
            RaiseEvent<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement.IAttendanceModel>(AttendanceDeleteFromPopupClickKey, "AttendanceDeleteFromPopupClick", sender, new IxteMex.Common.Ui.MvcFramework.ModelEventArgs<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement.IAttendanceModel>(e));
        }

        /// <summary>
        /// Routed overload of a model event. No model is wrapped: the raw RoutedEventArgs goes to
        /// RaiseRoutedEvent, typed on IAttendanceModel, so a routed event wired in XAML can trigger
        /// the delete path.
        /// </summary>
        public static void OnAttendanceDeleteFromPopupClick(object sender, System.Windows.RoutedEventArgs e)
        {
            RaiseRoutedEvent<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement.IAttendanceModel>(AttendanceDeleteFromPopupClickKey, "AttendanceDeleteFromPopupClick", sender, e);
        }

        /// <summary>
        /// Raises with RoutedEventArgsEmpty and a RoutedEventArgs type argument, so no attendance
        /// model travels with this call.
        /// </summary>
        public static void OnAttendanceDeleteFromPopupClick(object sender)
        {
            RaiseEvent<System.Windows.RoutedEventArgs>(AttendanceDeleteFromPopupClickKey, "AttendanceDeleteFromPopupClick", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Handlers receive ModelEventArgs&lt;IAttendanceModel&gt;. This args type, the AddHandler
        /// type argument and the preview event's delegate type have to change together.
        /// </summary>
        public static event System.EventHandler<IxteMex.Common.Ui.MvcFramework.ModelEventArgs<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement.IAttendanceModel>> AttendanceDeleteFromPopupClick
        {
            add
            {
                AddHandler<IxteMex.Common.Ui.MvcFramework.ModelEventArgs<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement.IAttendanceModel>>(AttendanceDeleteFromPopupClickKey, value);
            }
            remove
            {
                RemoveHandler(AttendanceDeleteFromPopupClickKey, value);
            }
        }

        /// <summary>
        /// Preview subscription for the delete event, internal to this assembly, using the same key
        /// as the public event.
        /// </summary>
        internal static event System.EventHandler<IxteMex.Common.Ui.MvcFramework.ModelEventArgs<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement.IAttendanceModel>> PreviewAttendanceDeleteFromPopupClick
        {
            add
            {
                AddPreviewHandler<IxteMex.Common.Ui.MvcFramework.ModelEventArgs<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement.IAttendanceModel>>(AttendanceDeleteFromPopupClickKey, value);
            }
            remove
            {
                RemovePreviewHandler(AttendanceDeleteFromPopupClickKey, value);
            }
        }

        /// <summary>
        /// The routed e is handed to RaiseEvent as given, with whatever Source and Handled values
        /// WPF set on it when it came from a control.
        /// </summary>
        public static void OnAttendanceEditViewOKClick(object sender, System.Windows.RoutedEventArgs e)
        {
            RaiseEvent<System.Windows.RoutedEventArgs>(AttendanceEditViewOKClickKey, "AttendanceEditViewOKClick", sender, e);
        }

        /// <summary>
        /// Lets code confirm the edit view without a click, using the shared empty args.
        /// </summary>
        public static void OnAttendanceEditViewOKClick(object sender)
        {
            RaiseEvent<System.Windows.RoutedEventArgs>(AttendanceEditViewOKClickKey, "AttendanceEditViewOKClick", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// The payload is plain RoutedEventArgs: unlike the delete and switch events, no attendance
        /// model arrives through the args.
        /// </summary>
        public static event System.EventHandler<System.Windows.RoutedEventArgs> AttendanceEditViewOKClick
        {
            add
            {
                AddHandler<System.Windows.RoutedEventArgs>(AttendanceEditViewOKClickKey, value);
            }
            remove
            {
                RemoveHandler(AttendanceEditViewOKClickKey, value);
            }
        }

        /// <summary>
        /// Internal preview form, keyed by the same AttendanceEditViewOKClickKey as the public
        /// event.
        /// </summary>
        internal static event System.EventHandler<System.Windows.RoutedEventArgs> PreviewAttendanceEditViewOKClick
        {
            add
            {
                AddPreviewHandler<System.Windows.RoutedEventArgs>(AttendanceEditViewOKClickKey, value);
            }
            remove
            {
                RemovePreviewHandler(AttendanceEditViewOKClickKey, value);
            }
        }

        /// <summary>
        /// Trace: with sender set to a list view and e set to one attendance, this builds new
        /// ModelEventArgs&lt;IAttendanceModel&gt;(e) and raises it under SwitchAttendanceStateKey
        /// with the name "SwitchAttendanceState". It creates a new args object on every call.
        /// </summary>
        public static void OnSwitchAttendanceState(object sender, IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement.IAttendanceModel e)
        {
            RaiseEvent<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement.IAttendanceModel>(SwitchAttendanceStateKey, "SwitchAttendanceState", sender, new IxteMex.Common.Ui.MvcFramework.ModelEventArgs<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement.IAttendanceModel>(e));
        }

        /// <summary>
        /// Shares SwitchAttendanceStateKey with the model overload. Routed-event wiring and model
        /// raises from code therefore target subscribers under the same key through different raise
        /// helpers.
        /// </summary>
        public static void OnSwitchAttendanceState(object sender, System.Windows.RoutedEventArgs e)
        {
            RaiseRoutedEvent<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement.IAttendanceModel>(SwitchAttendanceStateKey, "SwitchAttendanceState", sender, e);
        }

        /// <summary>
        /// Here the type argument is RoutedEventArgs and the args are RoutedEventArgsEmpty, not the
        /// model interface the first overload uses, so no model is supplied.
        /// </summary>
        public static void OnSwitchAttendanceState(object sender)
        {
            RaiseEvent<System.Windows.RoutedEventArgs>(SwitchAttendanceStateKey, "SwitchAttendanceState", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Forwards the handler and SwitchAttendanceStateKey to AddHandler and RemoveHandler; this
        /// event has no field to invoke.
        /// </summary>
        public static event System.EventHandler<IxteMex.Common.Ui.MvcFramework.ModelEventArgs<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement.IAttendanceModel>> SwitchAttendanceState
        {
            add
            {
                AddHandler<IxteMex.Common.Ui.MvcFramework.ModelEventArgs<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement.IAttendanceModel>>(SwitchAttendanceStateKey, value);
            }
            remove
            {
                RemoveHandler(SwitchAttendanceStateKey, value);
            }
        }

        /// <summary>
        /// Preview form of SwitchAttendanceState: internal, with the same key and the same delegate
        /// type.
        /// </summary>
        internal static event System.EventHandler<IxteMex.Common.Ui.MvcFramework.ModelEventArgs<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement.IAttendanceModel>> PreviewSwitchAttendanceState
        {
            add
            {
                AddPreviewHandler<IxteMex.Common.Ui.MvcFramework.ModelEventArgs<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement.IAttendanceModel>>(SwitchAttendanceStateKey, value);
            }
            remove
            {
                RemovePreviewHandler(SwitchAttendanceStateKey, value);
            }
        }

        /// <summary>
        /// Uses SwitchAttendanceStateFromPopupKey, not SwitchAttendanceStateKey, so a switch raised
        /// from the popup goes to subscribers of this event and not to those of
        /// SwitchAttendanceState. The model is wrapped in the same way.
        /// </summary>
        public static void OnSwitchAttendanceStateFromPopup(object sender, IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement.IAttendanceModel e)
        {
            RaiseEvent<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement.IAttendanceModel>(SwitchAttendanceStateFromPopupKey, "SwitchAttendanceStateFromPopup", sender, new IxteMex.Common.Ui.MvcFramework.ModelEventArgs<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement.IAttendanceModel>(e));
        }

        /// <summary>
        /// Routed overload. Like the other model events, it passes e to RaiseRoutedEvent typed on
        /// IAttendanceModel rather than wrapping anything.
        /// </summary>
        public static void OnSwitchAttendanceStateFromPopup(object sender, System.Windows.RoutedEventArgs e)
        {
            RaiseRoutedEvent<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement.IAttendanceModel>(SwitchAttendanceStateFromPopupKey, "SwitchAttendanceStateFromPopup", sender, e);
        }

        /// <summary>
        /// Empty-args form, for raising from code without a model.
        /// </summary>
        public static void OnSwitchAttendanceStateFromPopup(object sender)
        {
            RaiseEvent<System.Windows.RoutedEventArgs>(SwitchAttendanceStateFromPopupKey, "SwitchAttendanceStateFromPopup", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// The delegate type matches SwitchAttendanceState, so one handler method can subscribe to
        /// both the popup and the non-popup events.
        /// </summary>
        public static event System.EventHandler<IxteMex.Common.Ui.MvcFramework.ModelEventArgs<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement.IAttendanceModel>> SwitchAttendanceStateFromPopup
        {
            add
            {
                AddHandler<IxteMex.Common.Ui.MvcFramework.ModelEventArgs<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement.IAttendanceModel>>(SwitchAttendanceStateFromPopupKey, value);
            }
            remove
            {
                RemoveHandler(SwitchAttendanceStateFromPopupKey, value);
            }
        }

        /// <summary>
        /// Internal preview for the popup variant, keyed by SwitchAttendanceStateFromPopupKey.
        /// </summary>
        internal static event System.EventHandler<IxteMex.Common.Ui.MvcFramework.ModelEventArgs<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement.IAttendanceModel>> PreviewSwitchAttendanceStateFromPopup
        {
            add
            {
                AddPreviewHandler<IxteMex.Common.Ui.MvcFramework.ModelEventArgs<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement.IAttendanceModel>>(SwitchAttendanceStateFromPopupKey, value);
            }
            remove
            {
                RemovePreviewHandler(SwitchAttendanceStateFromPopupKey, value);
            }
        }

        /// <summary>
        /// Adapts a routed event to EditAttendances; e passes through untouched.
        /// </summary>
        public static void OnEditAttendances(object sender, System.Windows.RoutedEventArgs e)
        {
            RaiseEvent<System.Windows.RoutedEventArgs>(EditAttendancesKey, "EditAttendances", sender, e);
        }

        /// <summary>
        /// Raises EditAttendances from code with RoutedEventArgsEmpty.
        /// </summary>
        public static void OnEditAttendances(object sender)
        {
            RaiseEvent<System.Windows.RoutedEventArgs>(EditAttendancesKey, "EditAttendances", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Carries no attendance model; the args are whatever RoutedEventArgs the raise supplied.
        /// </summary>
        public static event System.EventHandler<System.Windows.RoutedEventArgs> EditAttendances
        {
            add
            {
                AddHandler<System.Windows.RoutedEventArgs>(EditAttendancesKey, value);
            }
            remove
            {
                RemoveHandler(EditAttendancesKey, value);
            }
        }

        /// <summary>
        /// Internal preview registered under EditAttendancesKey.
        /// </summary>
        internal static event System.EventHandler<System.Windows.RoutedEventArgs> PreviewEditAttendances
        {
            add
            {
                AddPreviewHandler<System.Windows.RoutedEventArgs>(EditAttendancesKey, value);
            }
            remove
            {
                RemovePreviewHandler(EditAttendancesKey, value);
            }
        }

        /// <summary>
        /// NavigateForward and NavigateBackward use separate keys, so forward raises go only to
        /// forward subscribers. This overload forwards a routed click.
        /// </summary>
        public static void OnNavigateForward(object sender, System.Windows.RoutedEventArgs e)
        {
            RaiseEvent<System.Windows.RoutedEventArgs>(NavigateForwardKey, "NavigateForward", sender, e);
        }

        /// <summary>
        /// Navigates forward from code with the shared empty args.
        /// </summary>
        public static void OnNavigateForward(object sender)
        {
            RaiseEvent<System.Windows.RoutedEventArgs>(NavigateForwardKey, "NavigateForward", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public subscription, forwarded to AddHandler under NavigateForwardKey.
        /// </summary>
        public static event System.EventHandler<System.Windows.RoutedEventArgs> NavigateForward
        {
            add
            {
                AddHandler<System.Windows.RoutedEventArgs>(NavigateForwardKey, value);
            }
            remove
            {
                RemoveHandler(NavigateForwardKey, value);
            }
        }

        /// <summary>
        /// Preview form, internal, using the same NavigateForwardKey.
        /// </summary>
        internal static event System.EventHandler<System.Windows.RoutedEventArgs> PreviewNavigateForward
        {
            add
            {
                AddPreviewHandler<System.Windows.RoutedEventArgs>(NavigateForwardKey, value);
            }
            remove
            {
                RemovePreviewHandler(NavigateForwardKey, value);
            }
        }

        /// <summary>
        /// Mirrors OnNavigateForward with NavigateBackwardKey and its own name literal. When
        /// editing, keep the key and literal from being swapped between the two pairs.
        /// </summary>
        public static void OnNavigateBackward(object sender, System.Windows.RoutedEventArgs e)
        {
            RaiseEvent<System.Windows.RoutedEventArgs>(NavigateBackwardKey, "NavigateBackward", sender, e);
        }

        /// <summary>
        /// Triggers backward navigation from code.
        /// </summary>
        public static void OnNavigateBackward(object sender)
        {
            RaiseEvent<System.Windows.RoutedEventArgs>(NavigateBackwardKey, "NavigateBackward", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Subscribing here does not also subscribe to NavigateForward, because the keys differ.
        /// </summary>
        public static event System.EventHandler<System.Windows.RoutedEventArgs> NavigateBackward
        {
            add
            {
                AddHandler<System.Windows.RoutedEventArgs>(NavigateBackwardKey, value);
            }
            remove
            {
                RemoveHandler(NavigateBackwardKey, value);
            }
        }

        /// <summary>
        /// Internal preview, keyed like NavigateBackward.
        /// </summary>
        internal static event System.EventHandler<System.Windows.RoutedEventArgs> PreviewNavigateBackward
        {
            add
            {
                AddPreviewHandler<System.Windows.RoutedEventArgs>(NavigateBackwardKey, value);
            }
            remove
            {
                RemovePreviewHandler(NavigateBackwardKey, value);
            }
        }

        /// <summary>
        /// Routed overload. The name literal and the key both spell CloseAllOpenAttendances and
        /// must stay matched.
        /// </summary>
        public static void OnCloseAllOpenAttendances(object sender, System.Windows.RoutedEventArgs e)
        {
            RaiseEvent<System.Windows.RoutedEventArgs>(CloseAllOpenAttendancesKey, "CloseAllOpenAttendances", sender, e);
        }

        /// <summary>
        /// Closes open attendances from code, using RoutedEventArgsEmpty as the args.
        /// </summary>
        public static void OnCloseAllOpenAttendances(object sender)
        {
            RaiseEvent<System.Windows.RoutedEventArgs>(CloseAllOpenAttendancesKey, "CloseAllOpenAttendances", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// No model is passed, so the event carries no list of which attendances are open.
        /// </summary>
        public static event System.EventHandler<System.Windows.RoutedEventArgs> CloseAllOpenAttendances
        {
            add
            {
                AddHandler<System.Windows.RoutedEventArgs>(CloseAllOpenAttendancesKey, value);
            }
            remove
            {
                RemoveHandler(CloseAllOpenAttendancesKey, value);
            }
        }

        /// <summary>
        /// Internal preview under CloseAllOpenAttendancesKey.
        /// </summary>
        internal static event System.EventHandler<System.Windows.RoutedEventArgs> PreviewCloseAllOpenAttendances
        {
            add
            {
                AddPreviewHandler<System.Windows.RoutedEventArgs>(CloseAllOpenAttendancesKey, value);
            }
            remove
            {
                RemovePreviewHandler(CloseAllOpenAttendancesKey, value);
            }
        }

        /// <summary>
        /// ChangeDay, PreviousDay and NextDay each use their own key, so a handler that must react
        /// to any day change has to subscribe to each of them.
        /// </summary>
        public static void OnReservesListChangeDay(object sender, System.Windows.RoutedEventArgs e)
        {
            RaiseEvent<System.Windows.RoutedEventArgs>(ReservesListChangeDayKey, "ReservesListChangeDay", sender, e);
        }

        /// <summary>
        /// Code-side form with the shared empty args.
        /// </summary>
        public static void OnReservesListChangeDay(object sender)
        {
            RaiseEvent<System.Windows.RoutedEventArgs>(ReservesListChangeDayKey, "ReservesListChangeDay", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Carries plain RoutedEventArgs; no date value travels in the args.
        /// </summary>
        public static event System.EventHandler<System.Windows.RoutedEventArgs> ReservesListChangeDay
        {
            add
            {
                AddHandler<System.Windows.RoutedEventArgs>(ReservesListChangeDayKey, value);
            }
            remove
            {
                RemoveHandler(ReservesListChangeDayKey, value);
            }
        }

        /// <summary>
        /// Preview registration, internal, under ReservesListChangeDayKey.
        /// </summary>
        internal static event System.EventHandler<System.Windows.RoutedEventArgs> PreviewReservesListChangeDay
        {
            add
            {
                AddPreviewHandler<System.Windows.RoutedEventArgs>(ReservesListChangeDayKey, value);
            }
            remove
            {
                RemovePreviewHandler(ReservesListChangeDayKey, value);
            }
        }

        /// <summary>
        /// Forwards a routed event as a step back by one day in the reserves list; e is passed as
        /// received.
        /// </summary>
        public static void OnReservesListPreviousDay(object sender, System.Windows.RoutedEventArgs e)
        {
            RaiseEvent<System.Windows.RoutedEventArgs>(ReservesListPreviousDayKey, "ReservesListPreviousDay", sender, e);
        }

        /// <summary>
        /// Steps back by one day from code.
        /// </summary>
        public static void OnReservesListPreviousDay(object sender)
        {
            RaiseEvent<System.Windows.RoutedEventArgs>(ReservesListPreviousDayKey, "ReservesListPreviousDay", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Subscribes under ReservesListPreviousDayKey; these handlers are separate from those for
        /// ChangeDay and NextDay.
        /// </summary>
        public static event System.EventHandler<System.Windows.RoutedEventArgs> ReservesListPreviousDay
        {
            add
            {
                AddHandler<System.Windows.RoutedEventArgs>(ReservesListPreviousDayKey, value);
            }
            remove
            {
                RemoveHandler(ReservesListPreviousDayKey, value);
            }
        }

        /// <summary>
        /// Internal preview for the previous-day event.
        /// </summary>
        internal static event System.EventHandler<System.Windows.RoutedEventArgs> PreviewReservesListPreviousDay
        {
            add
            {
                AddPreviewHandler<System.Windows.RoutedEventArgs>(ReservesListPreviousDayKey, value);
            }
            remove
            {
                RemovePreviewHandler(ReservesListPreviousDayKey, value);
            }
        }

        /// <summary>
        /// Routed overload for stepping forward one day, raised under ReservesListNextDayKey.
        /// </summary>
        public static void OnReservesListNextDay(object sender, System.Windows.RoutedEventArgs e)
        {
            RaiseEvent<System.Windows.RoutedEventArgs>(ReservesListNextDayKey, "ReservesListNextDay", sender, e);
        }

        /// <summary>
        /// Steps forward by one day from code, with RoutedEventArgsEmpty.
        /// </summary>
        public static void OnReservesListNextDay(object sender)
        {
            RaiseEvent<System.Windows.RoutedEventArgs>(ReservesListNextDayKey, "ReservesListNextDay", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public subscription, forwarded to AddHandler with ReservesListNextDayKey.
        /// </summary>
        public static event System.EventHandler<System.Windows.RoutedEventArgs> ReservesListNextDay
        {
            add
            {
                AddHandler<System.Windows.RoutedEventArgs>(ReservesListNextDayKey, value);
            }
            remove
            {
                RemoveHandler(ReservesListNextDayKey, value);
            }
        }

        /// <summary>
        /// Internal preview sharing ReservesListNextDayKey.
        /// </summary>
        internal static event System.EventHandler<System.Windows.RoutedEventArgs> PreviewReservesListNextDay
        {
            add
            {
                AddPreviewHandler<System.Windows.RoutedEventArgs>(ReservesListNextDayKey, value);
            }
            remove
            {
                RemovePreviewHandler(ReservesListNextDayKey, value);
            }
        }

        /// <summary>
        /// Changes to the period start and end are raised separately, under
        /// ReservesListChangePeriodStartKey and ReservesListChangePeriodEndKey. The args of neither
        /// event carry the new bound.
        /// </summary>
        public static void OnReservesListChangePeriodStart(object sender, System.Windows.RoutedEventArgs e)
        {
            RaiseEvent<System.Windows.RoutedEventArgs>(ReservesListChangePeriodStartKey, "ReservesListChangePeriodStart", sender, e);
        }

        /// <summary>
        /// Raises the period-start change from code.
        /// </summary>
        public static void OnReservesListChangePeriodStart(object sender)
        {
            RaiseEvent<System.Windows.RoutedEventArgs>(ReservesListChangePeriodStartKey, "ReservesListChangePeriodStart", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Subscribing here covers only the start bound, not the end.
        /// </summary>
        public static event System.EventHandler<System.Windows.RoutedEventArgs> ReservesListChangePeriodStart
        {
            add
            {
                AddHandler<System.Windows.RoutedEventArgs>(ReservesListChangePeriodStartKey, value);
            }
            remove
            {
                RemoveHandler(ReservesListChangePeriodStartKey, value);
            }
        }

        /// <summary>
        /// Internal preview for the period-start event.
        /// </summary>
        internal static event System.EventHandler<System.Windows.RoutedEventArgs> PreviewReservesListChangePeriodStart
        {
            add
            {
                AddPreviewHandler<System.Windows.RoutedEventArgs>(ReservesListChangePeriodStartKey, value);
            }
            remove
            {
                RemovePreviewHandler(ReservesListChangePeriodStartKey, value);
            }
        }

        /// <summary>
        /// Routed overload for the period-end change; e is forwarded unchanged.
        /// </summary>
        public static void OnReservesListChangePeriodEnd(object sender, System.Windows.RoutedEventArgs e)
        {
            RaiseEvent<System.Windows.RoutedEventArgs>(ReservesListChangePeriodEndKey, "ReservesListChangePeriodEnd", sender, e);
        }

        /// <summary>
        /// Raises the period-end change from code with the shared empty args.
        /// </summary>
        public static void OnReservesListChangePeriodEnd(object sender)
        {
            RaiseEvent<System.Windows.RoutedEventArgs>(ReservesListChangePeriodEndKey, "ReservesListChangePeriodEnd", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public subscription under ReservesListChangePeriodEndKey.
        /// </summary>
        public static event System.EventHandler<System.Windows.RoutedEventArgs> ReservesListChangePeriodEnd
        {
            add
            {
                AddHandler<System.Windows.RoutedEventArgs>(ReservesListChangePeriodEndKey, value);
            }
            remove
            {
                RemoveHandler(ReservesListChangePeriodEndKey, value);
            }
        }

        /// <summary>
        /// Internal preview under the same key.
        /// </summary>
        internal static event System.EventHandler<System.Windows.RoutedEventArgs> PreviewReservesListChangePeriodEnd
        {
            add
            {
                AddPreviewHandler<System.Windows.RoutedEventArgs>(ReservesListChangePeriodEndKey, value);
            }
            remove
            {
                RemovePreviewHandler(ReservesListChangePeriodEndKey, value);
            }
        }

        /// <summary>
        /// Wraps the reserve in the same way the attendance events wrap theirs, but uses
        /// IReserveModel. Example: OnReserveEdit(list, reserve) raises new
        /// ModelEventArgs&lt;IReserveModel&gt;(reserve) under ReserveEditKey with the name
        /// "ReserveEdit".
        /// </summary>
        public static void OnReserveEdit(object sender, IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Reserves.IReserveModel e)
        {
            RaiseEvent<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Reserves.IReserveModel>(ReserveEditKey, "ReserveEdit", sender, new IxteMex.Common.Ui.MvcFramework.ModelEventArgs<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Reserves.IReserveModel>(e));
        }

        /// <summary>
        /// Routed overload: hands e to RaiseRoutedEvent typed on IReserveModel without wrapping a
        /// reserve.
        /// </summary>
        public static void OnReserveEdit(object sender, System.Windows.RoutedEventArgs e)
        {
            RaiseRoutedEvent<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Reserves.IReserveModel>(ReserveEditKey, "ReserveEdit", sender, e);
        }

        /// <summary>
        /// Raises with RoutedEventArgsEmpty and a RoutedEventArgs type argument, so no reserve is
        /// supplied.
        /// </summary>
        public static void OnReserveEdit(object sender)
        {
            RaiseEvent<System.Windows.RoutedEventArgs>(ReserveEditKey, "ReserveEdit", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// The handler type is EventHandler&lt;ModelEventArgs&lt;IReserveModel&gt;&gt;, so handlers
        /// written for the attendance model type do not fit here.
        /// </summary>
        public static event System.EventHandler<IxteMex.Common.Ui.MvcFramework.ModelEventArgs<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Reserves.IReserveModel>> ReserveEdit
        {
            add
            {
                AddHandler<IxteMex.Common.Ui.MvcFramework.ModelEventArgs<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Reserves.IReserveModel>>(ReserveEditKey, value);
            }
            remove
            {
                RemoveHandler(ReserveEditKey, value);
            }
        }

        /// <summary>
        /// Internal preview under ReserveEditKey with the matching reserve-model delegate type.
        /// </summary>
        internal static event System.EventHandler<IxteMex.Common.Ui.MvcFramework.ModelEventArgs<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Reserves.IReserveModel>> PreviewReserveEdit
        {
            add
            {
                AddPreviewHandler<IxteMex.Common.Ui.MvcFramework.ModelEventArgs<IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Reserves.IReserveModel>>(ReserveEditKey, value);
            }
            remove
            {
                RemovePreviewHandler(ReserveEditKey, value);
            }
        }

        /// <summary>
        /// Unlike ReserveEdit, the args of this event are plain RoutedEventArgs; e is passed
        /// through.
        /// </summary>
        public static void OnReserveDelete(object sender, System.Windows.RoutedEventArgs e)
        {
            RaiseEvent<System.Windows.RoutedEventArgs>(ReserveDeleteKey, "ReserveDelete", sender, e);
        }

        /// <summary>
        /// Raises ReserveDelete from code.
        /// </summary>
        public static void OnReserveDelete(object sender)
        {
            RaiseEvent<System.Windows.RoutedEventArgs>(ReserveDeleteKey, "ReserveDelete", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public subscription, forwarded under ReserveDeleteKey.
        /// </summary>
        public static event System.EventHandler<System.Windows.RoutedEventArgs> ReserveDelete
        {
            add
            {
                AddHandler<System.Windows.RoutedEventArgs>(ReserveDeleteKey, value);
            }
            remove
            {
                RemoveHandler(ReserveDeleteKey, value);
            }
        }

        /// <summary>
        /// Internal preview for deletion.
        /// </summary>
        internal static event System.EventHandler<System.Windows.RoutedEventArgs> PreviewReserveDelete
        {
            add
            {
                AddPreviewHandler<System.Windows.RoutedEventArgs>(ReserveDeleteKey, value);
            }
            remove
            {
                RemovePreviewHandler(ReserveDeleteKey, value);
            }
        }

        /// <summary>
        /// Routed overload raised under ReserveStartKey.
        /// </summary>
        public static void OnReserveStart(object sender, System.Windows.RoutedEventArgs e)
        {
            RaiseEvent<System.Windows.RoutedEventArgs>(ReserveStartKey, "ReserveStart", sender, e);
        }

        /// <summary>
        /// Starts the reserve from code, with RoutedEventArgsEmpty.
        /// </summary>
        public static void OnReserveStart(object sender)
        {
            RaiseEvent<System.Windows.RoutedEventArgs>(ReserveStartKey, "ReserveStart", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public subscription for ReserveStart.
        /// </summary>
        public static event System.EventHandler<System.Windows.RoutedEventArgs> ReserveStart
        {
            add
            {
                AddHandler<System.Windows.RoutedEventArgs>(ReserveStartKey, value);
            }
            remove
            {
                RemoveHandler(ReserveStartKey, value);
            }
        }

        /// <summary>
        /// Internal preview under ReserveStartKey.
        /// </summary>
        internal static event System.EventHandler<System.Windows.RoutedEventArgs> PreviewReserveStart
        {
            add
            {
                AddPreviewHandler<System.Windows.RoutedEventArgs>(ReserveStartKey, value);
            }
            remove
            {
                RemovePreviewHandler(ReserveStartKey, value);
            }
        }

        /// <summary>
        /// Keyed by BanquetStartCancelKey, separate from ReserveStartKey, so cancelling a start and
        /// starting reach different subscribers.
        /// </summary>
        public static void OnBanquetStartCancel(object sender, System.Windows.RoutedEventArgs e)
        {
            RaiseEvent<System.Windows.RoutedEventArgs>(BanquetStartCancelKey, "BanquetStartCancel", sender, e);
        }

        /// <summary>
        /// Cancels from code with the shared empty args.
        /// </summary>
        public static void OnBanquetStartCancel(object sender)
        {
            RaiseEvent<System.Windows.RoutedEventArgs>(BanquetStartCancelKey, "BanquetStartCancel", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public subscription for BanquetStartCancel.
        /// </summary>
        public static event System.EventHandler<System.Windows.RoutedEventArgs> BanquetStartCancel
        {
            add
            {
                AddHandler<System.Windows.RoutedEventArgs>(BanquetStartCancelKey, value);
            }
            remove
            {
                RemoveHandler(BanquetStartCancelKey, value);
            }
        }

        /// <summary>
        /// Internal preview under the same key.
        /// </summary>
        internal static event System.EventHandler<System.Windows.RoutedEventArgs> PreviewBanquetStartCancel
        {
            add
            {
                AddPreviewHandler<System.Windows.RoutedEventArgs>(BanquetStartCancelKey, value);
            }
            remove
            {
                RemovePreviewHandler(BanquetStartCancelKey, value);
            }
        }

        /// <summary>
        /// Apply, cancel and exit in the reserve editor each use a separate key; this routed
        /// overload raises only the apply event.
        /// </summary>
        public static void OnReserveApplyChanges(object sender, System.Windows.RoutedEventArgs e)
        {
            RaiseEvent<System.Windows.RoutedEventArgs>(ReserveApplyChangesKey, "ReserveApplyChanges", sender, e);
        }

        /// <summary>
        /// Applies changes from code.
        /// </summary>
        public static void OnReserveApplyChanges(object sender)
        {
            RaiseEvent<System.Windows.RoutedEventArgs>(ReserveApplyChangesKey, "ReserveApplyChanges", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public subscription under ReserveApplyChangesKey.
        /// </summary>
        public static event System.EventHandler<System.Windows.RoutedEventArgs> ReserveApplyChanges
        {
            add
            {
                AddHandler<System.Windows.RoutedEventArgs>(ReserveApplyChangesKey, value);
            }
            remove
            {
                RemoveHandler(ReserveApplyChangesKey, value);
            }
        }

        /// <summary>
        /// Internal preview for applying changes.
        /// </summary>
        internal static event System.EventHandler<System.Windows.RoutedEventArgs> PreviewReserveApplyChanges
        {
            add
            {
                AddPreviewHandler<System.Windows.RoutedEventArgs>(ReserveApplyChangesKey, value);
            }
            remove
            {
                RemovePreviewHandler(ReserveApplyChangesKey, value);
            }
        }

        /// <summary>
        /// Routed overload raised under ReserveExitKey; it does not also raise apply or cancel.
        /// </summary>
        public static void OnReserveExit(object sender, System.Windows.RoutedEventArgs e)
        {
            RaiseEvent<System.Windows.RoutedEventArgs>(ReserveExitKey, "ReserveExit", sender, e);
        }

        /// <summary>
        /// Exits from code with RoutedEventArgsEmpty.
        /// </summary>
        public static void OnReserveExit(object sender)
        {
            RaiseEvent<System.Windows.RoutedEventArgs>(ReserveExitKey, "ReserveExit", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public subscription for ReserveExit.
        /// </summary>
        public static event System.EventHandler<System.Windows.RoutedEventArgs> ReserveExit
        {
            add
            {
                AddHandler<System.Windows.RoutedEventArgs>(ReserveExitKey, value);
            }
            remove
            {
                RemoveHandler(ReserveExitKey, value);
            }
        }

        /// <summary>
        /// Internal preview under ReserveExitKey.
        /// </summary>
        internal static event System.EventHandler<System.Windows.RoutedEventArgs> PreviewReserveExit
        {
            add
            {
                AddPreviewHandler<System.Windows.RoutedEventArgs>(ReserveExitKey, value);
            }
            remove
            {
                RemovePreviewHandler(ReserveExitKey, value);
            }
        }

        /// <summary>
        /// Routed overload for discarding changes, raised under ReserveCancelChangesKey.
        /// </summary>
        public static void OnReserveCancelChanges(object sender, System.Windows.RoutedEventArgs e)
        {
            RaiseEvent<System.Windows.RoutedEventArgs>(ReserveCancelChangesKey, "ReserveCancelChanges", sender, e);
        }

        /// <summary>
        /// Cancels changes from code.
        /// </summary>
        public static void OnReserveCancelChanges(object sender)
        {
            RaiseEvent<System.Windows.RoutedEventArgs>(ReserveCancelChangesKey, "ReserveCancelChanges", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public subscription for ReserveCancelChanges.
        /// </summary>
        public static event System.EventHandler<System.Windows.RoutedEventArgs> ReserveCancelChanges
        {
            add
            {
                AddHandler<System.Windows.RoutedEventArgs>(ReserveCancelChangesKey, value);
            }
            remove
            {
                RemoveHandler(ReserveCancelChangesKey, value);
            }
        }

        /// <summary>
        /// Internal preview under the same key.
        /// </summary>
        internal static event System.EventHandler<System.Windows.RoutedEventArgs> PreviewReserveCancelChanges
        {
            add
            {
                AddPreviewHandler<System.Windows.RoutedEventArgs>(ReserveCancelChangesKey, value);
            }
            remove
            {
                RemovePreviewHandler(ReserveCancelChangesKey, value);
            }
        }

        /// <summary>
        /// Routed overload raised under ReserveGoToOrderKey; no order or reserve object is passed.
        /// </summary>
        public static void OnReserveGoToOrder(object sender, System.Windows.RoutedEventArgs e)
        {
            RaiseEvent<System.Windows.RoutedEventArgs>(ReserveGoToOrderKey, "ReserveGoToOrder", sender, e);
        }

        /// <summary>
        /// Code-side form with the shared empty args.
        /// </summary>
        public static void OnReserveGoToOrder(object sender)
        {
            RaiseEvent<System.Windows.RoutedEventArgs>(ReserveGoToOrderKey, "ReserveGoToOrder", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public subscription for ReserveGoToOrder.
        /// </summary>
        public static event System.EventHandler<System.Windows.RoutedEventArgs> ReserveGoToOrder
        {
            add
            {
                AddHandler<System.Windows.RoutedEventArgs>(ReserveGoToOrderKey, value);
            }
            remove
            {
                RemoveHandler(ReserveGoToOrderKey, value);
            }
        }

        /// <summary>
        /// Internal preview under ReserveGoToOrderKey.
        /// </summary>
        internal static event System.EventHandler<System.Windows.RoutedEventArgs> PreviewReserveGoToOrder
        {
            add
            {
                AddPreviewHandler<System.Windows.RoutedEventArgs>(ReserveGoToOrderKey, value);
            }
            remove
            {
                RemovePreviewHandler(ReserveGoToOrderKey, value);
            }
        }

        /// <summary>
        /// Routed overload. The selected table is not carried in the args; e passes through as
        /// received.
        /// </summary>
        public static void OnReserveSelectTable(object sender, System.Windows.RoutedEventArgs e)
        {
            RaiseEvent<System.Windows.RoutedEventArgs>(ReserveSelectTableKey, "ReserveSelectTable", sender, e);
        }

        /// <summary>
        /// Raises ReserveSelectTable from code.
        /// </summary>
        public static void OnReserveSelectTable(object sender)
        {
            RaiseEvent<System.Windows.RoutedEventArgs>(ReserveSelectTableKey, "ReserveSelectTable", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public subscription under ReserveSelectTableKey.
        /// </summary>
        public static event System.EventHandler<System.Windows.RoutedEventArgs> ReserveSelectTable
        {
            add
            {
                AddHandler<System.Windows.RoutedEventArgs>(ReserveSelectTableKey, value);
            }
            remove
            {
                RemoveHandler(ReserveSelectTableKey, value);
            }
        }

        /// <summary>
        /// Internal preview for table selection.
        /// </summary>
        internal static event System.EventHandler<System.Windows.RoutedEventArgs> PreviewReserveSelectTable
        {
            add
            {
                AddPreviewHandler<System.Windows.RoutedEventArgs>(ReserveSelectTableKey, value);
            }
            remove
            {
                RemovePreviewHandler(ReserveSelectTableKey, value);
            }
        }

        /// <summary>
        /// Routed overload that raises under ReserveSelectDateKey with the literal name
        /// "ReserveSelectDate".
        /// </summary>
        public static void OnReserveSelectDate(object sender, System.Windows.RoutedEventArgs e)
        {
            RaiseEvent<System.Windows.RoutedEventArgs>(ReserveSelectDateKey, "ReserveSelectDate", sender, e);
        }

        /// <summary>
        /// Code-side form that passes RoutedEventArgsEmpty under the same key.
        /// </summary>
        public static void OnReserveSelectDate(object sender)
        {
            RaiseEvent<System.Windows.RoutedEventArgs>(ReserveSelectDateKey, "ReserveSelectDate", sender, RoutedEventArgsEmpty);
        }
    }
}
