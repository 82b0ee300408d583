/*
 * Declares an event-journal group that adds a read-only Name to the common group fields.
 */
namespace Brarovo.CashServer.Services.EventsJournal {
    public interface IAccountingGroup : ICommonGroup {
        string Name { get; }
    }
}
