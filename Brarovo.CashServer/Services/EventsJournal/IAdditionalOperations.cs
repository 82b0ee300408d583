/*
 * Declares an event-journal group that adds a read-only UserName to the common group fields.
 */
namespace Brarovo.CashServer.Services.EventsJournal {
    public interface IAdditionalOperations : ICommonGroup {
        string UserName { get; }
    }
}
