/*
 * Handles the actions of the hardware list screen: changing a device's model, editing and saving,
 * starting and stopping, testing, and adding and removing devices. The constructor subscribes one
 * handler to each matching event on the shared Events hub. Each handler reads the event's model
 * and calls Services.Hardware or Services.Agent, mostly inside ViewManager.ExecuteWithProgressBar,
 * and shows failures through ViewManager.MessageBox. Start/stop and removal refresh the injected
 * list model afterwards. Edit and add only open the hardware edit view, and edit controllers
 * report saves back through Events.OnHardwareEditSave.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.Data.Hardware;
using Brarovo.Data;
using Brarovo.Framework.Common.Print.VirtualTape.Encoders;
using Brarovo.Framework.Common.XmlSerialization;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Hardware;
using IxteMex.Controllers.Core;
using IxteMex.Localization.Resources;

namespace IxteMex.Controllers.Hardware
{
    internal sealed class HardwareSetupController : Controller
    {
        /// <summary>
        /// List model shared with the view; start/stop and removal refresh it, and removal also
        /// records the removed Id in its RemovingIds.
        /// </summary>
        private readonly IHardwareListModel model;

        public HardwareSetupController(IHardwareListModel model)
        {
            this.model = model;

            Events.HardwareChangeModel += EventsOnHardwareChangeModel;
            Events.HardwareEdit += EventsOnHardwareEdit;
            Events.HardwareEditSave += EventsOnHardwareEditSave;
            Events.HardwareStartStop += EventsOnHardwareStartStop;
            Events.HardwareTest += EventsOnHardwareTest;
            Events.HardwareDeviceAdd += EventsOnHardwareDeviceAdd;
            Events.HardwareDeviceRemove += EventsOnHardwareDeviceRemove;
        }

        /// <summary>
        /// Swaps a device for another model while keeping its identity: the new device gets a name
        /// generated by its driver, and its settings' FriendlyName follows that name. Old fields
        /// are copied over before the update is sent.
        /// </summary>
        private void EventsOnHardwareChangeModel(object sender, ModelEventArgs<IChangeModelInfo> args)
        {
            var oldDeviceItem = args.Model.OldDeviceItem;
            var newDeviceItem = args.Model.NewDeviceItem;
            newDeviceItem.Device.Name = new LocalizableValue(newDeviceItem.Device.Driver.GenerateName());
            // Devices without settings skip the FriendlyName copy and keep only the generated
            // Name.
            if (newDeviceItem.Device.Settings != null)
            {
                newDeviceItem.Device.Settings.FriendlyName = newDeviceItem.Device.NameLocal;
            }
            // Must run before the server call so the upsert carries the old Id and the copied
            // register or scale fields.
            TransferDeviceSettings(newDeviceItem, oldDeviceItem);
            PerformChangeModelServerCall(newDeviceItem);
        }

        /// <summary>
        /// Id is always copied. Register fields are copied only when both old and new devices are
        /// CashRegister, and Terminal only when both are ScaleDevice. When the kinds differ,
        /// nothing beyond Id carries over.
        /// </summary>
        private void TransferDeviceSettings([NotNull] DeviceItem newDeviceItem, [NotNull] DeviceItem oldDeviceItem)
        {
            // The device must be always saved under the same Id it had before renaming.
            newDeviceItem.Device.Id = oldDeviceItem.Device.Id;
            var oldCashRegister = oldDeviceItem.Device as CashRegister;
            if (oldCashRegister != null)
            {
                var newCashRegister = newDeviceItem.Device as CashRegister;
                if (newCashRegister != null)
                {
                    newCashRegister.FullCheque = oldCashRegister.FullCheque;
                    newCashRegister.Number = oldCashRegister.Number;
                    // Clearing first makes the new register end with exactly the old register's
                    // drawers, not a mix of both lists.
                    newCashRegister.CashDrawers.Clear();
                    newCashRegister.CashDrawers.AddRange(oldCashRegister.CashDrawers);
                    newCashRegister.CheckCashDrawer = oldCashRegister.CheckCashDrawer;
                }
            }
            var oldScale = oldDeviceItem.Device as ScaleDevice;
            if (oldScale != null)
            {
                var newScale = newDeviceItem.Device as ScaleDevice;
                if (newScale != null)
                {
                    newScale.Terminal = oldScale.Terminal;
                }
            }
        }

        /// <summary>
        /// Upserts with isNew false as an update. errorMsg starts empty and is filled by Upsert's
        /// out parameter inside the lambda. It is shown only when ExecuteWithProgressBar returns
        /// false.
        /// </summary>
        private void PerformChangeModelServerCall(DeviceItem newDeviceItem)
        {
            string errorMsg = String.Empty;
            if (!ViewManager.ExecuteWithProgressBar(() => Services.Hardware.Upsert(newDeviceItem.Device, false, out errorMsg),
                HardwareSetupLocalResources.HardwareSavingMessage))
            {
               ViewManager.MessageBox.ShowError(errorMsg);
            }
        }

        /// <summary>
        /// Loads the stored device by Id, type and driver type, then opens the edit view on it. If
        /// both the stored and the agent settings are ExternalDeviceSettings, the agent settings
        /// are merged into a clone of the stored ones, and that clone becomes the device's
        /// settings. Otherwise the stored settings are shown unchanged.
        /// </summary>
        private void EventsOnHardwareEdit(object sender, ModelEventArgs<IHardwareListInfo> args)
        {
            var hardwareInfoModel = args.Model;
            if (hardwareInfoModel == null)
                throw new ArgumentNullException(nameof(hardwareInfoModel));
            var hardwareInfo = Services.Hardware.GetExistingDevice(hardwareInfoModel.Id, hardwareInfoModel.Type, hardwareInfoModel.DriverType);
            var deviceSettings = hardwareInfo.Device.Settings as ExternalDeviceSettings;
            if (deviceSettings != null)
            {
                var agentSettings = args.Model.AgentSettings as ExternalDeviceSettings;
                if (agentSettings != null)
                {
                    // The merge works on the clone, and the clone replaces the device's settings
                    // only after merging.
                    var resultSettings = deviceSettings.DeepClone();
                    resultSettings.MergeWithDefaultSettings(agentSettings, null);
                    hardwareInfo.Device.Settings = resultSettings;
                }
            }
            ViewManager.ShowHardwareEdit(hardwareInfo);
        }

        private void EventsOnHardwareEditSave(object sender, ModelEventArgs<DeviceItem> args)
        {
            string error = String.Empty;
            // A device whose Id is not among Services.ServerEntities is saved as new; one already
            // known is saved as an update.
            var isNewDevice = !Services.ServerEntities.Contains(args.Model.Device.Id);
            ViewManager.ExecuteWithProgressBar(() => Services.Hardware.Upsert(args.Model.Device, isNewDevice, out error), 
                HardwareSetupLocalResources.HardwareSavingMessage);
            // Here the outcome is judged only by the error text: any non-empty string is shown,
            // and the progress-bar call's return value is not used.
            if (error != String.Empty)
            {
                ViewManager.MessageBox.ShowError(error);
            }
        }


        /// <summary>
        /// IsRunning picks the service call: a running device is stopped, any other is started, by
        /// its Id. The lambdas write into the captured error variable.
        /// </summary>
        private void EventsOnHardwareStartStop(object sender, ModelEventArgs<IHardwareListInfo> args)
        {
            var isRunning = args.Model.IsRunning;
            string error = String.Empty;
            if (isRunning)   // Need to stop
            {
                ViewManager.ExecuteWithProgressBar(
                    action: () =>
                    {
                        string errorMessage;
                        if (!Services.Hardware.Stop(args.Model.Id, out errorMessage))
                        {
                            // An empty message from the service is replaced by the localized stop
                            // error, so a failure still leaves error non-empty.
                            error = string.IsNullOrEmpty(errorMessage)
                                ? HardwareSetupLocalResources.HardwareStopErrorMessage
                                : errorMessage;
                        }
                    },
                    message: HardwareSetupLocalResources.HardwareStoppingMessage);
            }
            else
            {
                ViewManager.ExecuteWithProgressBar(
                    action: () =>
                    {
                        string errorMessage;
                        if (!Services.Hardware.Start(args.Model.Id, out errorMessage))
                        {
                            error = string.IsNullOrEmpty(errorMessage)
                                ? HardwareSetupLocalResources.HardwareStartErrorMessage
                                : errorMessage;
                        }
                    },
                    message: HardwareSetupLocalResources.HardwareStartingMessage);
            }
            // Only while error is still empty is the list refreshed, so it shows the new running
            // state.
            if (error != String.Empty)
            {
                ViewManager.MessageBox.ShowError(error);
            }
            else
            {
                model.RefreshDevices();
            }
        }

        /// <summary>
        /// DEFAULT is always supported. PRINT_RECTANGLE_CALIBRATION is supported only when the
        /// driver is a PrinterDriver and either encodes Escpos markup or is one of the three listed
        /// driver types. Because those type checks sit inside the PrinterDriver branch, a
        /// non-printer driver returns false for every kind but DEFAULT.
        /// </summary>
        private static bool IsTestSupported(IHardwareListInfo deviceInfo, DeviceTestKind testKind)
        {
            if (testKind == DeviceTestKind.DEFAULT)
            {
                return true;
            }
            if (testKind == DeviceTestKind.PRINT_RECTANGLE_CALIBRATION)
            {
                var driver = deviceInfo.Driver;
                var printerDriver = driver as PrinterDriver;
                if (printerDriver != null)
                {
                    if (printerDriver.MarkupEncodingType == MarkupEncodingType.Escpos ||
                        driver is EpsonT88Driver ||
                        driver is EscPosPrinterDriver ||
                        driver is WindowsPrinterDriver)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Runs an agent test and shows its result as info or error. Only printers get a choice of
        /// test kind; every other type uses DEFAULT.
        /// </summary>
        private void EventsOnHardwareTest(object sender, ModelEventArgs<IHardwareListInfo> args)
        {
            string message = String.Empty;
            bool success = false;
            var testKind = DeviceTestKind.DEFAULT;
            if (args.Model.Type == HardwareType.Printer)
            {
                var supportedTestKinds = DeviceTestKind.VALUES
                    .Where(value => IsTestSupported(args.Model, value)).ToList();
                // A printer with no supported kinds gets no test at all and no message.
                if (!supportedTestKinds.Any())
                {
                    return;
                }
                // One supported kind is used without asking. Several open a chooser; for example,
                // an Escpos printer gets DEFAULT and calibration to pick from. Cancelling yields
                // null through GetValueOrDefault and ends the handler.
                testKind = supportedTestKinds.Count == 1
                    ? supportedTestKinds.Single()
                    : ViewManager.ShowChooserPopup(
                        supportedTestKinds,
                        HardwareSetupLocalResources.HardwareSelectTestKindPopupTitle).GetValueOrDefault();
                if (testKind == null)
                {
                    return;
                }
            }
            ViewManager.ExecuteWithProgressBar(
                action: (changeProgressBarMessage) =>
                {
                    string resultMessage;
                    // The progress-message callback is handed to the agent so the test can change
                    // the text shown during its run.
                    success = Services.Agent.Test(args.Model.Id, testKind, out resultMessage, changeProgressBarMessage);
                    if (success)
                    {
                        message = resultMessage;
                    }
                    else
                    {
                        // On failure, an empty result is replaced by the localized test error. On
                        // success, the agent's message is shown as is.
                        message = string.IsNullOrEmpty(resultMessage)
                            ? HardwareSetupLocalResources.HardwareTestErrorMessage
                            : resultMessage;
                    }
                },
                message: HardwareSetupLocalResources.HardwareTestingMessage,
                closeProgressBar: false);
            if (success)
            {
                ViewManager.MessageBox.ShowInfo(message);
            }
            else
            {
                ViewManager.MessageBox.ShowError(message);
            }
        }

        /// <summary>
        /// Two-step chooser: first a device type, listed by its JavaDevice, then a model from that
        /// type's available models. Cancelling either step ends the handler. The chosen device is
        /// wrapped in a HardwareInfo and opened in the edit view; nothing is saved here.
        /// </summary>
        private void EventsOnHardwareDeviceAdd(object sender, RoutedEventArgs e)
        {
            var selectedType = ViewManager.ShowChooserPopup(HardwareControllerExtensions.GetAvailableDeviceTypes(), 
                (deviceType) => deviceType.JavaDevice, HardwareSetupLocalResources.SelectDeviceType);
            if (selectedType.IsEmpty)
            {
                return;
            }

            var selectedDevice = ViewManager.ShowChooserPopup(selectedType.Value.GetAvailableModels(), HardwareSetupLocalResources.SelectModel);
            if (selectedDevice.IsEmpty)
            {
                return;
            }

            var agentDevice = selectedDevice.Value.Device;

            var hardwareType = selectedType.Value.GetHardwareType();
            var driverType = agentDevice.Driver.GetDriverType();

            var hardwareInfo = new HardwareInfo(hardwareType, driverType, agentDevice, true);

            Controller.ViewManager.ShowHardwareEdit(hardwareInfo);
        }

        /// <summary>
        /// Removal runs without a progress bar. The Id goes into RemovingIds before RefreshDevices,
        /// and Deleted is set on the device afterwards. On failure, the service's error is
        /// formatted into the localized message.
        /// </summary>
        private void EventsOnHardwareDeviceRemove(object sender, ModelEventArgs<DeviceItem> args)
        {
            string error;
            bool removingResult = Services.Hardware.Remove(args.Model.Device, out error);
            if (removingResult)
            {
                this.model.RemovingIds.Add(args.Model.Device.Id);
                this.model.RefreshDevices();
                args.Model.Device.Deleted = true;
            }
            else
                ViewManager.MessageBox.ShowError(string.Format(HardwareSetupLocalResources.DeviceControlRemoveFailedFormat, error));
        }
    }
}
