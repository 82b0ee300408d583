/*
 * Resolves a V9 ICompoundItemTemplate to the server object stored under the same Id in
 * ServiceFactory.Instance.ServerEntities. That object is fetched as IModifierSchema, so the API
 * type and the server type here carry different names. The Get form throws EntityNotFoundException
 * when the lookup gives null, and the TryGet form returns that null. Both reject a null template
 * and write Trace Start/End lines tagged with one Guid per call.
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
    internal partial class OperationServiceInternal
    {
        /// <summary>
        /// Returns the IModifierSchema whose Id equals the template's Id. For example, a template
        /// whose Id has no modifier schema in ServerEntities raises EntityNotFoundException naming
        /// ICompoundItemTemplate.
        /// </summary>
        internal IModifierSchema GetCompoundItemTemplateSource(ICompoundItemTemplate compoundItemTemplate)
        {
            var enableFullLog = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            String requestGuid = enableFullLog ? Guid.NewGuid().ToString() : String.Empty;
            if (enableFullLog)
                Log.Trace($"Start method {nameof(GetCompoundItemTemplateSource)} from plugin “{plugin.Name}” with compoundItemTemplate=\"{compoundItemTemplate?.Id}\" ({requestGuid})");
            if (compoundItemTemplate == null) throw new ArgumentNullException(nameof(compoundItemTemplate));
            // The Id is reused unchanged: a template and its modifier schema are expected to share
            // one key in ServerEntities.
            var modifierSchemaSource = ServiceFactory.Instance.ServerEntities.TryGet<IModifierSchema>(compoundItemTemplate.Id);
            if (modifierSchemaSource == null)
                throw new EntityNotFoundException(compoundItemTemplate.Id, typeof(ICompoundItemTemplate));
            if (enableFullLog)
                Log.Trace($"End method {nameof(GetCompoundItemTemplateSource)} from plugin “{plugin.Name}” with {modifierSchemaSource} ({requestGuid})");
            return modifierSchemaSource;
        }

        /// <summary>
        /// Lenient form: null means that no modifier schema exists under that Id. The argument
        /// itself must still be non-null.
        /// </summary>
        internal IModifierSchema TryGetCompoundItemTemplateSource(ICompoundItemTemplate compoundItemTemplate)
        {
            var enableFullLog = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            String requestGuid = enableFullLog ? Guid.NewGuid().ToString() : String.Empty;
            if (enableFullLog)
                Log.Trace($"Start method {nameof(TryGetCompoundItemTemplateSource)} from plugin “{plugin.Name}” with compoundItemTemplate=\"{compoundItemTemplate?.Id}\" ({requestGuid})");
            if (compoundItemTemplate == null) throw new ArgumentNullException(nameof(compoundItemTemplate));
            var modifierSchemaSource = ServiceFactory.Instance.ServerEntities.TryGet<IModifierSchema>(compoundItemTemplate.Id);
            if (enableFullLog)
                Log.Trace($"End method {nameof(TryGetCompoundItemTemplateSource)} from plugin “{plugin.Name}” with {modifierSchemaSource} ({requestGuid})");
            return modifierSchemaSource;
        }
    }
}
