/*
 * Employee journal record adding a card number, a discount card type and an owner name, all as
 * text.
 */
using Brarovo.CashServer.Services.EventsJournal;

namespace Brarovo.CashServer.Services.EventsJournal
{
    public interface IGuestsGroup : IEmployeesGroup
    {
        string CardNumber { get; }
        string DiscountCardType { get; }
        string OwnerName { get; }
    }
}
