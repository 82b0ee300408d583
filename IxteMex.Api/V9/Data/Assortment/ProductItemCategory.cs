/*
 * Represents a product item category carrying only a code and the inherited Id. It serializes both
 * under "Id" and "Code" and reads them back in the private constructor.
 */
extern alias IxteMexApiV9;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV9::IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.V9.Data.Assortment
{
    [Serializable]
    sealed class ProductItemCategory : IxteMex.Api.Data.Entity, IProductItemCategory, ISerializable, IxteMexApiV9::IxteMex.Api.Data.Common.IEntity
    {
        public ProductItemCategory(Guid id) : base(id) { }

        public string Code { get; set; }

        /// <summary>
        /// The Id is read in the base-constructor call, so the base entity is built with the stored
        /// identity before Code is assigned.
        /// </summary>
        ProductItemCategory(SerializationInfo info, StreamingContext context) : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Code = (string)info.GetValue("Code", typeof(string));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            info.AddValue("Id", Id);
            info.AddValue("Code", Code);
        }

        /// <summary>
        /// Returns the inherited Id for callers that reach this object through the V9 IEntity
        /// interface.
        /// </summary>
        Guid IxteMexApiV9::IxteMex.Api.Data.Common.IEntity.Id => Id;
    }
}
