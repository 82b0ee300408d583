/*
 * Maps a payment type to the identifier a fiscal register uses for it, together with a
 * default-non-cash flag, and carries the pair through .NET runtime serialization. It does not
 * derive from Entity and has no Id. The public parameterless constructor builds an empty mapping,
 * and the private constructor restores only the three named values that GetObjectData writes.
 */
extern alias IxteMexApiV8;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

using IxteMexApiV8::IxteMex.Api.Data.Device;
using IxteMexApiV8::IxteMex.Api.Data.Payments;
using IxteMexApiV8::IxteMex.Api.Data.Security;

namespace IxteMex.Api.V8.Data.Device
{
    [Serializable]
    internal sealed class PaymentTypeToFiscalRegisterPaymentTypeId : IPaymentTypeToFiscalRegisterPaymentTypeId, ISerializable
    {
        public PaymentTypeToFiscalRegisterPaymentTypeId()
        {
        }

        public IPaymentType PaymentType { get; set; }

        public string FiscalRegisterPaymentTypeId { get; set; }

        public bool IsDefaultNonCash { get; set; }

        private PaymentTypeToFiscalRegisterPaymentTypeId(SerializationInfo info, StreamingContext context)
        {
            // PaymentType is stored as a reference, so its runtime type must be serializable too;
            // a null PaymentType comes back as null.
            PaymentType = (IPaymentType)info.GetValue("PaymentType", typeof(IPaymentType));
            FiscalRegisterPaymentTypeId = (string)info.GetValue("FiscalRegisterPaymentTypeId", typeof(string));
            IsDefaultNonCash = (bool)info.GetValue("IsDefaultNonCash", typeof(bool));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");
            info.AddValue("PaymentType", PaymentType);
            info.AddValue("FiscalRegisterPaymentTypeId", FiscalRegisterPaymentTypeId);
            info.AddValue("IsDefaultNonCash", IsDefaultNonCash);
        }
    }
}
