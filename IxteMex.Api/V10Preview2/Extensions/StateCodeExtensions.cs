/*
 * Maps device State values to the device state codes of the other model and to localized display
 * names. ConvertToBrarovo uses a switch, and GetName uses a static table; both cover the same nine
 * states.
 */
extern alias IxteMexApiV10;
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using IxteMexApiV10::IxteMex.Api.Data.Device;
using IxteMex.Localization.Resources;

namespace IxteMex.Api.V10Preview2.Extensions
{
    using IxteMexApiV10::IxteMex.Api;
	static class StateCodeExtensions
	{
		/// <summary>
		/// The localized strings are read once, when the class is initialized, so later GetName
		/// calls return those same values.
		/// </summary>
		private static readonly Dictionary<State, string> StateCodes = new Dictionary<State, string>
		{
			{ State.NoDevice, HardwareSetupLocalResources.DeviceStateErrorNoDevice },
			{ State.Added, HardwareSetupLocalResources.DeviceStateAdded },
			{ State.Stopped, HardwareSetupLocalResources.DeviceStateStopped },
			{ State.Starting, HardwareSetupLocalResources.DeviceStateStarting },
			{ State.Running, HardwareSetupLocalResources.DeviceStateRunning },
			{ State.Paused, HardwareSetupLocalResources.DeviceStatePaused },
			{ State.Stopping, HardwareSetupLocalResources.DeviceStateStopping },
			{ State.Shutdown, HardwareSetupLocalResources.DeviceStateShutdown },
			{ State.Setup, HardwareSetupLocalResources.DeviceStateSetup }
		};

	    public static DeviceStateCode ConvertToBrarovo(this State state)
		{
			switch (state)
			{
				// NoDevice has no code of its own and becomes Unknown; every other listed state
				// keeps its name.
				case State.NoDevice:
					return DeviceStateCode.Unknown;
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
					// Any State value outside the nine cases, such as an undefined cast integer,
					// throws here.
					throw new ArgumentOutOfRangeException("state");
			}
		}

        public static string GetName(this State state)
        {
            // The dictionary indexer throws KeyNotFoundException for a state missing from the
            // table, so a new state must be added both here and in the switch.
            return StateCodes[state];
        }
    }
}
