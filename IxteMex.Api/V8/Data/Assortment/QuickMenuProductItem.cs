/*
 * Wraps one product as a quick-menu entry, the product counterpart of QuickMenuProductGroupItem,
 * and serializes that reference under the key "Product".
 */
extern alias IxteMexApiV8;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV8::IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.V8.Data.Assortment
{
    [Serializable]
    internal sealed class QuickMenuProductItem : IQuickMenuProductItem, ISerializable
    {
        public QuickMenuProductItem()
        {
        }

        public IProduct Product { get; set; }

        #region Serialize/deserialize

        /// <summary>
        /// The formatter runs this constructor. The key "Product" must match the one GetObjectData
        /// writes, or GetValue throws SerializationException.
        /// </summary>
        private QuickMenuProductItem(SerializationInfo info, StreamingContext context)
        {
            Product = (IProduct)info.GetValue("Product", typeof(IProduct));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // A null info is rejected with ArgumentNullException before any AddValue call is made.
            if (info == null)
            {
                throw new ArgumentNullException(nameof(info));
            }

            info.AddValue("Product", Product);
        }

        #endregion
    }
}
