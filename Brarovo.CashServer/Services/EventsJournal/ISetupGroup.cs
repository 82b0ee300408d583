/*
 * Back-office setup journal record that holds a store name and a name.
 */
using Brarovo.CashServer.Services.EventsJournal;

namespace Brarovo.CashServer.Services.EventsJournal
{
    public interface ISetupGroup : IBackOfficeGroup
    {
        string StoreName { get; }
        string Name { get; }
    }
}
