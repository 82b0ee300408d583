/*
 * Mirrors an RMS marketing source that carries only a name. ConvertFrom reads the persisted fields
 * and the name. ConvertTo builds a fresh RMS object with the common persisted fields and writes
 * the name back, so a round trip keeps both.
 */
namespace Brarovo.CashServer.Data.Entities.CashServerEntities {
    using Brarovo.CashServer.Services.Data;
    using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
    using Brarovo.Framework.Data;

    using RmsMarketingSource = Brarovo.Data.MarketingSource;

    [ServerRootEntity]
    public sealed class MarketingSource : ServerEntity, IRmsAssignable<RmsMarketingSource>, IRmsCompatible<RmsMarketingSource>, IMarketingSource {
        private string name;

        public string Name => name;

        public void ConvertFrom(RmsMarketingSource source, IDeserializationContext cache) {
            ReadPersistedEntityFields(source);
            name = source.Name;
        }

        public RmsMarketingSource ConvertTo() {
            var marketingSource = this.CreatePersistedEntityWithCommonFields<RmsMarketingSource>();
            marketingSource.Name = Name;
            return marketingSource;
        }
    }
}
