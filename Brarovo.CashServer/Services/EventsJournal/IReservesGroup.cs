/*
 * Reserve journal record with a nullable reserve id, guest count and auth id.
 */
using System;
using Brarovo.CashServer.Services.EventsJournal;

namespace Brarovo.CashServer.Services.EventsJournal
{
    public interface IReservesGroup : ICommonGroup
    {
        Guid? ReserveId { get;  }
        int? NumGuests { get; }
        Guid? Auth { get; }
    }
}
