/*
 * Maps a V9 IPriceCategory to the server's IClientPriceCategory that has the same Id in
 * ServiceFactory.Instance.ServerEntities. GetPriceCategorySource guarantees a non-null result by
 * throwing EntityNotFoundException when the lookup returns nothing. TryGetPriceCategorySource
 * leaves that check to the caller. Both throw ArgumentNullException on null input and log
 * Start/End at Trace level.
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
        /// Strict lookup. The thrown EntityNotFoundException carries the requested Id and
        /// typeof(IPriceCategory), so the caller can see which category was unknown.
        /// </summary>
        internal IClientPriceCategory GetPriceCategorySource(IPriceCategory priceCategory)
        {
            var enableFullLog = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            String requestGuid = enableFullLog ? Guid.NewGuid().ToString() : String.Empty;
            if (enableFullLog)
                Log.Trace($"Start method {nameof(GetPriceCategorySource)} from plugin “{plugin.Name}” with priceCategory=\"{priceCategory?.Id}\" ({requestGuid})");
            if (priceCategory == null) throw new ArgumentNullException(nameof(priceCategory));
            // The result is requested as IClientPriceCategory. The Id must belong to an entity of
            // that type for the lookup to produce a result.
            var priceCategorySource = ServiceFactory.Instance.ServerEntities.TryGet<IClientPriceCategory>(priceCategory.Id);
            if (priceCategorySource == null)
                throw new EntityNotFoundException(priceCategory.Id, typeof(IPriceCategory));
            if (enableFullLog)
                Log.Trace($"End method {nameof(GetPriceCategorySource)} from plugin “{plugin.Name}” with {priceCategorySource} ({requestGuid})");
            return priceCategorySource;
        }

        /// <summary>
        /// Lenient lookup. It returns null rather than throwing when no price category matches.
        /// </summary>
        internal IClientPriceCategory TryGetPriceCategorySource(IPriceCategory priceCategory)
        {
            var enableFullLog = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            String requestGuid = enableFullLog ? Guid.NewGuid().ToString() : String.Empty;
            if (enableFullLog)
                Log.Trace($"Start method {nameof(TryGetPriceCategorySource)} from plugin “{plugin.Name}” with priceCategory=\"{priceCategory?.Id}\" ({requestGuid})");
            if (priceCategory == null) throw new ArgumentNullException(nameof(priceCategory));
            var priceCategorySource = ServiceFactory.Instance.ServerEntities.TryGet<IClientPriceCategory>(priceCategory.Id);
            if (enableFullLog)
                Log.Trace($"End method {nameof(TryGetPriceCategorySource)} from plugin “{plugin.Name}” with {priceCategorySource} ({requestGuid})");
            return priceCategorySource;
        }
    }
}
