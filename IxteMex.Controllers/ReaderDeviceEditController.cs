/*
 * Backs the popup that edits a single reader device. While it is open, the keyboard driver's
 * search mode is None, and DisposeCore restores the saved mode. Selection events open pickers for
 * type, application device and case conversion. Each picker is preselected with the editModel's
 * current value and writes back only when it returns a value. The application device pickers list
 * hardware keyboards or system POS devices, converted to ApplicationReaderDevice entries. Save
 * checks the filter settings of non-POS devices and then raises OnReaderDeviceSave through Events.
 * Remove asks for confirmation and then raises OnReaderDeviceRemove. Both close the popup
 * afterwards.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.CardProcessor;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Localization.Resources;
using Brarovo.Input.Processors;
using Brarovo.Input.Processors.Services.Keyboard;
using Brarovo.Input.Processors.Services.Pos;

namespace IxteMex.Controllers
{
    internal sealed partial class ReaderDeviceEditController : PopupController
    {
        private readonly IReaderDeviceEditModel editModel;
        /// <summary>
        /// Holds the driver's search mode from before this popup changed it. DisposeCore writes it
        /// back.
        /// </summary>
        private readonly ReaderDeviceSearchMode savedSearchMode;

        public ReaderDeviceEditController(IReaderDeviceEditModel editModel, IPopup popup) : base(popup)
        {
            this.editModel = editModel;
            this.savedSearchMode = KeyboardDriver.Instance.SearchMode;
            KeyboardDriver.Instance.SearchMode = ReaderDeviceSearchMode.None;
            Events.ReaderDeviceSaveClick += (s, e) => this.OnReaderDeviceSaveClick();
            Events.ReaderDeviceRemoveClick += (s, e) => this.OnReaderDeviceRemoveClick();
            Events.ReaderDeviceSelectKeyboardType += this.Events_OnReaderDeviceSelectKeyboardType;
            Events.ReaderDeviceSelectKeyboardApplicationDevice += this.Events_OnReaderDeviceSelectKeyboardApplicationDevice;
            Events.ReaderDeviceSelectPosType += this.Events_OnReaderDeviceSelectPosType;
            Events.ReaderDeviceSelectPosApplicationDevice += this.Events_OnReaderDeviceSelectPosApplicationDevice;
            Events.ReaderDeviceSelectKeyboardCaseConversion += this.Events_OnReaderDeviceSelectKeyboardCaseConversion;
        }

        protected override void DisposeCore()
        {
            KeyboardDriver.Instance.SearchMode = this.savedSearchMode;
            base.DisposeCore();
        }

        /// <summary>
        /// When the picker returns no value, for example because it was dismissed, the current case
        /// conversion is kept.
        /// </summary>
        private void Events_OnReaderDeviceSelectKeyboardCaseConversion(object sender, RoutedEventArgs routedEventArgs)
        {
            Maybe<ReaderDeviceCaseConversion> selectedCaseConversion =
                Controller.ViewManager.ShowReaderDeviceCaseConversionSelectPopup(editModel.CaseConversion);
            if (selectedCaseConversion.HasValue)
            {
                editModel.CaseConversion = selectedCaseConversion.Value;
            }
        }

        /// <summary>
        /// Enumerates the hardware keyboards present at the moment of the click. Each one's
        /// HardwareId becomes DeviceId and its DeviceDescription becomes DeviceName. The picker is
        /// shown with the current application device preselected.
        /// </summary>
        private void Events_OnReaderDeviceSelectKeyboardApplicationDevice(object sender, RoutedEventArgs routedEventArgs)
        {
            IReadOnlyList<IHardwareKeyboardDevice> devices = Controller.Services.KeyboardInputService.EnumerateHardwareKeyboardDevices();

            List<ApplicationReaderDevice> availableDevices = this.KeyboardToApplicationDevice(devices);
            Maybe<ApplicationReaderDevice> selectedDevice =
                Controller.ViewManager.ShowReaderDeviceApplicationDeviceSelectPopup(availableDevices, editModel.ApplicationDevice);
            if (selectedDevice.HasValue)
            {
                editModel.ApplicationDevice = selectedDevice.Value;
            }
        }
        /// <summary>
        /// Which local device list is fetched depends on the edited type. KeyboardPos maps to
        /// Keyboard devices and NativePos maps to NativePos devices. Any other type throws
        /// InvalidEnumArgumentException before a picker is shown.
        /// </summary>
        private void Events_OnReaderDeviceSelectPosApplicationDevice(object sender, RoutedEventArgs routedEventArgs)
        {
            LocalDeviceType deviceType;
            ReaderDeviceType selectedType = editModel.DeviceType;
            switch (selectedType)
            {
                case ReaderDeviceType.KeyboardPos:
                    deviceType = LocalDeviceType.Keyboard;
                    break;
                case ReaderDeviceType.NativePos:
                    deviceType = LocalDeviceType.NativePos;
                    break;
                default:
                    throw new InvalidEnumArgumentException(nameof(deviceType), (int)selectedType, typeof(LocalDeviceType));
            }
            IReadOnlyCollection<ISystemPosDevice> devices = Controller.Services.LocalDevices.GetSystemPosDevices(deviceType);

            List<ApplicationReaderDevice> availableDevices = this.PosToApplicationDevice(devices);
            Maybe<ApplicationReaderDevice> selectedDevice =
                Controller.ViewManager.ShowReaderDeviceApplicationDeviceSelectPopup(availableDevices, editModel.ApplicationDevice);
            if (selectedDevice.HasValue)
            {
                editModel.ApplicationDevice = selectedDevice.Value;
            }
        }

        private void Events_OnReaderDeviceSelectKeyboardType(object sender, RoutedEventArgs routedEventArgs)
        {
            // The type popup for keyboard readers offers every type but the native POS one.
            ReaderDeviceType[] availableTypes = { ReaderDeviceType.KeyboardPos, ReaderDeviceType.BarcodeScanner, ReaderDeviceType.WaiterLockPort };
            this.ShowReaderDeviceTypeSelectPopup(availableTypes);
        }

        /// <summary>
        /// The POS type picker offers only the two POS types. KeyboardPos appears in both this list
        /// and the keyboard list.
        /// </summary>
        private void Events_OnReaderDeviceSelectPosType(object sender, RoutedEventArgs routedEventArgs)
        {
            ReaderDeviceType[] availableTypes = { ReaderDeviceType.NativePos, ReaderDeviceType.KeyboardPos };
            this.ShowReaderDeviceTypeSelectPopup(availableTypes);
        }

        /// <summary>
        /// Keeps the order of the source devices. ServiceObjectName becomes DeviceId and
        /// Description becomes DeviceName. An empty input gives an empty list.
        /// </summary>
        private List<ApplicationReaderDevice> PosToApplicationDevice(IEnumerable<ISystemPosDevice> posDevices)
        {
            var result = new List<ApplicationReaderDevice>();
            foreach (ISystemPosDevice posDevice in posDevices)
            {
                result.Add(new ApplicationReaderDevice
                    {
                        DeviceId = posDevice.ServiceObjectName,
                        DeviceName = posDevice.Description
                    });
            }
            return result;
        }
        /// <summary>
        /// Mirrors PosToApplicationDevice for hardware keyboards, using HardwareId as the DeviceId.
        /// </summary>
        private List<ApplicationReaderDevice> KeyboardToApplicationDevice(IReadOnlyList<IHardwareKeyboardDevice> keyboardDevices)
        {
            var result = new List<ApplicationReaderDevice>();
            foreach (IHardwareKeyboardDevice keyboardDevice in keyboardDevices)
            {
                result.Add(new ApplicationReaderDevice
                    {
                        DeviceId = keyboardDevice.HardwareId,
                        DeviceName = keyboardDevice.DeviceDescription
                    });
            }
            return result;
        }

        /// <summary>
        /// Stores the chosen type. Only BarcodeScanner also forces SetupMethod to RegexFilter. For
        /// example, picking WaiterLockPort returns early and leaves the current setup method
        /// unchanged. A dismissed picker changes nothing.
        /// </summary>
        private void ShowReaderDeviceTypeSelectPopup(ReaderDeviceType[] availableTypes) 
        {
            Maybe<ReaderDeviceType> selectedType =
                Controller.ViewManager.ShowReaderDeviceTypeSelectPopup(availableTypes, editModel.DeviceType);
            if (selectedType.HasValue)
            {
                editModel.DeviceType = selectedType.Value;

                if (editModel.DeviceType != ReaderDeviceType.BarcodeScanner)
                {
                    return;
                }

                editModel.SetupMethod = ReaderDeviceSetupMethod.RegexFilter;
            }
        }

        /// <summary>
        /// POS devices skip validation. Other devices check only the fields used by their current
        /// setup method: Mask, Regex, or both Prefix and Suffix. Any other setup method passes
        /// without checks.
        /// </summary>
        private void OnReaderDeviceSaveClick()
        {
            if (!editModel.IsPos)
            {
                try
                {
                    switch (editModel.SetupMethod)
                    {
                        case ReaderDeviceSetupMethod.MaskFilter:
                            TrackFilterMatcher.ValidateMask(editModel.Mask);
                            break;
                        case ReaderDeviceSetupMethod.RegexFilter:
                            TrackFilterMatcher.ValidateRegex(editModel.Regex);
                            break;
                        case ReaderDeviceSetupMethod.PrefixSuffix:
                            KeyboardInputSerializer.Validate(editModel.Prefix);
                            KeyboardInputSerializer.Validate(editModel.Suffix);
                            break;
                    }
                }
                catch (BrarovoException ex)
                {
                    // Shows the validation message and returns. The popup stays open with the
                    // user's edits intact, and no save event is raised.
                    Controller.ViewManager.MessageBox.ShowWarning(ex.Message);
                    return;
                }
            }
            
            // Reached only for POS devices or after validation passes. The event is raised before
            // the popup closes.
            Events.OnReaderDeviceSave(this, editModel);
            this.ClosePopup();
        }

        /// <summary>
        /// Answering No keeps the popup open and raises nothing.
        /// </summary>
        private void OnReaderDeviceRemoveClick()
        {
            if (!Controller.ViewManager.MessageBox.ShowYesNo(
                ReaderDevicesSettingsLocalResources.ReaderDeviceRemoveConfirmation,
                ReaderDevicesSettingsLocalResources.ReaderDeviceRemoveConfirmationTitle))
            {
                return;
            }
            Events.OnReaderDeviceRemove(this, editModel);
            this.ClosePopup();
        }
    }
}
