extern alias IxteMexApiV6;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

using IxteMexApiV6::IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.V6.Data.Assortment
{
    /// <summary>
    /// A quick-menu button that holds a product reference (as V7's); V6's contract names it through
    /// IQuickMenuItem only. The Product object is serialized as part of this object's graph.
    /// </summary>
    [Serializable]
    internal sealed class QuickMenuProductItem : IQuickMenuItem, ISerializable
    {
        public QuickMenuProductItem()
        {
        }

        public IProduct Product { get; set; }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            info.AddValue("Product", Product);
        }

        private QuickMenuProductItem(SerializationInfo info, StreamingContext context)
        {
            Product = (IProduct)info.GetValue("Product", typeof(IProduct));
        }
    }
}
