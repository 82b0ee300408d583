/*
 * Back-office inventory journal record with a name, a path, a nullable success flag and a comment.
 */
using Brarovo.CashServer.Services.EventsJournal;

namespace Brarovo.CashServer.Services.EventsJournal
{
    public interface IInventoryGroup : IBackOfficeGroup
    {
        string Name { get; }
        string Path { get; }
        bool? Success { get; }
        string Comment { get; }
    }
}
