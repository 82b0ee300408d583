/*
 * Immutable stop-list entry recording an amount, the operation that produced it and the revision
 * number it belongs to.
 */
using System.Diagnostics.CodeAnalysis;

namespace Brarovo.CashServer.Services.Data
{
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class ChangedStopListItem
    {
        public ChangedStopListItem(decimal amount, IOperationInfo operationInfo, int revision)
        {
            Amount = amount;
            OperationInfo = operationInfo;
            Revision = revision;
        }

        public decimal Amount { get; }
        public IOperationInfo OperationInfo { get; }
        public int Revision { get; }
    }
}
