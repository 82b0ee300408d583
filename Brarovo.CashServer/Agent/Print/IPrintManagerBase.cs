using System.Threading.Tasks;
using System.Xml.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;

namespace Brarovo.CashServer.Agent.Print
{
    /// <summary>
    /// Print manager entry point; one call can yield several agent results, hence the array.
    /// </summary>
    public interface IPrintManagerBase
    {
        /// <summary>
        /// Печать чека.
        /// </summary>
        /// <param name="cashRegister">Касса, на которой печатается чек.</param>
        /// <param name="chequeMarkup">ChequeMarkup чека.</param>
        /// <param name="waitForCompletion">Ожидать ли завершения печати.</param>
        /// <returns>Результат печати чека.</returns>
        Task<AgentPostResult[]> PrintReceiptCheque(ICashRegister cashRegister, XElement chequeMarkup, bool waitForCompletion = false);
    }
}
