/*
 * Journal record for discount events, adding a name to the common fields.
 */
using Brarovo.CashServer.Services.EventsJournal;

namespace Brarovo.CashServer.Services.EventsJournal
{
    public interface IDiscountGroup : ICommonGroup
    {
        string Name { get; }
    }
}
