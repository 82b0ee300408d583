/*
 * Lets plugins print a receipt cheque by passing the register, markup and wait flag straight to
 * PrintManager and returning its results.
 */
using System.Threading.Tasks;
using System.Xml.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;

namespace Brarovo.CashServer.Agent.Print
{
	/// <summary>
	/// Базовый класс для доступа из плагинов
	/// </summary>
	public class PrintManagerBase : IPrintManagerBase
	{
		public Task<AgentPostResult[]> PrintReceiptCheque(ICashRegister cashRegister, XElement chequeMarkup, bool waitForCompletion = false) =>
			PrintManager.PrintReceiptCheque(cashRegister, chequeMarkup, waitForCompletion);
	}
}
