/*
 * Resolves V9 product tags and product tag groups to the server objects with the same Ids in
 * ServiceFactory.Instance.ServerEntities. The class declaration in this file carries sealed, the
 * base class and IOperationServiceInternal, and because the declarations are partial these apply
 * to the whole OperationServiceInternal class. Product tags are looked up only through
 * TryGetProductTagSource, which returns null on a miss. Product tag groups have both a throwing
 * and a null-returning form. Every method rejects a null argument and traces Start/End with a
 * per-call Guid when Trace is enabled.
 */
extern alias IxteMexApiV9;
using log4net;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using IxteMexApiV9::IxteMex.Api.Data.Assortment;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using Brarovo.Framework.Common.Log;
using System;

namespace IxteMex.Api.V9
{
    internal sealed partial class OperationServiceInternal : IxteMex.Api.Extensions.DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Returns the server IProductTag for the tag's Id. When no tag matches, the null is
        /// returned to the caller rather than raised as an error.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IProductTag TryGetProductTagSource(IxteMexApiV9::IxteMex.Api.Data.Assortment.IProductTag productTag)
        {
            var enableFullLog = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            String requestGuid = enableFullLog ? Guid.NewGuid().ToString() : String.Empty;
            if (enableFullLog)
                Log.Trace($"Start method {nameof(TryGetProductTagSource)} from plugin “{plugin.Name}” with productTag=\"{productTag?.Id}\" ({requestGuid})");
            // This check follows the Start trace line, so a null tag is still recorded, with an
            // empty Id, before the exception is thrown.
            if (productTag == null) throw new ArgumentNullException(nameof(productTag));
            var productTagSource = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductTag>(productTag.Id);
            if (enableFullLog)
                Log.Trace($"End method {nameof(TryGetProductTagSource)} from plugin “{plugin.Name}” with {productTagSource} ({requestGuid})");
            return productTagSource;
        }

        /// <summary>
        /// Strict group lookup. It either returns a non-null IProductTagGroup or throws
        /// EntityNotFoundException, and in that case the End trace line is skipped.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IProductTagGroup GetProductTagGroupSource(IxteMexApiV9::IxteMex.Api.Data.Assortment.IProductTagGroup productTagGroup)
        {
            var enableFullLog = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            String requestGuid = enableFullLog ? Guid.NewGuid().ToString() : String.Empty;
            if (enableFullLog)
                Log.Trace($"Start method {nameof(GetProductTagGroupSource)} from plugin “{plugin.Name}” with productTagGroup=\"{productTagGroup?.Id}\" ({requestGuid})");
            if (productTagGroup == null) throw new ArgumentNullException(nameof(productTagGroup));
            var productTagGroupSource = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductTagGroup>(productTagGroup.Id);
            if (productTagGroupSource == null)
                throw new EntityNotFoundException(productTagGroup.Id, typeof(IxteMexApiV9::IxteMex.Api.Data.Assortment.IProductTagGroup));
            if (enableFullLog)
                Log.Trace($"End method {nameof(GetProductTagGroupSource)} from plugin “{plugin.Name}” with {productTagGroupSource} ({requestGuid})");
            return productTagGroupSource;
        }

        /// <summary>
        /// Lenient group lookup. It has the same argument check and trace lines as
        /// GetProductTagGroupSource, but an unknown Id gives null.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IProductTagGroup TryGetProductTagGroupSource(IxteMexApiV9::IxteMex.Api.Data.Assortment.IProductTagGroup productTagGroup)
        {
            var enableFullLog = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            String requestGuid = enableFullLog ? Guid.NewGuid().ToString() : String.Empty;
            if (enableFullLog)
                Log.Trace($"Start method {nameof(TryGetProductTagGroupSource)} from plugin “{plugin.Name}” with productTagGroup=\"{productTagGroup?.Id}\" ({requestGuid})");
            if (productTagGroup == null) throw new ArgumentNullException(nameof(productTagGroup));
            var productTagGroupSource = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductTagGroup>(productTagGroup.Id);
            if (enableFullLog)
                Log.Trace($"End method {nameof(TryGetProductTagGroupSource)} from plugin “{plugin.Name}” with {productTagGroupSource} ({requestGuid})");
            return productTagGroupSource;
        }
    }
}
