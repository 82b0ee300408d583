/*
 * Returns a device's character count when it is a cash register, otherwise null.
 */
using Brarovo.CashServer.Data;

namespace Brarovo.CashServer.Agent
{
	public static class AgentDeviceHelper
	{
		public static int? GetCashRegisterCharCount(this PrintingAgentDevice device) => (device as CashRegister)?.CharCount;
	}
}
