/*
 * Holds a product item category's code on the cash server, copied from
 * Brarovo.Data.ProductItemCategory by ConvertFrom together with the persisted entity fields.
 */
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data
{
    /// <summary> Информация о категории товара </summary>
    [ServerRootEntity]
    public sealed class ProductItemCategory : ServerEntity, IRmsAssignable<Brarovo.Data.ProductItemCategory>, IProductItemCategory
    {
        private string code;
        
        /// <summary>
        /// Read-only from outside; it stays null until ConvertFrom sets it.
        /// </summary>
        public string Code
        {
            get { return code; }
        }

        public void ConvertFrom(Brarovo.Data.ProductItemCategory source, IDeserializationContext cache)
        {
            ReadPersistedEntityFields(source);
            code = source.Code;
        }
    }
}
