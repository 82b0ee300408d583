/*
 * A tax category with a name and VAT percent. It serializes Id, Name and VatPercent by hand:
 * GetObjectData writes them and the private constructor reads them back by key.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data;
using IxteMexApiV6::IxteMex.Api.Data.Taxes;

namespace IxteMex.Api.V6.Data.Taxes
{
    [Serializable]
    internal sealed class TaxCategory : Entity, ITaxCategory
    {
        #region public functions

        public TaxCategory(Guid id) : base(id)
        {
        }

        public string Name { get; set; }
        public decimal VatPercent { get; set; }

        /// <summary>
        /// Reads the same three keys that GetObjectData writes. VatPercent is read back as decimal,
        /// so its exact value, including scale, survives the round trip.
        /// </summary>
        private TaxCategory(SerializationInfo info, StreamingContext context)
            : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Name = (string)info.GetValue("Name", typeof(string));
            VatPercent = (decimal)info.GetValue("VatPercent", typeof(decimal));
        }

        /// <summary>
        /// Requires the serialization-formatter permission from the immediate caller, as in the
        /// other serializable data classes.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
            info.AddValue("VatPercent", VatPercent);
        }

        #endregion

    }
}
