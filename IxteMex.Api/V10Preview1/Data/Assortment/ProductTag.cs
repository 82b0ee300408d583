/*
 * Holds a product tag entity: a Guid identity, a Value string and a link to its IProductTagGroup.
 * GetObjectData writes the Id and both properties under fixed keys, and a private constructor
 * reads them back, handing the Id to the Entity base.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;

namespace IxteMex.Api.V10Preview1.Data.Assortment
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    [Serializable]
    [IdProperty(nameof(Id))]
    internal sealed class ProductTag : Entity, IProductTag, ISerializable
    {
        public ProductTag(Guid id)
            : base(id)
        {
        }

        public string Value { get; set; }

        public IProductTagGroup Group { get; set; }

        private ProductTag(SerializationInfo info, StreamingContext context)
            : base((Guid) info.GetValue("Id", typeof(Guid)))
        {
            Value = (string) info.GetValue("Value", typeof(string));
            Group = (IProductTagGroup) info.GetValue("Group", typeof(IProductTagGroup));
        }

        #region ISerializable Members

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException("info");

            info.AddValue("Id", Id);
            info.AddValue("Value", Value);
            // The group is stored as an object reference, so serializing a tag also serializes its
            // group; a null group round-trips as null.
            info.AddValue("Group", Group);
        }

        #endregion
    }
}
