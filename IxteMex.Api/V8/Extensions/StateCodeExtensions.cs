/*
 * Translates the public API device State enum into the server's DeviceStateCode and into a display
 * name taken from localization resources. ConvertToBrarovo maps each case with a switch, and
 * GetName looks the state up in a static dictionary. Both cover the same nine states, so a new
 * State value needs an entry in both places. A value outside those nine fails differently in each:
 * the switch throws ArgumentOutOfRangeException, and the dictionary indexer throws
 * KeyNotFoundException.
 */
extern alias IxteMexApiV8;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using IxteMexApiV8::IxteMex.Api.Data.Device;
using IxteMex.Localization.Resources;

namespace IxteMex.Api.V8.Extensions
{
    using System;

    /// <summary>
    /// Методы-расширения для <see cref="State"/>.
    /// </summary>
    internal static class StateCodeExtensions
    {
        /// <summary>
        /// Приводит состояния устройства к типу состояния устройства Кассового Сервера.
        /// </summary>
        /// <param name="state"> Состоние устройства. </param>
        /// <returns> Состояние устройства, используемого в Кассовом Сервере. </returns>
        public static DeviceStateCode ConvertToBrarovo(this State state)
        {
            // Most cases map to the member with the same name; only the three cases commented
            // below change name.
            switch (state)
            {
                // An API state of no device becomes the server's not-installed code.
                case State.NoDevice:
                    return DeviceStateCode.NotInstalled;
                // A device that has just been added is reported to the server as new.
                case State.Added:
                    return DeviceStateCode.New;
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
                // The API setup state becomes the server's runtime-setup code.
                case State.Setup:
                    return DeviceStateCode.RuntimeSetup;
                // Covers any State value not listed, including integers cast to the enum that name
                // no member.
                default:
                    throw new ArgumentOutOfRangeException(nameof(state));
            }
        }

        /// <summary>
        /// Возвращает имя состояния устройства.
        /// </summary>
        /// <param name="state"> Состояние устройства. </param>
        /// <returns> Имя состояния. </returns>
        public static string GetName(this State state)
        {
            // Uses the indexer rather than TryGetValue, so a state without an entry throws instead
            // of returning null.
            return StateCodes[state];
        }

        /// <summary>
        /// The resource strings are read once, when the type is first initialized, and later
        /// changes to what those resource properties return are not seen.
        /// </summary>
        private static readonly IReadOnlyDictionary<State, string> StateCodes = new Dictionary<State, string>
                                                                          {
                                                                              { State.NoDevice, HardwareSetupLocalResources.DeviceStateErrorNoDevice },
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
