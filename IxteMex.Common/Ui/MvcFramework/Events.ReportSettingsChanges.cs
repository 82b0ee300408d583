/*
 * Declares the report-settings events of the static Events hub. These cover wizard completion,
 * begin and end date and time changes for a time-interval step and for a date-time period
 * property, a number value change, two counteragent changes, and raise methods for switching to
 * open orders. No event here keeps a delegate field of its own: its add and remove accessors hand
 * the handler to AddHandler or RemoveHandler under a key. A matching internal Preview event
 * registers through AddPreviewHandler under that same key. The On... methods are the raising side;
 * each passes its key, the event's name and the sender to RaiseEvent or RaiseRoutedEvent<T>, so
 * subscribers and raisers meet only through the shared key.
 */
using System;
using System.Windows;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Settings;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Settings.CustomReports;

namespace IxteMex.Common.Ui.MvcFramework {
    public static partial class Events {
        /// <summary>
        /// Custom accessors send subscriptions to AddHandler and RemoveHandler under
        /// CustomReportSettingsWizardCompleteKey, not to a compiler-generated delegate field. Every
        /// event below repeats this pattern, so adding an event means adding its key, both accessor
        /// pairs and its raise overloads together.
        /// </summary>
        public static event EventHandler<ModelEventArgs<ICustomReportSettingsWizardModel>> CustomReportSettingsWizardComplete {
            add { AddHandler(CustomReportSettingsWizardCompleteKey, value); }
            // Removal uses the same key as add; a handler added under one key and removed under
            // another is not paired by anything in this code.
            remove { RemoveHandler(CustomReportSettingsWizardCompleteKey, value); }
        }

        /// <summary>
        /// Internal, so only code in this assembly can subscribe to the preview form. It shares
        /// CustomReportSettingsWizardCompleteKey with the public event and differs only by going
        /// through AddPreviewHandler and RemovePreviewHandler, so the two keys have to be changed
        /// together.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<ICustomReportSettingsWizardModel>>
            PreviewCustomReportSettingsWizardComplete {
            add { AddPreviewHandler(CustomReportSettingsWizardCompleteKey, value); }
            remove { RemovePreviewHandler(CustomReportSettingsWizardCompleteKey, value); }
        }

        /// <summary>
        /// The (object, RoutedEventArgs) signature matches the WPF RoutedEventHandler shape, so
        /// this overload can be attached directly to a routed event. The incoming args go on to
        /// RaiseRoutedEvent unchanged.
        /// </summary>
        public static void OnCustomReportSettingsWizardComplete(object sender, RoutedEventArgs e) {
            // The type argument names the same model interface as the handlers registered under
            // this key, and nameof yields "CustomReportSettingsWizardComplete", so the name passed
            // follows any rename of the event.
            RaiseRoutedEvent<ICustomReportSettingsWizardModel>(
                CustomReportSettingsWizardCompleteKey,
                nameof(CustomReportSettingsWizardComplete),
                sender,
                e);
        }

        /// <summary>
        /// Raises with the shared RoutedEventArgsEmpty instead of a ModelEventArgs, so the caller
        /// supplies no model. Unlike the events below, this event has no overload that takes a
        /// model directly.
        /// </summary>
        public static void OnCustomReportSettingsWizardComplete(object sender) {
            RaiseEvent(
                CustomReportSettingsWizardCompleteKey,
                nameof(CustomReportSettingsWizardComplete),
                sender,
                RoutedEventArgsEmpty);
        }

        /// <summary>
        /// All four change events of the time-interval step carry the same
        /// ITimeIntervalSettingsStepModel. These are begin date, begin time, end date and end time.
        /// A handler learns which value changed from the event it subscribed to, not from the
        /// argument type.
        /// </summary>
        public static event EventHandler<ModelEventArgs<ITimeIntervalSettingsStepModel>> ChangeBeginDate {
            add { AddHandler(ChangeBeginDateKey, value); }
            remove { RemoveHandler(ChangeBeginDateKey, value); }
        }

        /// <summary>
        /// Preview counterpart of ChangeBeginDate, registered under ChangeBeginDateKey as well.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<ITimeIntervalSettingsStepModel>>
            PreviewChangeBeginDate {
            add { AddPreviewHandler(ChangeBeginDateKey, value); }
            remove { RemovePreviewHandler(ChangeBeginDateKey, value); }
        }

        /// <summary>
        /// Wraps the step model in a new ModelEventArgs on each call. Example:
        /// OnChangeBeginDate(view, step) reaches RaiseEvent with ChangeBeginDateKey, the name
        /// "ChangeBeginDate", view as sender and args built from step.
        /// </summary>
        public static void OnChangeBeginDate(object sender, ITimeIntervalSettingsStepModel e) {
            RaiseEvent(
                ChangeBeginDateKey,
                nameof(ChangeBeginDate),
                sender,
                new ModelEventArgs<ITimeIntervalSettingsStepModel>(e));
        }

        /// <summary>
        /// Routed form for wiring from WPF; it goes to the typed RaiseRoutedEvent helper rather
        /// than RaiseEvent, with the step model interface as the type argument.
        /// </summary>
        public static void OnChangeBeginDate(object sender, RoutedEventArgs e) {
            RaiseRoutedEvent<ITimeIntervalSettingsStepModel>(
                ChangeBeginDateKey,
                nameof(ChangeBeginDate),
                sender,
                e);
        }

        /// <summary>
        /// Parameterless form passes RoutedEventArgsEmpty, for callers that have neither a model
        /// nor routed args at hand.
        /// </summary>
        public static void OnChangeBeginDate(object sender) {
            RaiseEvent(
                ChangeBeginDateKey,
                nameof(ChangeBeginDate),
                sender,
                RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Same pattern as ChangeBeginDate under its own key, so begin-date and begin-time
        /// subscribers are registered separately.
        /// </summary>
        public static event EventHandler<ModelEventArgs<ITimeIntervalSettingsStepModel>> ChangeBeginTime {
            add { AddHandler(ChangeBeginTimeKey, value); }
            remove { RemoveHandler(ChangeBeginTimeKey, value); }
        }

        /// <summary>
        /// Preview form of ChangeBeginTime; it shares ChangeBeginTimeKey with the public event.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<ITimeIntervalSettingsStepModel>>
            PreviewChangeBeginTime {
            add { AddPreviewHandler(ChangeBeginTimeKey, value); }
            remove { RemovePreviewHandler(ChangeBeginTimeKey, value); }
        }

        /// <summary>
        /// Model overload: the step model becomes the content of a fresh ModelEventArgs, and sender
        /// is passed through as given.
        /// </summary>
        public static void OnChangeBeginTime(object sender, ITimeIntervalSettingsStepModel e) {
            RaiseEvent(
                ChangeBeginTimeKey,
                nameof(ChangeBeginTime),
                sender,
                new ModelEventArgs<ITimeIntervalSettingsStepModel>(e));
        }

        /// <summary>
        /// Routed overload; the args are forwarded untouched together with ChangeBeginTimeKey and
        /// the event's name.
        /// </summary>
        public static void OnChangeBeginTime(object sender, RoutedEventArgs e) {
            RaiseRoutedEvent<ITimeIntervalSettingsStepModel>(
                ChangeBeginTimeKey,
                nameof(ChangeBeginTime),
                sender,
                e);
        }

        /// <summary>
        /// Sender-only overload using the shared empty routed args.
        /// </summary>
        public static void OnChangeBeginTime(object sender) {
            RaiseEvent(
                ChangeBeginTimeKey,
                nameof(ChangeBeginTime),
                sender,
                RoutedEventArgsEmpty);
        }

        /// <summary>
        /// End-date counterpart of ChangeBeginDate, keyed by ChangeEndDateKey and carrying the same
        /// step model type.
        /// </summary>
        public static event EventHandler<ModelEventArgs<ITimeIntervalSettingsStepModel>> ChangeEndDate {
            add { AddHandler(ChangeEndDateKey, value); }
            remove { RemoveHandler(ChangeEndDateKey, value); }
        }

        /// <summary>
        /// Preview form under ChangeEndDateKey, reachable only from within this assembly.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<ITimeIntervalSettingsStepModel>>
            PreviewChangeEndDate {
            add { AddPreviewHandler(ChangeEndDateKey, value); }
            remove { RemovePreviewHandler(ChangeEndDateKey, value); }
        }

        /// <summary>
        /// Example: OnChangeEndDate(this, step) calls RaiseEvent(ChangeEndDateKey, "ChangeEndDate",
        /// this, new ModelEventArgs&lt;ITimeIntervalSettingsStepModel&gt;(step)). It is the same
        /// call as the other model overloads, written on one line.
        /// </summary>
        public static void OnChangeEndDate(object sender, ITimeIntervalSettingsStepModel e) {
            RaiseEvent(ChangeEndDateKey, nameof(ChangeEndDate), sender, new ModelEventArgs<ITimeIntervalSettingsStepModel>(e));
        }

        /// <summary>
        /// Routed overload for ChangeEndDate, passing the WPF args on to RaiseRoutedEvent.
        /// </summary>
        public static void OnChangeEndDate(object sender, RoutedEventArgs e) {
            RaiseRoutedEvent<ITimeIntervalSettingsStepModel>(
                ChangeEndDateKey,
                nameof(ChangeEndDate),
                sender,
                e);
        }

        /// <summary>
        /// Sender-only overload; RoutedEventArgsEmpty stands in for the model args.
        /// </summary>
        public static void OnChangeEndDate(object sender) {
            RaiseEvent(
                ChangeEndDateKey,
                nameof(ChangeEndDate),
                sender,
                RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Last of the four step events, keyed by ChangeEndTimeKey.
        /// </summary>
        public static event EventHandler<ModelEventArgs<ITimeIntervalSettingsStepModel>> ChangeEndTime {
            add { AddHandler(ChangeEndTimeKey, value); }
            remove { RemoveHandler(ChangeEndTimeKey, value); }
        }

        /// <summary>
        /// Preview form sharing ChangeEndTimeKey with ChangeEndTime.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<ITimeIntervalSettingsStepModel>>
            PreviewChangeEndTime {
            add { AddPreviewHandler(ChangeEndTimeKey, value); }
            remove { RemovePreviewHandler(ChangeEndTimeKey, value); }
        }

        /// <summary>
        /// Creates a new ModelEventArgs around the step model before raising under
        /// ChangeEndTimeKey.
        /// </summary>
        public static void OnChangeEndTime(object sender, ITimeIntervalSettingsStepModel e) {
            RaiseEvent(
                ChangeEndTimeKey,
                nameof(ChangeEndTime),
                sender,
                new ModelEventArgs<ITimeIntervalSettingsStepModel>(e));
        }

        /// <summary>
        /// Routed overload; the type argument is the step model interface, matching the handler
        /// type of ChangeEndTime.
        /// </summary>
        public static void OnChangeEndTime(object sender, RoutedEventArgs e) {
            RaiseRoutedEvent<ITimeIntervalSettingsStepModel>(
                ChangeEndTimeKey,
                nameof(ChangeEndTime),
                sender,
                e);
        }

        /// <summary>
        /// Sender-only overload with the shared empty args.
        /// </summary>
        public static void OnChangeEndTime(object sender) {
            RaiseEvent(
                ChangeEndTimeKey,
                nameof(ChangeEndTime),
                sender,
                RoutedEventArgsEmpty);
        }

        /// <summary>
        /// The date-time period property events repeat the four time-interval events for
        /// IDateTimePeriodReportSettingsPropertyModel. Their keys differ from ChangeBeginDateKey
        /// and the rest, so subscriptions in one group are registered apart from the other.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IDateTimePeriodReportSettingsPropertyModel>>
            DateTimePeriodReportSettingsPropertyChangeBeginDate {
            add { AddHandler(DateTimePeriodReportSettingsPropertyChangeBeginDateKey, value); }
            remove { RemoveHandler(DateTimePeriodReportSettingsPropertyChangeBeginDateKey, value); }
        }

        /// <summary>
        /// Preview form under the same key as DateTimePeriodReportSettingsPropertyChangeBeginDate.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IDateTimePeriodReportSettingsPropertyModel>>
            PreviewDateTimePeriodReportSettingsPropertyChangeBeginDate {
            add { AddPreviewHandler(DateTimePeriodReportSettingsPropertyChangeBeginDateKey, value); }
            remove { RemovePreviewHandler(DateTimePeriodReportSettingsPropertyChangeBeginDateKey, value); }
        }

        /// <summary>
        /// Wraps the period property model in a new ModelEventArgs; nameof keeps the long event
        /// name passed to RaiseEvent in step with the declaration.
        /// </summary>
        public static void OnDateTimePeriodReportSettingsPropertyChangeBeginDate(
            object sender,
            IDateTimePeriodReportSettingsPropertyModel e) {
            RaiseEvent(
                DateTimePeriodReportSettingsPropertyChangeBeginDateKey,
                nameof(DateTimePeriodReportSettingsPropertyChangeBeginDate),
                sender,
                new ModelEventArgs<IDateTimePeriodReportSettingsPropertyModel>(e));
        }

        /// <summary>
        /// Routed overload, usable directly as a WPF handler, forwarding its args to
        /// RaiseRoutedEvent with the period property model type.
        /// </summary>
        public static void OnDateTimePeriodReportSettingsPropertyChangeBeginDate(object sender, RoutedEventArgs e) {
            RaiseRoutedEvent<IDateTimePeriodReportSettingsPropertyModel>(
                DateTimePeriodReportSettingsPropertyChangeBeginDateKey,
                nameof(DateTimePeriodReportSettingsPropertyChangeBeginDate),
                sender,
                e);
        }

        /// <summary>
        /// Sender-only overload passing RoutedEventArgsEmpty.
        /// </summary>
        public static void OnDateTimePeriodReportSettingsPropertyChangeBeginDate(object sender) {
            RaiseEvent(
                DateTimePeriodReportSettingsPropertyChangeBeginDateKey,
                nameof(DateTimePeriodReportSettingsPropertyChangeBeginDate),
                sender,
                RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Begin-time change of the period property, under its own key.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IDateTimePeriodReportSettingsPropertyModel>>
            DateTimePeriodReportSettingsPropertyChangeBeginTime {
            add { AddHandler(DateTimePeriodReportSettingsPropertyChangeBeginTimeKey, value); }
            remove { RemoveHandler(DateTimePeriodReportSettingsPropertyChangeBeginTimeKey, value); }
        }

        /// <summary>
        /// Preview form sharing DateTimePeriodReportSettingsPropertyChangeBeginTimeKey.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IDateTimePeriodReportSettingsPropertyModel>>
            PreviewDateTimePeriodReportSettingsPropertyChangeBeginTime {
            add { AddPreviewHandler(DateTimePeriodReportSettingsPropertyChangeBeginTimeKey, value); }
            remove { RemovePreviewHandler(DateTimePeriodReportSettingsPropertyChangeBeginTimeKey, value); }
        }

        /// <summary>
        /// Model overload; each call builds new args around the given property model.
        /// </summary>
        public static void OnDateTimePeriodReportSettingsPropertyChangeBeginTime(
            object sender,
            IDateTimePeriodReportSettingsPropertyModel e) {
            RaiseEvent(
                DateTimePeriodReportSettingsPropertyChangeBeginTimeKey,
                nameof(DateTimePeriodReportSettingsPropertyChangeBeginTime),
                sender,
                new ModelEventArgs<IDateTimePeriodReportSettingsPropertyModel>(e));
        }

        /// <summary>
        /// Routed overload forwarding unchanged args to RaiseRoutedEvent.
        /// </summary>
        public static void OnDateTimePeriodReportSettingsPropertyChangeBeginTime(object sender, RoutedEventArgs e) {
            RaiseRoutedEvent<IDateTimePeriodReportSettingsPropertyModel>(
                DateTimePeriodReportSettingsPropertyChangeBeginTimeKey,
                nameof(DateTimePeriodReportSettingsPropertyChangeBeginTime),
                sender,
                e);
        }

        /// <summary>
        /// Sender-only overload with the shared empty args.
        /// </summary>
        public static void OnDateTimePeriodReportSettingsPropertyChangeBeginTime(object sender) {
            RaiseEvent(
                DateTimePeriodReportSettingsPropertyChangeBeginTimeKey,
                nameof(DateTimePeriodReportSettingsPropertyChangeBeginTime),
                sender,
                RoutedEventArgsEmpty);
        }

        /// <summary>
        /// End-date change of the period property, keyed separately from the begin-date event.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IDateTimePeriodReportSettingsPropertyModel>>
            DateTimePeriodReportSettingsPropertyChangeEndDate {
            add { AddHandler(DateTimePeriodReportSettingsPropertyChangeEndDateKey, value); }
            remove { RemoveHandler(DateTimePeriodReportSettingsPropertyChangeEndDateKey, value); }
        }

        /// <summary>
        /// Preview form sharing DateTimePeriodReportSettingsPropertyChangeEndDateKey.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IDateTimePeriodReportSettingsPropertyModel>>
            PreviewDateTimePeriodReportSettingsPropertyChangeEndDate {
            add { AddPreviewHandler(DateTimePeriodReportSettingsPropertyChangeEndDateKey, value); }
            remove { RemovePreviewHandler(DateTimePeriodReportSettingsPropertyChangeEndDateKey, value); }
        }

        /// <summary>
        /// Model overload building fresh ModelEventArgs around the property model.
        /// </summary>
        public static void OnDateTimePeriodReportSettingsPropertyChangeEndDate(
            object sender,
            IDateTimePeriodReportSettingsPropertyModel e) {
            RaiseEvent(
                DateTimePeriodReportSettingsPropertyChangeEndDateKey,
                nameof(DateTimePeriodReportSettingsPropertyChangeEndDate),
                sender,
                new ModelEventArgs<IDateTimePeriodReportSettingsPropertyModel>(e));
        }

        /// <summary>
        /// Routed overload; the type argument again names the period property interface.
        /// </summary>
        public static void OnDateTimePeriodReportSettingsPropertyChangeEndDate(object sender, RoutedEventArgs e) {
            RaiseRoutedEvent<IDateTimePeriodReportSettingsPropertyModel>(
                DateTimePeriodReportSettingsPropertyChangeEndDateKey,
                nameof(DateTimePeriodReportSettingsPropertyChangeEndDate),
                sender,
                e);
        }

        /// <summary>
        /// Sender-only overload using RoutedEventArgsEmpty.
        /// </summary>
        public static void OnDateTimePeriodReportSettingsPropertyChangeEndDate(object sender) {
            RaiseEvent(
                DateTimePeriodReportSettingsPropertyChangeEndDateKey,
                nameof(DateTimePeriodReportSettingsPropertyChangeEndDate),
                sender,
                RoutedEventArgsEmpty);
        }

        /// <summary>
        /// End-time change of the period property, the fourth event of this group.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IDateTimePeriodReportSettingsPropertyModel>>
            DateTimePeriodReportSettingsPropertyChangeEndTime {
            add { AddHandler(DateTimePeriodReportSettingsPropertyChangeEndTimeKey, value); }
            remove { RemoveHandler(DateTimePeriodReportSettingsPropertyChangeEndTimeKey, value); }
        }

        /// <summary>
        /// Preview form under the same end-time key.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IDateTimePeriodReportSettingsPropertyModel>>
            PreviewDateTimePeriodReportSettingsPropertyChangeEndTime {
            add { AddPreviewHandler(DateTimePeriodReportSettingsPropertyChangeEndTimeKey, value); }
            remove { RemovePreviewHandler(DateTimePeriodReportSettingsPropertyChangeEndTimeKey, value); }
        }

        /// <summary>
        /// Model overload for the end-time event.
        /// </summary>
        public static void OnDateTimePeriodReportSettingsPropertyChangeEndTime(
            object sender,
            IDateTimePeriodReportSettingsPropertyModel e) {
            RaiseEvent(
                DateTimePeriodReportSettingsPropertyChangeEndTimeKey,
                nameof(DateTimePeriodReportSettingsPropertyChangeEndTime),
                sender,
                new ModelEventArgs<IDateTimePeriodReportSettingsPropertyModel>(e));
        }

        /// <summary>
        /// Routed overload for the end-time event.
        /// </summary>
        public static void OnDateTimePeriodReportSettingsPropertyChangeEndTime(object sender, RoutedEventArgs e) {
            RaiseRoutedEvent<IDateTimePeriodReportSettingsPropertyModel>(
                DateTimePeriodReportSettingsPropertyChangeEndTimeKey,
                nameof(DateTimePeriodReportSettingsPropertyChangeEndTime),
                sender,
                e);
        }

        /// <summary>
        /// Sender-only overload for the end-time event.
        /// </summary>
        public static void OnDateTimePeriodReportSettingsPropertyChangeEndTime(object sender) {
            RaiseEvent(
                DateTimePeriodReportSettingsPropertyChangeEndTimeKey,
                nameof(DateTimePeriodReportSettingsPropertyChangeEndTime),
                sender,
                RoutedEventArgsEmpty);
        }

        /// <summary>
        /// The number property has a single event, a value change carrying
        /// INumberReportSettingsPropertyModel.
        /// </summary>
        public static event EventHandler<ModelEventArgs<INumberReportSettingsPropertyModel>>
            NumberReportSettingsPropertyChangeValue {
            add { AddHandler(NumberReportSettingsPropertyChangeValueKey, value); }
            remove { RemoveHandler(NumberReportSettingsPropertyChangeValueKey, value); }
        }

        /// <summary>
        /// Preview form sharing NumberReportSettingsPropertyChangeValueKey.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<INumberReportSettingsPropertyModel>>
            PreviewNumberReportSettingsPropertyChangeValue {
            add { AddPreviewHandler(NumberReportSettingsPropertyChangeValueKey, value); }
            remove { RemovePreviewHandler(NumberReportSettingsPropertyChangeValueKey, value); }
        }

        /// <summary>
        /// Wraps the number property model in a new ModelEventArgs before raising.
        /// </summary>
        public static void OnNumberReportSettingsPropertyChangeValue(
            object sender,
            INumberReportSettingsPropertyModel e) {
            RaiseEvent(
                NumberReportSettingsPropertyChangeValueKey,
                nameof(NumberReportSettingsPropertyChangeValue),
                sender,
                new ModelEventArgs<INumberReportSettingsPropertyModel>(e));
        }

        /// <summary>
        /// Routed overload forwarding WPF args with the number property interface as type argument.
        /// </summary>
        public static void OnNumberReportSettingsPropertyChangeValue(object sender, RoutedEventArgs e) {
            RaiseRoutedEvent<INumberReportSettingsPropertyModel>(
                NumberReportSettingsPropertyChangeValueKey,
                nameof(NumberReportSettingsPropertyChangeValue),
                sender,
                e);
        }

        /// <summary>
        /// Sender-only overload with the shared empty args.
        /// </summary>
        public static void OnNumberReportSettingsPropertyChangeValue(object sender) {
            RaiseEvent(
                NumberReportSettingsPropertyChangeValueKey,
                nameof(NumberReportSettingsPropertyChangeValue),
                sender,
                RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Both counteragent events carry ICounteragentsReportSettingsPropertyModel, each under its
        /// own key. This one is for a change of the selected counteragent; the other is for the
        /// all-selected flag.
        /// </summary>
        public static event EventHandler<ModelEventArgs<ICounteragentsReportSettingsPropertyModel>>
            CounteragentsReportSettingsPropertyChangeSelectedCounteragent {
            add { AddHandler(CounteragentsReportSettingsPropertyChangeSelectedCounteragentKey, value); }
            remove { RemoveHandler(CounteragentsReportSettingsPropertyChangeSelectedCounteragentKey, value); }
        }

        /// <summary>
        /// Preview form sharing the selected-counteragent key; its remove accessor is only laid out
        /// over several lines and does the same as the others.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<ICounteragentsReportSettingsPropertyModel>>
            PreviewCounteragentsReportSettingsPropertyChangeSelectedCounteragent {
            add { AddPreviewHandler(CounteragentsReportSettingsPropertyChangeSelectedCounteragentKey, value); }
            remove {
                RemovePreviewHandler(CounteragentsReportSettingsPropertyChangeSelectedCounteragentKey, value);
            }
        }

        /// <summary>
        /// Model overload building new args around the counteragents property model.
        /// </summary>
        public static void OnCounteragentsReportSettingsPropertyChangeSelectedCounteragent(
            object sender,
            ICounteragentsReportSettingsPropertyModel e) {
            RaiseEvent(
                CounteragentsReportSettingsPropertyChangeSelectedCounteragentKey,
                nameof(CounteragentsReportSettingsPropertyChangeSelectedCounteragent),
                sender,
                new ModelEventArgs<ICounteragentsReportSettingsPropertyModel>(e));
        }

        /// <summary>
        /// Routed overload forwarding its args to RaiseRoutedEvent.
        /// </summary>
        public static void OnCounteragentsReportSettingsPropertyChangeSelectedCounteragent(
            object sender,
            RoutedEventArgs e) {
            RaiseRoutedEvent<ICounteragentsReportSettingsPropertyModel>(
                CounteragentsReportSettingsPropertyChangeSelectedCounteragentKey,
                nameof(CounteragentsReportSettingsPropertyChangeSelectedCounteragent),
                sender,
                e);
        }

        /// <summary>
        /// Sender-only overload passing RoutedEventArgsEmpty.
        /// </summary>
        public static void OnCounteragentsReportSettingsPropertyChangeSelectedCounteragent(object sender) {
            RaiseEvent(
                CounteragentsReportSettingsPropertyChangeSelectedCounteragentKey,
                nameof(CounteragentsReportSettingsPropertyChangeSelectedCounteragent),
                sender,
                RoutedEventArgsEmpty);
        }

        /// <summary>
        /// All-counteragents-selected change, carrying the same model type as the
        /// selected-counteragent event but registered under a different key.
        /// </summary>
        public static event EventHandler<ModelEventArgs<ICounteragentsReportSettingsPropertyModel>>
            CounteragentsReportSettingsPropertyChangeIsAllCounteragentsSelected {
            add { AddHandler(CounteragentsReportSettingsPropertyChangeIsAllCounteragentsSelectedKey, value); }
            remove {
                RemoveHandler(
                    CounteragentsReportSettingsPropertyChangeIsAllCounteragentsSelectedKey,
                    value);
            }
        }

        /// <summary>
        /// Preview form under the same all-selected key as the public event.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<ICounteragentsReportSettingsPropertyModel>>
            PreviewCounteragentsReportSettingsPropertyChangeIsAllCounteragentsSelected {
            add {
                AddPreviewHandler(
                    CounteragentsReportSettingsPropertyChangeIsAllCounteragentsSelectedKey,
                    value);
            }
            remove {
                RemovePreviewHandler(
                    CounteragentsReportSettingsPropertyChangeIsAllCounteragentsSelectedKey,
                    value);
            }
        }

        /// <summary>
        /// Model overload for the all-selected event.
        /// </summary>
        public static void OnCounteragentsReportSettingsPropertyChangeIsAllCounteragentsSelected(
            object sender,
            ICounteragentsReportSettingsPropertyModel e) {
            RaiseEvent(
                CounteragentsReportSettingsPropertyChangeIsAllCounteragentsSelectedKey,
                nameof(CounteragentsReportSettingsPropertyChangeIsAllCounteragentsSelected),
                sender,
                new ModelEventArgs<ICounteragentsReportSettingsPropertyModel>(e));
        }

        /// <summary>
        /// Routed overload for the all-selected event.
        /// </summary>
        public static void OnCounteragentsReportSettingsPropertyChangeIsAllCounteragentsSelected(
            object sender,
            RoutedEventArgs e) {
            RaiseRoutedEvent<ICounteragentsReportSettingsPropertyModel>(
                CounteragentsReportSettingsPropertyChangeIsAllCounteragentsSelectedKey,
                nameof(CounteragentsReportSettingsPropertyChangeIsAllCounteragentsSelected),
                sender,
                e);
        }

        /// <summary>
        /// Sender-only overload for the all-selected event.
        /// </summary>
        public static void OnCounteragentsReportSettingsPropertyChangeIsAllCounteragentsSelected(object sender) {
            RaiseEvent(
                CounteragentsReportSettingsPropertyChangeIsAllCounteragentsSelectedKey,
                nameof(CounteragentsReportSettingsPropertyChangeIsAllCounteragentsSelected),
                sender,
                RoutedEventArgsEmpty);
        }

        /// <summary>
        /// No event is declared here for SwitchToOpenOrdersKey. This overload calls RaiseEvent
        /// rather than RaiseRoutedEvent, passing the routed args on as they are. The name is a
        /// string literal, so unlike nameof it does not follow a rename.
        /// </summary>
        public static void OnSwitchToOpenOrders(object sender, RoutedEventArgs e) {
            RaiseEvent(SwitchToOpenOrdersKey, "SwitchToOpenOrders", sender, e);
        }

        /// <summary>
        /// Parameterless form with RoutedEventArgsEmpty. It repeats the literal name, so both
        /// overloads have to be edited together.
        /// </summary>
        public static void OnSwitchToOpenOrders(object sender) {
            RaiseEvent(
                SwitchToOpenOrdersKey,
                "SwitchToOpenOrders",
                sender,
                RoutedEventArgsEmpty);
        }
    }
}
