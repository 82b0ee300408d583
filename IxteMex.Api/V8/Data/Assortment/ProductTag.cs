/*
 * Represents a product tag as an Id-keyed entity holding a value and an optional group, and
 * serializes it by hand. GetObjectData writes Id, Value and Group, and the private constructor
 * reads them back.
 */
extern alias IxteMexApiV8;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV8::IxteMex.Api.Attributes.JetBrains;
using IxteMexApiV8::IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.V8.Data.Assortment
{
    [Serializable]
    internal sealed class ProductTag : Api.Data.Entity, IProductTag, ISerializable
    {
        public ProductTag(Guid id) : base(id)
        {
        }

        [CanBeNull, ValidateObject(ValidateNullProperty = true)]
        public string Value { get; set; }

        /// <summary>
        /// Group is stored as an object reference, so the group is serialized with the tag; null
        /// stays null.
        /// </summary>
        [CanBeNull, ValidateObject(ValidateNullProperty = true)]
        public IProductTagGroup Group { get; set; }

        /// <summary>
        /// Reads Id in the base call so the entity has its identity before Value and Group are set.
        /// </summary>
        private ProductTag(SerializationInfo info, StreamingContext context) : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Value = (string) info.GetValue("Value", typeof(string));
            Group = (IProductTagGroup) info.GetValue("Group", typeof(IProductTagGroup));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException(nameof(info));
            info.AddValue("Id", Id);
            info.AddValue("Value", Value);
            info.AddValue("Group", Group);
        }
    }
}
