/*
 * Serializable category entity carrying only a Guid id and a name. Product points to it through
 * its Category property, so a category is written inside a serialized Product. The private
 * constructor passes the stored "Id" to the base before reading "Name".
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
    internal sealed class ProductCategory : Entity, IProductCategory, ISerializable, IEntity
    {
        public ProductCategory(Guid id) : base(id)
        {
        }

        public string Name { get; set; }

        private ProductCategory(SerializationInfo info, StreamingContext context)
            : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Name = (string)info.GetValue("Name", typeof(string));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException("info");
            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
        }

        /// <summary>
        /// The explicit IEntity.Id forwards to base.Id, giving the interface the same identity the
        /// constructor received.
        /// </summary>
        Guid IEntity.Id
        {
            get { return base.Id; }
        }
    }
}
