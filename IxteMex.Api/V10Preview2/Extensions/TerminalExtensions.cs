/*
 * Finds the terminal that shares a printing device's agent.
 */
extern alias IxteMexApiV10;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Api.V10Preview2.Extensions
{
    using IxteMexApiV10::IxteMex.Api;
	static class TerminalExtensions
	{
		public static ITerminal TryGetRelatedTerminal(this IPrintingDevice printingDevice)
		{
			// An empty AgentId means no agent and gives null without a query. Otherwise the first
			// non-deleted terminal with a matching AgentId is returned, or null if there is none.
			return printingDevice.AgentId == System.Guid.Empty
				? null
				: ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<ITerminal>().FirstOrDefault(i => i.AgentId == printingDevice.AgentId);
		}
	}
}
