/*
 * Handles the two events raised by the delivery settings popup. On exit, the popup's timer mode is
 * read, the popup closes, and the mode is written to the cash server config only when it differs.
 * On choosing an order service type, the popup closes. For types other than Common, the front
 * delivery settings are then locked and a time popup asks for a duration. A validator keeps pickup
 * from exceeding courier. The result either sets the matching duration or clears both, fires a
 * front event and saves under the same lock.
 */
using System;
using Brarovo.CashServer.Services.Config;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Common.MessageBox;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.Definitions.Deliveries;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Controllers.Interfaces;
using IxteMex.Localization.Resources;
using Brarovo.Framework.Common;

using ServicesContractData = Brarovo.CashServer.Services.Data;


namespace IxteMex.Controllers
{
    internal sealed class DeliverySettingsController : PopupController
    {
        public DeliverySettingsController(IPopup popup) : base(popup)
        {
            Events.DeliverySettingsExitClicked += Events_DeliverySettingsExitClicked;
            Events.OrderServiceTypeSelected += Events_OrderServiceTypeSelected;
        }

        private void Events_DeliverySettingsExitClicked(object sender, ModelEventArgs<IDeliverySettingsModel> e)
        {
            if (e.Model == null)
            {
                throw new ArgumentNullException("Model");
            }

            // The mode is captured before ClosePopup, so the value comes from the popup while it
            // is still open.
            DeliveryTimerMode? deliveryTimerMode = e.Model.DeliveryTimerMode;
            ClosePopup();
            
            var cashServerConfig = Services.Config.CashServerConfig;
            // Both sides are nullable, so null against a set mode counts as a change, and only a
            // real change triggers Save.
            if (deliveryTimerMode != cashServerConfig.DeliveryTimerMode)
            {
                cashServerConfig.DeliveryTimerMode = deliveryTimerMode;
                cashServerConfig.Save();
            }
        }

        private void Events_OrderServiceTypeSelected(object sender, ModelEventArgs<IOrderServiceTypeItem> e)
        {
            if (e.Model == null)
            {
                throw new ArgumentNullException("Model");
            }            
            // The item's Key is cast straight to the enum, so keys must match OrderServiceTypes
            // values.
            var orderServiceType = (ServicesContractData.OrderServiceTypes) e.Model.Key;
            ClosePopup();

            if (orderServiceType == ServicesContractData.OrderServiceTypes.Common)
            {
                //Don't change TerminalDeliveryDuration for OrderServiceTypes.OnSite
                return;
            }
            
            var frontDeliverySettings = Services.Deliveries.GetFrontDeliverySettings();
            // The lock is held across the time popup, the edit and the Save, and the using block
            // releases it on every return path. If the lock is not obtained, the choice is dropped
            // with only a debug log.
            using (var lockHolder = frontDeliverySettings.GetNewLock())
            {
                if (!lockHolder.IsSuccessLock)
                {
                    Log.Debug("Couldn't get lock.");
                    return;
                }

                string localizedFriendlyName = orderServiceType.GetLocalizedFriendlyName();
                bool isCourier = (orderServiceType == ServicesContractData.OrderServiceTypes.DeliveryByCourier);
                // The popup starts at the stored duration or its default, in minutes, bounded from
                // zero to MaxTerminalDeliveryDuration. For example, a stored courier value of 45
                // opens at 45 minutes. Each candidate is checked by the validator, which reads the
                // other type's value from the same settings object.
                var timerValue = ViewManager.ShowTimePopup(
                    TimeSpan.FromMinutes(frontDeliverySettings.GetTerminalDeliveryDurationOrDefault(isCourier)),
                    TimeSpan.Zero,
                    CommonConstants.MaxTerminalDeliveryDuration,
                    localizedFriendlyName,
                    true,
                    model => ValidateTerminalDeliveryDurationCallback(model, frontDeliverySettings, orderServiceType));
                // A null result ends the handler, so nothing is changed, logged or saved.
                if (timerValue == null)
                {
                    return;
                }

                // When the first flag is true, only the chosen type's duration is set. When it is
                // false, both durations are cleared together.
                if (timerValue.Value.Item1)
                {
                    TimeSpan timerValueTimeSpan = timerValue.Value.Item2;
                    switch (orderServiceType)
                    {
                        case ServicesContractData.OrderServiceTypes.DeliveryByCourier:
                            {
                                // An unchanged value returns early, so no event fires and the
                                // settings are not saved.
                                if (frontDeliverySettings.CourierDeliveryDuration == timerValueTimeSpan) return;
                                frontDeliverySettings.CourierDeliveryDuration = timerValueTimeSpan;
                                // The message is formatted with TotalMinutes, so 90 minutes is
                                // shown as 90.
                                string message = string.Format(BrdLocalResources.EventTerminalDeliveryDurationChangedCourier, timerValueTimeSpan.TotalMinutes);
                                Services.FrontEvents.FireTerminalDeliveryDurationChanged(message);
                            }
                            break;
                        case ServicesContractData.OrderServiceTypes.DeliveryPickup:
                            {
                                if (frontDeliverySettings.SelfServiceDeliveryDuration == timerValueTimeSpan) return;
                                frontDeliverySettings.SelfServiceDeliveryDuration = timerValueTimeSpan;
                                string message = string.Format(BrdLocalResources.EventTerminalDeliveryDurationChangedSelfService, timerValueTimeSpan.TotalMinutes);
                                Services.FrontEvents.FireTerminalDeliveryDurationChanged(message);
                            }
                            break;
                        default:
                            return;
                    }
                }
                else
                {
                    // The reset clears both types regardless of which one was chosen. If both are
                    // already null, it returns without firing or saving.
                    if (frontDeliverySettings.CourierDeliveryDuration == null && frontDeliverySettings.SelfServiceDeliveryDuration == null) return;
                    frontDeliverySettings.CourierDeliveryDuration = null;
                    frontDeliverySettings.SelfServiceDeliveryDuration = null;
                    Services.FrontEvents.FireTerminalDeliveryDurationChanged(BrdLocalResources.EventTerminalDeliveryDurationResetToDefault);
                }
                Log.Info($"TerminalDeliveryDuration is set to CourierDeliveryTime: '{frontDeliverySettings.CourierDeliveryDuration}' SelfServiceDeliveryTime: '{frontDeliverySettings.SelfServiceDeliveryDuration}'.");
                // The save passes the objects held by this lock, so it must stay inside the using
                // block.
                frontDeliverySettings.Save(lockHolder.LockedObjects);
            }
        }

        /// <summary>
        /// Compares whole minutes. The edited value for the chosen type is checked against the
        /// stored-or-default value of the other type. For example, editing pickup to 50 while
        /// courier resolves to 40 gives 50 &gt; 40, which sets the error message. Equal values
        /// pass, and in that case the message stays as initialised.
        /// </summary>
        private static ValidationResult ValidateTerminalDeliveryDurationCallback(ITimeSpanEditModel model, IFrontDeliverySettings duration, ServicesContractData.OrderServiceTypes orderServiceType)
        {
            string errormessage = string.Empty;
            long courierDeliveryDuration;
            long pickupDeliveryDuration;
            switch (orderServiceType)
            {
                case ServicesContractData.OrderServiceTypes.DeliveryByCourier:
                    pickupDeliveryDuration = duration.GetTerminalDeliveryDurationOrDefault(false);
                    // The cast truncates fractional minutes, so 30.5 minutes compares as 30.
                    courierDeliveryDuration = (long)model.Time.TotalMinutes;
                    break;
                case ServicesContractData.OrderServiceTypes.DeliveryPickup:
                    courierDeliveryDuration = duration.GetTerminalDeliveryDurationOrDefault(true);
                    pickupDeliveryDuration = (long)model.Time.TotalMinutes;
                    break;
                default:
                    throw new NotSupportedException();
            }
            if (pickupDeliveryDuration > courierDeliveryDuration)
            {
                errormessage = string.Format(BrdLocalResources.DeliveryDurationShouldExceedPickupDelivery, pickupDeliveryDuration, courierDeliveryDuration);
            }
            return new ValidationResult(errormessage, CommonUILocalResources.Attention);
        }
    }
}
