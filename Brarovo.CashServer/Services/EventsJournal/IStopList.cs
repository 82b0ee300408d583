/*
 * Stop-list journal record that adds one dish name to the additional-operation fields.
 */
using Brarovo.CashServer.Services.EventsJournal;

namespace Brarovo.CashServer.Services.EventsJournal
{
    public interface IStopList : IAdditionalOperations
    {
        string Dish { get; }
    }
}
