/*
 * Builds an OperationInfo stamped with the local current time and the user of the current active
 * session. When no session is active, the user is null.
 */
using Brarovo.CashServer.Services;
using System;

namespace Brarovo.CashServer.Data
{
    public static class OperationDateWrapper
    {
        public static OperationInfo GetOpInfo()
        {
           return new OperationInfo(
                                    DateTime.Now,
                                    ServiceFactory.Instance.CurrentUser.ActiveSession != null
                                        ? ServiceFactory.Instance.CurrentUser.ActiveSession.User
                                        : null);
        }
    }
}
