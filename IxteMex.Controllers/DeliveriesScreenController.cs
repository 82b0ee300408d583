/*
 * Drives the deliveries list screen. The constructor subscribes handlers to the shared Events hub,
 * and each handler either updates the list model's filters and flags or passes editing and
 * creation to the delivery operations controller. Every change of day or period, including the
 * first load through InitialLoadData, ends in ApplyDataForInterval. That method cuts both bounds
 * down to whole dates before calling model.SetInterval. Only the first load and the
 * problem-deliveries path recompute ShowDeliveriesForPeriod from the interval. Manual day and
 * period changes leave that flag as the user set it.
 */
using System;
using System.Linq;
using System.Windows;
using Brarovo.CashServer.Services.Api.Buttons;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;
using IxteMex.Localization.Resources;
using Brarovo.Telemetry;

namespace IxteMex.Controllers
{
    internal sealed class DeliveriesScreenController : Controller, IDeliveriesScreenController
    {
        private readonly IDeliveriesListModel model;

        public DeliveriesScreenController(IDeliveriesListModel model)
        {
            this.model = model;
            Events.DeliveriesListChangeDay += Events_DeliveriesListChangeDay;
            Events.DeliveriesListChangePeriodEnd += Events_DeliveriesListChangePeriodEnd;
            Events.DeliveriesListChangePeriodStart += Events_DeliveriesListChangePeriodStart;
            Events.DeliveriesListNextDay += Events_DeliveriesListNextDay;
            Events.DeliveriesListPreviousDay += Events_DeliveriesListPreviousDay;
            Events.CreateCourierDelivery += Events_CreateCourierDelivery;
            Events.CreateSelfServiceDelivery += Events_CreateSelfServiceDelivery;
            Events.DeliveryEdit += Events_DeliveryEdit;
            Events.ShowCourierDeliveries += Events_ShowCourierDeliveries;
            Events.ShowSelfServiceDeliveries += Events_ShowSelfServiceDeliveries;
            Events.ShowCourierAndSelfServiceDeliveries += Events_ShowCourierAndSelfServiceDeliveries;
            Events.ShowOrderTypeSelectorPopup += Events_ShowOrderTypeSelectorPopup;
            Events.DeliveryFastClose += Events_DeliveryFastClose;
            Events.OpenDeliverySettings += Events_OpenDeliverySettings;
            Events.ChangeDeliveriesListFilter += EventsOnChangeDeliveriesListFilter;
            Events.PluginButtonClick += EventsOnPluginButtonClick;
        }

        private void Events_ShowOrderTypeSelectorPopup(object sender, RoutedEventArgs routedEventArgs)
        {
            var result = ViewManager.ShowDeliveryOrderTypeChooserEditPopup(
                model.AvailableOrderTypes.ToArray(),
                model.SelectedInFilterOrderTypes.ToArray());
            // A null result means the chooser was dismissed, and the current filter is kept.
            if (result != null)
            {
                // Selections from the courier list and the self-service list are merged into one
                // set of order types for the filter.
                var selectedInFilterOrderTypes =
                    from m in result.CourierDeliveryItemChooserModels.Concat(result.SelfServiceDeliveryItemChooserModels)
                    where m.Selected
                    select m.OrderType;
                model.SetFilterPopupResult(selectedInFilterOrderTypes);
            }
        }

        private void Events_ShowCourierDeliveries(object sender, RoutedEventArgs routedEventArgs)
        {
            model.ShowCourierDeliveriesIfNeeded();
        }

        private void Events_ShowSelfServiceDeliveries(object sender, RoutedEventArgs routedEventArgs)
        {
            model.ShowSelfServiceDeliveriesIfNeeded();
        }

        private void Events_ShowCourierAndSelfServiceDeliveries(object sender, RoutedEventArgs routedEventArgs)
        {
            model.ShowCourierAndSelfServiceDeliveriesIfNeeded();
        }

        private void Events_DeliveryEdit(object sender, ModelEventArgs<IDeliveryInfoModel> e)
        {
            Controllers.GetDeliveryOperations().EditDelivery(e.Model, fastClose: false);
        }

        private void Events_DeliveryFastClose(object sender, ModelEventArgs<IDeliveryInfoModel> e)
        {
            Controllers.GetDeliveryOperations().EditDelivery(e.Model, fastClose: true);
        }

        private void Events_CreateCourierDelivery(object sender, RoutedEventArgs e)
        {
            CreateCourierOrSelfServiceDelivery(isSelfService: false);
        }

        private void Events_CreateSelfServiceDelivery(object sender, RoutedEventArgs e)
        {
            CreateCourierOrSelfServiceDelivery(isSelfService: true);
        }

        /// <summary>
        /// The nullable flag is passed on to CreateDeliveryAndNavigateToIt. When the
        /// kitchen-workload setting is off, deliveryTime stays null and no popup is shown.
        /// </summary>
        private void CreateCourierOrSelfServiceDelivery(bool? isSelfService)
        {
            // TryStartActivity can yield null, so each later use of the activity is
            // null-conditional. The using declaration ends the activity on every return path,
            // including the early return on cancel.
            using var _ = BrarovoActivity.TryStartActivity("brarovo.create_delivery", true)
                ?.SetTag("code.function", nameof(CreateCourierOrSelfServiceDelivery))
                .SetTag("brarovo.component", "delivery");
            DateTime? deliveryTime = null;
            var currentTime = DateTime.Now;
            if (Services.Config.DeliverySettings.CreateDeliveryWithKitchenWorkload)
            {
                // The terminal duration is asked for the courier case only when the delivery is
                // not self-service and the service type is not SELF_SERVICE_ONLY. A null
                // isSelfService compares unequal to both false and true.
                var terminalDuration = Services.Deliveries.GetFrontDeliverySettings()
                    .GetTerminalDeliveryDurationOrDefault(isSelfService == false && Services.Config.DeliverySettings.ServiceType != DeliverySettingsServiceType.SELF_SERVICE_ONLY);
                // For example, with a terminal duration of 45 minutes at 12:00, the proposed time
                // is 12:45.
                deliveryTime = currentTime.AddMinutes(terminalDuration);
                _?.SetTag("brarovo.delivery_time", deliveryTime);
                var dateTimeEditModel = ViewManager.ShowDeliveryIntervalsDateTimePopup(
                    ModelFactory.GetDeliveryIntervalsDateTimeEdit(
                        deliveryTime.Value,
                        currentTime,
                        Either<IDeliveryModel, bool>.CreateRight(isSelfService == true)),
                    BrdLocalResources.KitchenWorkload);

                // Cancel aborts creation entirely. OK replaces both the time and the self-service
                // choice with what the popup returned. Any other result goes on with the proposed
                // time and the original flag.
                switch (dateTimeEditModel.DialogResult)
                {
                    case DateTimeEditDialogResultType.Cancel:
                        _?.SetStatus(System.Diagnostics.ActivityStatusCode.Ok, "Canceled");
                        return;
                    case DateTimeEditDialogResultType.Ok:
                        deliveryTime = dateTimeEditModel.Date;
                        isSelfService = dateTimeEditModel.IsSelfService;
                        break;
                }
            }

            Controllers.GetDeliveryOperations().CreateDeliveryAndNavigateToIt(model.SelectedTimeIntervalDeliveriesFilterSearchString, deliveryTime, isSelfService: isSelfService);

            _?.SetStatus(System.Diagnostics.ActivityStatusCode.Ok);
        }

        private void Events_DeliveriesListPreviousDay(object sender, RoutedEventArgs e)
        {
            // The start of the visible range is stepped, so a multi-day period collapses to the
            // single day before or after it.
            var newDateTime = model.VisualDateFrom.AddDays(-1);
            ApplyDataForDay(newDateTime);
        }

        private void Events_DeliveriesListNextDay(object sender, RoutedEventArgs e)
        {
            var newDateTime = model.VisualDateFrom.AddDays(1);
            ApplyDataForDay(newDateTime);
        }

        private void Events_DeliveriesListChangePeriodStart(object sender, RoutedEventArgs e)
        {
            var newDateTime = ViewManager.ShowDatePopup(model.VisualDateFrom);
            if (newDateTime != null)
                ApplyDataForPeriod(newDateTime.Value, newDateTime.Value > model.VisualDateTo ? newDateTime.Value : model.VisualDateTo);
        }

        private void Events_DeliveriesListChangePeriodEnd(object sender, RoutedEventArgs e)
        {
            var newDateTime = ViewManager.ShowDatePopup(model.VisualDateTo);
            if (newDateTime != null)
                ApplyDataForPeriod(newDateTime.Value < model.VisualDateFrom ? newDateTime.Value : model.VisualDateFrom, newDateTime.Value);
        }

        private void Events_DeliveriesListChangeDay(object sender, RoutedEventArgs e)
        {
            var newDateTime = ViewManager.ShowDatePopup(model.VisualDateFrom);
            if (newDateTime != null)
                ApplyDataForDay(newDateTime.Value);
        }

        private void Events_OpenDeliverySettings(object sender, RoutedEventArgs e)
        {
            ViewManager.ShowDeliverySettings();
            // The settings popup can change the timer mode, so the value is read from
            // configuration again once it returns.
            var deliveryTimerMode = Services.Config.CashServerConfig.DeliveryTimerMode;
            model.DeliveryTimerMode = deliveryTimerMode;
        }

        private void EventsOnChangeDeliveriesListFilter(object sender, RoutedEventArgs routedEventArgs)
        {
            model.ShowDeliveriesForPeriod = !model.ShowDeliveriesForPeriod;
        }
        
        private void EventsOnPluginButtonClick(object sender, ModelEventArgs<IPluginButton> args)
        {
            // Buttons routed here must implement the Unit-to-Unit form, or the cast throws before
            // the try block.
            var button = (IPluginButton<System.Reactive.Unit, System.Reactive.Unit>)args.Model;

            try
            {
                Log.DebugFormat("Calling plugin {0}", button.Caption);
                // The plugin receives the progress bar's message callback, so it can update the
                // shown text while it runs.
                ViewManager.ExecuteWithProgressBar(
                    changeMessage => button.OnClick(System.Reactive.Unit.Default, changeMessage),
                    AdditionalOperationsLocalResources.PerformPluginAction);

                Log.DebugFormat("Plugin {0} call executed.", button.Caption);
            }
            catch (SilentBrarovoException)
            {
                // swallow - just do nothing.
            }
            catch (BrarovoException exception)
            {
                // Other exception types are not caught here and propagate to the caller.
                MessageBox.ShowError(exception.Message);
            }
        }

        public void InitialLoadData(bool resetSearchStringAndDataPeriod,
            ProblemDeliveriesFilterInfo problemDeliveriesFilterInfo = null)
        {
            // Filters and buttons are initialised on every load, whether or not the period is
            // reset.
            model.InitOrderTypeFilter();
            model.InitOrderTypeButtons();

            DateTime dateFrom, dateTo;
            var now = DateTime.Now;
            if (resetSearchStringAndDataPeriod)
            {
                model.SelectedTimeIntervalDeliveriesFilterSearchString = string.Empty;
                dateFrom = now.Date;
                dateTo = now.Date;
                // Just after midnight, the start is pulled back by the default delivery duration
                // before the cut to whole dates. For example, at 00:20 with a 90-minute duration,
                // the start becomes 22:50 on the previous day, which yields a two-day period. A
                // zero duration leaves it on today.
                if (now.Hour < 1)
                    dateFrom = dateFrom.Add(-Services.Config.DeliveryRestrictions.DefaultDeliveryDuration);
            }
            else
            {
                // Without a reset, the previously shown range is reloaded as it is.
                dateFrom = model.VisualDateFrom;
                dateTo = model.VisualDateTo;
            }

            if (problemDeliveriesFilterInfo != null)
            {
                // The problem-deliveries filter takes over from the normal load but can still
                // widen the chosen range.
                ActivateProblemDeliveries(dateFrom, dateTo, problemDeliveriesFilterInfo);
            }
            else
            {
                ApplyDataForInterval(dateFrom, dateTo, calculateAndApplyShowDeliveriesForPeriodFlag: true);
            }
        }

        private void ApplyDataForPeriod(DateTime dateFrom, DateTime dateTo)
        {
            ApplyDataForInterval(dateFrom, dateTo, calculateAndApplyShowDeliveriesForPeriodFlag: false);
        }

        private void ApplyDataForDay(DateTime dateTime)
        {
            ApplyDataForInterval(dateTime, dateTime, calculateAndApplyShowDeliveriesForPeriodFlag: false);
        }

        private void ApplyDataForInterval(DateTime dateFrom, DateTime dateTo,
            bool calculateAndApplyShowDeliveriesForPeriodFlag)
        {
            // Both bounds are truncated here, so callers may pass values with a time part.
            dateFrom = dateFrom.Date;
            dateTo = dateTo.Date;

            if (calculateAndApplyShowDeliveriesForPeriodFlag)
                model.ShowDeliveriesForPeriod = (dateFrom < dateTo);

            model.SetInterval(dateFrom, dateTo);
        }

        private void ActivateProblemDeliveries(DateTime maxDateFrom, DateTime minDateTo, ProblemDeliveriesFilterInfo problemDeliveriesFilterInfo)
        {
            // Each status group is shown only if at least one problem status belongs to it. Groups
            // with no problem status are hidden.
            model.ShowCookingCompleted = problemDeliveriesFilterInfo.Statuses.Any(st => st.In(DeliveryOrderStatuses.CookingCompeltedDeliveryOrderStatuses));
            model.ShowOnWay = problemDeliveriesFilterInfo.Statuses.Any(st => st.In(DeliveryOrderStatuses.OnWayDeliveryOrderStatuses));
            model.ShowUnconfirmed = problemDeliveriesFilterInfo.Statuses.Any(st => st.In(DeliveryOrderStatuses.UnconfirmedDeliveryOrderStatuses));
            model.ShowNew = problemDeliveriesFilterInfo.Statuses.Any(st => st.In(DeliveryOrderStatuses.NewDeliveryOrderStatuses));

            // Cancelled and closed deliveries are always hidden in this view.
            model.ShowCancelled = false;
            model.ShowClosed = false;

            // The interval is only ever widened to cover the problems' time span, never narrowed.
            // For example, today to today with a problem at 23:00 on the previous day becomes the
            // previous day to today after truncation.
            maxDateFrom = new[] {maxDateFrom, problemDeliveriesFilterInfo.MinDateTime}.Min();
            minDateTo = new[] {minDateTo, problemDeliveriesFilterInfo.MaxDateTime}.Max();
            ApplyDataForInterval(maxDateFrom, minDateTo, true);
        }
    }
}
