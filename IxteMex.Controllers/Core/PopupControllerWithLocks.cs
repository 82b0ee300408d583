/*
 * Popup controller base that carries a lock token, stored as passed with no null check. On
 * disposal it releases its lock holder after base disposal.
 */
using IxteMex.Controllers.Core.Interfaces;
using Brarovo.CashServer.Services.Data.LockInfo;

namespace IxteMex.Controllers.Core
{
    public abstract class PopupControllerWithLocks : PopupController
    {
        protected ILockedObjectsToken LockedObjectsToken { get; private set; }

        private ILockHolder LockHolder { get; set; }

        protected PopupControllerWithLocks(IPopup control, ILockedObjectsToken lockedObjects)
            : base(control)
        {
            LockedObjectsToken = lockedObjects;
        }

        protected override void DisposeCore()
        {
            base.DisposeCore();
            // LockHolder is cleared after disposal, so a repeated DisposeCore does not dispose it
            // twice.
            if (LockHolder != null)
            {
                LockHolder.Dispose();
                LockHolder = null;
            }
        }
    }
}
