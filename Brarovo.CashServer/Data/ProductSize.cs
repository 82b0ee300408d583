/*
 * Converts a product size in both directions. ConvertFrom takes the name, uses the short name as
 * the kitchen name, resolves the scale through the deserialization context and stores Priority as
 * Index. ConvertTo builds a new Brarovo.Data.ProductSize from these values. KitchenName falls back
 * to Name when the short name is empty.
 */
using Brarovo.CashServer;
using Brarovo.CashServer.Data.Entities;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;
using System;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Data
{
    [ServerRootEntity]
    public sealed class ProductSize : ServerEntity, IRmsAssignable<Brarovo.Data.ProductSize>, IRmsCompatible<Brarovo.Data.ProductSize>, IProductSize
    {
        private LocalizableString name;
        public string Name => name.Value;

        private LocalizableString kitchenName;
        public string KitchenName
        {
            get
            {
                // For example, a null or empty short name yields Name, while a short name such as
                // "S" is returned unchanged.
                var localName = kitchenName.Value;
                if (!localName.IsNullOrEmpty())
                {
                    return localName;
                }

                return Name;
            }
        }
        
        [DefaultType(typeof(ProductScale))]
        public IProductScale Scale { get; private set; }
        public int Index { get; private set; }

        public void ConvertFrom(Brarovo.Data.ProductSize source, IDeserializationContext cache)
        {
            ReadPersistedEntityFields(source);
            name = LocalizableString.FromLocalizableValue(source.Name);
            kitchenName = LocalizableString.FromLocalizableValue(source.ShortName);
            
            Scale = cache.GetServerEntityFor<ProductScale, Brarovo.Data.ProductScale>(source.ProductScale);
            Index = source.Priority;
        }

        /// <summary>
        /// Writes KitchenName rather than the raw short name, so an empty short name goes back out
        /// as the full name. Scale must already be set, because Scale.Id is read. The scale is
        /// rebuilt from only its Id and Name.
        /// </summary>
        public Brarovo.Data.ProductSize ConvertTo()
        {
            return new Brarovo.Data.ProductSize(Id, new LocalizableValue(Name), new Brarovo.Data.ProductScale(Scale.Id, new LocalizableValue(Scale.Name)), Index, new LocalizableValue(KitchenName));
        }
    }
}
