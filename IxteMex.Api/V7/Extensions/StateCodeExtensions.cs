/*
 * Converts V7 API device states to server state codes and to localized display names. Both members
 * cover the same nine states, one through a switch and one through a lookup table. They fail
 * differently: an unlisted state throws ArgumentOutOfRangeException from ConvertToBrarovo and
 * KeyNotFoundException from GetName.
 */
extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using DeviceState = IxteMexApiV7::IxteMex.Api.Data.Device.State;
using HardwareSetupLocalResources = IxteMex.Localization.Resources.HardwareSetupLocalResources;

// ReSharper disable once CheckNamespace
namespace IxteMex.Api.V7.Extensions
{
  internal static class StateCodeExtensions
  {
    /// <summary>
    /// The resource strings are read once, when the class is first initialized, so the names
    /// returned later keep whatever values the properties gave at that moment.
    /// </summary>
    private static readonly Dictionary<DeviceState, string> StateCodes = new Dictionary<DeviceState, string>
    {
      {DeviceState.NoDevice, HardwareSetupLocalResources.DeviceStateErrorNoDevice},
      {DeviceState.Added, HardwareSetupLocalResources.DeviceStateAdded},
      {DeviceState.Stopped, HardwareSetupLocalResources.DeviceStateStopped},
      {DeviceState.Starting, HardwareSetupLocalResources.DeviceStateStarting},
      {DeviceState.Running, HardwareSetupLocalResources.DeviceStateRunning},
      {DeviceState.Paused, HardwareSetupLocalResources.DeviceStatePaused},
      {DeviceState.Stopping, HardwareSetupLocalResources.DeviceStateStopping},
      {DeviceState.Shutdown, HardwareSetupLocalResources.DeviceStateShutdown},
      {DeviceState.Setup, HardwareSetupLocalResources.DeviceStateSetup}
    };

    /// <summary>
    /// Each API device state maps to the server state code of the same meaning; values outside the
    /// listed states throw.
    /// </summary>
    public static DeviceStateCode ConvertToBrarovo(this DeviceState state)
    {
      DeviceStateCode code;
      switch(state)
      {
        // Three states change name on the server side: NoDevice becomes NotInstalled, Added
        // becomes New, and Setup further below becomes RuntimeSetup. The rest keep their names.
        case DeviceState.NoDevice:
          code = DeviceStateCode.NotInstalled;
          break;
        case DeviceState.Added:
          code = DeviceStateCode.New;
          break;
        case DeviceState.Stopped:
          code = DeviceStateCode.Stopped;
          break;
        case DeviceState.Starting:
          code = DeviceStateCode.Starting;
          break;
        case DeviceState.Running:
          code = DeviceStateCode.Running;
          break;
        case DeviceState.Paused:
          code = DeviceStateCode.Paused;
          break;
        case DeviceState.Stopping:
          code = DeviceStateCode.Stopping;
          break;
        case DeviceState.Shutdown:
          code = DeviceStateCode.Shutdown;
          break;
        case DeviceState.Setup:
          code = DeviceStateCode.RuntimeSetup;
          break;
        default:
          throw new ArgumentOutOfRangeException(nameof(state));
      }
      return code;
    }

    /// <summary>
    /// Pairs with ConvertToBrarovo when a caller needs both the server code and a readable label
    /// for the same state.
    /// </summary>
    public static string GetName(this DeviceState state) { return StateCodes[state]; }
  }
}
