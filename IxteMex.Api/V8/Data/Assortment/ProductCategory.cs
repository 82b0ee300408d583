/*
 * Names a product category as an Id-keyed entity. GetObjectData writes Id and Name, and the
 * private constructor reads them back, passing Id to the base entity before setting Name.
 */
extern alias IxteMexApiV8;
#region Using directives

using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using JetBrains.Annotations;

#endregion

namespace IxteMex.Api.V8.Data.Assortment
{
    [Serializable]
    internal sealed class ProductCategory : Api.Data.Entity, IxteMexApiV8::IxteMex.Api.Data.Assortment.IProductCategory, ISerializable
    {
        public ProductCategory(Guid id): base(id)
        {
        }

        [CanBeNull, ValidateObject(ValidateNullProperty = true)]
        public string Name  { get; set; }

        private ProductCategory(SerializationInfo info, StreamingContext context) : base ((Guid) info.GetValue("Id", typeof (Guid)))
        {
            Name = (string) info.GetValue("Name", typeof (string));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // A null info is refused with ArgumentNullException before anything is added to it.
            if (info == null)
                throw new ArgumentNullException("info");
            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
        }
    }
}
