extern alias IxteMexApiV10;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV10::IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.V10Preview2.Data.Assortment
{
    // The preview has no quick menu item classes of its own; these are V10's (Data/Assortment/QuickMenuItems.cs),
    // which OperationServiceInternal.MenusAndDeliveries builds for the quick menu pages.
    /// <summary>
    /// Holds one product reference. The Product key is the whole serialized form.
    /// </summary>
    [Serializable]
    internal sealed class QuickMenuProductItem : IQuickMenuProductItem, ISerializable
    {
        public QuickMenuProductItem()
        {
        }

        public IProduct Product { get; set; }

        private QuickMenuProductItem(SerializationInfo info, StreamingContext context)
        {
            Product = (IProduct) info.GetValue("Product", typeof(IProduct));
        }

        #region ISerializable Members

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException("info");

            info.AddValue("Product", Product);
        }

        #endregion
    }

    /// <summary>
    /// The group counterpart of QuickMenuProductItem, serialized under the ProductGroup key.
    /// </summary>
    [Serializable]
    internal sealed class QuickMenuProductGroupItem : IQuickMenuProductGroupItem, ISerializable
    {
        public QuickMenuProductGroupItem()
        {
        }

        public IProductGroup ProductGroup { get; set; }

        private QuickMenuProductGroupItem(SerializationInfo info, StreamingContext context)
        {
            ProductGroup = (IProductGroup) info.GetValue("ProductGroup", typeof(IProductGroup));
        }

        #region ISerializable Members

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException("info");

            info.AddValue("ProductGroup", ProductGroup);
        }

        #endregion
    }
}
