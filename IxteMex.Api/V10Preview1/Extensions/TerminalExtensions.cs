/*
 * Finds the non-deleted terminal that shares a printing device's AgentId, querying the global
 * ServiceFactory entities.
 */
extern alias IxteMexApiV10Preview1;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Api.V10Preview1.Extensions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    internal static class TerminalExtensions
    {
        /// <summary>
        /// Возвращает терминал, связанный с переданным выходным устройством
        /// </summary>
        public static ITerminal TryGetRelatedTerminal(this IPrintingDevice printingDevice)
        {
            // An empty AgentId means no agent is linked, so null is returned without a query. A
            // null printingDevice throws NullReferenceException here, and when several terminals
            // match, the first one returned by the query is used.
            if (printingDevice.AgentId != System.Guid.Empty)
            {
                return ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<ITerminal>().FirstOrDefault(i => i.AgentId == printingDevice.AgentId);
            }
            return null;
        }
    }
}
