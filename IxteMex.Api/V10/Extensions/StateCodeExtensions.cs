/*
 * Maps the API device State to the server's device state code and to a localized display name,
 * using a switch for the first and a static lookup table for the second. Both cover the same nine
 * states.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using IxteMex.Api.Data.Device;
using IxteMex.Localization.Resources;
using ServerDeviceState = Brarovo.CashServer.Services.Data.DeviceStateCode;

namespace IxteMex.Api.V10.Extensions
{
    internal static class StateCodeExtensions
    {
        /// <summary>
        /// Most states map to the server value of the same name; NoDevice becomes Unknown, Added
        /// becomes New and Setup becomes RuntimeSetup. Any value outside the nine cases, such as an
        /// integer cast to State, throws ArgumentOutOfRangeException.
        /// </summary>
        public static ServerDeviceState ConvertToBrarovo(this State state)
        {
            switch (state)
            {
                case State.NoDevice:
                    return ServerDeviceState.Unknown;
                case State.Added:
                    return ServerDeviceState.New;
                case State.Stopped:
                    return ServerDeviceState.Stopped;
                case State.Starting:
                    return ServerDeviceState.Starting;
                case State.Running:
                    return ServerDeviceState.Running;
                case State.Paused:
                    return ServerDeviceState.Paused;
                case State.Stopping:
                    return ServerDeviceState.Stopping;
                case State.Shutdown:
                    return ServerDeviceState.Shutdown;
                case State.Setup:
                    return ServerDeviceState.RuntimeSetup;
                default:
                    throw new ArgumentOutOfRangeException(nameof(state));
            }
        }

        /// <summary>
        /// The resource strings are read once, when this static table is initialized, so GetName
        /// does not reflect later changes in what those resource properties return.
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

        /// <summary>
        /// Throws KeyNotFoundException for any state without an entry in StateCodes. Adding a State
        /// member needs an entry there and a case in ConvertToBrarovo.
        /// </summary>
        public static string GetName(this State state)
        {
            return StateCodes[state];
        }
    }
}
