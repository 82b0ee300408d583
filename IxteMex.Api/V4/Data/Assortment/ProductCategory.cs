extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using IxteMexApiV4::IxteMex.Api.V4.Data.Assortment;
namespace IxteMex.Api.V4.Data.Assortment
{
    using System;
    using System.Runtime.Serialization;
    using System.Security.Permissions;

    /// <summary>
    ///     Категория продуктов.
    /// </summary>
    [Serializable]
    internal sealed class ProductCategory : Api.Data.Entity, IProductCategory, ISerializable
    {
        public ProductCategory(Guid id) : base(id)
        {
        }

        public string Name { get; set; }

        private ProductCategory(SerializationInfo info, StreamingContext context) : base((Guid) info.GetValue("Id", typeof(Guid)))
        {
            Name = (string) info.GetValue("Name", typeof(string));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
        }
    }
}
