/*
 * Base contract for a settings step: Load and Save move its values to and from an ISettings
 * entity, and IsValidChanged sits alongside IsValid.
 */
using System;
using Brarovo.CashServer.Services.Data.Settings;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Settings
{
	public interface ISettingsStepModelBase
	{
		string Name { get; }

		string Hint { get; }

		bool IsValid { get; }

		bool IsEnabled { get; set; }

		void Load(ISettings settingsEntity);

		void Save(ISettings settingsEntity);

		event EventHandler IsValidChanged;
	}
}
