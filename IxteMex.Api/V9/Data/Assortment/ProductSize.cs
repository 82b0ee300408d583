/*
 * Represents one size on a product scale: display name, kitchen name and menu position, plus the
 * inherited Id. All four values are written by GetObjectData and read back by the private
 * constructor under matching keys, so a ProductScale that references a size can restore it fully.
 */
extern alias IxteMexApiV9;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV9::IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.V9.Data.Assortment
{
    [Serializable]
    sealed class ProductSize : IxteMex.Api.Data.Entity, IProductSize, ISerializable, IxteMexApiV9::IxteMex.Api.Data.Common.IEntity
    {
        public ProductSize(Guid id) : base(id) { }

        public string Name { get; set; }

        public string KitchenName { get; set; }

        public int MenuIndex { get; set; }

        /// <summary>
        /// Id is read in the base-constructor call. MenuIndex is an int, so a payload without
        /// "MenuIndex" makes GetValue throw rather than give zero.
        /// </summary>
        ProductSize(SerializationInfo info, StreamingContext context) : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Name = (string)info.GetValue("Name", typeof(string));
            KitchenName = (string)info.GetValue("KitchenName", typeof(string));
            MenuIndex = (int)info.GetValue("MenuIndex", typeof(int));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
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

        /// <summary>
        /// Makes the inherited Id available through the V9 IEntity contract.
        /// </summary>
        Guid IxteMexApiV9::IxteMex.Api.Data.Common.IEntity.Id => Id;
    }
}
