/*
 * Converts a V9 removal type into the matching server-side IRemovalType, looking it up by Id in
 * ServiceFactory.Instance.ServerEntities. Both interfaces share the name IRemovalType, so each
 * reference is fully qualified to keep the two namespaces apart. The Get method throws
 * EntityNotFoundException on a missing entity and the TryGet method returns null instead. Both
 * validate the argument and trace entry and exit when Trace is on.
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
        /// On success it returns a non-null server removal type. A null argument throws
        /// ArgumentNullException after the Start trace line, and an unknown Id throws
        /// EntityNotFoundException before the End trace line.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IRemovalType GetRemovalTypeSource(IxteMexApiV9::IxteMex.Api.Data.Orders.IRemovalType removalType)
        {
            var enableFullLog = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            String requestGuid = enableFullLog ? Guid.NewGuid().ToString() : String.Empty;
            if (enableFullLog)
                Log.Trace($"Start method {nameof(GetRemovalTypeSource)} from plugin “{plugin.Name}” with removalType=\"{removalType?.Id}\" ({requestGuid})");
            if (removalType == null) throw new ArgumentNullException(nameof(removalType));
            var removalTypeSource = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRemovalType>(removalType.Id);
            // The exception is built with the V9 type, so the error describes what the plugin
            // passed in, not the server interface.
            if (removalTypeSource == null)
                throw new EntityNotFoundException(removalType.Id, typeof(IxteMexApiV9::IxteMex.Api.Data.Orders.IRemovalType));
            if (enableFullLog)
                Log.Trace($"End method {nameof(GetRemovalTypeSource)} from plugin “{plugin.Name}” with {removalTypeSource} ({requestGuid})");
            return removalTypeSource;
        }

        /// <summary>
        /// Same Id lookup, but a missing entity is returned as null, so the End trace line is
        /// reached whether or not a match exists.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IRemovalType TryGetRemovalTypeSource(IxteMexApiV9::IxteMex.Api.Data.Orders.IRemovalType removalType)
        {
            var enableFullLog = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            String requestGuid = enableFullLog ? Guid.NewGuid().ToString() : String.Empty;
            if (enableFullLog)
                Log.Trace($"Start method {nameof(TryGetRemovalTypeSource)} from plugin “{plugin.Name}” with removalType=\"{removalType?.Id}\" ({requestGuid})");
            if (removalType == null) throw new ArgumentNullException(nameof(removalType));
            var removalTypeSource = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRemovalType>(removalType.Id);
            if (enableFullLog)
                Log.Trace($"End method {nameof(TryGetRemovalTypeSource)} from plugin “{plugin.Name}” with {removalTypeSource} ({requestGuid})");
            return removalTypeSource;
        }
    }
}
