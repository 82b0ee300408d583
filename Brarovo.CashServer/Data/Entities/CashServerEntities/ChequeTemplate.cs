/*
 * Holds one cheque template received from the server: ConvertFrom copies the persisted entity
 * fields, then the template text and the engine version it targets. The setters are private, so
 * only ConvertFrom assigns them.
 */
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities
{
    [ServerRootEntity]
    // ReSharper disable once ClassNeverInstantiated.Local
    internal sealed class ChequeTemplate : ServerEntity, IRmsAssignable<Brarovo.Data.ChequeTemplate>, IChequeTemplate
    {
        public string Template { get; private set; }
        public int EngineVersion { get; private set; }

        public void ConvertFrom(Brarovo.Data.ChequeTemplate source, IDeserializationContext cache)
        {
            ReadPersistedEntityFields(source);
            Template = source.Template;
            EngineVersion = source.EngineVersion;
        }
    }
}
