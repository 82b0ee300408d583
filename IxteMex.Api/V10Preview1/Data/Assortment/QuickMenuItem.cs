/*
 * Models a quick menu: a page with a name and a two-dimensional grid of IQuickMenuItem cells,
 * where a cell can be a single-product item or a product-group item. Each of the three classes
 * round-trips through a .NET formatter by writing its properties under fixed keys in GetObjectData
 * and reading them back in a private constructor. Serializing a page also serializes every
 * non-null item in its grid.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.V10Preview1.Data.Assortment
{
	using IxteMexApiV10Preview1::IxteMex.Api;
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

    [Serializable]
    internal sealed class QuickMenuPage : IQuickMenuPage, ISerializable
    {
        public QuickMenuPage()
        {
        }

        #region IQuickMenuPage Members

        public string Name { get; set; }

        /// <summary>
        /// A rectangular array: a 3 by 4 grid has 12 cells, and each cell may hold null or either
        /// item class. Its shape survives serialization because the whole array is stored as one
        /// object.
        /// </summary>
        public IQuickMenuItem[,] Items { get; set; }

        #endregion

        private QuickMenuPage(SerializationInfo info, StreamingContext context)
        {
            Name = (string) info.GetValue("Name", typeof(string));
            // The stored value is cast back to IQuickMenuItem[,], so it must be a two-dimensional
            // array of that element type; a null grid comes back as null.
            Items = (IQuickMenuItem[,]) info.GetValue("Items", typeof(IQuickMenuItem[,]));
        }

        #region ISerializable Members

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException("info");

            info.AddValue("Name", Name);
            info.AddValue("Items", Items);
        }

        #endregion
    }
}
