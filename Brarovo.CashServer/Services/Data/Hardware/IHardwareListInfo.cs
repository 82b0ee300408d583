/*
 * Read-only list entry for hardware: a Guid id, agent driver and settings, name and model strings,
 * both kinds, and a running flag.
 */
using System;
using Brarovo.Data;

namespace Brarovo.CashServer.Services.Data.Hardware
{
	public interface IHardwareListInfo
	{
		Guid Id { get; }
		AgentDriver Driver { get; }
		DeviceSettings AgentSettings { get; }
		string Name { get; }
		string Model { get; }
		HardwareType Type { get; }
		DriverType DriverType { get; }
		bool IsRunning { get; }
	}
}
