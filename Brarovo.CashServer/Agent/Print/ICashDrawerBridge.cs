using Brarovo.CashServer.Services.Data;
using Brarovo.Data;

namespace Brarovo.CashServer.Agent.Print
{
    /// <summary>
    /// Основной интерфейс для отправки команд на денежные ящики в рамках
    /// единого интерфейса для вызова Front.Agent.
    /// </summary>
    public interface ICashDrawerBridge
    {
        /// <summary>
        /// Unlike the printer bridge, these take only the drawer and return an AgentPostResult.
        /// </summary>
        AgentPostResult OpenDrawer(ICashDrawer device);

        AgentPostResult CheckIsDrawerOpened(ICashDrawer device);
    }
}
