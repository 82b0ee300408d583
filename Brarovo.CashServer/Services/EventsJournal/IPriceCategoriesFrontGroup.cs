/*
 * Order journal record adding a price category and a card number as text.
 */
using Brarovo.CashServer.Services.EventsJournal;

namespace Brarovo.CashServer.Services.EventsJournal
{
    public interface IPriceCategoriesFrontGroup : IOrdersGroup
    {
        string PriceCategory { get; }
        string CardNumber { get; }
    }
}
