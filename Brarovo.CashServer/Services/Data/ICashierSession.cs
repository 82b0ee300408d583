/*
 * Exposes only the read-only start date of a cashier session.
 */
using System;

namespace Brarovo.CashServer.Services.Data
{
    public interface ICashierSession
    {
        DateTime StartedDate { get; }
    }
}
