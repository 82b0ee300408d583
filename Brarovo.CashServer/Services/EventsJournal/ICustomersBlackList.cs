/*
 * Journal record for a customer blacklist event: the customer, which is marked not-null, and the
 * reason as text.
 */
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.EventsJournal;
using Brarovo.Data;
using Brarovo.Framework.Data.Storable;
using JetBrains.Annotations;

namespace Brarovo.CashServer.Services.EventsJournal
{
    public interface ICustomersBlackList : ICommonGroup
    {
        [NotNull]
        Customer Customer { get; }
        string BlackListReason { get; }
    }
}
