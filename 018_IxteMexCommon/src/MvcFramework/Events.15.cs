/*
 * Declares, for each report-settings and time-interval action, static methods that raise it and
 * event properties that register handlers for it, all under one key per action. Raising has three
 * overloads. One wraps a model in a ModelEventArgs of the action's model type, one forwards a
 * RoutedEventArgs to RaiseRoutedEvent with that model type as a type argument, and one passes only
 * the sender plus RoutedEventArgsEmpty. The public event registers through AddHandler and
 * RemoveHandler, while the internal Preview event uses AddPreviewHandler and RemovePreviewHandler
 * with the same key as the raise calls. The members keep no state of their own and reach handler
 * lists only through these key-based helpers.
 */
#region using

using System;
using System.Windows;
using IxteMex.Common.MVCFramework.ModelInterfaces;
using IxteMex.Common.MVCFramework.ModelInterfaces.Settings;
using IxteMex.Common.MVCFramework.ModelInterfaces.Settings.CustomReports;

#endregion

namespace IxteMex.Common.MVCFramework {
    public static partial class Events {
#region  CustomReportSettingsWizardNextStep

        /// <summary>
        /// Registers handlers for the wizard next-step action under
        /// CustomReportSettingsWizardNextStepKey through the preview helpers; because the event is
        /// internal, only code in the same assembly can subscribe or unsubscribe.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<ICustomReportSettingsWizardModel>> PreviewCustomReportSettingsWizardNextStep {
            add {
                AddPreviewHandler(CustomReportSettingsWizardNextStepKey, value);
            }
            remove {
                // Removal passes the same key as the add accessor, so a subscribe and unsubscribe
                // pair made through this event always address the same action.
                RemovePreviewHandler(CustomReportSettingsWizardNextStepKey, value);
            }
        }
#endregion

#region CustomReportSettingsWizardPreviousStep

        /// <summary>
        /// Wraps the wizard model in a new ModelEventArgs of ICustomReportSettingsWizardModel,
        /// which matches the delegate type of both events in this group; no null check is made
        /// here, so a null model is handed to the wrapper as is.
        /// </summary>
        public static void OnCustomReportSettingsWizardPreviousStep(object sender, ICustomReportSettingsWizardModel e) {
            // The string literal repeats the event name and is not tied to it by the compiler, so
            // renaming the event leaves this text unchanged unless it is edited by hand.
            RaiseEvent(CustomReportSettingsWizardPreviousStepKey, "CustomReportSettingsWizardPreviousStep", sender, new ModelEventArgs<ICustomReportSettingsWizardModel>(e));
        }

        /// <summary>
        /// Chosen by overload resolution whenever the second argument is a RoutedEventArgs; the
        /// model type cannot be inferred from e, so it is supplied explicitly as the type argument
        /// of RaiseRoutedEvent.
        /// </summary>
        public static void OnCustomReportSettingsWizardPreviousStep(object sender, RoutedEventArgs e) {
            RaiseRoutedEvent<ICustomReportSettingsWizardModel>(CustomReportSettingsWizardPreviousStepKey, "CustomReportSettingsWizardPreviousStep", sender, e);
        }

        /// <summary>
        /// Sender-only form for callers that hold no model and no routed arguments;
        /// RoutedEventArgsEmpty is passed in place of a wrapped model.
        /// </summary>
        public static void OnCustomReportSettingsWizardPreviousStep(object sender) {
            RaiseEvent(CustomReportSettingsWizardPreviousStepKey, "CustomReportSettingsWizardPreviousStep", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public subscription point for the previous-step action; it uses
        /// CustomReportSettingsWizardPreviousStepKey, the same key the three raise overloads above
        /// pass, which is what ties handlers added here to those calls.
        /// </summary>
        public static event EventHandler<ModelEventArgs<ICustomReportSettingsWizardModel>> CustomReportSettingsWizardPreviousStep {
            add {
                AddHandler(CustomReportSettingsWizardPreviousStepKey, value);
            }
            remove {
                RemoveHandler(CustomReportSettingsWizardPreviousStepKey, value);
            }
        }

        /// <summary>
        /// Internal counterpart of the event above: same key and same delegate type, but registered
        /// through AddPreviewHandler, so it keeps a separate registration from the public event.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<ICustomReportSettingsWizardModel>> PreviewCustomReportSettingsWizardPreviousStep {
            add {
                AddPreviewHandler(CustomReportSettingsWizardPreviousStepKey, value);
            }
            remove {
                RemovePreviewHandler(CustomReportSettingsWizardPreviousStepKey, value);
            }
        }
#endregion

#region CustomReportSettingsWizardComplete

        /// <summary>
        /// Raises the wizard completion action with the given model wrapped in
        /// ModelEventArgs&lt;ICustomReportSettingsWizardModel&gt;; every member of this group uses
        /// CustomReportSettingsWizardCompleteKey.
        /// </summary>
        public static void OnCustomReportSettingsWizardComplete(object sender, ICustomReportSettingsWizardModel e) {
            RaiseEvent(CustomReportSettingsWizardCompleteKey, "CustomReportSettingsWizardComplete", sender, new ModelEventArgs<ICustomReportSettingsWizardModel>(e));
        }

        /// <summary>
        /// Lets a routed event such as a button click trigger completion without building a model
        /// first; RaiseRoutedEvent receives the routed arguments unchanged.
        /// </summary>
        public static void OnCustomReportSettingsWizardComplete(object sender, RoutedEventArgs e) {
            RaiseRoutedEvent<ICustomReportSettingsWizardModel>(CustomReportSettingsWizardCompleteKey, "CustomReportSettingsWizardComplete", sender, e);
        }

        /// <summary>
        /// Passes RoutedEventArgsEmpty, so the call carries neither a model nor caller-supplied
        /// routed arguments.
        /// </summary>
        public static void OnCustomReportSettingsWizardComplete(object sender) {
            RaiseEvent(CustomReportSettingsWizardCompleteKey, "CustomReportSettingsWizardComplete", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Handlers must accept ModelEventArgs&lt;ICustomReportSettingsWizardModel&gt;, the same
        /// closed type the model overload above creates.
        /// </summary>
        public static event EventHandler<ModelEventArgs<ICustomReportSettingsWizardModel>> CustomReportSettingsWizardComplete {
            add {
                AddHandler(CustomReportSettingsWizardCompleteKey, value);
            }
            remove {
                RemoveHandler(CustomReportSettingsWizardCompleteKey, value);
            }
        }

        /// <summary>
        /// Shares CustomReportSettingsWizardCompleteKey with the public event but goes through the
        /// preview helpers and is visible only inside the assembly.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<ICustomReportSettingsWizardModel>> PreviewCustomReportSettingsWizardComplete {
            add {
                AddPreviewHandler(CustomReportSettingsWizardCompleteKey, value);
            }
            remove {
                RemovePreviewHandler(CustomReportSettingsWizardCompleteKey, value);
            }
        }
#endregion


#region ChangeBeginDate

        /// <summary>
        /// The four begin and end date and time actions all carry ITimeIntervalSettingsStepModel,
        /// so a single method taking ModelEventArgs&lt;ITimeIntervalSettingsStepModel&gt; can be
        /// attached to any of them and tells them apart only by which event it was attached to.
        /// </summary>
        public static void OnChangeBeginDate(object sender, ITimeIntervalSettingsStepModel e) {
            RaiseEvent(ChangeBeginDateKey, "ChangeBeginDate", sender, new ModelEventArgs<ITimeIntervalSettingsStepModel>(e));
        }

        public static void OnChangeBeginDate(object sender, RoutedEventArgs e) {
            // For example, OnChangeBeginDate(this, args) binds here rather than to the model
            // overload when args is declared as RoutedEventArgs, and the model type is fixed by
            // the explicit type argument.
            RaiseRoutedEvent<ITimeIntervalSettingsStepModel>(ChangeBeginDateKey, "ChangeBeginDate", sender, e);
        }

        /// <summary>
        /// Uses the same ChangeBeginDateKey and name literal as the other two overloads; only the
        /// arguments object differs.
        /// </summary>
        public static void OnChangeBeginDate(object sender) {
            RaiseEvent(ChangeBeginDateKey, "ChangeBeginDate", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Handlers added here are stored under ChangeBeginDateKey, the key every raise overload in
        /// this group passes.
        /// </summary>
        public static event EventHandler<ModelEventArgs<ITimeIntervalSettingsStepModel>> ChangeBeginDate {
            add {
                AddHandler(ChangeBeginDateKey, value);
            }
            remove {
                RemoveHandler(ChangeBeginDateKey, value);
            }
        }

        /// <summary>
        /// Internal preview registration for the begin-date action, keyed the same as the public
        /// event just above.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<ITimeIntervalSettingsStepModel>> PreviewChangeBeginDate {
            add {
                AddPreviewHandler(ChangeBeginDateKey, value);
            }
            remove {
                RemovePreviewHandler(ChangeBeginDateKey, value);
            }
        }
#endregion

#region ChangeBeginTime

        /// <summary>
        /// Each member of this group uses ChangeBeginTimeKey; a member given another key would
        /// raise or register for a different action while keeping this name.
        /// </summary>
        public static void OnChangeBeginTime(object sender, ITimeIntervalSettingsStepModel e) {
            RaiseEvent(ChangeBeginTimeKey, "ChangeBeginTime", sender, new ModelEventArgs<ITimeIntervalSettingsStepModel>(e));
        }

        /// <summary>
        /// Forwards routed arguments to RaiseRoutedEvent with ITimeIntervalSettingsStepModel as the
        /// model type, matching the event's delegate type below.
        /// </summary>
        public static void OnChangeBeginTime(object sender, RoutedEventArgs e) {
            RaiseRoutedEvent<ITimeIntervalSettingsStepModel>(ChangeBeginTimeKey, "ChangeBeginTime", sender, e);
        }

        public static void OnChangeBeginTime(object sender) {
            RaiseEvent(ChangeBeginTimeKey, "ChangeBeginTime", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Same delegate type as ChangeBeginDate but a different key, so handlers are registered
        /// for the begin-time action only.
        /// </summary>
        public static event EventHandler<ModelEventArgs<ITimeIntervalSettingsStepModel>> ChangeBeginTime {
            add {
                AddHandler(ChangeBeginTimeKey, value);
            }
            remove {
                RemoveHandler(ChangeBeginTimeKey, value);
            }
        }

        /// <summary>
        /// Internal preview registration for the begin-time action under ChangeBeginTimeKey.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<ITimeIntervalSettingsStepModel>> PreviewChangeBeginTime {
            add {
                AddPreviewHandler(ChangeBeginTimeKey, value);
            }
            remove {
                RemovePreviewHandler(ChangeBeginTimeKey, value);
            }
        }
#endregion

#region ChangeEndDate

        /// <summary>
        /// Wraps the interval step model for the end-date action; like the begin-date overload, it
        /// makes no null check before constructing the wrapper.
        /// </summary>
        public static void OnChangeEndDate(object sender, ITimeIntervalSettingsStepModel e) {
            RaiseEvent(ChangeEndDateKey, "ChangeEndDate", sender, new ModelEventArgs<ITimeIntervalSettingsStepModel>(e));
        }

        public static void OnChangeEndDate(object sender, RoutedEventArgs e) {
            // The literal "ChangeEndDate" and ChangeEndDateKey must both change if this group is
            // renamed, since neither is derived from the other.
            RaiseRoutedEvent<ITimeIntervalSettingsStepModel>(ChangeEndDateKey, "ChangeEndDate", sender, e);
        }

        public static void OnChangeEndDate(object sender) {
            RaiseEvent(ChangeEndDateKey, "ChangeEndDate", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Handlers for the end-date action, registered under ChangeEndDateKey.
        /// </summary>
        public static event EventHandler<ModelEventArgs<ITimeIntervalSettingsStepModel>> ChangeEndDate {
            add {
                AddHandler(ChangeEndDateKey, value);
            }
            remove {
                RemoveHandler(ChangeEndDateKey, value);
            }
        }

        /// <summary>
        /// Internal preview counterpart for the end-date action, using the preview helpers with the
        /// same key.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<ITimeIntervalSettingsStepModel>> PreviewChangeEndDate {
            add {
                AddPreviewHandler(ChangeEndDateKey, value);
            }
            remove {
                RemovePreviewHandler(ChangeEndDateKey, value);
            }
        }
#endregion

#region ChangeEndTime

        /// <summary>
        /// Last of the four interval-step actions; it follows the same three-overload pattern and
        /// uses ChangeEndTimeKey throughout.
        /// </summary>
        public static void OnChangeEndTime(object sender, ITimeIntervalSettingsStepModel e) {
            RaiseEvent(ChangeEndTimeKey, "ChangeEndTime", sender, new ModelEventArgs<ITimeIntervalSettingsStepModel>(e));
        }

        public static void OnChangeEndTime(object sender, RoutedEventArgs e) {
            RaiseRoutedEvent<ITimeIntervalSettingsStepModel>(ChangeEndTimeKey, "ChangeEndTime", sender, e);
        }

        public static void OnChangeEndTime(object sender) {
            RaiseEvent(ChangeEndTimeKey, "ChangeEndTime", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Handlers registered here share the delegate type of the other three interval events but
        /// are stored under their own key.
        /// </summary>
        public static event EventHandler<ModelEventArgs<ITimeIntervalSettingsStepModel>> ChangeEndTime {
            add {
                AddHandler(ChangeEndTimeKey, value);
            }
            remove {
                RemoveHandler(ChangeEndTimeKey, value);
            }
        }

        /// <summary>
        /// Internal preview registration for the end-time action.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<ITimeIntervalSettingsStepModel>> PreviewChangeEndTime {
            add {
                AddPreviewHandler(ChangeEndTimeKey, value);
            }
            remove {
                RemovePreviewHandler(ChangeEndTimeKey, value);
            }
        }
#endregion


#region  DateTimePeriodReportSettingsPropertyChangeBeginDate

        /// <summary>
        /// Carries IDateTimePeriodReportSettingsPropertyModel rather than the interval step model,
        /// so a handler written for ChangeBeginDate's argument type does not fit this event's
        /// delegate type, even though the action names look alike.
        /// </summary>
        public static void OnDateTimePeriodReportSettingsPropertyChangeBeginDate(object sender, IDateTimePeriodReportSettingsPropertyModel e) {
            RaiseEvent(DateTimePeriodReportSettingsPropertyChangeBeginDateKey, "DateTimePeriodReportSettingsPropertyChangeBeginDate", sender, new ModelEventArgs<IDateTimePeriodReportSettingsPropertyModel>(e));
        }

        public static void OnDateTimePeriodReportSettingsPropertyChangeBeginDate(object sender, RoutedEventArgs e) {
            // Type argument IDateTimePeriodReportSettingsPropertyModel keeps the routed form
            // aligned with the model overload and with the event type below.
            RaiseRoutedEvent<IDateTimePeriodReportSettingsPropertyModel>(DateTimePeriodReportSettingsPropertyChangeBeginDateKey, "DateTimePeriodReportSettingsPropertyChangeBeginDate", sender, e);
        }

        public static void OnDateTimePeriodReportSettingsPropertyChangeBeginDate(object sender) {
            RaiseEvent(DateTimePeriodReportSettingsPropertyChangeBeginDateKey, "DateTimePeriodReportSettingsPropertyChangeBeginDate", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public registration under DateTimePeriodReportSettingsPropertyChangeBeginDateKey for the
        /// begin-date change of a date-time period property.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IDateTimePeriodReportSettingsPropertyModel>> DateTimePeriodReportSettingsPropertyChangeBeginDate {
            add {
                AddHandler(DateTimePeriodReportSettingsPropertyChangeBeginDateKey, value);
            }
            remove {
                RemoveHandler(DateTimePeriodReportSettingsPropertyChangeBeginDateKey, value);
            }
        }

        /// <summary>
        /// Internal preview registration under the same key as the public event above.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IDateTimePeriodReportSettingsPropertyModel>> PreviewDateTimePeriodReportSettingsPropertyChangeBeginDate {
            add {
                AddPreviewHandler(DateTimePeriodReportSettingsPropertyChangeBeginDateKey, value);
            }
            remove {
                RemovePreviewHandler(DateTimePeriodReportSettingsPropertyChangeBeginDateKey, value);
            }
        }
#endregion

#region  DateTimePeriodReportSettingsPropertyChangeBeginTime

        /// <summary>
        /// Begin-time counterpart of the period property group, with the same model type and its
        /// own key.
        /// </summary>
        public static void OnDateTimePeriodReportSettingsPropertyChangeBeginTime(object sender, IDateTimePeriodReportSettingsPropertyModel e) {
            RaiseEvent(DateTimePeriodReportSettingsPropertyChangeBeginTimeKey, "DateTimePeriodReportSettingsPropertyChangeBeginTime", sender, new ModelEventArgs<IDateTimePeriodReportSettingsPropertyModel>(e));
        }

        public static void OnDateTimePeriodReportSettingsPropertyChangeBeginTime(object sender, RoutedEventArgs e) {
            RaiseRoutedEvent<IDateTimePeriodReportSettingsPropertyModel>(DateTimePeriodReportSettingsPropertyChangeBeginTimeKey, "DateTimePeriodReportSettingsPropertyChangeBeginTime", sender, e);
        }

        public static void OnDateTimePeriodReportSettingsPropertyChangeBeginTime(object sender) {
            RaiseEvent(DateTimePeriodReportSettingsPropertyChangeBeginTimeKey, "DateTimePeriodReportSettingsPropertyChangeBeginTime", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Handlers receive ModelEventArgs&lt;IDateTimePeriodReportSettingsPropertyModel&gt;, as
        /// built by the model overload of this group.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IDateTimePeriodReportSettingsPropertyModel>> DateTimePeriodReportSettingsPropertyChangeBeginTime {
            add {
                AddHandler(DateTimePeriodReportSettingsPropertyChangeBeginTimeKey, value);
            }
            remove {
                RemoveHandler(DateTimePeriodReportSettingsPropertyChangeBeginTimeKey, value);
            }
        }

        /// <summary>
        /// Internal preview registration for the period begin-time action.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IDateTimePeriodReportSettingsPropertyModel>> PreviewDateTimePeriodReportSettingsPropertyChangeBeginTime {
            add {
                AddPreviewHandler(DateTimePeriodReportSettingsPropertyChangeBeginTimeKey, value);
            }
            remove {
                RemovePreviewHandler(DateTimePeriodReportSettingsPropertyChangeBeginTimeKey, value);
            }
        }
#endregion

#region  DateTimePeriodReportSettingsPropertyChangeEndDate

        /// <summary>
        /// End-date change of a date-time period property; the model is wrapped exactly as in the
        /// begin-date group, but under DateTimePeriodReportSettingsPropertyChangeEndDateKey.
        /// </summary>
        public static void OnDateTimePeriodReportSettingsPropertyChangeEndDate(object sender, IDateTimePeriodReportSettingsPropertyModel e) {
            RaiseEvent(DateTimePeriodReportSettingsPropertyChangeEndDateKey, "DateTimePeriodReportSettingsPropertyChangeEndDate", sender, new ModelEventArgs<IDateTimePeriodReportSettingsPropertyModel>(e));
        }

        public static void OnDateTimePeriodReportSettingsPropertyChangeEndDate(object sender, RoutedEventArgs e) {
            RaiseRoutedEvent<IDateTimePeriodReportSettingsPropertyModel>(DateTimePeriodReportSettingsPropertyChangeEndDateKey, "DateTimePeriodReportSettingsPropertyChangeEndDate", sender, e);
        }

        public static void OnDateTimePeriodReportSettingsPropertyChangeEndDate(object sender) {
            RaiseEvent(DateTimePeriodReportSettingsPropertyChangeEndDateKey, "DateTimePeriodReportSettingsPropertyChangeEndDate", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public registration for the period end-date action.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IDateTimePeriodReportSettingsPropertyModel>> DateTimePeriodReportSettingsPropertyChangeEndDate {
            add {
                AddHandler(DateTimePeriodReportSettingsPropertyChangeEndDateKey, value);
            }
            remove {
                RemoveHandler(DateTimePeriodReportSettingsPropertyChangeEndDateKey, value);
            }
        }

        /// <summary>
        /// Internal preview registration for the period end-date action.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IDateTimePeriodReportSettingsPropertyModel>> PreviewDateTimePeriodReportSettingsPropertyChangeEndDate {
            add {
                AddPreviewHandler(DateTimePeriodReportSettingsPropertyChangeEndDateKey, value);
            }
            remove {
                RemovePreviewHandler(DateTimePeriodReportSettingsPropertyChangeEndDateKey, value);
            }
        }
#endregion

#region  DateTimePeriodReportSettingsPropertyChangeEndTime

        /// <summary>
        /// End-time change of a date-time period property; it completes the four period actions
        /// that share IDateTimePeriodReportSettingsPropertyModel.
        /// </summary>
        public static void OnDateTimePeriodReportSettingsPropertyChangeEndTime(object sender, IDateTimePeriodReportSettingsPropertyModel e) {
            RaiseEvent(DateTimePeriodReportSettingsPropertyChangeEndTimeKey, "DateTimePeriodReportSettingsPropertyChangeEndTime", sender, new ModelEventArgs<IDateTimePeriodReportSettingsPropertyModel>(e));
        }

        public static void OnDateTimePeriodReportSettingsPropertyChangeEndTime(object sender, RoutedEventArgs e) {
            RaiseRoutedEvent<IDateTimePeriodReportSettingsPropertyModel>(DateTimePeriodReportSettingsPropertyChangeEndTimeKey, "DateTimePeriodReportSettingsPropertyChangeEndTime", sender, e);
        }

        public static void OnDateTimePeriodReportSettingsPropertyChangeEndTime(object sender) {
            RaiseEvent(DateTimePeriodReportSettingsPropertyChangeEndTimeKey, "DateTimePeriodReportSettingsPropertyChangeEndTime", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Public registration for the period end-time action, keyed like the raise overloads
        /// above.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IDateTimePeriodReportSettingsPropertyModel>> DateTimePeriodReportSettingsPropertyChangeEndTime {
            add {
                AddHandler(DateTimePeriodReportSettingsPropertyChangeEndTimeKey, value);
            }
            remove {
                RemoveHandler(DateTimePeriodReportSettingsPropertyChangeEndTimeKey, value);
            }
        }

        /// <summary>
        /// Internal preview registration for the period end-time action.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IDateTimePeriodReportSettingsPropertyModel>> PreviewDateTimePeriodReportSettingsPropertyChangeEndTime {
            add {
                AddPreviewHandler(DateTimePeriodReportSettingsPropertyChangeEndTimeKey, value);
            }
            remove {
                RemovePreviewHandler(DateTimePeriodReportSettingsPropertyChangeEndTimeKey, value);
            }
        }
#endregion

#region  NumberReportSettingsPropertyChangeValue

        /// <summary>
        /// Value change of a numeric report-settings property, carried as
        /// INumberReportSettingsPropertyModel inside ModelEventArgs.
        /// </summary>
        public static void OnNumberReportSettingsPropertyChangeValue(object sender, INumberReportSettingsPropertyModel e) {
            RaiseEvent(NumberReportSettingsPropertyChangeValueKey, "NumberReportSettingsPropertyChangeValue", sender, new ModelEventArgs<INumberReportSettingsPropertyModel>(e));
        }

        public static void OnNumberReportSettingsPropertyChangeValue(object sender, RoutedEventArgs e) {
            // Routed form for the numeric value change; the explicit type argument matches the
            // event type below.
            RaiseRoutedEvent<INumberReportSettingsPropertyModel>(NumberReportSettingsPropertyChangeValueKey, "NumberReportSettingsPropertyChangeValue", sender, e);
        }

        public static void OnNumberReportSettingsPropertyChangeValue(object sender) {
            RaiseEvent(NumberReportSettingsPropertyChangeValueKey, "NumberReportSettingsPropertyChangeValue", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Handlers for numeric value changes are stored under
        /// NumberReportSettingsPropertyChangeValueKey.
        /// </summary>
        public static event EventHandler<ModelEventArgs<INumberReportSettingsPropertyModel>> NumberReportSettingsPropertyChangeValue {
            add {
                AddHandler(NumberReportSettingsPropertyChangeValueKey, value);
            }
            remove {
                RemoveHandler(NumberReportSettingsPropertyChangeValueKey, value);
            }
        }

        /// <summary>
        /// Internal preview registration for numeric value changes.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<INumberReportSettingsPropertyModel>> PreviewNumberReportSettingsPropertyChangeValue {
            add {
                AddPreviewHandler(NumberReportSettingsPropertyChangeValueKey, value);
            }
            remove {
                RemovePreviewHandler(NumberReportSettingsPropertyChangeValueKey, value);
            }
        }
#endregion

#region  CounteragentsReportSettingsPropertyChangeSelectedCounteragent

        /// <summary>
        /// Selection change on a counteragents property, carried as
        /// ICounteragentsReportSettingsPropertyModel; the next group reuses this model type under a
        /// different key.
        /// </summary>
        public static void OnCounteragentsReportSettingsPropertyChangeSelectedCounteragent(object sender, ICounteragentsReportSettingsPropertyModel e) {
            RaiseEvent(CounteragentsReportSettingsPropertyChangeSelectedCounteragentKey, "CounteragentsReportSettingsPropertyChangeSelectedCounteragent", sender, new ModelEventArgs<ICounteragentsReportSettingsPropertyModel>(e));
        }

        public static void OnCounteragentsReportSettingsPropertyChangeSelectedCounteragent(object sender, RoutedEventArgs e) {
            // Routed form, with ICounteragentsReportSettingsPropertyModel given explicitly since
            // the routed arguments carry no model type.
            RaiseRoutedEvent<ICounteragentsReportSettingsPropertyModel>(CounteragentsReportSettingsPropertyChangeSelectedCounteragentKey, "CounteragentsReportSettingsPropertyChangeSelectedCounteragent", sender, e);
        }

        public static void OnCounteragentsReportSettingsPropertyChangeSelectedCounteragent(object sender) {
            RaiseEvent(CounteragentsReportSettingsPropertyChangeSelectedCounteragentKey, "CounteragentsReportSettingsPropertyChangeSelectedCounteragent", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Handlers receive ModelEventArgs&lt;ICounteragentsReportSettingsPropertyModel&gt;; the
        /// same method signature also fits the all-selected action's model overload.
        /// </summary>
        public static event EventHandler<ModelEventArgs<ICounteragentsReportSettingsPropertyModel>> CounteragentsReportSettingsPropertyChangeSelectedCounteragent {
            add {
                AddHandler(CounteragentsReportSettingsPropertyChangeSelectedCounteragentKey, value);
            }
            remove {
                RemoveHandler(CounteragentsReportSettingsPropertyChangeSelectedCounteragentKey, value);
            }
        }

        /// <summary>
        /// Internal preview registration for the selected-counteragent action.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<ICounteragentsReportSettingsPropertyModel>> PreviewCounteragentsReportSettingsPropertyChangeSelectedCounteragent {
            add {
                AddPreviewHandler(CounteragentsReportSettingsPropertyChangeSelectedCounteragentKey, value);
            }
            remove {
                RemovePreviewHandler(CounteragentsReportSettingsPropertyChangeSelectedCounteragentKey, value);
            }
        }
#endregion

#region  CounteragentsReportSettingsPropertyChangeIsAllCounteragentsSelected

        /// <summary>
        /// Raises the all-counteragents-selected action with the model wrapped in ModelEventArgs,
        /// using the same model type as the selected-counteragent group but its own key and name
        /// literal.
        /// </summary>
        public static void OnCounteragentsReportSettingsPropertyChangeIsAllCounteragentsSelected(object sender, ICounteragentsReportSettingsPropertyModel e) {
            RaiseEvent(CounteragentsReportSettingsPropertyChangeIsAllCounteragentsSelectedKey, "CounteragentsReportSettingsPropertyChangeIsAllCounteragentsSelected", sender, new ModelEventArgs<ICounteragentsReportSettingsPropertyModel>(e));
        }
#endregion
    }
}
