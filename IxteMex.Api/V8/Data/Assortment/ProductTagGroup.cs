/*
 * Names a group of product tags as an Id-keyed entity. GetObjectData writes Id and Name, and the
 * private constructor reads them back, handing Id to the base entity first.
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
    internal sealed class ProductTagGroup : Api.Data.Entity, IProductTagGroup, ISerializable
    {
        public ProductTagGroup(Guid id) : base(id)
        {
        }

        /// <summary>
        /// Name may be null and round-trips as null.
        /// </summary>
        [CanBeNull, ValidateObject(ValidateNullProperty = true)]
        public string Name { get; set; }

        private ProductTagGroup(SerializationInfo info, StreamingContext context) : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Name = (string) info.GetValue("Name", typeof(string));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // A null info is rejected with ArgumentNullException before any value is written.
            if (info == null) throw new ArgumentNullException(nameof(info));
            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
        }
    }
}
