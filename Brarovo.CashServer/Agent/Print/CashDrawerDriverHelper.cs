using Brarovo.CashServer.Agent.Print;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using System;

namespace Brarovo.CashServer.Agent.Print
{
    public static class CashDrawerDriverHelper
    {
        private static ICashDrawerBridge agentCashDrawerBridge;
        /// <summary>
        /// Lazily creates a single shared bridge; the check-then-assign is not locked, so
        /// concurrent first calls may each create one.
        /// </summary>
        private static ICashDrawerBridge GetCashDrawerBridge()
        {
            return agentCashDrawerBridge ?? (agentCashDrawerBridge = new AgentCashDrawerBridge());
        }

        /// <summary>
        /// Открыть денежный ящик
        /// самый полный способ открытия денежного ящика
        /// </summary>
        public static AgentPostResult OpenDrawer(ICashDrawer cashDrawer)
        {
            if (cashDrawer == null)
                throw new ArgumentNullException("cashDrawer");

            var bridge = GetCashDrawerBridge();
            return bridge.OpenDrawer(cashDrawer);
        }

        /// <summary>
        /// Выдает информацию о статусе денежного ящика
        /// самый полный способ информации о статусе денежного ящика
        /// </summary>
        public static AgentPostResult CheckIsDrawerOpened(ICashDrawer cashDrawer)
        {
            if (cashDrawer == null)
                throw new ArgumentNullException("cashDrawer");

            var bridge = GetCashDrawerBridge();
            return bridge.CheckIsDrawerOpened(cashDrawer);
        }
    }
}
