/*
 * Builds a server-side corporation from its data-layer object. ConvertFrom first reads the
 * corporated base fields and the parent link, then builds LocalTaxSettings from the source's
 * settings, passing the same deserialization context on to it.
 */
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Common.Attributes;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;
using BrarovoData = Brarovo.Data;
using CashServerData = Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities
{
    [ServerRootEntity]
    public sealed class Corporation : CorporatedEntity, IRmsAssignable<BrarovoData.Corporation>, CashServerData.ICorporation
    {
        #region IRmsAssignable<Corporation> Members

        [DefaultType(typeof(LocalTaxSettings))] public CashServerData.ILocalTaxSettings LocalTaxSettings { get; private set; }

        public void ConvertFrom(BrarovoData.Corporation source, IDeserializationContext cache)
        {
            ReadCorporatedEntityFields(source, cache);
            // A new LocalTaxSettings is built on every conversion, and the shared cache is handed
            // down so anything it references resolves through the same context.
            LocalTaxSettings = new LocalTaxSettings(source.LocalTaxSettings, cache);
        }

        #endregion
    }
}
