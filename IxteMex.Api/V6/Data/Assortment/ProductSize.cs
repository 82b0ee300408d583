/*
 * Product-size entity behind IProductSize, serialized by hand. GetObjectData stores the inherited
 * Id, two names and a menu index under string keys, and the private constructor reads the same
 * keys back.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.Data.Assortment;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

using IxteMex.Api.Data;

namespace IxteMex.Api.V6.Data.Assortment
{
    [Serializable]
    internal sealed class ProductSize : Entity, IProductSize, ISerializable 
    {
        public ProductSize(Guid id) : base(id)
        {
        }

        public string Name { get; set; }

        public string KitchenName { get; set; }

        public int MenuIndex { get; set; }

        /// <summary>
        /// Id is read in the base call. The body then restores the two strings, either of which may
        /// be null, and the index.
        /// </summary>
        private ProductSize(SerializationInfo info, StreamingContext context) : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Name = (string)info.GetValue("Name", typeof(string));
            KitchenName = (string)info.GetValue("KitchenName", typeof(string));
            MenuIndex = (int)info.GetValue("MenuIndex", typeof(int));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException("info");

            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
            info.AddValue("KitchenName", KitchenName);
            // MenuIndex is written with no range check, so any int, including a negative one,
            // round-trips unchanged.
            info.AddValue("MenuIndex", MenuIndex);
        }
    }
}
