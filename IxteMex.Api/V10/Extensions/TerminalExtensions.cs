using System;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Api.V10.Extensions
{
    internal static class TerminalExtensions
    {
        /// <summary>
        /// Возвращает связанный терминал для принтера или <c>null</c>, если не получилось найти.
        /// </summary>
        public static ITerminal TryGetRelatedTerminal(this IPrintingDevice printingDevice)
        {
            // An empty AgentId means the device has no agent, so no lookup is made. Otherwise the
            // first non-deleted terminal with the same agent is returned, which may be null.
            return printingDevice.AgentId != Guid.Empty
                ? ServiceFactory.Instance.ServerEntities
                    .GetAllNotDeleted<ITerminal>().FirstOrDefault(i => i.AgentId == printingDevice.AgentId)
                : null;
        }
    }
}
