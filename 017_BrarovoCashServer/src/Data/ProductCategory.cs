/*
 * Keeps a product category's name on the cash server; ConvertFrom reads it from
 * Brarovo.Data.ProductCategory, and the explicit ConvertTo builds a new one from the common
 * persisted fields and the name.
 */
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data
{
    /// <summary> Информация о родительской категории товаров </summary>
    [ServerRootEntity]
    public sealed class ProductCategory : ServerEntity, IRmsAssignable<Brarovo.Data.ProductCategory>, IRmsCompatible<Brarovo.Data.ProductCategory>, IProductCategory
    {
        private LocalizableString name;

        public string Name
        {
            get { return name.Value; }
        }

        Brarovo.Data.ProductCategory IRmsCompatible<Brarovo.Data.ProductCategory>.ConvertTo()
        {
            // The shared helper fills the common persisted fields first; only Name is set after
            // that, wrapped in a new LocalizableValue made from the plain string.
            var result = this.CreatePersistedEntityWithCommonFields<Brarovo.Data.ProductCategory>();
            result.Name = new LocalizableValue(Name);
            return result;
        }

        public void ConvertFrom(Brarovo.Data.ProductCategory source, IDeserializationContext cache)
        {
            ReadPersistedEntityFields(source);
            name = LocalizableString.FromLocalizableValue(source.Name);
        }
    }
}
