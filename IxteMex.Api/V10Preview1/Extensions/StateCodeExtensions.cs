/*
 * Translates an API device State into the server's DeviceStateCode and into a localized display
 * name. The two lookups are kept separately. ConvertToBrarovo uses a switch that throws
 * ArgumentOutOfRangeException for any value it does not list, such as an integer cast to State.
 * GetName indexes a dictionary and throws KeyNotFoundException for a missing key. Most states map
 * to a code of the same name, but NoDevice becomes Unknown, Added becomes New and Setup becomes
 * RuntimeSetup.
 */
extern alias IxteMexApiV10Preview1;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using IxteMex.Localization.Resources;

namespace IxteMex.Api.V10Preview1.Extensions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    internal static class StateCodeExtensions
    {
        /// <summary>
        /// Holds one entry per state listed in ConvertToBrarovo; a state added to one mapping but
        /// not here makes GetName throw KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<IxteMexApiV10Preview1::IxteMex.Api.Data.Device.State, string> StateCodes = new Dictionary<IxteMexApiV10Preview1::IxteMex.Api.Data.Device.State, string>
        {
            { IxteMexApiV10Preview1::IxteMex.Api.Data.Device.State.NoDevice, HardwareSetupLocalResources.DeviceStateErrorNoDevice },
            { IxteMexApiV10Preview1::IxteMex.Api.Data.Device.State.Added, HardwareSetupLocalResources.DeviceStateAdded },
            { IxteMexApiV10Preview1::IxteMex.Api.Data.Device.State.Stopped, HardwareSetupLocalResources.DeviceStateStopped },
            { IxteMexApiV10Preview1::IxteMex.Api.Data.Device.State.Starting, HardwareSetupLocalResources.DeviceStateStarting },
            { IxteMexApiV10Preview1::IxteMex.Api.Data.Device.State.Running, HardwareSetupLocalResources.DeviceStateRunning },
            { IxteMexApiV10Preview1::IxteMex.Api.Data.Device.State.Paused, HardwareSetupLocalResources.DeviceStatePaused },
            { IxteMexApiV10Preview1::IxteMex.Api.Data.Device.State.Stopping, HardwareSetupLocalResources.DeviceStateStopping },
            { IxteMexApiV10Preview1::IxteMex.Api.Data.Device.State.Shutdown, HardwareSetupLocalResources.DeviceStateShutdown },
            { IxteMexApiV10Preview1::IxteMex.Api.Data.Device.State.Setup, HardwareSetupLocalResources.DeviceStateSetup }
        };

        /// <summary>
        /// Example: State.Setup returns DeviceStateCode.RuntimeSetup, while GetName returns the
        /// DeviceStateSetup resource text for the same state.
        /// </summary>
        public static DeviceStateCode ConvertToBrarovo(this IxteMexApiV10Preview1::IxteMex.Api.Data.Device.State state)
        {
            switch (state)
            {
                case IxteMexApiV10Preview1::IxteMex.Api.Data.Device.State.NoDevice:
                    return DeviceStateCode.Unknown;
                case IxteMexApiV10Preview1::IxteMex.Api.Data.Device.State.Added:
                    return DeviceStateCode.New;
                case IxteMexApiV10Preview1::IxteMex.Api.Data.Device.State.Stopped:
                    return DeviceStateCode.Stopped;
                case IxteMexApiV10Preview1::IxteMex.Api.Data.Device.State.Starting:
                    return DeviceStateCode.Starting;
                case IxteMexApiV10Preview1::IxteMex.Api.Data.Device.State.Running:
                    return DeviceStateCode.Running;
                case IxteMexApiV10Preview1::IxteMex.Api.Data.Device.State.Paused:
                    return DeviceStateCode.Paused;
                case IxteMexApiV10Preview1::IxteMex.Api.Data.Device.State.Stopping:
                    return DeviceStateCode.Stopping;
                case IxteMexApiV10Preview1::IxteMex.Api.Data.Device.State.Shutdown:
                    return DeviceStateCode.Shutdown;
                case IxteMexApiV10Preview1::IxteMex.Api.Data.Device.State.Setup:
                    return DeviceStateCode.RuntimeSetup;
                default:
                    throw new System.ArgumentOutOfRangeException(nameof(state));
            }
        }

        /// <summary>
        /// Plain dictionary indexer with no fallback, so an unmapped state throws
        /// KeyNotFoundException instead of returning a default name.
        /// </summary>
        public static string GetName(this IxteMexApiV10Preview1::IxteMex.Api.Data.Device.State state) => StateCodes[state];
    }
}
