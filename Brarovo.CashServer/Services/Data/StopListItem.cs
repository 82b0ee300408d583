/*
 * Record pairing an amount with its operation info, compared by value.
 */
using System.Diagnostics;

namespace Brarovo.CashServer.Services.Data
{
    [DebuggerDisplay("{Amount}, {OperationInfo?.Date}, {OperationInfo?.User}")]
    public record StopListItem(
        decimal Amount,
        IOperationInfo OperationInfo);
}
