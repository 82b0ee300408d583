/*
 * Base journal record for order events, with order number, sum, percent, order id, and waiter and
 * new waiter ids, all nullable.
 */
using System;
using Brarovo.CashServer.Services.EventsJournal;

namespace Brarovo.CashServer.Services.EventsJournal
{
    public interface IOrdersGroup : ICommonGroup
    {
        int? OrderNum { get; }
        decimal? Sum { get; }
        Guid? Waiter { get; }
        int? Percent { get; }
        Guid? NewWaiter { get; }
        Guid? OrderId { get; }
    }
}
