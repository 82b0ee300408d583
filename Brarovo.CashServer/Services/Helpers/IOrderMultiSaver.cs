/*
 * Contract that gathers order builder changes, each paired with a locked-objects token, and has a
 * separate call that flushes whatever is still unsaved.
 */
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Data;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Services.Helpers
{
    public interface IOrderMultiSaver
    {
        void AddChanges(IBaseOrderBuilder order, ILockedObjectsToken token);

        void FlushUnsavedChanges();
    }
}
