using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;

namespace Brarovo.CashServer.Agent.Print
{
    /// <summary>
    /// Driver helper that queries the fiscal register state for a given cash register and cashier.
    /// </summary>
    public interface IChequePrinterDriverHelperBase
    {
        /// <summary>
        /// Получить статус кассы (смены и документа).
        /// </summary>
        /// <param name="cashRegister">Касса, для которой необходимо выполнить данную операцию.</param>
        /// <param name="cashier">Пользователь, под которым необходимо выполнить данную операцию.</param>
        /// <param name="statusFields">Запрашиваемые поля.</param>
        /// <param name="skipAutorun">Не производить автозапуск переданных задач.</param>
        AgentPostResult GetCashRegisterStatus(ICashRegister cashRegister, IUser cashier, IReadOnlyCollection<CashRegisterStatusField> statusFields, bool skipAutorun = true);
    }
}
