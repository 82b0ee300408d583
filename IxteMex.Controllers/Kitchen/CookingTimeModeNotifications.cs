/*
 * Reference-counts requests to show cooking-time mode notifications for one kitchen products
 * model. The first SwitchOn creates a single inner controller, and disposing the last returned
 * handle disposes it. The inner controller copies the current cooking-time mode onto the products
 * model. For each new cooking-time info it picks a stream of (text, show) pairs: a per-second
 * countdown before a scheduled switch, a one-off message when the mode changed, or a null text.
 * Texts go to the notification model, and a true flag queues the popup on the UI dispatcher.
 */
using System;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Brarovo.CashServer.Services;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;
using Brarovo.Framework.Common;
using IxteMex.Controllers.Core;
using IxteMex.Localization;
using Resources = IxteMex.Localization.Resources;

namespace IxteMex.Controllers.Kitchen
{
    public sealed class CookingTimeModeNotifications
    {
        CookingTimeModeController controller;
        IAllKitchenProductsModel controllerModel;
        /// <summary>
        /// Number of live handles returned by SwitchOn; controller and controllerModel are non-null
        /// only while it is above zero.
        /// </summary>
        int counter;

        public IDisposable SwitchOn(IAllKitchenProductsModel allKitchenProductsModel)
        {
            if (allKitchenProductsModel == null)
                throw new ArgumentNullException(nameof(allKitchenProductsModel));
            // The first caller fixes the model. Later callers must pass the same instance,
            // compared by reference, or they get ArgumentException and counter stays unchanged.
            if (counter == 0) {
                controllerModel = allKitchenProductsModel;
                controller = new CookingTimeModeController(allKitchenProductsModel);
            } else if (allKitchenProductsModel != controllerModel) {
                throw new ArgumentException("Wrong allKitchenProductsModel", nameof(allKitchenProductsModel));
            }
            ++counter;
            // Disposable.Create runs SwitchOff only on the first Dispose of each handle, so
            // disposing a handle twice does not decrement twice.
            return Disposable.Create(SwitchOff);
        }

        void SwitchOff()
        {
            // Example: two SwitchOn calls give counter 2. Disposing one leaves 1 and keeps the
            // controller; disposing the other reaches 0 and tears everything down.
            --counter;
            if (counter == 0) {
                controller.Dispose();
                controller = null;
                controllerModel = null;
            }
        }

        private sealed class CookingTimeModeController : Controller
        {
            readonly IAllKitchenProductsModel allKitchenProductsModel;
            readonly ICookingTimeModeNotificationModel notificationModel;
            readonly Subject<Unit> notificationPopupClosedSignals;
            /// <summary>
            /// Stops a second popup from opening while ShowNotificationPopupIfRequired is still
            /// inside the view call.
            /// </summary>
            bool notificationPopupIsVisible;

            public CookingTimeModeController(IAllKitchenProductsModel allKitchenProductsModel)
            {
                this.allKitchenProductsModel = allKitchenProductsModel;
                notificationModel = ModelFactory.GetCookingTimeModeNotification();
                notificationPopupClosedSignals = AddDisposable(new Subject<Unit>());
                // Applies the current info immediately, so the model is correct before the
                // observable delivers anything.
                SetAllKitchenProductsModelProperties(Services.CookingTime.CurrentCookingTimeInfo);

                // Each info is handled on the UI dispatcher scheduler and its model properties are
                // set in Do. Switch drops the previous info's stream, so only the newest one
                // drives the text. TakeUntil ends the active stream once the popup has been
                // closed; a later info starts a fresh stream.
                var subscription = Services.CookingTime.CurrentCookingTimeInfoObservable
                    .ObserveOn(UiDispatcher.DispatcherScheduler)
                    .Select(cookingTimeInfo => new { cookingTimeInfo, notifications = GetNotificationsFor(cookingTimeInfo) })
                    .Do(pair => SetAllKitchenProductsModelProperties(pair.cookingTimeInfo))
                    .Select(pair => pair.notifications.TakeUntil(notificationPopupClosedSignals))
                    .Switch()
                    .Subscribe(
                    pair =>
                    {
                        // Every pair sets the text, and a null text clears it. Only pairs whose
                        // Second is true try to show the popup.
                        notificationModel.Notification = pair.First;
                        if (pair.Second) {
                            // The show is posted instead of running inline, and the Disposed check
                            // skips it if the controller was torn down in between.
                            UiDispatcher.ExecuteAsync(
                                () => {
                                    if (Disposed)
                                        return;
                                    ShowNotificationPopupIfRequired();
                                });
                        }
                    });
                AddDisposable(subscription);
            }

            static string GetScheduleSwitchNotification(TimeSpan remainingTime, bool isTimePeakNow)
            {
                // Example: 2 min 5.7 s remaining formats as 2 and 5, because the int cast
                // truncates TotalMinutes and Seconds drops the fraction. The label names the
                // opposite of the current mode, meaning the mode being switched to.
                return string.Format(Resources.KitchenDisplayLocalResources.TimePeakModeChangeWarningTemplate,
                    (int)remainingTime.TotalMinutes,
                    remainingTime.Seconds,
                    isTimePeakNow ? Resources.KitchenDisplayLocalResources.TimeNormalModeLabel : Resources.KitchenDisplayLocalResources.TimePeakModeLabel);
            }

            static string GetCookingTimeModeChangedNotification(bool isTimePeakNow)
            {
                if (!isTimePeakNow)
                    return Resources.KitchenDisplayLocalResources.CurrentTimePeakModeNormal;

                return Resources.KitchenDisplayLocalResources.CurrentTimePeakModePeak;
            }

            IObservable<Pair<string, bool>> GetNotificationsFor(CookingTimeInfo cookingTimeInfo)
            {
                if (cookingTimeInfo.BySchedule &&
                    cookingTimeInfo.NextScheduleSwitchInfo != null &&
                    cookingTimeInfo.NextScheduleSwitchInfo.ShowNotification)
                {
                    // The first pair uses the text computed now and has Second true, which shows
                    // the popup. After it, each OneSecondNotifications tick recomputes the
                    // countdown with Second false, which only refreshes the text.
                    string scheduleSwitchNotification = GetScheduleSwitchNotification(cookingTimeInfo.NextScheduleSwitchInfo.SwitchTime - DateTime.Now,
                                                                                      cookingTimeInfo.IsTimePeak);
                    var correctedScheduleSwitchNotifications = ModelFactory.CurrentTime.OneSecondNotifications
                        .Select(currentTime => GetScheduleSwitchNotification(cookingTimeInfo.NextScheduleSwitchInfo.SwitchTime - currentTime,
                                                                             cookingTimeInfo.IsTimePeak));

                    return Observable.Concat(Observable.Return(new Pair<string, bool>(scheduleSwitchNotification, true)),
                                             correctedScheduleSwitchNotifications.Select(notification => new Pair<string, bool>(notification, false)));
                }

                // This still sees the previous info's value, because the pipeline calls
                // GetNotificationsFor in its first Select, before Do overwrites IsTimePeakNow.
                if (allKitchenProductsModel.IsTimePeakNow != cookingTimeInfo.IsTimePeak) {
                    string notification = GetCookingTimeModeChangedNotification(cookingTimeInfo.IsTimePeak);
                    return Observable.Return(new Pair<string, bool>(notification, true));
                }

                if (cookingTimeInfo.BySchedule && cookingTimeInfo.NextScheduleSwitchInfo != null && cookingTimeInfo.NextScheduleSwitchInfo.ShowNotification)
                    return Observable.Empty<Pair<string, bool>>();

                // No announced switch and no mode change: the null text clears the notification
                // without showing the popup.
                return Observable.Return(new Pair<string, bool>(null, false));
            }

            void SetAllKitchenProductsModelProperties(CookingTimeInfo cookingTimeInfo)
            {
                allKitchenProductsModel.IsTimePeakNow = cookingTimeInfo.IsTimePeak;
                allKitchenProductsModel.UseTimePeakScheduleNow = cookingTimeInfo.BySchedule;
            }

            void ShowNotificationPopupIfRequired()
            {
                if (notificationPopupIsVisible)
                    return;
                notificationPopupIsVisible = true;
                ViewManager.ShowCookingTimeModeNotification(notificationModel);
                // Reset only after ShowCookingTimeModeNotification returns. The close signal then
                // ends the active notification stream. It is skipped after disposal because the
                // subject is disposed along with the controller.
                notificationPopupIsVisible = false;
                if (!Disposed)
                    notificationPopupClosedSignals.OnNext(Unit.Default);
            }
        }
    }
}
