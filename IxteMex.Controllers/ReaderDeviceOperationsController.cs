/*
 * Keeps the reader-device settings in Services.Config.ReaderDevicesConfig in step with edit
 * models. POS and keyboard devices sit in two lists keyed by Id, and the waiter lock device sits
 * in a single slot. Add and edit route a model by IsPos first, then by DeviceType WaiterLockPort,
 * and send everything else to the keyboard path. Each path that changes the config ends with Save
 * followed by KeyboardInputService.Configurate on the same config object with true.
 */
using System;
using System.Linq;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using Brarovo.Framework.Common.CardProcessor;

namespace IxteMex.Controllers
{
	/// <summary>
	/// Контроллер операций с устройствами считывания
	/// </summary>
	public class ReaderDeviceOperationsController : OperationsController, IReaderDeviceOperationsController
	{
		#region Implemenation of IReaderDeviceOperationsController

		public void AddReaderDevice(IReaderDeviceEditModel readerDeviceEditModel)
		{
			// IsPos takes priority over DeviceType, so a POS model typed WaiterLockPort still goes
			// to the POS list, and any other non-POS type is treated as a keyboard device.
			if (readerDeviceEditModel.IsPos)
				AddPosReaderDevice(readerDeviceEditModel);
			else if (readerDeviceEditModel.DeviceType == ReaderDeviceType.WaiterLockPort)
				AddWaiterLockReaderDevice(readerDeviceEditModel);
			else
				AddKeyboardReaderDevice(readerDeviceEditModel);
		}

		public void EditReaderDevice(IReaderDeviceEditModel readerDeviceEditModel)
		{
			// Routing mirrors AddReaderDevice. If IsPos or DeviceType changed since the add, the
			// Single lookup on the POS or keyboard path finds nothing and throws.
			if (readerDeviceEditModel.IsPos)
				EditPosReaderDevice(readerDeviceEditModel);
			else if (readerDeviceEditModel.DeviceType == ReaderDeviceType.WaiterLockPort)
				EditWaiterLockReaderDevice(readerDeviceEditModel);
			else
				EditKeyboardReaderDevice(readerDeviceEditModel);
		}

		public void RemoveReaderDevice(IReaderDeviceEditModel readerDeviceEditModel)
		{
			var guidId = readerDeviceEditModel.Id;
			// Both lists are searched by the same Id, so the device is removed from whichever list
			// holds it. SingleOrDefault throws InvalidOperationException before anything is
			// removed if one list holds that Id twice.
			var device = Services.Config.ReaderDevicesConfig.PosDevices.SingleOrDefault(x => x.Id == guidId);
			var keyboardDevice = Services.Config.ReaderDevicesConfig.KeyboardDevices.SingleOrDefault(x => x.Id == guidId);
			if (device != null) Services.Config.ReaderDevicesConfig.PosDevices.Remove(device);
			if (keyboardDevice != null) Services.Config.ReaderDevicesConfig.KeyboardDevices.Remove(keyboardDevice);
		    // The waiter lock slot is cleared by the model's DeviceType, not by Id.
		    if (readerDeviceEditModel.DeviceType == ReaderDeviceType.WaiterLockPort)
		        Services.Config.ReaderDevicesConfig.WaiterLockDevice = null;
			// Save and reconfiguration run even when nothing matched.
			Services.Config.ReaderDevicesConfig.Save();
			Services.KeyboardInputService.Configurate(Services.Config.ReaderDevicesConfig, true);
		}

		#endregion

		private void AddPosReaderDevice(IReaderDeviceEditModel readerDeviceEditModel)
		{
			// An Id already in the POS list makes this a silent no-op, with no Save and no
			// reconfiguration. The keyboard list is not checked.
			if (Services.Config.ReaderDevicesConfig.PosDevices.Any(x => x.Id == readerDeviceEditModel.Id)) return;
			var posDevice = new PosReaderDevice
			{
				Id = readerDeviceEditModel.Id,
				Name = readerDeviceEditModel.Name,
				Type = readerDeviceEditModel.DeviceType,
				DeviceName = readerDeviceEditModel.ApplicationDevice.DeviceName,
				DeviceId = readerDeviceEditModel.ApplicationDevice.DeviceId,
				IsAutoSettings = false
			};
			Services.Config.ReaderDevicesConfig.PosDevices.Add(posDevice);
			Services.Config.ReaderDevicesConfig.Save();
			Services.KeyboardInputService.Configurate(Services.Config.ReaderDevicesConfig, true);
		}

		private void AddKeyboardReaderDevice(IReaderDeviceEditModel readerDeviceEditModel)
		{
			// The same duplicate rule applies, to the keyboard list only. Prefix and Suffix from
			// the model become MaskedPrefix and MaskedSuffix.
			if (Services.Config.ReaderDevicesConfig.KeyboardDevices.Any(x => x.Id == readerDeviceEditModel.Id)) return;
			var keyboardDevice = new KeyboardReaderDevice
			{
				Id = readerDeviceEditModel.Id,
				Name = readerDeviceEditModel.Name,
				Type = readerDeviceEditModel.DeviceType,
				DeviceName = readerDeviceEditModel.ApplicationDevice.DeviceName,
				DeviceId = readerDeviceEditModel.ApplicationDevice.DeviceId,
				SetupMethod = readerDeviceEditModel.SetupMethod,
				IntercharacterTimeout = readerDeviceEditModel.IntercharacterTimeout,
				Mask = readerDeviceEditModel.Mask,
				MaskedPrefix = readerDeviceEditModel.Prefix,
				MaskedSuffix = readerDeviceEditModel.Suffix,
				Regex = readerDeviceEditModel.Regex,
				CaseConversion = readerDeviceEditModel.CaseConversion,
				IsAutoSettings = false
			};
			Services.Config.ReaderDevicesConfig.KeyboardDevices.Add(keyboardDevice);
			Services.Config.ReaderDevicesConfig.Save();
			Services.KeyboardInputService.Configurate(Services.Config.ReaderDevicesConfig, true);
		}

		/// <summary>
		/// There is no duplicate check, because the config holds one waiter lock device and
		/// assigning it replaces whatever was set. Regex becomes the key-inserted pattern and
		/// RemoveRegex the key-removed pattern.
		/// </summary>
		private void AddWaiterLockReaderDevice(IReaderDeviceEditModel readerDeviceEditModel)
		{
			var waiterLockDevice = new WaiterLockDevice
			{
				Id = readerDeviceEditModel.Id,
				Name = readerDeviceEditModel.Name,
				Type = readerDeviceEditModel.DeviceType,
				DeviceName = readerDeviceEditModel.ApplicationDevice.DeviceName,
				DeviceId = readerDeviceEditModel.ApplicationDevice.DeviceId,
			    WaiterLockKeyInsertedPattern = readerDeviceEditModel.Regex,
                WaiterLockKeyRemovedPattern = readerDeviceEditModel.RemoveRegex,
				IsAutoSettings = false,
			};
		    Services.Config.ReaderDevicesConfig.WaiterLockDevice = waiterLockDevice;
		    Services.Config.ReaderDevicesConfig.Save();
			Services.KeyboardInputService.Configurate(Services.Config.ReaderDevicesConfig, true);
		}



		private void EditPosReaderDevice(IReaderDeviceEditModel readerDeviceEditModel)
		{
			// Single throws InvalidOperationException when no POS device, or more than one, has
			// this Id, and then nothing is changed, saved or reconfigured.
			var device = Services.Config.ReaderDevicesConfig.PosDevices.Single(x => x.Id == readerDeviceEditModel.Id);
			device.Name = readerDeviceEditModel.Name;
			device.DeviceName = readerDeviceEditModel.ApplicationDevice.DeviceName;
			device.DeviceId = readerDeviceEditModel.ApplicationDevice.DeviceId;
			device.Type = readerDeviceEditModel.DeviceType;
			device.IsAutoSettings = false;
			Services.Config.ReaderDevicesConfig.Save();
			Services.KeyboardInputService.Configurate(Services.Config.ReaderDevicesConfig, true);
		}

		private void EditKeyboardReaderDevice(IReaderDeviceEditModel readerDeviceEditModel)
		{
			var device = Services.Config.ReaderDevicesConfig.KeyboardDevices.Single(x => x.Id == readerDeviceEditModel.Id);
			device.DeviceName = readerDeviceEditModel.ApplicationDevice.DeviceName;
			device.DeviceId = readerDeviceEditModel.ApplicationDevice.DeviceId;
			device.Name = readerDeviceEditModel.Name;
			device.Type = readerDeviceEditModel.DeviceType;
			device.SetupMethod = readerDeviceEditModel.SetupMethod;
			device.IntercharacterTimeout = readerDeviceEditModel.IntercharacterTimeout;
			device.Mask = readerDeviceEditModel.Mask;
			device.MaskedPrefix = readerDeviceEditModel.Prefix;
			device.MaskedSuffix = readerDeviceEditModel.Suffix;
			device.Regex = readerDeviceEditModel.Regex;
			device.CaseConversion = readerDeviceEditModel.CaseConversion;
			device.IsAutoSettings = false;
			Services.Config.ReaderDevicesConfig.Save();
			Services.KeyboardInputService.Configurate(Services.Config.ReaderDevicesConfig, true);
		}

		private void EditWaiterLockReaderDevice(IReaderDeviceEditModel readerDeviceEditModel)
		{
		    // The single slot is edited without matching the model's Id. If the slot is null, the
		    // first assignment throws NullReferenceException.
		    var device = Services.Config.ReaderDevicesConfig.WaiterLockDevice;
            device.DeviceName = readerDeviceEditModel.ApplicationDevice.DeviceName;
			device.DeviceId = readerDeviceEditModel.ApplicationDevice.DeviceId;
			device.Name = readerDeviceEditModel.Name;
			// Type is fixed to WaiterLockPort here instead of being copied from the model.
			device.Type = ReaderDeviceType.WaiterLockPort;
		    device.WaiterLockKeyInsertedPattern = readerDeviceEditModel.Regex;
		    device.WaiterLockKeyRemovedPattern = readerDeviceEditModel.RemoveRegex;
			device.IsAutoSettings = false;
			Services.Config.ReaderDevicesConfig.Save();
			Services.KeyboardInputService.Configurate(Services.Config.ReaderDevicesConfig, true);
		}
	}
}
