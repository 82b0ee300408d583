/*
 * Translates device states two ways: ConvertToBrarovo maps each of the nine handled State values
 * to the DeviceStateCode member of the same name, and GetName returns a display text taken from
 * the localization resources. Any other State value throws ArgumentOutOfRangeException in the
 * switch and KeyNotFoundException in the dictionary lookup.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;

using Brarovo.CashServer.Services.Data;

using IxteMexApiV9::IxteMex.Api.Data.Device;
using IxteMex.Localization.Resources;

namespace IxteMex.Api.V9.Extensions
{
	internal static partial class StateCodeExtensions
	{
		/// <summary>
		/// Filled once by the static constructor and only read afterwards.
		/// </summary>
		private static readonly Dictionary<State, string> StateCodes;

		public static DeviceStateCode ConvertToBrarovo(this State state)
		{
			switch (state)
			{
				case State.Registered:
					return DeviceStateCode.Registered;

				case State.Added:
					return DeviceStateCode.Added;

				case State.Stopped:
					return DeviceStateCode.Stopped;

				case State.Starting:
					return DeviceStateCode.Starting;

				case State.Running:
					return DeviceStateCode.Running;

				case State.Paused:
					return DeviceStateCode.Paused;

				case State.Stopping:
					return DeviceStateCode.Stopping;

				case State.Shutdown:
					return DeviceStateCode.Shutdown;

				case State.Setup:
					return DeviceStateCode.Setup;

				default:
					throw new ArgumentOutOfRangeException(nameof(state));
			}
		}

		public static string GetName(this State state)
		{
			return StateCodes[state];
		}

		/// <summary>
		/// Resource texts are read here once, when the type is first used, and every later GetName
		/// call returns those same strings.
		/// </summary>
		static StateCodeExtensions()
		{
			StateCodes = new Dictionary<State, string>
			{
				{ State.Registered, HardwareSetupLocalResources.DeviceStateErrorNoDevice },
				{ State.Added, HardwareSetupLocalResources.DeviceStateAdded },
				{ State.Stopped, HardwareSetupLocalResources.DeviceStateStopped },
				{ State.Starting, HardwareSetupLocalResources.DeviceStateStarting },
				{ State.Running, HardwareSetupLocalResources.DeviceStateRunning },
				{ State.Paused, HardwareSetupLocalResources.DeviceStatePaused },
				{ State.Stopping, HardwareSetupLocalResources.DeviceStateStopping },
				{ State.Shutdown, HardwareSetupLocalResources.DeviceStateShutdown },
				{ State.Setup, HardwareSetupLocalResources.DeviceStateSetup },
			};
		}
	}
}
