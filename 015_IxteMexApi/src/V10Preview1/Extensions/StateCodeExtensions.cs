using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using IxteMex.Localization.Resources;

namespace IxteMex.Api.V10Preview1.Extensions
{
    /// <summary>
    /// Maps device states to the internal state code and to a localized display name.
    /// </summary>
    internal static class StateCodeExtensions
    {
        /// <summary>
        /// Holds one entry per state listed in ConvertToBrarovo; a state added to one mapping but
        /// not here makes GetName throw KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<Api.Data.Device.State, string> StateCodes = new Dictionary<Api.Data.Device.State, string>
        {
            { Api.Data.Device.State.NoDevice, HardwareSetupLocalResources.DeviceStateErrorNoDevice },
            { Api.Data.Device.State.Added, HardwareSetupLocalResources.DeviceStateAdded },
            { Api.Data.Device.State.Stopped, HardwareSetupLocalResources.DeviceStateStopped },
            { Api.Data.Device.State.Starting, HardwareSetupLocalResources.DeviceStateStarting },
            { Api.Data.Device.State.Running, HardwareSetupLocalResources.DeviceStateRunning },
            { Api.Data.Device.State.Paused, HardwareSetupLocalResources.DeviceStatePaused },
            { Api.Data.Device.State.Stopping, HardwareSetupLocalResources.DeviceStateStopping },
            { Api.Data.Device.State.Shutdown, HardwareSetupLocalResources.DeviceStateShutdown },
            { Api.Data.Device.State.Setup, HardwareSetupLocalResources.DeviceStateSetup }
        };

        /// <summary>
        /// Maps each device state one-to-one by name; an undefined enum value, for example a cast
        /// integer, throws ArgumentOutOfRangeException.
        /// </summary>
        public static DeviceStateCode ConvertToBrarovo(this Api.Data.Device.State state)
        {
            switch (state)
            {
                case Api.Data.Device.State.NoDevice:
                    return DeviceStateCode.None;
                case Api.Data.Device.State.Added:
                    return DeviceStateCode.Added;
                case Api.Data.Device.State.Stopped:
                    return DeviceStateCode.Stopped;
                case Api.Data.Device.State.Starting:
                    return DeviceStateCode.Starting;
                case Api.Data.Device.State.Running:
                    return DeviceStateCode.Running;
                case Api.Data.Device.State.Paused:
                    return DeviceStateCode.Paused;
                case Api.Data.Device.State.Stopping:
                    return DeviceStateCode.Stopping;
                case Api.Data.Device.State.Shutdown:
                    return DeviceStateCode.Shutdown;
                case Api.Data.Device.State.Setup:
                    return DeviceStateCode.Setup;
                default:
                    throw new System.ArgumentOutOfRangeException(nameof(state));
            }
        }

        /// <summary>
        /// The name comes from localized resources, so it follows the current UI culture; a state
        /// missing from the table throws KeyNotFoundException.
        /// </summary>
        public static string GetName(this Api.Data.Device.State state) => StateCodes[state];
    }
}
