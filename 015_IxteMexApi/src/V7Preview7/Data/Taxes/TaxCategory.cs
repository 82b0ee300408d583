/*
 * Serializable tax category holding a name and a VAT percentage beside the Guid Id from the Entity
 * base; GetObjectData and the private constructor write and read the same three key names, with Id
 * passed straight to the base constructor.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data;

namespace IxteMex.Api.V7Preview7.Data.Taxes
{
    [Serializable]
    internal sealed class TaxCategory : Entity, IxteMex.Api.Data.Taxes.ITaxCategory
    {
        public TaxCategory(Guid id) : base(id)
        {}

        public string  Name                   { get; set; }

        public decimal VatPercent             { get; set; }

        #region ISerializable Members

        private TaxCategory(SerializationInfo info, StreamingContext context)
            : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Name                   = (string)info.GetValue("Name", typeof(string));
            // Stored as decimal, so the percentage comes back exactly, with no binary
            // floating-point rounding; a null Name round-trips as null.
            VatPercent             = (decimal)info.GetValue("VatPercent", typeof(decimal));
        }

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
