/*
 * Scheduled payment journal record that holds only the nullable id of a user.
 */
using System;
using Brarovo.CashServer.Services.EventsJournal;

namespace Brarovo.CashServer.Services.EventsJournal
{
    public interface IScheduledPaymentGroup: ICommonGroup
    {
        Guid? User { get; }
    }
}
