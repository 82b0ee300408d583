/*
 * Order journal record that adds the discount card type to the order fields.
 */
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.EventsJournal;
using Brarovo.Data;

namespace Brarovo.CashServer.Services.EventsJournal
{
    public interface IDiscountsFrontGroup : IOrdersGroup
    {
        DiscountCardType DiscountTypeId { get; }
    }
}
