/*
 * Read-only summary of one device: its hardware kind, agent device, driver kind and a new-device
 * flag.
 */
using Brarovo.Data;

namespace Brarovo.CashServer.Services.Data.Hardware
{
	public interface IHardwareInfo
	{
		HardwareType Type { get; }
		AgentDevice Device { get; }
		DriverType DriverType { get; }
		bool IsNewDevice { get; }
	}
}
