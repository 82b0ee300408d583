/*
 * Represents a product scale with a name and a default size, on top of the inherited Id. Id, Name
 * and DefaultSize round-trip through ISerializable by key, and the default size is serialized
 * through its own GetObjectData as a nested object.
 */
extern alias IxteMexApiV9;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV9::IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.V9.Data.Assortment
{
    [Serializable]
    sealed class ProductScale : IxteMex.Api.Data.Entity, IProductScale, ISerializable, IxteMexApiV9::IxteMex.Api.Data.Common.IEntity
    {
        public ProductScale(Guid id) : base(id) { }

        public string Name { get; set; }

        public IProductSize DefaultSize { get; set; }

        /// <summary>
        /// Id is taken in the base-constructor call. DefaultSize comes back as whatever serialized
        /// object implements IProductSize, and a stored null stays null.
        /// </summary>
        ProductScale(SerializationInfo info, StreamingContext context) : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Name = (string)info.GetValue("Name", typeof(string));
            DefaultSize = (IProductSize)info.GetValue("DefaultSize", typeof(IProductSize));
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
            info.AddValue("DefaultSize", DefaultSize);
        }

        /// <summary>
        /// Forwards the V9 IEntity.Id to the inherited Id.
        /// </summary>
        Guid IxteMexApiV9::IxteMex.Api.Data.Common.IEntity.Id => Id;
    }
}
