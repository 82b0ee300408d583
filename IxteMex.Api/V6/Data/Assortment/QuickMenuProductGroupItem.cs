extern alias IxteMexApiV6;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

using IxteMexApiV6::IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.V6.Data.Assortment
{
    /// <summary>
    /// A quick-menu button that holds a product group reference (as V7's); V6's contract names it through
    /// IQuickMenuItem only. The ProductGroup object is serialized as part of this object's graph.
    /// </summary>
    [Serializable]
    internal sealed class QuickMenuProductGroupItem : IQuickMenuItem, ISerializable
    {
        public QuickMenuProductGroupItem()
        {
        }

        public IProductGroup ProductGroup { get; set; }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            info.AddValue("ProductGroup", ProductGroup);
        }

        private QuickMenuProductGroupItem(SerializationInfo info, StreamingContext context)
        {
            ProductGroup = (IProductGroup)info.GetValue("ProductGroup", typeof(IProductGroup));
        }
    }
}
