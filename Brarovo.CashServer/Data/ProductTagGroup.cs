/*
 * Holds a product tag group loaded from its Brarovo.Data counterpart. ConvertFrom copies the
 * persisted entity fields and the localised name, and Name exposes that name's value.
 */
using Brarovo.CashServer;
using Brarovo.CashServer.Data.Entities;
using Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Data
{
    [ServerRootEntity]
    public sealed class ProductTagGroup : ServerEntity, IRmsAssignable<Brarovo.Data.ProductTagGroup>, IProductTagGroup
    {
        private LocalizableString name;
        public string Name => name.Value;

        public void ConvertFrom(Brarovo.Data.ProductTagGroup source, IDeserializationContext cache)
        {
            ReadPersistedEntityFields(source);
            name = LocalizableString.FromLocalizableValue(source.Name);
        }
    }
}
