/*
 * Serializable size entity with a name, kitchen name and menu index, reachable from ProductScale
 * through DefaultSize. Its four keys, Id, Name, KitchenName and MenuIndex, are written by
 * GetObjectData and read by the private constructor. Renaming any key string breaks reading
 * streams that were already written.
 */
extern alias IxteMexApiV7;
#pragma warning disable 1591

using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data;
using IxteMexApiV7::IxteMex.Api.Data.Assortment;
using IxteMexApiV7::IxteMex.Api.Data.Common;

namespace IxteMex.Api.V7.Data.Assortment
{
    [Serializable]
    internal sealed class ProductSize : Entity, IProductSize, ISerializable, IEntity
    {
        public ProductSize(Guid id) : base(id)
        {
        }

        public string Name { get; set; }

        public string KitchenName { get; set; }

        public int MenuIndex { get; set; }

        private ProductSize(SerializationInfo info, StreamingContext context)
            : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Name = (string)info.GetValue("Name", typeof(string));
            KitchenName = (string)info.GetValue("KitchenName", typeof(string));
            MenuIndex = (int)info.GetValue("MenuIndex", typeof(int));
        }

        /// <summary>
        /// Adding a field takes one AddValue here and one GetValue with the same key in the
        /// constructor. AddValue rejects a duplicate name with SerializationException.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException("info");
            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
            info.AddValue("KitchenName", KitchenName);
            info.AddValue("MenuIndex", MenuIndex);
        }

        Guid IEntity.Id
        {
            get { return base.Id; }
        }
    }
}
