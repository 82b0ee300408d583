/*
 * Runs the reader device settings popup. While the popup is open, the keyboard driver searches in
 * WithoutAssignmentAndDisabled mode, and DisposeCore puts the earlier mode back. Card swipes and
 * key-down input that carry a reader device select the matching registered reader. Hardware device
 * changes refresh each registered reader's IsConnected flag. These handlers change the model
 * inside UiDispatcher.Execute. Add, edit, save and remove requests from Events go to message
 * boxes, the edit popup or readerDeviceOperations. A save or remove is followed by a model reload
 * and by reconfiguring and saving the keyboard input service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using JetBrains.Annotations;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.CardProcessor;
using IxteMex.Common.MvcFramework;
using IxteMex.Common.Ui;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Controllers.Interfaces;
using IxteMex.Localization.Resources;
using Brarovo.Input.Processors.Services.Keyboard;

namespace IxteMex.Controllers
{
    internal sealed class ReaderDeviceConfigurationController : PopupController
    {
        private readonly IReaderDeviceConfigurationModel model;
        /// <summary>
        /// Holds the driver's search mode from before this popup changed it. DisposeCore writes it
        /// back, so the driver returns to its previous behaviour after the popup closes.
        /// </summary>
        private readonly ReaderDeviceSearchMode savedSearchMode;
        private readonly IReaderDeviceOperationsController readerDeviceOperations;

        public ReaderDeviceConfigurationController(IReaderDeviceConfigurationModel model, IPopup popup) : base(popup)
        {
            this.model = model;
            this.readerDeviceOperations = Controller.Controllers.GetReaderDeviceOperations();

            this.savedSearchMode = KeyboardDriver.Instance.SearchMode;
            KeyboardDriver.Instance.SearchMode = ReaderDeviceSearchMode.WithoutAssignmentAndDisabled;
            KeyboardDriver.Instance.CardRollSucceeded += this.Events_OnCardRollSucceeded;

            Controller.Services.KeyboardInputService.ConfigChanged += this.Events_OnConfigChanged;
            Controller.Services.KeyboardInputService.HardwareDevicesChanged += this.Events_KeyboardInputServiceOnHardwareDevicesChanged;
            Controller.Services.KeyboardInputService.KeyPressed += this.Events_OnKeyPressed;
            
            Events.ReaderDeviceAddAutomatically += this.Events_ReaderDeviceAddAutomatically;
            Events.ReaderDeviceAddManually += this.Events_ReaderDeviceAddManually;
            Events.ReaderDeviceEdit += this.Events_ReaderDeviceEdit;
            Events.ReaderDeviceSave += this.Events_OnReaderDeviceSave;
            Events.ReaderDeviceRemove += this.Events_OnReaderDeviceRemove;
        }

        /// <summary>
        /// Selects the registered reader that produced a successful card roll, and ignores rolls
        /// that carry no reader device. If no registered entry has that Id, the selection stays as
        /// it is. If two entries share the Id, SingleOrDefault throws.
        /// </summary>
        private void Events_OnCardRollSucceeded(object sender, EventArgs<MagnetTrackData> args)
        {
            var track = args.Value;
            if (track.ReaderDevice == null)
            {
                return;
            }
            UiDispatcher.Execute(
                () =>
                {
                    IReaderDeviceInfoModel searchedReaderDeviceModel =
                        this.model.RegisteredReaderDevices.SingleOrDefault(x => x.Id == track.ReaderDevice.Id);
                    if (searchedReaderDeviceModel != null)
                    {
                        this.model.SelectedReaderDeviceInfo = searchedReaderDeviceModel;
                    }
                });
        }
        /// <summary>
        /// Works like the card roll handler for raw key input. Key-up items are dropped, so one
        /// press selects the reader once and not twice. Items without a reader device are dropped
        /// too.
        /// </summary>
        private void Events_OnKeyPressed(object sender, EventArgs<IRawInputItem> args)
        {
            var key = args.Value;
            if (!key.IsKeyDown || key.ReaderDevice == null)
            {
                return;
            }

            UiDispatcher.Execute(
                () =>
                {
                    IReaderDeviceInfoModel searchedReaderDeviceModel =
                        this.model.RegisteredReaderDevices.SingleOrDefault(x => x.Id == key.ReaderDevice.Id);
                    if (searchedReaderDeviceModel != null)
                    {
                        this.model.SelectedReaderDeviceInfo = searchedReaderDeviceModel;
                    }
                });
        }

        /// <summary>
        /// For every registered reader, IsConnected becomes true when at least one hardware device
        /// in the new list reports IsConnectedTo that reader's DeviceId. For example, an empty list
        /// marks every reader as disconnected.
        /// </summary>
        private void Events_KeyboardInputServiceOnHardwareDevicesChanged(
            object sender, 
            EventArgs<IReadOnlyList<IHardwareKeyboardDevice>> args)
        {
            var hardwareDevices = args.Value;
            UiDispatcher.Execute(
                () =>
                    {
                        foreach (var readerDeviceModel in this.model.RegisteredReaderDevices)
                        {
                            var isConnected = hardwareDevices.Any(hardwareDevice => hardwareDevice.IsConnectedTo(readerDeviceModel.DeviceId));
                            readerDeviceModel.IsConnected = isConnected;
                        }
                    });
        }

        /// <summary>
        /// Ignores the config passed with the event and calls model.Update on the UI dispatcher, so
        /// the model reloads its own data.
        /// </summary>
        private void Events_OnConfigChanged(object sender, EventArgs<IReaderDevicesConfig> e)
        {
            UiDispatcher.Execute(
                () =>
                {
                    this.model.Update();
                });
        }

        /// <summary>
        /// Only shows an information box and does not add a device itself.
        /// </summary>
        private void Events_ReaderDeviceAddAutomatically(object sender, RoutedEventArgs e)
        {
            Controller.ViewManager.MessageBox.ShowOk(
                message: ReaderDevicesSettingsLocalResources.ReaderDeviceAddAutomaticallyInfo,
                title: CommonUILocalResources.Information);
        }
        /// <summary>
        /// Opens the edit popup for a blank ReaderDevice only after the user confirms the warning
        /// with OK. Cancel does nothing.
        /// </summary>
        private void Events_ReaderDeviceAddManually(object sender, RoutedEventArgs e)
        {
            if (Controller.ViewManager.MessageBox.ShowOkCancel(
                message: ReaderDevicesSettingsLocalResources.ReaderDeviceAddManuallyWarning, title: CommonUILocalResources.Warning))
            {
                Controller.ViewManager.ShowEditReaderDevice(new ReaderDevice());
            }
        }
        /// <summary>
        /// Looks up the configured device by the list entry's Id. Single throws when the config has
        /// no matching device or more than one.
        /// </summary>
        private void Events_ReaderDeviceEdit(object sender, ModelEventArgs<IReaderDeviceInfoModel> args)
        {
            var id = args.Model.Id;
            ReaderDevice deviceToEdit = Controller.Services.Config.ReaderDevicesConfig.GetReaderDevices().Single(x => x.Id == id);
            Controller.ViewManager.ShowEditReaderDevice(deviceToEdit);
        }
        /// <summary>
        /// The IsNew flag decides between add and edit. The operation runs before model.Update, so
        /// the reloaded list includes the change. Configurate then applies the reader devices
        /// config to the input service and saves it.
        /// </summary>
        private void Events_OnReaderDeviceSave(object sender, ModelEventArgs<IReaderDeviceEditModel> args)
        {
            IReaderDeviceEditModel deviceEditModel = args.Model;
            if (deviceEditModel.IsNew)
            {
                this.readerDeviceOperations.AddReaderDevice(deviceEditModel);
            }
            else
            {
                this.readerDeviceOperations.EditReaderDevice(deviceEditModel);
            }
            this.model.Update();
            Controller.Services.KeyboardInputService.Configurate(Controller.Services.Config.ReaderDevicesConfig, save: true);
        }
        /// <summary>
        /// Follows the same order as save: remove first, then reload the model, then reconfigure
        /// and save the input service.
        /// </summary>
        private void Events_OnReaderDeviceRemove(object sender, ModelEventArgs<IReaderDeviceEditModel> args)
        {
            IReaderDeviceEditModel deviceEditModel = args.Model;
            this.readerDeviceOperations.RemoveReaderDevice(deviceEditModel);
            this.model.Update();
            Controller.Services.KeyboardInputService.Configurate(Controller.Services.Config.ReaderDevicesConfig, save: true);
        }

        /// <summary>
        /// Restores the saved search mode and detaches the driver and input service handlers, so
        /// input after disposal no longer changes this model.
        /// </summary>
        protected override void DisposeCore()
        {
            KeyboardDriver.Instance.SearchMode = this.savedSearchMode;
            KeyboardDriver.Instance.CardRollSucceeded -= this.Events_OnCardRollSucceeded;

            Controller.Services.KeyboardInputService.ConfigChanged -= this.Events_OnConfigChanged;
            Controller.Services.KeyboardInputService.HardwareDevicesChanged -= this.Events_KeyboardInputServiceOnHardwareDevicesChanged;
            Controller.Services.KeyboardInputService.KeyPressed -= this.Events_OnKeyPressed;
            
            base.DisposeCore();
        }
    }
}
