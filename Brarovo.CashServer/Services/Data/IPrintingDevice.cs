/*
 * Agent device that hides ConvertTo with new so that it returns IPrinterDevice.
 */
using Brarovo.Data;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data
{
	public interface IPrintingDevice : IAgentDevice
	{
		new IPrinterDevice ConvertTo();
	}
}
