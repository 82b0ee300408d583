/*
 * Registers handlers for three screen operations. Each handler receives a callback and returns a
 * Task, and each registration returns an IDisposable.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;

namespace Brarovo.CashServer.Services.Api
{
    public interface IScreenToNavigate
    {
        string ToLogString();
    }

    public interface IScreenHandlers
    {
        /// <summary>
        /// The callback takes the order, the lock token and a progress-message action, and returns
        /// an IScreenToNavigate, whose ToLogString gives text for logs.
        /// </summary>
        IDisposable RegisterCurrentOrderEditHandler(Func<Func<IBaseOrderEntity, ILockedObjectsToken, Action<string>, IScreenToNavigate>,
            Task> handler);

        IDisposable RegisterCurrentPaymentScreenEditHandler(
            Func<Func<IBaseOrderEntity, PaymentScreenUpdatedContext, ILockedObjectsToken, Action<string>,
                    IReadOnlyCollection<(Guid paymentTypeId, decimal sum)>>,
                Task> handler);

        IDisposable RegisterTryExecuteUiOperationHandler(Func<Func<Action<string>, IScreenToNavigate>, Task> handler);
    }
}
