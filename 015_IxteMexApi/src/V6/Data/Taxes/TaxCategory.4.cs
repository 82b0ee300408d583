/*
 * Carries a tax category's name and VAT percentage as a serializable entity keyed by a Guid.
 * GetObjectData stores Id, Name and VatPercent under matching string keys, and the private
 * constructor reads the same keys to rebuild the object.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using IxteMex.Api.Data;
using IxteMexApiV6::IxteMex.Api.Data.Taxes;

namespace IxteMex.Api.V6.Data.Taxes
{
    /// <summary>
    /// Объект данных категории налога.
    /// </summary>
    [Serializable]
    internal sealed class TaxCategory : Entity, ITaxCategory
    {
        public TaxCategory(System.Guid id) : base(id)
        {
        }

        /// <see cref="ITaxCategory.Name"/>
        public string Name { get; set; }

        /// <see cref="ITaxCategory.VatPercent"/>
        public decimal VatPercent { get; set; }


        #region Implementation of ISerializable

        private TaxCategory(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base((System.Guid)info.GetValue("Id", typeof(System.Guid)))
        {
            Name = (System.String)info.GetValue("Name", typeof(System.String));
            // The rate is stored and read as a decimal, so a value such as 20.00 keeps its exact
            // digits and scale through the round trip.
            VatPercent = (System.Decimal)info.GetValue("VatPercent", typeof(System.Decimal));
        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            if (info == null) throw new System.ArgumentNullException("info");

            // These keys must match the ones read in the private constructor.
            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
            info.AddValue("VatPercent", VatPercent);
        }

        #endregion
    }
}
