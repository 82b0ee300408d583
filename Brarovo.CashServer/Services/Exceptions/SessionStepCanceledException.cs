/*
 * Unsealed BrarovoException built with no message and no arguments.
 */
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Services.Exceptions
{
    public class SessionStepCanceledException : BrarovoException
    {
        public SessionStepCanceledException()
        {
        }
    }
}
