/*
 * Declares application-wide static events for the attendance, navigation and reservation screens,
 * all built on one pattern keyed by a per-event key member. Code raises an event through its On...
 * methods, which pass the key, a name string, the sender and the arguments to RaiseEvent or
 * RaiseRoutedEvent<T>. Subscribers attach through a public event whose add and remove accessors
 * forward to AddHandler and RemoveHandler. Code in the same assembly can instead attach through an
 * internal Preview event, which hands the same key to AddPreviewHandler and RemovePreviewHandler.
 * No delegate fields are declared here, so those shared helpers decide how handlers are stored and
 * called.
 */
#pragma warning disable 419

using System;
using System.Windows;
using IxteMex.Common.MVCFramework.ModelInterfaces.Group;
using IxteMex.Common.MVCFramework.ModelInterfaces.SaleLevels;
using IxteMex.Common.MVCFramework.ModelInterfaces.TimeManagement;
using IxteMex.Common.MVCFramework.ModelInterfaces.Reserves;
using IxteMex.Common.MVCFramework.ModelInterfaces.POS;
using IxteMex.Common.MVCFramework.ModelInterfaces.Cells;

namespace IxteMex.Common.MVCFramework
{
    public static partial class Events
    {
        #region EmployeeAttendanceClick

        /// <summary>
        /// The accessors below replace the compiler-generated delegate field, so this member stores
        /// nothing itself. Every subscription made under this name is filed by AddHandler under
        /// EmployeeAttendanceClickKey, and handlers receive the attendance model wrapped in
        /// ModelEventArgs&lt;IAttendanceModel&gt;. This region declares only the subscription side
        /// and no On method.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IAttendanceModel>> EmployeeAttendanceClick
        {
            // The key, not the event name, identifies the event to the helpers. Pointing this
            // accessor at a different key would move subscribers onto that other event.
            add { AddHandler(EmployeeAttendanceClickKey, value); } 
            remove { RemoveHandler(EmployeeAttendanceClickKey, value); }
        }

        /// <summary>
        /// Being internal, only this assembly can register here. The preview handlers use the same
        /// key as the public event above, so both lists belong to one event identity and are told
        /// apart only by which helper pair stores them.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IAttendanceModel>> PreviewEmployeeAttendanceClick
        {
            add { AddPreviewHandler(EmployeeAttendanceClickKey, value); }
            remove { RemovePreviewHandler(EmployeeAttendanceClickKey, value); }
        }

        #endregion

        #region EmployeeAttendanceFromPopupClick

        /// <summary>
        /// This overload is for callers that already hold the model. A new
        /// ModelEventArgs&lt;IAttendanceModel&gt; is built around e on every call, so handlers read
        /// the model from the wrapper rather than from routed-event data.
        /// </summary>
        public static void OnEmployeeAttendanceFromPopupClick(object sender, IAttendanceModel e)
        {
            // The string literal repeats the event name next to its key. It is plain text rather
            // than nameof, so renaming the event does not update it.
            RaiseEvent(EmployeeAttendanceFromPopupClickKey, "EmployeeAttendanceFromPopupClick", sender, new ModelEventArgs<IAttendanceModel>(e));
        }

        /// <summary>
        /// This signature matches a routed-event handler, so it can be wired straight to a UI
        /// routed event. The caller's RoutedEventArgs pass through unchanged, and the type argument
        /// tells RaiseRoutedEvent which model type this event carries; obtaining the model from
        /// those args is left to that helper.
        /// </summary>
        public static void OnEmployeeAttendanceFromPopupClick(object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<IAttendanceModel>(EmployeeAttendanceFromPopupClickKey, "EmployeeAttendanceFromPopupClick", sender, e);
        }

        /// <summary>
        /// This overload is for callers with no model and no routed args. It goes to RaiseEvent
        /// with RoutedEventArgsEmpty instead of a ModelEventArgs, so handlers reached this way get
        /// no attendance model in their arguments.
        /// </summary>
        public static void OnEmployeeAttendanceFromPopupClick(object sender)
        {
            RaiseEvent(EmployeeAttendanceFromPopupClickKey, "EmployeeAttendanceFromPopupClick", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// This is the popup counterpart of EmployeeAttendanceClick, with its own key. Raising one
        /// of the two does not go through the other's key.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IAttendanceModel>> EmployeeAttendanceFromPopupClick
        {
            add { AddHandler(EmployeeAttendanceFromPopupClickKey, value); }
            remove { RemoveHandler(EmployeeAttendanceFromPopupClickKey, value); }
        }

        /// <summary>
        /// These are preview subscriptions for the popup variant and use
        /// EmployeeAttendanceFromPopupClickKey, the same key as the public event above.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IAttendanceModel>> PreviewEmployeeAttendanceFromPopupClick
        {
            add { AddPreviewHandler(EmployeeAttendanceFromPopupClickKey, value); }
            remove { RemovePreviewHandler(EmployeeAttendanceFromPopupClickKey, value); }
        }
        #endregion EmployeeAttendanceFromPopupClick

        #region ApplyEmployeeAttendancesChanges

        /// <summary>
        /// This is a model-less event. The caller's RoutedEventArgs go to RaiseEvent without
        /// wrapping, which matches the EventHandler&lt;RoutedEventArgs&gt; type declared below.
        /// </summary>
        public static void OnApplyEmployeeAttendancesChanges(object sender, RoutedEventArgs e)
        {
            RaiseEvent(ApplyEmployeeAttendancesChangesKey, "ApplyEmployeeAttendancesChanges", sender, e);
        }

        /// <summary>
        /// This is the sender-only shortcut. It supplies RoutedEventArgsEmpty so callers outside a
        /// routed handler need not build arguments of their own.
        /// </summary>
        public static void OnApplyEmployeeAttendancesChanges(object sender)
        {
            RaiseEvent(ApplyEmployeeAttendancesChangesKey, "ApplyEmployeeAttendancesChanges", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Handlers get only the sender and routed args. Which attendances to apply must come from
        /// their own state, since no model travels with this event.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ApplyEmployeeAttendancesChanges
        {
            add { AddHandler(ApplyEmployeeAttendancesChangesKey, value); }
            remove { RemoveHandler(ApplyEmployeeAttendancesChangesKey, value); }
        }

        /// <summary>
        /// These preview handlers share ApplyEmployeeAttendancesChangesKey with the public event.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewApplyEmployeeAttendancesChanges
        {
            add { AddPreviewHandler(ApplyEmployeeAttendancesChangesKey, value); }
            remove { RemovePreviewHandler(ApplyEmployeeAttendancesChangesKey, value); }
        }

        #endregion

        #region SwitchToPersonalPage

        /// <summary>
        /// The routed args are forwarded as given. Use the sender-only overload when no routed
        /// event is at hand.
        /// </summary>
        public static void OnSwitchToPersonalPage(object sender, RoutedEventArgs e)
        {
            RaiseEvent(SwitchToPersonalPageKey, "SwitchToPersonalPage", sender, e);
        }

        public static void OnSwitchToPersonalPage(object sender)
        {
            RaiseEvent(SwitchToPersonalPageKey, "SwitchToPersonalPage", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// This is a plain RoutedEventArgs event with no model payload.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> SwitchToPersonalPage
        {
            add { AddHandler(SwitchToPersonalPageKey, value); }
            remove { RemoveHandler(SwitchToPersonalPageKey, value); }
        }

        /// <summary>
        /// This is the internal preview side of SwitchToPersonalPage, keyed the same as the public
        /// event.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewSwitchToPersonalPage
        {
            add { AddPreviewHandler(SwitchToPersonalPageKey, value); }
            remove { RemovePreviewHandler(SwitchToPersonalPageKey, value); }
        }

        #endregion

        #region AttendanceDeleteFromPopupClick

        /// <summary>
        /// This model overload wraps the attendance record in a fresh ModelEventArgs, so a delete
        /// handler can read which record the popup targets. The other two overloads do not
        /// construct that wrapper themselves.
        /// </summary>
        public static void OnAttendanceDeleteFromPopupClick(object sender, IAttendanceModel e)
        {
            RaiseEvent(AttendanceDeleteFromPopupClickKey, "AttendanceDeleteFromPopupClick", sender, new ModelEventArgs<IAttendanceModel>(e));
        }

        /// <summary>
        /// This is the routed path. RaiseRoutedEvent&lt;IAttendanceModel&gt; receives the raw args
        /// and is told the model type to expect.
        /// </summary>
        public static void OnAttendanceDeleteFromPopupClick(object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<IAttendanceModel>(AttendanceDeleteFromPopupClickKey, "AttendanceDeleteFromPopupClick", sender, e);
        }

        /// <summary>
        /// No model is supplied. Handlers of this delete event get RoutedEventArgsEmpty and no
        /// ModelEventArgs built here, so code that needs the target record should call the model
        /// overload.
        /// </summary>
        public static void OnAttendanceDeleteFromPopupClick(object sender)
        {
            RaiseEvent(AttendanceDeleteFromPopupClickKey, "AttendanceDeleteFromPopupClick", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Subscribers are typed for ModelEventArgs&lt;IAttendanceModel&gt;, the same shape as the
        /// other attendance popup events.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IAttendanceModel>> AttendanceDeleteFromPopupClick
        {
            add { AddHandler(AttendanceDeleteFromPopupClickKey, value); }
            remove { RemoveHandler(AttendanceDeleteFromPopupClickKey, value); }
        }

        /// <summary>
        /// These preview subscriptions for the delete event are stored under
        /// AttendanceDeleteFromPopupClickKey.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IAttendanceModel>> PreviewAttendanceDeleteFromPopupClick
        {
            add { AddPreviewHandler(AttendanceDeleteFromPopupClickKey, value); }
            remove { RemovePreviewHandler(AttendanceDeleteFromPopupClickKey, value); }
        }
        #endregion AttendanceDeleteFromPopupClick

        #region AttendanceEditViewOKClick

        /// <summary>
        /// This event carries no model. The OK handler must read the edited attendance from its own
        /// state, since only routed args are forwarded.
        /// </summary>
        public static void OnAttendanceEditViewOKClick(object sender, RoutedEventArgs e)
        {
            RaiseEvent(AttendanceEditViewOKClickKey, "AttendanceEditViewOKClick", sender, e);
        }

        public static void OnAttendanceEditViewOKClick(object sender)
        {
            RaiseEvent(AttendanceEditViewOKClickKey, "AttendanceEditViewOKClick", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// This event is typed EventHandler&lt;RoutedEventArgs&gt;, unlike the popup events, which
        /// are typed for ModelEventArgs.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> AttendanceEditViewOKClick
        {
            add { AddHandler(AttendanceEditViewOKClickKey, value); }
            remove { RemoveHandler(AttendanceEditViewOKClickKey, value); }
        }

        /// <summary>
        /// This is the internal preview registration for the OK click, using the same key.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewAttendanceEditViewOKClick
        {
            add { AddPreviewHandler(AttendanceEditViewOKClickKey, value); }
            remove { RemovePreviewHandler(AttendanceEditViewOKClickKey, value); }
        }

        #endregion

        #region SwitchAttendanceState

        /// <summary>
        /// This is the model overload of the state switch. For example,
        /// OnSwitchAttendanceState(view, record) delivers a ModelEventArgs whose model is record,
        /// while OnSwitchAttendanceState(view) delivers RoutedEventArgsEmpty with no record.
        /// </summary>
        public static void OnSwitchAttendanceState(object sender, IAttendanceModel e)
        {
            RaiseEvent(SwitchAttendanceStateKey, "SwitchAttendanceState", sender, new ModelEventArgs<IAttendanceModel>(e));
        }

        /// <summary>
        /// This is the routed variant for UI wiring. The model type is named for RaiseRoutedEvent,
        /// and the args are passed through untouched.
        /// </summary>
        public static void OnSwitchAttendanceState(object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<IAttendanceModel>(SwitchAttendanceStateKey, "SwitchAttendanceState", sender, e);
        }

        public static void OnSwitchAttendanceState(object sender)
        {
            // Handlers attached through the ModelEventArgs-typed event still receive this call,
            // with RoutedEventArgsEmpty as the argument.
            RaiseEvent(SwitchAttendanceStateKey, "SwitchAttendanceState", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// This event is separate from SwitchAttendanceStateFromPopup, which has its own key, so a
        /// handler here is not registered for the popup switch.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IAttendanceModel>> SwitchAttendanceState
        {
            add { AddHandler(SwitchAttendanceStateKey, value); }
            remove { RemoveHandler(SwitchAttendanceStateKey, value); }
        }

        /// <summary>
        /// These preview handlers for the state switch share SwitchAttendanceStateKey with the
        /// public event.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IAttendanceModel>> PreviewSwitchAttendanceState
        {
            add { AddPreviewHandler(SwitchAttendanceStateKey, value); }
            remove { RemovePreviewHandler(SwitchAttendanceStateKey, value); }
        }

        #endregion

        #region SwitchAttendanceStateFromPopup

        /// <summary>
        /// This is the popup version of the state switch. It builds its own ModelEventArgs around
        /// the given attendance model.
        /// </summary>
        public static void OnSwitchAttendanceStateFromPopup(object sender, IAttendanceModel e)
        {
            RaiseEvent(SwitchAttendanceStateFromPopupKey, "SwitchAttendanceStateFromPopup", sender, new ModelEventArgs<IAttendanceModel>(e));
        }

        /// <summary>
        /// The raw routed args are handed to RaiseRoutedEvent typed for IAttendanceModel, which
        /// mirrors the non-popup switch.
        /// </summary>
        public static void OnSwitchAttendanceStateFromPopup(object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<IAttendanceModel>(SwitchAttendanceStateFromPopupKey, "SwitchAttendanceStateFromPopup", sender, e);
        }

        /// <summary>
        /// No model and no routed args are given, so RoutedEventArgsEmpty is sent under
        /// SwitchAttendanceStateFromPopupKey.
        /// </summary>
        public static void OnSwitchAttendanceStateFromPopup(object sender)
        {
            RaiseEvent(SwitchAttendanceStateFromPopupKey, "SwitchAttendanceStateFromPopup", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Subscribers here are reached only through SwitchAttendanceStateFromPopupKey.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IAttendanceModel>> SwitchAttendanceStateFromPopup
        {
            add { AddHandler(SwitchAttendanceStateFromPopupKey, value); }
            remove { RemoveHandler(SwitchAttendanceStateFromPopupKey, value); }
        }

        /// <summary>
        /// These preview handlers for the popup switch are keyed the same as the public event.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IAttendanceModel>> PreviewSwitchAttendanceStateFromPopup
        {
            add { AddPreviewHandler(SwitchAttendanceStateFromPopupKey, value); }
            remove { RemovePreviewHandler(SwitchAttendanceStateFromPopupKey, value); }
        }

        #endregion

        #region EditAttendances

        /// <summary>
        /// This is a model-less trigger, and the routed args are forwarded as is.
        /// </summary>
        public static void OnEditAttendances(object sender, RoutedEventArgs e)
        {
            RaiseEvent(EditAttendancesKey, "EditAttendances", sender, e);
        }

        public static void OnEditAttendances(object sender)
        {
            RaiseEvent(EditAttendancesKey, "EditAttendances", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Handlers are typed for plain RoutedEventArgs. No list of attendances is carried.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> EditAttendances
        {
            add { AddHandler(EditAttendancesKey, value); }
            remove { RemoveHandler(EditAttendancesKey, value); }
        }

        /// <summary>
        /// This is the internal preview subscription for EditAttendances.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewEditAttendances
        {
            add { AddPreviewHandler(EditAttendancesKey, value); }
            remove { RemovePreviewHandler(EditAttendancesKey, value); }
        }

        #endregion

        #region NavigateForward

        /// <summary>
        /// Forward and backward navigation have separate keys. Neither event carries a target page
        /// or step count, so handlers must work out the destination themselves.
        /// </summary>
        public static void OnNavigateForward(object sender, RoutedEventArgs e)
        {
            RaiseEvent(NavigateForwardKey, "NavigateForward", sender, e);
        }

        public static void OnNavigateForward(object sender)
        {
            RaiseEvent(NavigateForwardKey, "NavigateForward", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// This is a plain RoutedEventArgs event. Subscriptions are stored under
        /// NavigateForwardKey.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> NavigateForward
        {
            add { AddHandler(NavigateForwardKey, value); }
            remove { RemoveHandler(NavigateForwardKey, value); }
        }

        /// <summary>
        /// The preview handlers use NavigateForwardKey, the same key as the public event.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewNavigateForward
        {
            add { AddPreviewHandler(NavigateForwardKey, value); }
            remove { RemovePreviewHandler(NavigateForwardKey, value); }
        }

        #endregion

        #region NavigateBackward

        /// <summary>
        /// This mirrors NavigateForward under NavigateBackwardKey and forwards the routed args
        /// unchanged.
        /// </summary>
        public static void OnNavigateBackward(object sender, RoutedEventArgs e)
        {
            RaiseEvent(NavigateBackwardKey, "NavigateBackward", sender, e);
        }

        public static void OnNavigateBackward(object sender)
        {
            RaiseEvent(NavigateBackwardKey, "NavigateBackward", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// This is subscribed separately from NavigateForward. A handler that needs both directions
        /// must attach to each event.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> NavigateBackward
        {
            add { AddHandler(NavigateBackwardKey, value); }
            remove { RemoveHandler(NavigateBackwardKey, value); }
        }

        /// <summary>
        /// This is the internal preview side of backward navigation.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewNavigateBackward
        {
            add { AddPreviewHandler(NavigateBackwardKey, value); }
            remove { RemovePreviewHandler(NavigateBackwardKey, value); }
        }

        #endregion

        #region CloseAllOpenAttendances

        /// <summary>
        /// No attendance list is passed, so the handler decides which open attendances to close
        /// from its own data.
        /// </summary>
        public static void OnCloseAllOpenAttendances(object sender, RoutedEventArgs e)
        {
            RaiseEvent(CloseAllOpenAttendancesKey, "CloseAllOpenAttendances", sender, e);
        }

        public static void OnCloseAllOpenAttendances(object sender)
        {
            RaiseEvent(CloseAllOpenAttendancesKey, "CloseAllOpenAttendances", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// This event is typed EventHandler&lt;RoutedEventArgs&gt; and keyed by
        /// CloseAllOpenAttendancesKey.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> CloseAllOpenAttendances
        {
            add { AddHandler(CloseAllOpenAttendancesKey, value); }
            remove { RemoveHandler(CloseAllOpenAttendancesKey, value); }
        }

        /// <summary>
        /// These preview handlers share the key of CloseAllOpenAttendances.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewCloseAllOpenAttendances
        {
            add { AddPreviewHandler(CloseAllOpenAttendancesKey, value); }
            remove { RemovePreviewHandler(CloseAllOpenAttendancesKey, value); }
        }

        #endregion

        #region ReservesListChangeDay

        /// <summary>
        /// This is the first of the reserves-list date events. ChangeDay, PreviousDay and NextDay
        /// each have their own key, and none carries a date: the args are plain RoutedEventArgs, so
        /// the chosen or shifted day must be read from the list's own state.
        /// </summary>
        public static void OnReservesListChangeDay(object sender, RoutedEventArgs e)
        {
            RaiseEvent(ReservesListChangeDayKey, "ReservesListChangeDay", sender, e);
        }

        public static void OnReservesListChangeDay(object sender)
        {
            RaiseEvent(ReservesListChangeDayKey, "ReservesListChangeDay", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Subscriptions are stored under ReservesListChangeDayKey.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ReservesListChangeDay
        {
            add { AddHandler(ReservesListChangeDayKey, value); }
            remove { RemoveHandler(ReservesListChangeDayKey, value); }
        }

        /// <summary>
        /// This is the internal preview registration for the day change.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewReservesListChangeDay
        {
            add { AddPreviewHandler(ReservesListChangeDayKey, value); }
            remove { RemovePreviewHandler(ReservesListChangeDayKey, value); }
        }

        #endregion

        #region ReservesListPreviousDay

        /// <summary>
        /// This steps the list one day back. No date or offset travels in the arguments.
        /// </summary>
        public static void OnReservesListPreviousDay(object sender, RoutedEventArgs e)
        {
            RaiseEvent(ReservesListPreviousDayKey, "ReservesListPreviousDay", sender, e);
        }

        public static void OnReservesListPreviousDay(object sender)
        {
            RaiseEvent(ReservesListPreviousDayKey, "ReservesListPreviousDay", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// This is keyed separately from ReservesListNextDay and ReservesListChangeDay.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ReservesListPreviousDay
        {
            add { AddHandler(ReservesListPreviousDayKey, value); }
            remove { RemoveHandler(ReservesListPreviousDayKey, value); }
        }

        /// <summary>
        /// The preview handlers use ReservesListPreviousDayKey.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewReservesListPreviousDay
        {
            add { AddPreviewHandler(ReservesListPreviousDayKey, value); }
            remove { RemovePreviewHandler(ReservesListPreviousDayKey, value); }
        }

        #endregion

        #region ReservesListNextDay

        /// <summary>
        /// This is the forward counterpart of ReservesListPreviousDay. The routed args are passed
        /// to RaiseEvent unchanged.
        /// </summary>
        public static void OnReservesListNextDay(object sender, RoutedEventArgs e)
        {
            RaiseEvent(ReservesListNextDayKey, "ReservesListNextDay", sender, e);
        }

        public static void OnReservesListNextDay(object sender)
        {
            RaiseEvent(ReservesListNextDayKey, "ReservesListNextDay", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Subscribers here are not registered for the previous-day or change-day events, since
        /// those use other keys.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ReservesListNextDay
        {
            add { AddHandler(ReservesListNextDayKey, value); }
            remove { RemoveHandler(ReservesListNextDayKey, value); }
        }

        /// <summary>
        /// This is the internal preview subscription for the next-day event.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewReservesListNextDay
        {
            add { AddPreviewHandler(ReservesListNextDayKey, value); }
            remove { RemovePreviewHandler(ReservesListNextDayKey, value); }
        }

        #endregion

        #region ReservesListChangePeriodStart

        /// <summary>
        /// The start and end of the reserves period are raised as two separate events. Neither
        /// carries the new date, so handlers read it from their own state.
        /// </summary>
        public static void OnReservesListChangePeriodStart(object sender, RoutedEventArgs e)
        {
            RaiseEvent(ReservesListChangePeriodStartKey, "ReservesListChangePeriodStart", sender, e);
        }

        public static void OnReservesListChangePeriodStart(object sender)
        {
            RaiseEvent(ReservesListChangePeriodStartKey, "ReservesListChangePeriodStart", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// This is stored under ReservesListChangePeriodStartKey.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ReservesListChangePeriodStart
        {
            add { AddHandler(ReservesListChangePeriodStartKey, value); }
            remove { RemoveHandler(ReservesListChangePeriodStartKey, value); }
        }

        /// <summary>
        /// The preview handlers share the period-start key.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewReservesListChangePeriodStart
        {
            add { AddPreviewHandler(ReservesListChangePeriodStartKey, value); }
            remove { RemovePreviewHandler(ReservesListChangePeriodStartKey, value); }
        }

        #endregion

        #region ReservesListChangePeriodEnd

        /// <summary>
        /// This is the period-end counterpart, with its own key and the same plain RoutedEventArgs
        /// shape as the period-start event.
        /// </summary>
        public static void OnReservesListChangePeriodEnd(object sender, RoutedEventArgs e)
        {
            RaiseEvent(ReservesListChangePeriodEndKey, "ReservesListChangePeriodEnd", sender, e);
        }

        public static void OnReservesListChangePeriodEnd(object sender)
        {
            RaiseEvent(ReservesListChangePeriodEndKey, "ReservesListChangePeriodEnd", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// A change to the end date reaches only subscribers of this event, not those of
        /// ReservesListChangePeriodStart.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ReservesListChangePeriodEnd
        {
            add { AddHandler(ReservesListChangePeriodEndKey, value); }
            remove { RemoveHandler(ReservesListChangePeriodEndKey, value); }
        }

        /// <summary>
        /// This is the internal preview side of the period-end change.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewReservesListChangePeriodEnd
        {
            add { AddPreviewHandler(ReservesListChangePeriodEndKey, value); }
            remove { RemovePreviewHandler(ReservesListChangePeriodEndKey, value); }
        }

        #endregion

        #region ReservesListClearSearchString

        /// <summary>
        /// This event carries no search text. Clearing acts on whatever search state the handler
        /// keeps.
        /// </summary>
        public static void OnReservesListClearSearchString(object sender, RoutedEventArgs e)
        {
            RaiseEvent(ReservesListClearSearchStringKey, "ReservesListClearSearchString", sender, e);
        }

        public static void OnReservesListClearSearchString(object sender)
        {
            RaiseEvent(ReservesListClearSearchStringKey, "ReservesListClearSearchString", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Subscriptions are stored under ReservesListClearSearchStringKey.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ReservesListClearSearchString
        {
            add { AddHandler(ReservesListClearSearchStringKey, value); }
            remove { RemoveHandler(ReservesListClearSearchStringKey, value); }
        }

        /// <summary>
        /// The preview handlers use the same key as the public clear-search event.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewReservesListClearSearchString
        {
            add { AddPreviewHandler(ReservesListClearSearchStringKey, value); }
            remove { RemovePreviewHandler(ReservesListClearSearchStringKey, value); }
        }

        #endregion

        #region ReserveEdit

        /// <summary>
        /// This is the only reserve event in this file that carries a model. The given
        /// IReserveModel is wrapped in a new ModelEventArgs&lt;IReserveModel&gt;.
        /// </summary>
        public static void OnReserveEdit(object sender, IReserveModel e)
        {
            RaiseEvent(ReserveEditKey, "ReserveEdit", sender, new ModelEventArgs<IReserveModel>(e));
        }

        /// <summary>
        /// This is the routed path. RaiseRoutedEvent is told the model type is IReserveModel and
        /// receives the caller's args untouched.
        /// </summary>
        public static void OnReserveEdit(object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<IReserveModel>(ReserveEditKey, "ReserveEdit", sender, e);
        }

        /// <summary>
        /// This call sends RoutedEventArgsEmpty, so handlers get no reserve model through this
        /// overload.
        /// </summary>
        public static void OnReserveEdit(object sender)
        {
            RaiseEvent(ReserveEditKey, "ReserveEdit", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// This is typed for ModelEventArgs&lt;IReserveModel&gt;, unlike the other reserve events
        /// below, which use plain RoutedEventArgs.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IReserveModel>> ReserveEdit
        {
            add { AddHandler(ReserveEditKey, value); }
            remove { RemoveHandler(ReserveEditKey, value); }
        }

        /// <summary>
        /// These preview handlers for reserve editing are keyed by ReserveEditKey.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IReserveModel>> PreviewReserveEdit
        {
            add { AddPreviewHandler(ReserveEditKey, value); }
            remove { RemovePreviewHandler(ReserveEditKey, value); }
        }

        #endregion

        #region ReserveDelete

        /// <summary>
        /// Unlike ReserveEdit, there is no model overload here. The reserve to delete is not in the
        /// arguments, and the routed args are forwarded unchanged.
        /// </summary>
        public static void OnReserveDelete(object sender, RoutedEventArgs e)
        {
            RaiseEvent(ReserveDeleteKey, "ReserveDelete", sender, e);
        }

        public static void OnReserveDelete(object sender)
        {
            RaiseEvent(ReserveDeleteKey, "ReserveDelete", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// This is a plain RoutedEventArgs event stored under ReserveDeleteKey.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ReserveDelete
        {
            add { AddHandler(ReserveDeleteKey, value); }
            remove { RemoveHandler(ReserveDeleteKey, value); }
        }

        /// <summary>
        /// This is the internal preview registration for reserve deletion.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewReserveDelete
        {
            add { AddPreviewHandler(ReserveDeleteKey, value); }
            remove { RemovePreviewHandler(ReserveDeleteKey, value); }
        }

        #endregion

        #region ReserveStart

        /// <summary>
        /// This is a model-less trigger whose routed args are passed straight to RaiseEvent.
        /// </summary>
        public static void OnReserveStart(object sender, RoutedEventArgs e)
        {
            RaiseEvent(ReserveStartKey, "ReserveStart", sender, e);
        }

        public static void OnReserveStart(object sender)
        {
            RaiseEvent(ReserveStartKey, "ReserveStart", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Subscriptions are stored under ReserveStartKey.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ReserveStart
        {
            add { AddHandler(ReserveStartKey, value); }
            remove { RemoveHandler(ReserveStartKey, value); }
        }

        /// <summary>
        /// The preview handlers share ReserveStartKey.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewReserveStart
        {
            add { AddPreviewHandler(ReserveStartKey, value); }
            remove { RemovePreviewHandler(ReserveStartKey, value); }
        }

        #endregion

        #region BanquetStartCancel

        /// <summary>
        /// This follows the same two-overload shape as the other model-less reserve events, with
        /// its own BanquetStartCancelKey.
        /// </summary>
        public static void OnBanquetStartCancel(object sender, RoutedEventArgs e)
        {
            RaiseEvent(BanquetStartCancelKey, "BanquetStartCancel", sender, e);
        }

        public static void OnBanquetStartCancel(object sender)
        {
            RaiseEvent(BanquetStartCancelKey, "BanquetStartCancel", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// This is typed EventHandler&lt;RoutedEventArgs&gt;, so no model is available to handlers.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> BanquetStartCancel
        {
            add { AddHandler(BanquetStartCancelKey, value); }
            remove { RemoveHandler(BanquetStartCancelKey, value); }
        }

        /// <summary>
        /// This is the internal preview side of BanquetStartCancel.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewBanquetStartCancel
        {
            add { AddPreviewHandler(BanquetStartCancelKey, value); }
            remove { RemovePreviewHandler(BanquetStartCancelKey, value); }
        }

        #endregion

        #region ReserveApplyChanges

        /// <summary>
        /// This is a plain trigger. The changes to apply are not passed in the arguments.
        /// </summary>
        public static void OnReserveApplyChanges(object sender, RoutedEventArgs e)
        {
            RaiseEvent(ReserveApplyChangesKey, "ReserveApplyChanges", sender, e);
        }

        public static void OnReserveApplyChanges(object sender)
        {
            RaiseEvent(ReserveApplyChangesKey, "ReserveApplyChanges", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// This event is keyed by ReserveApplyChangesKey, separately from ReserveCancelChanges and
        /// ReserveExit.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ReserveApplyChanges
        {
            add { AddHandler(ReserveApplyChangesKey, value); }
            remove { RemoveHandler(ReserveApplyChangesKey, value); }
        }

        /// <summary>
        /// The preview handlers use the same key as ReserveApplyChanges.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewReserveApplyChanges
        {
            add { AddPreviewHandler(ReserveApplyChangesKey, value); }
            remove { RemovePreviewHandler(ReserveApplyChangesKey, value); }
        }

        #endregion

        #region ReserveExit

        /// <summary>
        /// The routed args are forwarded unchanged under ReserveExitKey.
        /// </summary>
        public static void OnReserveExit(object sender, RoutedEventArgs e)
        {
            RaiseEvent(ReserveExitKey, "ReserveExit", sender, e);
        }

        public static void OnReserveExit(object sender)
        {
            RaiseEvent(ReserveExitKey, "ReserveExit", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// This is a plain RoutedEventArgs event. Subscribers get no reserve model.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ReserveExit
        {
            add { AddHandler(ReserveExitKey, value); }
            remove { RemoveHandler(ReserveExitKey, value); }
        }

        /// <summary>
        /// This is the internal preview registration for ReserveExit.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewReserveExit
        {
            add { AddPreviewHandler(ReserveExitKey, value); }
            remove { RemovePreviewHandler(ReserveExitKey, value); }
        }

        #endregion

        #region ReserveCancelChanges

        /// <summary>
        /// This region has only the routed-args raiser. The sender-only overload and the event
        /// accessors that the other regions declare are not declared here.
        /// </summary>
        public static void OnReserveCancelChanges(object sender, RoutedEventArgs e)
        {
            RaiseEvent(ReserveCancelChangesKey, "ReserveCancelChanges", sender, e);
        }

        #endregion
    }
}
