extern alias IxteMexApiV6;
#pragma warning disable 1591

using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data;
using IxteMexApiV6::IxteMex.Api.Data.Assortment;
using IxteMexApiV6::IxteMex.Api.Data.Common;

namespace IxteMex.Api.V6.Data.Assortment
{
    /// <summary>
    /// Size scale for a product, with an optional default size.
    /// </summary>
    [Serializable]
    internal sealed class ProductScale : Entity, IProductScale, ISerializable, IEntity
    {
        public ProductScale(Guid id) : base(id)
        {
        }

        public string Name { get; set; }

        public IProductSize DefaultSize { get; set; }

        /// <summary>
        /// The base constructor receives the Id first, read inside the base call.
        /// </summary>
        private ProductScale(SerializationInfo info, StreamingContext context)
            : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Name = (string)info.GetValue("Name", typeof(string));
            // DefaultSize may be null when the scale has no default.
            DefaultSize = (IProductSize) info.GetValue("DefaultSize", typeof(IProductSize));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException("info");
            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
            info.AddValue("DefaultSize", DefaultSize);
        }

        Guid IEntity.Id
        {
            get { return base.Id; }
        }
    }
}
