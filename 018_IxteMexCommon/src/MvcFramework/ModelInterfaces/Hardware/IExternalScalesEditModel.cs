/*
 * Declares the contract for editing an external scales device: name, autorun, device record,
 * owning terminal and a list of custom settings. IsValidName and IsValidInput expose validation
 * state alongside Save.
 */
using System;
using System.Collections.Generic;
using Brarovo.Data;
using IxteMex.Common.MVCFramework.ModelInterfaces.Hardware.CustomSettings;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Hardware
{
	public interface IExternalScalesEditModel: IDisposable, IDeviceItemModel
	{
		string Name { get; set; }

		bool Autorun { get; set; }

		ScaleDevice Device { get; set; }

		List<CustomSetting> CustomSettings { get; set; }

		Terminal Terminal { get; set; }

		bool RemoveButtonVisible { get; set; }

		bool ChangeModelVisible { get; set; }

		bool IsValidName { get; }

		bool IsValidInput { get; }

		void Save();
	}
}
