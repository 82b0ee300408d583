/*
 * Payment journal record adding only a nullable sum to the common fields.
 */
using Brarovo.CashServer.Services.EventsJournal;

namespace Brarovo.CashServer.Services.EventsJournal
{
    public interface IPaymentsGroup : ICommonGroup
    {
        decimal? Sum { get; }
    }
}
