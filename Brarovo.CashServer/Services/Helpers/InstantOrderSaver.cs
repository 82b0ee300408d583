/*
 * An IOrderMultiSaver that batches nothing: each order passed to AddChanges is converted and saved
 * at once under the given lock token, leaving FlushUnsavedChanges nothing to do.
 */
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;

namespace Brarovo.CashServer.Services.Helpers
{
    public sealed class InstantOrderSaver : IOrderMultiSaver
    {
        public static readonly IOrderMultiSaver Instance = new InstantOrderSaver();

        private InstantOrderSaver()
        {
        }

        public void AddChanges(IBaseOrderBuilder order, ILockedObjectsToken token)
        {
            order.ToBaseOrder().Save(token);
        }

        public void FlushUnsavedChanges()
        {
        }
    }
}
