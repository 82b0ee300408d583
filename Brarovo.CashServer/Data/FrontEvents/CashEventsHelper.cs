/*
 * Records a balance-check failure for a cash session. One builder carries the user, the
 * difference, the register and the session's number and id, then saves the event.
 */
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;

namespace Brarovo.CashServer.Data.FrontEvents
{
    internal static class CashEventsHelper
    {
        private const string DemandBalanceCheckFailed = "demandBalanceCheckFailed";

        internal static void FireDemandBalanceCheckFailed(ICafeSession session, IUser user, decimal diff)
        {
            // The same user fills both the user and auth attributes, and diff is stored under sum.
            new UserEventBuilder(DemandBalanceCheckFailed)
                .SetAttribute("user", user)
                .SetAttribute("auth", user)
                .SetAttribute("sum", diff)
                .SetAttribute("cashRegister", session.CashRegister)
                .SetAttribute("session", session.Number)
                .SetAttribute("sessionId", session.Id)
                .SaveEvent();
        }
    }
}
