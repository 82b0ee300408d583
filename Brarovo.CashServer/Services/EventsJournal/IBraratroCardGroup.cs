/*
 * Event journal record that adds one free-text comment to the common group fields.
 */
using Brarovo.CashServer.Services.EventsJournal;

namespace Brarovo.CashServer.Services.EventsJournal
{
    public interface IBraratroCardGroup : ICommonGroup
    {
        string Comment { get; }
    }
}
