/*
 * Holds a product item category code as an Id-keyed entity. GetObjectData writes Id and Code, and
 * the private constructor reads them back, passing Id to the base entity first.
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
    internal sealed class ProductItemCategory : Api.Data.Entity, IxteMexApiV8::IxteMex.Api.Data.Assortment.IProductItemCategory, ISerializable
    {
        public ProductItemCategory(Guid id) : base(id)
        {
        }

        /// <summary>
        /// Code may be null; a null code is written and restored as null.
        /// </summary>
        [CanBeNull, ValidateObject(ValidateNullProperty = true)]
		public string Code { get; set; }
        
		private ProductItemCategory(SerializationInfo info, StreamingContext context) : base((Guid) info.GetValue("Id", typeof (Guid)))
        {
			Code = (string) info.GetValue("Code", typeof (string));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Throws ArgumentNullException for a null info before any value is added.
            if (info == null)
                throw new ArgumentNullException("info");
            info.AddValue("Id", Id);
			info.AddValue("Code", Code);
        }
    }
}
