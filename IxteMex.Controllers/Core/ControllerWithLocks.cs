/*
 * Base for controllers that need a lock token. The constructor rejects null, so derived classes
 * can rely on LockedObjectsToken being set.
 */
using System;
using Brarovo.CashServer.Services.Data.LockInfo;

namespace IxteMex.Controllers.Core
{
    public abstract class ControllerWithLocks : Controller
    {
        protected ILockedObjectsToken LockedObjectsToken { get; private set; }

        protected ControllerWithLocks(ILockedObjectsToken lockedObjects)
        {
            if (lockedObjects == null)
                throw new ArgumentNullException("lockedObjects");
            LockedObjectsToken = lockedObjects;
        }
    }
}
