/*
 * Describes one product size as an Id-keyed entity with a display name, a kitchen name and a menu
 * index, and carries it through ISerializable. GetObjectData writes Id and the three properties,
 * and the private constructor reads the same keys.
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
    internal sealed class ProductSize : Api.Data.Entity, IProductSize, ISerializable
    {
        public ProductSize(Guid id) : base(id)
        {
        }

        [CanBeNull, ValidateObject(ValidateNullProperty = true)]
        public string Name { get; set; }
        
        [CanBeNull, ValidateObject(ValidateNullProperty = true)]
        public string KitchenName { get; set; }

        /// <summary>
        /// MenuIndex is a plain int with no range check here, and serialization copies it
        /// unchanged.
        /// </summary>
        public int MenuIndex { get; set; }

        /// <summary>
        /// GetValue throws when a key is missing, so every key written below must be present in the
        /// stream being read.
        /// </summary>
        private ProductSize(SerializationInfo info, StreamingContext context) : base((Guid) info.GetValue("Id", typeof (Guid)))
        {
            Name = (string) info.GetValue("Name", typeof (string));
            KitchenName = (string) info.GetValue("KitchenName", typeof (string));
            MenuIndex = (int) info.GetValue("MenuIndex", typeof (int));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)                throw new ArgumentNullException("info");
            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
            info.AddValue("KitchenName", KitchenName);
            info.AddValue("MenuIndex", MenuIndex);
        }
    }
}
