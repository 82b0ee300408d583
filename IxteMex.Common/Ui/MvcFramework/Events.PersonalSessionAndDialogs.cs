/*
 * Routes application-wide UI actions such as going back, personal-session changes, keyboard
 * opening and closing, and dialog button clicks through a static table of handlers kept per event
 * key. Subscribing through an event's add accessor stores the handler under that event's key in
 * EventList, or in PreviewEventList for the internal Preview variant. When the handler's target is
 * a controller or disposable model, the key and handler are also recorded on that target for later
 * unsubscription. Each On... method funnels into RaiseEvent, which drops the call if the sending
 * control is inactive, logs the action, then runs preview handlers before ordinary ones. Routed
 * raisers first take a model from the source element's DataContext.
 */
#region Using

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using IxteMex.Common.Ui.AttachedServices;
using IxteMex.Common.Ui.MVCFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.PersonalInformation;
using IxteMex.Common.Utils;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Helpers;

#endregion

namespace IxteMex.Common.Ui.MvcFramework
{
    public static partial class Events
    {
        /// <summary>
        /// Stores handler under key in the given table. A ControllerBase target gets the key and
        /// handler through AddToUnsubscribe; failing that, so does an IDisposableModel target. A
        /// target that is neither is stored with no such record, and one that is both is registered
        /// only as a ControllerBase.
        /// </summary>
        private static void AddHandler<T>(Cache<object, List<Delegate>> list, object key, EventHandler<T> handler) where T : EventArgs
        {
            // A static method has no Target, and both the owner lookup below and the EventBound
            // filter in RaiseEvent work from the target, so static handlers are refused. A null
            // handler throws NullReferenceException here before anything is stored.
            if (handler.Target == null)
            {
                throw new NotSupportedException("The event handler must be an instance member. Static methods are not supported");
            }

            // Nothing checks for duplicates. Adding the same handler twice keeps two entries, so
            // it runs twice per raise and has to be removed twice.
            list[key].Add(handler);   
            // The controller check comes first, so a target that is also an IDisposableModel never
            // reaches the model branch.
            var controllerBase = handler.Target as ControllerBase;
            if (controllerBase != null)
            {
                controllerBase.AddToUnsubscribe(key, handler);
            }
            else
            {
                var disposableModel = handler.Target as IDisposableModel;
                if (disposableModel != null)
                {
                    disposableModel.AddToUnsubscribe(key, handler);
                }
            }
        }

        /// <summary>
        /// List.Remove drops only the first entry equal to handler, and delegates compare equal
        /// when they have the same target and method. Removing a handler that was never added
        /// leaves the list unchanged.
        /// </summary>
        private static void RemoveHandler(Cache<object, List<Delegate>> list, object key, Delegate handler)
        {
            // This removes the handler from the list only; any record made through
            // AddToUnsubscribe stays on the owner.
            list[key].Remove(handler);
        }

        /// <summary>
        /// Ordinary subscribers go into EventList. Their Preview counterparts use the same key in
        /// PreviewEventList, so one key addresses both tables.
        /// </summary>
        private static void AddHandler<T>(object key, EventHandler<T> handler) where T : EventArgs
        {
            AddHandler(EventList, key, handler);
        }

        /// <summary>
        /// Internal, so code in this assembly can detach a handler given only the key and delegate,
        /// the same pair that AddHandler passes to AddToUnsubscribe.
        /// </summary>
        internal static void RemoveHandler(object key, Delegate handler)
        {
            RemoveHandler(EventList, key, handler);
        }

        /// <summary>
        /// Preview handlers are stored apart so that RaiseEvent can invoke them before the public
        /// subscribers of the same key.
        /// </summary>
        private static void AddPreviewHandler<T>(object key, EventHandler<T> handler) where T : EventArgs
        {
            AddHandler(PreviewEventList, key, handler);
        }

        internal static void RemovePreviewHandler(object key, Delegate handler)
        {
            RemoveHandler(PreviewEventList, key, handler);
        }

        #region Raise

        /// <summary>
        /// Raise path for plain event arguments. It checks that the sender is active, logs the
        /// action name, then runs handlers. If the control is inactive, nothing is logged and no
        /// handler runs.
        /// </summary>
        private static void RaiseEvent<T>(object key, string name, object sender, T e) where T : EventArgs
        {
            if (!IsControlActive(name, sender))
            {
                return;
            }

            ActionLog.Instance.LogAction(name);
            // Preview handlers must run first. Swapping these two calls would let public
            // subscribers act before the internal Preview subscribers of the same key.
            RaiseEvent(PreviewEventList[key], sender, e);
            RaiseEvent(EventList[key], sender, e);
        }

        /// <summary>
        /// Turns a routed UI event into a model event whose model is the DataContext of the element
        /// in e.Source, cast to T. A source that is not a FrameworkElement, including a null
        /// source, ends the call silently: nothing is logged and no handler runs. T has no
        /// constraint, so the cast is checked only at run time, and a DataContext of another type
        /// throws InvalidCastException.
        /// </summary>
        private static void RaiseRoutedEvent<T>(object key, string name, object sender, RoutedEventArgs e)
        {
            var source = e.Source as FrameworkElement;
            if (source == null)
            {
                return;
            }

            var dataContext = source.DataContext;
            // When disconnectedItem is set and the source's DataContext is that same object, the
            // event is skipped with a debug message instead of being raised with that object as
            // its model.
            if (disconnectedItem != null && dataContext == disconnectedItem)
            {
                LogFactory.Instance.GetLogger(typeof(Events)).DebugFormat("Skipped “{0}” event, because DataContext of {1} is disconnected", name, sender);
                return;
            }

            // The routed event is marked handled before any subscriber runs. This happens only for
            // elements whose HandleOnClick attached value is true; for other elements e.Handled
            // stays as it arrived.
            if (AdditionalProps.GetHandleOnClick(source))
            {
                e.Handled = true;
            }

            // Wraps the model, the source element and the original routed arguments, then hands
            // off to the model overload. The activity check and the logging therefore happen
            // there, after Handled may already have been set above.
            RaiseEvent<T>(key, name, sender, new ModelEventArgs<T>((T)source.DataContext, source, e));
        }

        /// <summary>
        /// Same sequence as the plain overload, except that the model is passed to the action log
        /// along with the name.
        /// </summary>
        private static void RaiseEvent<T>(object key, string name, object sender, ModelEventArgs<T> e)
        {
            if (!IsControlActive(name, sender))
            {
                return;
            }

            // Logging happens only after the activity check passes, so skipped events never reach
            // the action log.
            ActionLog.Instance.LogAction(name, e.Model);
            RaiseEvent(PreviewEventList[key], sender, e);
            RaiseEvent(EventList[key], sender, e);
        }

        /// <summary>
        /// Only FrameworkElement senders are checked. Any other sender, null included, lets the
        /// event through, so a caller passing a non-element as sender is never filtered. An element
        /// that VisualExtensions reports as inactive is dropped with a debug message naming it.
        /// </summary>
        private static bool IsControlActive(string name, object sender)
        {
            var element = sender as FrameworkElement;
            if (element == null)
            {
                return true;
            }

            if (VisualExtensions.IsControlActive(element))
            {
                return true;
            }

            LogFactory.Instance.GetLogger(typeof(Events)).DebugFormat("Skipped “{0}” event. “{1}” is not active", name, element.Name);
            return false;
        }

        /// <summary>
        /// A handler whose target is a ControllerBase runs only while that controller's EventBound
        /// is true; handlers on other targets always pass this filter. OfType keeps only delegates
        /// whose type is exactly EventHandler&lt;T&gt; for the inferred T, because
        /// EventHandler&lt;T&gt; is not variant. For example, raising with T = RoutedEventArgs
        /// skips any handler stored as EventHandler&lt;EventArgs&gt;.
        /// </summary>
        private static void RaiseEvent<T>(IEnumerable<Delegate> handlers, object sender, T e) where T : EventArgs
        {
            // The filtered handlers are copied into a new list before any of them runs. A handler
            // that subscribes or unsubscribes during the raise therefore does not change the list
            // being walked, and its change applies from the next raise.
            var boundHandlers = handlers
                .Where(h => !(h.Target is ControllerBase) || ((ControllerBase)h.Target).EventBound)
                .OfType<EventHandler<T>>()
                .ToList();

            // Handlers run in subscription order on the calling thread. An exception from one
            // propagates to the caller, and the remaining handlers are not called.
            boundHandlers.ForEach(handler => handler(sender, e));
        }

        #endregion

        #region User Events

        #region GoBack

        /// <summary>
        /// Вызывает событие GoBack
        /// </summary>
        public static void OnGoBack(object sender, RoutedEventArgs e)
        {
            // With RoutedEventArgs, T is inferred as RoutedEventArgs, which matches the
            // EventHandler<RoutedEventArgs> delegates stored by GoBack and PreviewGoBack.
            RaiseEvent(GoBackKey, "GoBack", sender, e);
        }

        /// <summary>
        /// Вызывает событие GoBack
        /// </summary>
        public static void OnGoBack(object sender)
        {
            // Variant for code with no routed arguments to hand. It passes RoutedEventArgsEmpty
            // but goes through the same activity check and logging as the UI overload.
            RaiseEvent(GoBackKey, "GoBack", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Возникает при запросе вернуться назад
        /// </summary>
        public static event EventHandler<RoutedEventArgs> GoBack
        {
            // Both accessors use GoBackKey, so a handler is added to and removed from the same
            // list.
            add { AddHandler(GoBackKey, value); }
            remove { RemoveHandler(GoBackKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewGoBack
        {
            // Preview subscribers share GoBackKey but live in PreviewEventList, so on every raise
            // they run before GoBack subscribers.
            add { AddPreviewHandler(GoBackKey, value); }
            remove { RemovePreviewHandler(GoBackKey, value); }
        }

        #endregion

        #region Open Personal Session

        public static void OnOpenPersonalSession(object sender, RoutedEventArgs e)
        {
            // The string is used only for the action log and debug messages, while the key selects
            // the handlers. A misspelled name changes the logs but not who is notified.
            RaiseEvent(OpenPersonalSessionKey, "OpenPersonalSession", sender, e);
        }

        public static void OnOpenPersonalSession(object sender)
        {
            // Code-triggered variant of the same event. It goes through the same gate, log and
            // handler order as the UI overload.
            RaiseEvent(OpenPersonalSessionKey, "OpenPersonalSession", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> OpenPersonalSession
        {
            // Handlers on targets that are neither controllers nor disposable models stay in this
            // list until removed explicitly through the remove accessor.
            add { AddHandler(OpenPersonalSessionKey, value); }
            remove { RemoveHandler(OpenPersonalSessionKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewOpenPersonalSession
        {
            add { AddPreviewHandler(OpenPersonalSessionKey, value); }
            remove { RemovePreviewHandler(OpenPersonalSessionKey, value); }
        }

        #endregion

        #region Close Personal Session

        public static void OnClosePersonalSession(object sender, RoutedEventArgs e)
        {
            // Both overloads use ClosePersonalSessionKey with the name "ClosePersonalSession"; if
            // one changes, the other should match so that logs and handlers stay aligned.
            RaiseEvent(ClosePersonalSessionKey, "ClosePersonalSession", sender, e);
        }

        public static void OnClosePersonalSession(object sender)
        {
            RaiseEvent(ClosePersonalSessionKey, "ClosePersonalSession", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> ClosePersonalSession
        {
            // A ControllerBase subscriber added here is invoked only while its EventBound is true,
            // even though it stays in the list.
            add { AddHandler(ClosePersonalSessionKey, value); }
            remove { RemoveHandler(ClosePersonalSessionKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewClosePersonalSession
        {
            add { AddPreviewHandler(ClosePersonalSessionKey, value); }
            remove { RemovePreviewHandler(ClosePersonalSessionKey, value); }
        }

        #endregion

        #region Change Role

        public static void OnChangeRole(object sender, RoutedEventArgs e)
        {
            // Follows the GoBack pattern: T = RoutedEventArgs, so only
            // EventHandler<RoutedEventArgs> subscribers under ChangeRoleKey run.
            RaiseEvent(ChangeRoleKey, "ChangeRole", sender, e);
        }

        public static void OnChangeRole(object sender)
        {
            RaiseEvent(ChangeRoleKey, "ChangeRole", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> ChangeRole
        {
            add { AddHandler(ChangeRoleKey, value); }
            remove { RemoveHandler(ChangeRoleKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewChangeRole
        {
            add { AddPreviewHandler(ChangeRoleKey, value); }
            remove { RemovePreviewHandler(ChangeRoleKey, value); }
        }

        #endregion

        #region NavigateToOrdersView

        /// <summary>
        /// Перейти к просмотру заказов.
        /// </summary>
        public static void OnNavigateToOrdersView(object sender, RoutedEventArgs e)
        {
            // The routed arguments are passed to handlers as they are. Unlike the model events, no
            // DataContext is read here, so any source element is accepted.
            RaiseEvent(NavigateToOrdersViewKey, "NavigateToOrdersView", sender, e);
        }

        /// <summary>
        /// Перейти к просмотру заказов.
        /// </summary>
        public static void OnNavigateToOrdersView(object sender)
        {
            RaiseEvent(NavigateToOrdersViewKey, "NavigateToOrdersView", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Перейти к просмотру заказов.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> NavigateToOrdersView
        {
            add { AddHandler(NavigateToOrdersViewKey, value); }
            remove { RemoveHandler(NavigateToOrdersViewKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewNavigateToOrdersView
        {
            add { AddPreviewHandler(NavigateToOrdersViewKey, value); }
            remove { RemovePreviewHandler(NavigateToOrdersViewKey, value); }
        }

        #endregion

        #region RefreshPersonalPage

        public static void OnRefreshPersonalPage(object sender, RoutedEventArgs e)
        {
            // RefreshPersonalPage handlers receive the sender given here, which is also the object
            // checked for activity before they run.
            RaiseEvent(RefreshPersonalPageKey, "RefreshPersonalPage", sender, e);
        }

        public static void OnRefreshPersonalPage(object sender)
        {
            RaiseEvent(RefreshPersonalPageKey, "RefreshPersonalPage", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> RefreshPersonalPage
        {
            add { AddHandler(RefreshPersonalPageKey, value); }
            remove { RemoveHandler(RefreshPersonalPageKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewRefreshPersonalPage
        {
            add { AddPreviewHandler(RefreshPersonalPageKey, value); }
            remove { RemovePreviewHandler(RefreshPersonalPageKey, value); }
        }


        #endregion

        #region ShowIncentiveProgramDetails

        /// <summary>
        /// Вызывает событие ShowIncentiveProgramDetails
        /// </summary>
        public static void OnShowIncentiveProgramDetails(object sender, IPersonalMonthIncentiveProgramInfo e)
        {
            // For callers that already hold the model. Wrapping it makes T
            // ModelEventArgs<IPersonalMonthIncentiveProgramInfo>, matching
            // ShowIncentiveProgramDetails subscribers, and the model is written to the action log
            // with the name.
            RaiseEvent(ShowIncentiveProgramDetailsKey, "ShowIncentiveProgramDetails", sender, new ModelEventArgs<IPersonalMonthIncentiveProgramInfo>(e));
        }

        /// <summary>
        /// Вызывает событие ShowIncentiveProgramDetails
        /// </summary>
        public static void OnShowIncentiveProgramDetails(object sender, RoutedEventArgs e)
        {
            // UI path. The model comes from the DataContext of e.Source, which must be an
            // IPersonalMonthIncentiveProgramInfo, or the cast in RaiseRoutedEvent throws.
            RaiseRoutedEvent<IPersonalMonthIncentiveProgramInfo>(ShowIncentiveProgramDetailsKey, "ShowIncentiveProgramDetails", sender, e);
        }

        /// <summary>
        /// Вызывает событие ShowIncentiveProgramDetails
        /// </summary>
        public static void OnShowIncentiveProgramDetails(object sender)
        {
            RaiseEvent(ShowIncentiveProgramDetailsKey, "ShowIncentiveProgramDetails", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<ModelEventArgs<IPersonalMonthIncentiveProgramInfo>> ShowIncentiveProgramDetails
        {
            // Subscribers receive ModelEventArgs carrying the model; on the UI path these
            // arguments also carry the source element and the original routed arguments.
            add { AddHandler(ShowIncentiveProgramDetailsKey, value); }
            remove { RemoveHandler(ShowIncentiveProgramDetailsKey, value); }
        }

        internal static event EventHandler<ModelEventArgs<IPersonalMonthIncentiveProgramInfo>> PreviewShowIncentiveProgramDetails
        {
            add { AddPreviewHandler(ShowIncentiveProgramDetailsKey, value); }
            remove { RemovePreviewHandler(ShowIncentiveProgramDetailsKey, value); }
        }


        #endregion

        #region ShowTooltip

        /// <summary>
        /// Вызывает событие ShowTooltip
        /// </summary>
        public static void OnShowTooltip(object sender, ITooltipModel e)
        {
            // Wraps the given tooltip model, so subscribers of ShowTooltip and PreviewShowTooltip
            // receive it directly without a routed source.
            RaiseEvent(ShowTooltipKey, "ShowTooltip", sender, new ModelEventArgs<ITooltipModel>(e));
        }

        /// <summary>
        /// Вызывает событие ShowTooltip
        /// </summary>
        public static void OnShowTooltip(object sender, RoutedEventArgs e)
        {
            // The element raising this must have an ITooltipModel as its DataContext. If its
            // HandleOnClick value is set, the click is marked handled before tooltip subscribers
            // run.
            RaiseRoutedEvent<ITooltipModel>(ShowTooltipKey, "ShowTooltip", sender, e);
        }

        /// <summary>
        /// Вызывает событие ShowTooltip
        /// </summary>
        public static void OnShowTooltip(object sender)
        {
            RaiseEvent(ShowTooltipKey, "ShowTooltip", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<ModelEventArgs<ITooltipModel>> ShowTooltip
        {
            add { AddHandler(ShowTooltipKey, value); }
            remove { RemoveHandler(ShowTooltipKey, value); }
        }

        internal static event EventHandler<ModelEventArgs<ITooltipModel>> PreviewShowTooltip
        {
            add { AddPreviewHandler(ShowTooltipKey, value); }
            remove { RemovePreviewHandler(ShowTooltipKey, value); }
        }
        #endregion

        #region LayoutClick

        /// <summary>
        /// Вызывает событие LayoutClick
        /// </summary>
        public static void OnLayoutClick(object sender, RoutedEventArgs e)
        {
            // A layout click from an inactive control is dropped before logging, so LayoutClick
            // subscribers never see it.
            RaiseEvent(LayoutClickKey, "LayoutClick", sender, e);
        }

        /// <summary>
        /// Вызывает событие LayoutClick
        /// </summary>
        public static void OnLayoutClick(object sender)
        {
            RaiseEvent(LayoutClickKey, "LayoutClick", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// произошёл клик на layout
        /// </summary>
        public static event EventHandler<RoutedEventArgs> LayoutClick
        {
            add { AddHandler(LayoutClickKey, value); }
            remove { RemoveHandler(LayoutClickKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewLayoutClick
        {
            add { AddPreviewHandler(LayoutClickKey, value); }
            remove { RemovePreviewHandler(LayoutClickKey, value); }
        }
        #endregion

        #region KeyboardOpened

        /// <summary>
        /// Вызывает событие KeyboardOpened
        /// </summary>
        public static void OnKeyboardOpened(object sender, EventArgs e)
        {
            // Takes plain EventArgs, so T is EventArgs, matching the EventHandler<EventArgs>
            // subscribers of KeyboardOpened.
            RaiseEvent(KeyboardOpenedKey, "KeyboardOpened", sender, e);
        }

        /// <summary>
        /// Вызывает событие KeyboardOpened
        /// </summary>
        public static void OnKeyboardOpened(object sender)
        {
            // The cast makes T infer as EventArgs. Without it T would be RoutedEventArgs, and the
            // OfType filter would skip every EventHandler<EventArgs> subscriber of KeyboardOpened.
            RaiseEvent(KeyboardOpenedKey, "KeyboardOpened", sender, (EventArgs)RoutedEventArgsEmpty);
        }

        /// <summary>
        /// произошло открытие клавиатуры
        /// </summary>
        public static event EventHandler<EventArgs> KeyboardOpened
        {
            add { AddHandler(KeyboardOpenedKey, value); }
            remove { RemoveHandler(KeyboardOpenedKey, value); }
        }

        internal static event EventHandler<EventArgs> PreviewKeyboardOpened
        {
            add { AddPreviewHandler(KeyboardOpenedKey, value); }
            remove { RemovePreviewHandler(KeyboardOpenedKey, value); }
        }
        #endregion

        #region KeyboardClosed

        /// <summary>
        /// Вызывает событие KeyboardClosed
        /// </summary>
        public static void OnKeyboardClosed(object sender, EventArgs e)
        {
            RaiseEvent(KeyboardClosedKey, "KeyboardClosed", sender, e);
        }

        /// <summary>
        /// Вызывает событие KeyboardClosed
        /// </summary>
        public static void OnKeyboardClosed(object sender)
        {
            // Same cast as the KeyboardOpened overload, required for the same reason:
            // KeyboardClosed subscribers are stored as EventHandler<EventArgs>.
            RaiseEvent(KeyboardClosedKey, "KeyboardClosed", sender, (EventArgs)RoutedEventArgsEmpty);
        }

        /// <summary>
        /// произошло закрытие клавиатуры
        /// </summary>
        public static event EventHandler<EventArgs> KeyboardClosed
        {
            add { AddHandler(KeyboardClosedKey, value); }
            remove { RemoveHandler(KeyboardClosedKey, value); }
        }

        internal static event EventHandler<EventArgs> PreviewKeyboardClosed
        {
            add { AddPreviewHandler(KeyboardClosedKey, value); }
            remove { RemovePreviewHandler(KeyboardClosedKey, value); }
        }
        #endregion

        #region OpenInternalKeyboard

        /// <summary>
        /// Вызывает событие OpenInternalKeyboard
        /// </summary>
        public static void OnOpenInternalKeyboard(object sender, RoutedEventArgs e)
        {
            // Unlike the two keyboard events above, this one uses RoutedEventArgs, so its
            // subscribers are EventHandler<RoutedEventArgs>.
            RaiseEvent(OpenInternalKeyboardKey, "OpenInternalKeyboard", sender, e);
        }

        /// <summary>
        /// Вызывает событие OpenInternalKeyboard
        /// </summary>
        public static void OnOpenInternalKeyboard(object sender)
        {
            RaiseEvent(OpenInternalKeyboardKey, "OpenInternalKeyboard", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Произошло открытие встроенной клавиатуры
        /// </summary>
        public static event EventHandler<RoutedEventArgs> OpenInternalKeyboard
        {
            add { AddHandler(OpenInternalKeyboardKey, value); }
            remove { RemoveHandler(OpenInternalKeyboardKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewOpenInternalKeyboard
        {
            add { AddPreviewHandler(OpenInternalKeyboardKey, value); }
            remove { RemovePreviewHandler(OpenInternalKeyboardKey, value); }
        }
        #endregion

        #region DateTimeDialogOk

        /// <summary>
        /// Вызывает событие DateTimeDialogOk
        /// </summary>
        public static void OnDateTimeDialogOk(object sender, RoutedEventArgs e)
        {
            // Subscribers of DateTimeDialogOk run only after the PreviewDateTimeDialogOk
            // subscribers have returned without throwing.
            RaiseEvent(DateTimeDialogOkKey, "DateTimeDialogOk", sender, e);
        }

        /// <summary>
        /// Вызывает событие DateTimeDialogOk
        /// </summary>
        public static void OnDateTimeDialogOk(object sender)
        {
            RaiseEvent(DateTimeDialogOkKey, "DateTimeDialogOk", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Произошел клик на кнопке Ок в диалоге ввода даты и времени.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> DateTimeDialogOk
        {
            add { AddHandler(DateTimeDialogOkKey, value); }
            remove { RemoveHandler(DateTimeDialogOkKey, value); }
        }


        internal static event EventHandler<RoutedEventArgs> PreviewDateTimeDialogOk
        {
            add { AddPreviewHandler(DateTimeDialogOkKey, value); }
            remove { RemovePreviewHandler(DateTimeDialogOkKey, value); }
        }
        #endregion

        #region DateTimeDialogAdditionButton

        /// <summary>
        /// Вызывает событие DateTimeDialogAdditionalButtonClick
        /// </summary>
        public static void OnDateTimeDialogAdditionalButtonClick(object sender, RoutedEventArgs e)
        {
            // The key name and the logged name both carry the Click suffix, while the surrounding
            // region label does not.
            RaiseEvent(DateTimeDialogAdditionalButtonClickKey, "DateTimeDialogAdditionalButtonClick", sender, e);
        }

        /// <summary>
        /// Вызывает событие DateTimeDialogAdditionalButtonClick
        /// </summary>
        public static void OnDateTimeDialogAdditionalButtonClick(object sender)
        {
            RaiseEvent(DateTimeDialogAdditionalButtonClickKey, "DateTimeDialogAdditionalButtonClick", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Произошел клик на дополнительной кнопке в диалоге ввода даты и времени.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> DateTimeDialogAdditionalButtonClick
        {
            add { AddHandler(DateTimeDialogAdditionalButtonClickKey, value); }
            remove { RemoveHandler(DateTimeDialogAdditionalButtonClickKey, value); }
        }


        internal static event EventHandler<RoutedEventArgs> PreviewDateTimeDialogAdditionalButtonClick
        {
            add { AddPreviewHandler(DateTimeDialogAdditionalButtonClickKey, value); }
            remove { RemovePreviewHandler(DateTimeDialogAdditionalButtonClickKey, value); }
        }
        #endregion

        #region TimeSpanDialogOk

        /// <summary>
        /// Вызывает событие TimeSpanDialogOk
        /// </summary>
        public static void OnTimeSpanDialogOk(object sender, RoutedEventArgs e)
        {
            // Same routed-arguments pattern. An inactive sending element stops the event before
            // both Preview and ordinary TimeSpanDialogOk handlers.
            RaiseEvent(TimeSpanDialogOkKey, "TimeSpanDialogOk", sender, e);
        }

        /// <summary>
        /// Вызывает событие TimeSpanDialogOk
        /// </summary>
        public static void OnTimeSpanDialogOk(object sender)
        {
            RaiseEvent(TimeSpanDialogOkKey, "TimeSpanDialogOk", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Произошел клик на кнопке Ок в диалоге ввода длительности (временного интервала)..
        /// </summary>
        public static event EventHandler<RoutedEventArgs> TimeSpanDialogOk
        {
            add { AddHandler(TimeSpanDialogOkKey, value); }
            remove { RemoveHandler(TimeSpanDialogOkKey, value); }
        }


        internal static event EventHandler<RoutedEventArgs> PreviewTimeSpanDialogOk
        {
            add { AddPreviewHandler(TimeSpanDialogOkKey, value); }
            remove { RemovePreviewHandler(TimeSpanDialogOkKey, value); }
        }
        #endregion

        #region TimeSpanDialogByDefault

        /// <summary>
        /// Вызывает событие TimeSpanDialogByDefault
        /// </summary>
        public static void OnTimeSpanDialogByDefault(object sender, RoutedEventArgs e)
        {
            // Raised for the dialog's default button. Handlers receive the routed arguments
            // unchanged; nothing is marked handled on this path.
            RaiseEvent(TimeSpanDialogByDefaultKey, "TimeSpanDialogByDefault", sender, e);
        }

        /// <summary>
        /// Вызывает событие TimeSpanDialogByDefault
        /// </summary>
        public static void OnTimeSpanDialogByDefault(object sender)
        {
            RaiseEvent(TimeSpanDialogByDefaultKey, "TimeSpanDialogByDefault", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Произошел клик на кнопке "По умолчанию" в диалоге ввода длительности (временного интервала)..
        /// </summary>
        public static event EventHandler<RoutedEventArgs> TimeSpanDialogByDefault
        {
            add { AddHandler(TimeSpanDialogByDefaultKey, value); }
            remove { RemoveHandler(TimeSpanDialogByDefaultKey, value); }
        }


        internal static event EventHandler<RoutedEventArgs> PreviewTimeSpanDialogByDefault
        {
            add { AddPreviewHandler(TimeSpanDialogByDefaultKey, value); }
            remove { RemovePreviewHandler(TimeSpanDialogByDefaultKey, value); }
        }
        #endregion

        #region PayInOutOk

        /// <summary>
        /// Вызывает событие PayInOutOk
        /// </summary>
        public static void OnPayInOutOk(object sender, RoutedEventArgs e)
        {
            // Both PayInOutOk overloads reach the same handlers, so a subscriber cannot tell a
            // click from a code call except through the arguments it receives.
            RaiseEvent(PayInOutOkKey, "PayInOutOk", sender, e);
        }

        /// <summary>
        /// Вызывает событие PayInOutOk
        /// </summary>
        public static void OnPayInOutOk(object sender)
        {
            RaiseEvent(PayInOutOkKey, "PayInOutOk", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Произошел клик на кнопке Ок в диалоге ввода ПВО.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> PayInOutOk
        {
            add { AddHandler(PayInOutOkKey, value); }
            remove { RemoveHandler(PayInOutOkKey, value); }
        }


        internal static event EventHandler<RoutedEventArgs> PreviewPayInOutOk
        {
            add { AddPreviewHandler(PayInOutOkKey, value); }
            remove { RemovePreviewHandler(PayInOutOkKey, value); }
        }
        #endregion

        #region PayInOutExactSum

        /// <summary>
        /// Вызывает событие PayInOutExactSum
        /// </summary>
        public static void OnPayInOutExactSum(object sender, RoutedEventArgs e)
        {
            // Keyed separately from PayInOutOk, so subscribing to one never delivers the other.
            RaiseEvent(PayInOutExactSumKey, "PayInOutExactSum", sender, e);
        }

        /// <summary>
        /// Вызывает событие PayInOutExactSum
        /// </summary>
        public static void OnPayInOutExactSum(object sender)
        {
            RaiseEvent(PayInOutExactSumKey, "PayInOutExactSum", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Произошел клик на кнопке точной суммы в диалоге ввода ПВО.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> PayInOutExactSum
        {
            add { AddHandler(PayInOutExactSumKey, value); }
            remove { RemoveHandler(PayInOutExactSumKey, value); }
        }


        internal static event EventHandler<RoutedEventArgs> PreviewPayInOutExactSum
        {
            add { AddPreviewHandler(PayInOutExactSumKey, value); }
            remove { RemovePreviewHandler(PayInOutExactSumKey, value); }
        }
        #endregion

        #region EdelweissGuestSelected

        /// <summary>
        /// Вызывает событие EdelweissGuestSelected
        /// </summary>
        public static void OnEdelweissGuestSelected(object sender, KeyValuePair<string, object> e)
        {
            // The pair is wrapped as the model, so T is ModelEventArgs<KeyValuePair<string,
            // object>>, matching EdelweissGuestSelected subscribers.
            RaiseEvent(EdelweissGuestSelectedKey, "EdelweissGuestSelected", sender, new ModelEventArgs<KeyValuePair<string, object>>(e));
        }

        /// <summary>
        /// Вызывает событие EdelweissGuestSelected
        /// </summary>
        public static void OnEdelweissGuestSelected(object sender, RoutedEventArgs e)
        {
            // KeyValuePair is a struct, so the DataContext must be a boxed KeyValuePair<string,
            // object>. A null DataContext throws on the unboxing cast instead of yielding an empty
            // pair.
            RaiseRoutedEvent<KeyValuePair<string, object>>(EdelweissGuestSelectedKey, "EdelweissGuestSelected", sender, e);
        }

        /// <summary>
        /// Вызывает событие EdelweissGuestSelected
        /// </summary>
        public static void OnEdelweissGuestSelected(object sender)
        {
            // With no model available, a default pair with a null key and a null value is wrapped.
            // T still matches the subscribers, and the log receives that empty pair as the model.
            RaiseEvent(EdelweissGuestSelectedKey, "EdelweissGuestSelected", sender, new ModelEventArgs<KeyValuePair<string, object>>(default(KeyValuePair<string, object>)));
        }

        public static event EventHandler<ModelEventArgs<KeyValuePair<string, object>>> EdelweissGuestSelected
        {
            add { AddHandler(EdelweissGuestSelectedKey, value); }
            remove { RemoveHandler(EdelweissGuestSelectedKey, value); }
        }

        internal static event EventHandler<ModelEventArgs<KeyValuePair<string, object>>> PreviewEdelweissGuestSelected
        {
            add { AddPreviewHandler(EdelweissGuestSelectedKey, value); }
            remove { RemovePreviewHandler(EdelweissGuestSelectedKey, value); }
        }
        #endregion

        #region SelectPayInOutContragent

        /// <summary>
        /// Вызывает событие SelectPayInOutContragent
        /// </summary>
        public static void OnSelectPayInOutContragent(object sender, RoutedEventArgs e)
        {
            // Routed-arguments event for the contragent button. Controller subscribers that are no
            // longer bound are skipped without being removed.
            RaiseEvent(SelectPayInOutContragentKey, "SelectPayInOutContragent", sender, e);
        }

        /// <summary>
        /// Вызывает событие SelectPayInOutContragent
        /// </summary>
        public static void OnSelectPayInOutContragent(object sender)
        {
            RaiseEvent(SelectPayInOutContragentKey, "SelectPayInOutContragent", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Произошел клик на кнопке Контрагент в диалоге ввода ПВО.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> SelectPayInOutContragent
        {
            add { AddHandler(SelectPayInOutContragentKey, value); }
            remove { RemoveHandler(SelectPayInOutContragentKey, value); }
        }


        internal static event EventHandler<RoutedEventArgs> PreviewSelectPayInOutContragent
        {
            add { AddPreviewHandler(SelectPayInOutContragentKey, value); }
            remove { RemovePreviewHandler(SelectPayInOutContragentKey, value); }
        }
        #endregion

        #region Restart Application

        public static void OnRestartApplication(object sender, RoutedEventArgs e)
        {
            // RestartApplication handlers run synchronously inside this call, so whatever they do
            // has happened by the time it returns, unless the sender was inactive.
            RaiseEvent(RestartApplicationKey, "RestartApplication", sender, e);
        }

        public static void OnRestartApplication(object sender)
        {
            RaiseEvent(RestartApplicationKey, "RestartApplication", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> RestartApplication
        {
            add { AddHandler(RestartApplicationKey, value); }
            remove { RemoveHandler(RestartApplicationKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewRestartApplication
        {
            add { AddPreviewHandler(RestartApplicationKey, value); }
            remove { RemovePreviewHandler(RestartApplicationKey, value); }
        }

        #endregion

        #region Ignore Error

        public static void OnIgnoreError(object sender, RoutedEventArgs e)
        {
            // IgnoreError and PreviewIgnoreError share IgnoreErrorKey, so preview handlers always
            // run before the public ones here as well.
            RaiseEvent(IgnoreErrorKey, "IgnoreError", sender, e);
        }

        public static void OnIgnoreError(object sender)
        {
            RaiseEvent(IgnoreErrorKey, "IgnoreError", sender, RoutedEventArgsEmpty);
        }

        public static event EventHandler<RoutedEventArgs> IgnoreError
        {
            add { AddHandler(IgnoreErrorKey, value); }
            remove { RemoveHandler(IgnoreErrorKey, value); }
        }

        internal static event EventHandler<RoutedEventArgs> PreviewIgnoreError
        {
            add { AddPreviewHandler(IgnoreErrorKey, value); }
            remove { RemovePreviewHandler(IgnoreErrorKey, value); }
        }

        #endregion
        #region SwitchToSectionSchemaClick
        /// <summary>
        /// Вызывает событие SwitchToSectionSchemaClick
        /// </summary>
        public static void OnSwitchToSectionSchemaClick(object sender, RoutedEventArgs e)
        {
            // Raises with T = RoutedEventArgs, so only EventHandler<RoutedEventArgs> delegates
            // stored under SwitchToSectionSchemaClickKey are invoked.
            RaiseEvent(SwitchToSectionSchemaClickKey, "SwitchToSectionSchemaClick", sender, e);
        }

        /// <summary>
        /// Вызывает событие SwitchToSectionSchemaClick
        /// </summary>
        public static void OnSwitchToSectionSchemaClick(object sender)
        {
            // Code-triggered variant. The name passed here is what appears in the action log and
            // in the debug message when the sender is inactive.
            RaiseEvent(SwitchToSectionSchemaClickKey, "SwitchToSectionSchemaClick", sender, RoutedEventArgsEmpty);
        }
        #endregion
        #endregion
    }
}
