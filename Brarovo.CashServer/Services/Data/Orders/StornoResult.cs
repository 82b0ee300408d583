/*
 * Returns the outcome of a reversal: lock holders for the reversed order's builder and the new
 * order's builder, plus the agent posting result. All three are set once in the constructor.
 */
using Brarovo.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.EntityBuilders.Orders;

namespace Brarovo.CashServer.Services.Data.Orders
{
    public sealed class StornoResult
    {
        public StornoResult(ILockHolder<IBaseOrderBuilder> stornedOrder, ILockHolder<IBaseOrderBuilder> newOrder, AgentPostResult stornoResult)
        {
            StornedOrder = stornedOrder;
            NewOrder = newOrder;
            Result = stornoResult;
        }

        public ILockHolder<IBaseOrderBuilder> StornedOrder { get; }

        public ILockHolder<IBaseOrderBuilder> NewOrder { get; }

        public AgentPostResult Result { get; }
    }
}
