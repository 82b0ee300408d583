/*
 * Admin journal record for a hardware settings event, giving the server, device type, device model
 * and name as text.
 */
using Brarovo.CashServer.Services.EventsJournal;
using Brarovo.Data;

namespace Brarovo.CashServer.Services.EventsJournal
{
	// ReSharper disable InconsistentNaming

	public interface IHardwareSettingsGroup : IAdminGroup
    {
        string Server { get; }
		string DeviceType { get; }
        string DeviceModel { get; }
        string Name { get; }
    }

	// ReSharper restore InconsistentNaming
}
