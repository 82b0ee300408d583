/*
 * Maps a V9 API cooking place type, passed in by the caller, to the server's own cooking place
 * type object by looking up its Id in ServiceFactory.Instance.ServerEntities. The two methods
 * differ only in how they treat a failed lookup: GetCookingPlaceTypeSource turns a null result
 * into EntityNotFoundException, and TryGetCookingPlaceTypeSource returns the null to its caller.
 * Both reject a null argument, and both write paired Start and End trace lines only when log4net
 * Trace is enabled.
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
        /// The Trace level is read once into enableFullLog, so both log lines and the Guid are
        /// skipped together when tracing is off. The same Guid appears in the Start and End lines,
        /// so the two can be matched in the log. The Start line runs before the null check and uses
        /// ?.Id, so a null argument is still logged before ArgumentNullException is thrown.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.ICookingPlaceType GetCookingPlaceTypeSource(IxteMexApiV9::IxteMex.Api.Data.Orders.ICookingPlaceType cookingPlaceType)
        {
            var enableFullLog = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            String requestGuid = enableFullLog ? Guid.NewGuid().ToString() : String.Empty;
            if (enableFullLog)
                Log.Trace($"Start method {nameof(GetCookingPlaceTypeSource)} from plugin “{plugin.Name}” with cookingPlaceType=\"{cookingPlaceType?.Id}\" ({requestGuid})");
            if (cookingPlaceType == null) throw new ArgumentNullException(nameof(cookingPlaceType));
            var cookingPlaceTypeSource = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ICookingPlaceType>(cookingPlaceType.Id);
            // A null from TryGet counts as not found. The exception names the V9 interface type
            // rather than the server type, and the End trace line is never written on this path.
            if (cookingPlaceTypeSource == null)
                throw new EntityNotFoundException(cookingPlaceType.Id, typeof(IxteMexApiV9::IxteMex.Api.Data.Orders.ICookingPlaceType));
            if (enableFullLog)
                Log.Trace($"End method {nameof(GetCookingPlaceTypeSource)} from plugin “{plugin.Name}” with {cookingPlaceTypeSource} ({requestGuid})");
            return cookingPlaceTypeSource;
        }

        /// <summary>
        /// Runs the same lookup without the not-found check, so callers must test the result for
        /// null themselves. A null argument still throws.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.ICookingPlaceType TryGetCookingPlaceTypeSource(IxteMexApiV9::IxteMex.Api.Data.Orders.ICookingPlaceType cookingPlaceType)
        {
            var enableFullLog = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            String requestGuid = enableFullLog ? Guid.NewGuid().ToString() : String.Empty;
            if (enableFullLog)
                Log.Trace($"Start method {nameof(TryGetCookingPlaceTypeSource)} from plugin “{plugin.Name}” with cookingPlaceType=\"{cookingPlaceType?.Id}\" ({requestGuid})");
            if (cookingPlaceType == null) throw new ArgumentNullException(nameof(cookingPlaceType));
            var cookingPlaceTypeSource = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ICookingPlaceType>(cookingPlaceType.Id);
            if (enableFullLog)
                Log.Trace($"End method {nameof(TryGetCookingPlaceTypeSource)} from plugin “{plugin.Name}” with {cookingPlaceTypeSource} ({requestGuid})");
            return cookingPlaceTypeSource;
        }
    }
}
