extern alias IxteMexApiV9;
using System;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.Framework.Common;
using IxteMex.Api.Extensions;
using IxteMexApiV9::IxteMex.Api.V9;

namespace IxteMex.Api.V9 {

    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {

        static OperationServiceInternal() {
            #pragma warning disable 618
            // Obsolete factory call; warning 618 is suppressed only around this line.
            Log = LogFactory.Instance.GetLogger<OperationServiceInternal>();
            #pragma warning restore 618
        }

        #region Private Methods

        #region Utility Types

#if REPEAT_OF_OperationServiceInternal_UnreleasableLockHolder // a repeat: OperationServiceInternal.UnreleasableLockHolder is built in OperationServiceInternal.DonationsAndPastOrders.cs
        private sealed class UnreleasableLockHolder : ILockHolder, IDisposable {

            #region Constructors

            public UnreleasableLockHolder(ILockHolder underlyingLockHolder) {
                if(underlyingLockHolder == null)
                    throw new ArgumentNullException(nameof(underlyingLockHolder));
                // A wrapper around a failed lock would falsely report success, since IsSuccessLock
                // always returns true.
                if(!underlyingLockHolder.IsSuccessLock)
                    throw new ArgumentException("Cannot create unreleasable wrapper for unsuccessful lock holder.");
                // The token is captured once at construction; later changes to the underlying
                // holder are not seen.
                LockedObjects = underlyingLockHolder.LockedObjects;
            }

            #endregion

            #region IDisposable members

            /// <summary>
            /// Disposing deliberately does nothing, so the wrapped lock stays held; only the code
            /// that owns the underlying holder can release it.
            /// </summary>
            public void Dispose() { }

            #endregion

            #region ILockHolder members
            public bool IsSuccessLock => true;

            public ILockedObjectsToken LockedObjects { get; }

            #endregion

        }
#endif

        #endregion

        #endregion

    }

}
