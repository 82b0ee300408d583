/*
 * Describes a tax category by name and VAT percentage on an entity id. It is serialized through
 * ISerializable, with matching keys in GetObjectData and the private constructor.
 */
using IxteMex.Api.Data.Taxes;
using System;
using System.Runtime.Serialization;

namespace IxteMex.Api.V7Preview5.Data.Taxes
{
    /// <summary>
    /// Категория налога
    /// </summary>
    [Serializable]
    sealed class TaxCategory : IxteMex.Api.Data.Entity, ITaxCategory, ISerializable
    {
        public TaxCategory(Guid id)
            : base(id)
        {
        }

        #region TaxCategory

        public string Name { get; set; }

        /// <summary>
        /// Kept as decimal so percentages such as 18.0 or 10.0 keep their exact digits. There is no
        /// range check on store or restore, so any decimal value, including a negative one, passes
        /// through.
        /// </summary>
        public decimal VatPercent { get; set; }

        #endregion

        #region Serialization

        TaxCategory(SerializationInfo info, StreamingContext context)
            : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Name = (string)info.GetValue("Name", typeof(string));
            VatPercent = (decimal)info.GetValue("VatPercent", typeof(decimal));
        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException(nameof(info));
            }

            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
            info.AddValue("VatPercent", VatPercent);
        }

        #endregion
    }
}
