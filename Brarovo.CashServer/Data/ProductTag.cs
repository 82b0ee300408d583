/*
 * Holds a product tag loaded from its Brarovo.Data counterpart. ConvertFrom copies the persisted
 * fields, resolves the tag's group through the deserialization context into the server-side
 * ProductTagGroup and reads the localised name, which Name then exposes.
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
    public sealed class ProductTag : ServerEntity, IRmsAssignable<Brarovo.Data.ProductTag>, IProductTag
    {
        private LocalizableString name;
        public string Name => name.Value;

        public IProductTagGroup ProductTagGroup { get; private set; }

        public void ConvertFrom(Brarovo.Data.ProductTag source, IDeserializationContext cache)
        {
            ReadPersistedEntityFields(source);
            ProductTagGroup = cache.GetServerEntityFor<ProductTagGroup, Brarovo.Data.ProductTagGroup>(source.ProductTagGroup);
            name = LocalizableString.FromLocalizableValue(source.Name);
        }
    }
}
