/*
 * Resolves a V9 IDiscountType to the server-side IBaseDiscountType that has the same Id in
 * ServiceFactory.Instance.ServerEntities. There is a strict variant and a lenient one. The strict
 * variant throws EntityNotFoundException when nothing matches. The lenient one returns null
 * instead. Both throw on a null argument and emit Trace-level Start/End lines that share one
 * per-call Guid.
 */
extern alias IxteMexApiV9;
using log4net;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using Brarovo.Framework.Common.Log;
using System;

namespace IxteMex.Api.V9
{
    internal partial class OperationServiceInternal
    {
        /// <summary>
        /// Strict lookup. It returns a non-null IBaseDiscountType or throws. For example, an Id
        /// with no server entity leads to EntityNotFoundException carrying that Id and
        /// typeof(IDiscountType).
        /// </summary>
        internal IBaseDiscountType GetDiscountTypeSource(IDiscountType discountType)
        {
            var enableFullLog = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            String requestGuid = enableFullLog ? Guid.NewGuid().ToString() : String.Empty;
            if (enableFullLog)
                Log.Trace($"Start method {nameof(GetDiscountTypeSource)} from plugin “{plugin.Name}” with discountType=\"{discountType?.Id}\" ({requestGuid})");
            if (discountType == null) throw new ArgumentNullException(nameof(discountType));
            var discountTypeSource = ServiceFactory.Instance.ServerEntities.TryGet<IBaseDiscountType>(discountType.Id);
            // The result is requested as IBaseDiscountType, so the exception reports the API-side
            // IDiscountType, which is the type the caller knows.
            if (discountTypeSource == null)
                throw new EntityNotFoundException(discountType.Id, typeof(IDiscountType));
            if (enableFullLog)
                Log.Trace($"End method {nameof(GetDiscountTypeSource)} from plugin “{plugin.Name}” with {discountTypeSource} ({requestGuid})");
            return discountTypeSource;
        }

        /// <summary>
        /// Lenient lookup. An unmatched Id comes back as null and is also logged, as an empty
        /// value, in the End trace line.
        /// </summary>
        internal IBaseDiscountType TryGetDiscountTypeSource(IDiscountType discountType)
        {
            var enableFullLog = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            String requestGuid = enableFullLog ? Guid.NewGuid().ToString() : String.Empty;
            if (enableFullLog)
                Log.Trace($"Start method {nameof(TryGetDiscountTypeSource)} from plugin “{plugin.Name}” with discountType=\"{discountType?.Id}\" ({requestGuid})");
            if (discountType == null) throw new ArgumentNullException(nameof(discountType));
            var discountTypeSource = ServiceFactory.Instance.ServerEntities.TryGet<IBaseDiscountType>(discountType.Id);
            if (enableFullLog)
                Log.Trace($"End method {nameof(TryGetDiscountTypeSource)} from plugin “{plugin.Name}” with {discountTypeSource} ({requestGuid})");
            return discountTypeSource;
        }
    }
}
