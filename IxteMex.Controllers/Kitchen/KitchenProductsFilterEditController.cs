/*
 * Drives the popup that edits kitchen display settings. The constructor subscribes to Events
 * notifications raised by the popup's items, and the handlers change status, section and
 * notification-duration models in place while recording the current selection on the filter edit
 * model. Keys and the save event both end in SaveSettings, which checks permission and writes
 * filters, display, lateness and notification settings to configuration. It also mirrors the
 * time-peak choice on the all-products model and then asks the kitchen service to set the time
 * mode. The popup closes only when that last call succeeds, or through the close keys.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.Data;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Controllers.Interfaces;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Helpers;
using IxteMex.Localization.Resources;

namespace IxteMex.Controllers.Kitchen
{
    internal sealed class KitchenProductsFilterEditController : PopupController, IKeyboardController
    {
        private readonly IKitchenProductsFilterEditModel filterEditModel;
        private readonly IAllKitchenProductsModel allKitchenProductsModel;

        public KitchenProductsFilterEditController(IPopup control,
                                                   IKitchenProductsFilterEditModel filterEditModel,
                                                   IAllKitchenProductsModel allKitchenProductsModel)
            : base(control)
        {
            if (filterEditModel == null)
            {
                throw new ArgumentNullException("filterEditModel");
            }
            if (allKitchenProductsModel == null)
            {
                throw new ArgumentNullException("allKitchenProductsModel");
            }

            this.filterEditModel = filterEditModel;
            this.allKitchenProductsModel = allKitchenProductsModel;

            Events.SaveKitchenProductsFilter += Events_SaveKitchenProductsFilter;
            Events.FocusSelectedSection += Events_FocusSelectedSection;
            Events.FocusSelectedRegularStatus += Events_FocusSelectedRegularStatus;
            Events.FocusSelectedRecallStatus += Events_FocusSelectedRecallStatus;
            Events.ChangeNotificationDuration += EventsOnChangeNotificationDuration;
            Events.IncrementNotificationDuration += Events_IncrementNotificationDuration;
            Events.DecrementNotificationDuration += EventsOnDecrementNotificationDuration;
        }

        /// <summary>
        /// Each event steps the duration by one on the model the event carries. The model's values
        /// reach configuration through SaveToConfig in SaveSettings.
        /// </summary>
        private void EventsOnDecrementNotificationDuration(object sender, ModelEventArgs<IKitchenNotificationSettingModel> e)
        {
            --e.Model.Duration;
        }

        private void Events_IncrementNotificationDuration(object sender, ModelEventArgs<IKitchenNotificationSettingModel> e)
        {
            ++e.Model.Duration;
        }

        private void EventsOnChangeNotificationDuration(object sender, ModelEventArgs<IKitchenNotificationSettingModel> e)
        {
            // The popup result is nullable. When it has no value, the current duration is kept.
            var newDuration = ViewManager.ShowIntegerPopup(KitchenDisplayLocalResources.KitchenColumnAutoCloseTitle, 999, null);
            if (newDuration.HasValue)
            {
                e.Model.Duration = newDuration.Value;
            }
        }

        private void Events_FocusSelectedRecallStatus(object sender, ModelEventArgs<IKitchenStatusFilterModel> e)
        {
            // Clicking a recall status that is already selected deselects it: statuses that are
            // always in recall go back to None, others to Regular.
            if (e.Model.StatusMode == KitchenStatusFilterMode.Recall)
            {
                e.Model.StatusMode = e.Model.AlwaysInRecall ? KitchenStatusFilterMode.None : KitchenStatusFilterMode.Regular;
            }
            else
            {
                e.Model.StatusMode = KitchenStatusFilterMode.Recall;
            }

            // The model is stored as the selected recall status whichever way it was toggled.
            filterEditModel.SelectedRecallStatus = e.Model;
        }

        /// <summary>
        /// Statuses that are always in recall cannot be toggled as regular. Otherwise None becomes
        /// Regular, and any other mode, including Recall, becomes None.
        /// </summary>
        private void Events_FocusSelectedRegularStatus(object sender, ModelEventArgs<IKitchenStatusFilterModel> e)
        {
            if (e.Model.AlwaysInRecall) return;

            e.Model.StatusMode = e.Model.StatusMode == KitchenStatusFilterMode.None ? KitchenStatusFilterMode.Regular : KitchenStatusFilterMode.None;
            filterEditModel.SelectedRegularStatus = e.Model;
        }

        private void Events_FocusSelectedSection(object sender, ModelEventArgs<IKitchenSectionFilterModel> e)
        {
            filterEditModel.SelectedSection = e.Model;
        }

        private void Events_SaveKitchenProductsFilter(object sender, RoutedEventArgs e)
        {
            SaveSettings();
        }

        /// <summary>
        /// Only keys acted on here set e.Handled. Clear, LineFeed and every key not listed except
        /// Apps return early and stay unhandled.
        /// </summary>
        public void HandleKeyPress(KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape:
                    ClosePopup();
                    break;

                case Key.Back:
                case Key.Return:
                    SaveSettings();
                    break;

                case Key.Pause:
                    ClosePopup();
                    Events.OnSwitchToAdditionalOperations(this);
                    break;

                case Key.Tab:
                    SwitchToNextTab();
                    break;

                case Key.Clear:
                case Key.LineFeed:
                    return;

                default:
                    if (e.Key != Key.Apps)
                    {
                        return;
                    }
                    ClosePopup();
                    break;
            }

            e.Handled = true;
        }

        /// <summary>
        /// Checks the tab after the currently checked one, wrapping around: with three tabs and the
        /// third checked, (2 + 1) % 3 selects the first. With none checked, the first is checked.
        /// With no tabs, nothing happens.
        /// </summary>
        private void SwitchToNextTab()
        {
            var kdsTabs = filterEditModel.AvailableTabButtonsTypes;
            if (kdsTabs.Count == 0)
            {
                return;
            }

            var current = kdsTabs.FirstOrDefault(t => t.IsChecked);
            if (current == null)
            {
                kdsTabs[0].IsChecked = true;
                return;
            }

            var next = (kdsTabs.IndexOf(current) + 1) % kdsTabs.Count;
            kdsTabs[next].IsChecked = true;
        }

        private void SaveSettings()
        {
            // A null result from the permission check ends the save with nothing written and the
            // popup left open.
            if (MessageBox.ShowCheckPermission(Permission.CAN_EDIT_KITCHEN_SETTINGS) == null)
            {
                return;
            }

            var regularFilter = filterEditModel.AggregatedRegularStatus;
            var recallFilter = filterEditModel.AggregatedRecallStatus;
            var sectionsFilter = filterEditModel.GetSelectedSections();
            var serviceTypeFilter = filterEditModel.AggregatedServiceType;
            var orderDataFilter = filterEditModel.AggregatedOrderData;
            var productSortMode = filterEditModel.GetSelectedProductSortMode();

            // An AllStates or All value, or an empty section list, means that filter dimension is
            // unrestricted.
            var allRegularSelected = regularFilter == KitchenProductStatusFilter.AllStates;
            var allRecallSelected = recallFilter == KitchenProductStatusFilter.AllStates;
            var allSectionSelected = sectionsFilter.Count == 0;
            var allServiceTypesSelected = serviceTypeFilter == KitchenServiceTypeFilter.All;

            // The filter is written only when at least one of regular status, section, recall
            // status or service type is restricted. When all four are unrestricted, SaveFilter is
            // skipped, so the order-data filter and sort mode are not saved either. Within a save,
            // each unrestricted regular, section or service-type value is replaced by the value
            // already in configuration, while the recall filter is written as chosen. Example:
            // regular AllStates with one section selected saves the configured regular statuses
            // plus that one section.
            if (!allRegularSelected || !allSectionSelected || !allRecallSelected || !allServiceTypesSelected)
            {
                if (allRegularSelected)
                {
                    regularFilter = Services.Config.KitchenSettings.ProductRegularStatusesFilter;
                }

                if (allSectionSelected)
                {
                    sectionsFilter = Services.Config.KitchenSettings.Sections.ToList();
                }

                if (allServiceTypesSelected)
                {
                    serviceTypeFilter = Services.Config.KitchenSettings.ServiceTypesFilter;
                }

                Services.Config.KitchenSettings.SaveFilter(regularFilter, recallFilter, sectionsFilter, serviceTypeFilter,
                                                           orderDataFilter, productSortMode);
            }
            
            // Cooking time display mode, lateness indication and the time-peak state on the
            // all-products model are set whether or not the filter itself was saved.
            var newCookingTimeDisplayMode = filterEditModel.DisplayRemainingCookingTime
                ? CookingTimeDisplayMode.RemainingTime
                : CookingTimeDisplayMode.ElapsedTime;
            Services.Config.KitchenSettings.SetCookingTimeDisplayMode(newCookingTimeDisplayMode);

            var disableLatenessIndication = filterEditModel.Lateness;
            Services.Config.KitchenSettings.SetLatenessIndication(disableLatenessIndication);

            // With a schedule, the displayed peak state comes from the schedule; otherwise it
            // comes from the manual IsTimePeak choice.
            allKitchenProductsModel.IsTimePeakNow =
                filterEditModel.UseTimePeakSchedule ? filterEditModel.IsTimePeakBySchedule : filterEditModel.IsTimePeak;
            allKitchenProductsModel.UseTimePeakScheduleNow = filterEditModel.UseTimePeakSchedule;
            allKitchenProductsModel.DisableLatenessIndication = filterEditModel.Lateness;

            // Each notification setting writes itself to configuration, and the cash server
            // configuration is saved after each one.
            foreach (var notificationSetting in filterEditModel.NotificationSettings)
            {
                notificationSetting.SaveToConfig();
                Services.Config.CashServerConfig.Save();
            }

            // Null is passed when the schedule is in use, otherwise the manual peak choice. The
            // call runs behind a progress bar with the current time, a new Guid, the active user
            // and the local terminal.
            var isManualTimePeak = filterEditModel.UseTimePeakSchedule ? (bool?)null : filterEditModel.IsTimePeak;
            if (
                !ViewManager.ExecuteWithProgressBar(
                                                    () =>
                                                    Services.Kitchen.SetKitchenTimeMode(
                                                                                        isManualTimePeak, DateTime.Now, Guid.NewGuid(),
                                                                                        Services.CurrentUser.ActiveSession.User.Id,
                                                                                        Services.LocalDevices.LocalTerminal.Id),
                                                    KitchenDisplayLocalResources.ItemStatusUpdatingProgressText))
            {
                // некоторые операции вообще не могут прокатить. Отображаем реальный статус.
                var timeModeInfo = Services.CookingTime.CurrentCookingTimeInfo;
                // On failure the all-products model is reset to the cooking-time state the service
                // reports, the error is shown and the popup stays open. Configuration changes made
                // above are not reverted.
                allKitchenProductsModel.IsTimePeakNow = timeModeInfo.IsTimePeak;
                allKitchenProductsModel.UseTimePeakScheduleNow = timeModeInfo.BySchedule;

                MessageBox.ShowError(KitchenDisplayLocalResources.ErrorKitchenTimeModeSet);
            }
            else
            {
                ClosePopup();
            }
        }
    }
}
