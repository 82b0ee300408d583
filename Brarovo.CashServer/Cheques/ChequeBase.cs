/*
 * Base class giving derived cheques static access to the shared service factory.
 */
using Brarovo.CashServer.Services;

namespace Brarovo.CashServer.Cheques
{
	public abstract class ChequeBase
	{
		protected static IServiceFactory Services => ServiceFactory.Instance;
	}
}
