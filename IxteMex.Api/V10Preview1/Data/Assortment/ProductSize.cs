/*
 * Represents a product size entity with a name, a kitchen name and a menu index, identified by the
 * Guid in the Entity base. GetObjectData writes Id, Name, KitchenName and MenuIndex. The private
 * constructor reads those keys back, handing the Id to the base constructor before the body
 * restores the rest.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Runtime.Serialization;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.V10Preview1.Data.Assortment
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    [Serializable]
    internal sealed class ProductSize : Api.Data.Entity, IProductSize, ISerializable
    {
        public ProductSize(Guid id)
            : base(id)
        {
        }

        #region IProductSize Members

        public string Name { get; set; }

        public string KitchenName { get; set; }

        public int MenuIndex { get; set; }

        #endregion

        #region ISerializable

        private ProductSize(SerializationInfo info, StreamingContext context)
            : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Name = (string)info.GetValue("Name", typeof(string));
            KitchenName = (string)info.GetValue("KitchenName", typeof(string));
            // MenuIndex is unboxed straight to int. GetObjectData always writes it, so a zero here
            // means it was zero when saved, not that it was missing.
            MenuIndex = (int)info.GetValue("MenuIndex", typeof(int));
        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
            info.AddValue("KitchenName", KitchenName);
            info.AddValue("MenuIndex", MenuIndex);
        }

        #endregion
    }
}
