/*
 * Reservation timing defaults: a default reserve start and a table preparation time.
 */
using System;

namespace Brarovo.CashServer.Services
{
    public interface IReservesSettings
    {
        TimeSpan DefaultReserveStart { get; }
        TimeSpan TablePrepareTime { get; }
    }
}
