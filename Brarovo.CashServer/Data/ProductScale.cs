/*
 * Holds a product scale loaded from its Brarovo.Data counterpart. ConvertFrom copies the persisted
 * entity fields and the localised name, then resolves the default size through the deserialization
 * context into the server-side ProductSize. Name and DefaultSize are read-only views of those
 * fields.
 */
using Brarovo.CashServer.Data.Entities;
using Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Data
{
    [ServerRootEntity]
    public sealed class ProductScale : ServerEntity, IRmsAssignable<Brarovo.Data.ProductScale>, IProductScale
    {
        private LocalizableString name;
        public string Name => name.Value;
        
        private ProductSize defaultSize;
        public IProductSize DefaultSize => defaultSize;

        public void ConvertFrom(Brarovo.Data.ProductScale source, IDeserializationContext cache)
        {
            ReadPersistedEntityFields(source);
            name = LocalizableString.FromLocalizableValue(source.Name);
            defaultSize = cache.GetServerEntityForIfNotNull<ProductSize, Brarovo.Data.ProductSize>(source.DefaultProductSize);
        }
    }
}
