/*
 * Defines a product scale as an Id-keyed entity with a name and an optional default size, and
 * serializes it by hand. GetObjectData writes Id, Name and DefaultSize, and the private
 * constructor reads those keys back.
 */
extern alias IxteMexApiV8;
#region Using directives

using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV8::IxteMex.Api.Attributes.JetBrains;
using IxteMexApiV8::IxteMex.Api.Data.Assortment;

#endregion

namespace IxteMex.Api.V8.Data.Assortment
{
    [Serializable]
    internal sealed class ProductScale : Api.Data.Entity, IProductScale, ISerializable
    {
        public ProductScale(Guid id) : base(id)
        {
        }

        [CanBeNull, ValidateObject(ValidateNullProperty = true)]
        public string Name { get; set; }

        /// <summary>
        /// DefaultSize is stored as an object reference, so the referenced size is serialized with
        /// the scale and restored as its own object; null stays null.
        /// </summary>
        [CanBeNull, ValidateObject(ValidateNullProperty = true)]
        public IProductSize DefaultSize { get; set; }

        /// <summary>
        /// Id is read in the base call, ahead of the properties.
        /// </summary>
        private ProductScale(SerializationInfo info, StreamingContext context) : base((Guid) info.GetValue("Id", typeof (Guid)))
        {
            Name = (string) info.GetValue("Name", typeof (string));
            DefaultSize = (IProductSize) info.GetValue("DefaultSize", typeof (IProductSize));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)                throw new ArgumentNullException("info");
            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
            info.AddValue("DefaultSize", DefaultSize);
        }
    }
}
