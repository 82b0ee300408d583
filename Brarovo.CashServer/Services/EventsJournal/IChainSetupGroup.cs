/*
 * Combines the back-office and common event-journal group contracts and adds a read-only Name.
 */
namespace Brarovo.CashServer.Services.EventsJournal {
    public interface IChainSetupGroup : IBackOfficeGroup, ICommonGroup {
        string Name { get; }
    }
}
