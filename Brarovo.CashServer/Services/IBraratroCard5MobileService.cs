/*
 * Declares an enabled flag, a cheque callback for an order, and string-to-string request
 * processing, with IInitable initialization and disposal.
 */
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;

namespace Brarovo.CashServer.Services
{
	public interface IBraratroCard5MobileService : IInitable, System.IDisposable
	{
		bool IsEnabled { get; }

		ChequeExtensions OnBillChequePrinted(IBaseOrder order);

		string Process(string requestMessage);
	}
}
