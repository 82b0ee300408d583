/*
 * Settable result of the closed-orders filter: whether the current group is chosen and which order
 * service type is chosen.
 */
using System.Diagnostics.CodeAnalysis;

namespace Brarovo.CashServer.Services.Data
{
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public sealed class ClosedOrdersFilterPopupResult
    {
        public bool IsCurrentGroup { get; set; }
        public OrderServiceTypes OrderType { get; set; }
    }
}
