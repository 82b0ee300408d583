/*
 * Represents a product category that has only a name besides its inherited Id. It round-trips both
 * through ISerializable under the keys "Id" and "Name", and exposes the Id to the V9 IEntity
 * contract.
 */
extern alias IxteMexApiV9;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV9::IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.V9.Data.Assortment
{
    [Serializable]
    sealed class ProductCategory : IxteMex.Api.Data.Entity, IProductCategory, ISerializable, IxteMexApiV9::IxteMex.Api.Data.Common.IEntity
    {
        public ProductCategory(Guid id) : base(id) { }

        public string Name { get; set; }

        /// <summary>
        /// The Id is read in the base-constructor call, so the category is created with its stored
        /// identity before Name is set.
        /// </summary>
        ProductCategory(SerializationInfo info, StreamingContext context) : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Name = (string)info.GetValue("Name", typeof(string));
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
        }

        /// <summary>
        /// Explicit implementation that returns the inherited Id for callers holding the V9
        /// IEntity.
        /// </summary>
        Guid IxteMexApiV9::IxteMex.Api.Data.Common.IEntity.Id => Id;
    }
}
