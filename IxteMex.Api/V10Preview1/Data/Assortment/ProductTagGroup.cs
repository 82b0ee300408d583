/*
 * Holds a named product tag group entity keyed by a Guid. GetObjectData writes the Id and Name,
 * and a private constructor reads that pair back.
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
    internal sealed class ProductTagGroup : Entity, IProductTagGroup, ISerializable
    {
        public ProductTagGroup(Guid id)
            : base(id)
        {
        }

        public string Name { get; set; }

        /// <summary>
        /// The Id is read inside the base-constructor call because the Guid reaches Entity through
        /// that constructor. A missing Id key makes GetValue throw before Name is read.
        /// </summary>
        private ProductTagGroup(SerializationInfo info, StreamingContext context)
            : base((Guid) info.GetValue("Id", typeof(Guid)))
        {
            Name = (string)info.GetValue("Name", typeof(string));
        }

        #region ISerializable Members

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException("info");

            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
        }

        #endregion
    }
}
