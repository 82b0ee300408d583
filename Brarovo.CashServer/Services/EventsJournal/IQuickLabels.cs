/*
 * Additional-operations journal record with dish and room text and a nullable decimal row count.
 */
using Brarovo.CashServer.Services.EventsJournal;

namespace Brarovo.CashServer.Services.EventsJournal
{
    public interface IQuickLabels : IAdditionalOperations
    {
        string Dishes { get; }
        string Room { get; }
        decimal? RowCount { get; }
    }
}
