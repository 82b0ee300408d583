/*
 * Order journal record adding dish text, a nullable row count, a reason and a comment.
 */
using Brarovo.CashServer.Services.EventsJournal;

namespace Brarovo.CashServer.Services.EventsJournal
{
    public interface IDishesGroup : IOrdersGroup
    {
        string Dishes { get; }
        int? RowCount { get; }
        string Reason { get; }
        string Comment { get; }
    }
}
