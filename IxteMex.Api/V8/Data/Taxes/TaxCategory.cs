/*
 * Holds a tax category's name, VAT percent and IsCalculated flag under its Entity Id, and carries
 * them through .NET runtime serialization. The private constructor reads back the same four keys
 * that GetObjectData writes, and the key strings must match exactly on both sides.
 */
extern alias IxteMexApiV8;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

using IxteMex.Api.Data;
using IxteMexApiV8::IxteMex.Api.Data.Taxes;

namespace IxteMex.Api.V8.Data.Taxes
{
    [Serializable]
    internal sealed class TaxCategory : Entity, ITaxCategory, ISerializable
    {
        public TaxCategory(Guid id) : base(id) {}

        public string Name { get; set; }

        public decimal VatPercent { get; set; }

        public bool IsCalculated { get; set; }

        #region Serialization

        private TaxCategory(SerializationInfo info, StreamingContext context) : base((Guid) info.GetValue("Id", typeof (Guid)))
        {
            Name = (string) info.GetValue("Name", typeof (string));
            // VatPercent is stored as a decimal and read back exactly, with no floating-point
            // rounding.
            VatPercent = (decimal) info.GetValue("VatPercent", typeof (decimal));
            IsCalculated = (bool) info.GetValue("IsCalculated", typeof (bool));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // A null info is rejected before any value is added.
            if (info == null)
                throw new ArgumentNullException("info");
            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
            info.AddValue("VatPercent", VatPercent);
            info.AddValue("IsCalculated", IsCalculated);
        }

        #endregion // ==== Serialization ============================================================================================================================
    }
}
