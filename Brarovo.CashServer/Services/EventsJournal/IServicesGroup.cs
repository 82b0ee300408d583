/*
 * Order journal record for services, adding dish text and a comment.
 */
using Brarovo.CashServer.Services.EventsJournal;

namespace Brarovo.CashServer.Services.EventsJournal
{
    public interface IServicesGroup : IOrdersGroup
    {
        string Dishes { get; }
        string Comment { get; }
    }
}
