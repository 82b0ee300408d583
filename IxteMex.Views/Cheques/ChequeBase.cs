/*
 * Gives derived cheque classes static access to the shared service factory instance.
 */
using Brarovo.CashServer.Services;

namespace IxteMex.Views.Cheques
{
    public abstract class ChequeBase
    {
        protected static IServiceFactory Services
        {
            get { return ServiceFactory.Instance; }
        }
    }
}
