/*
 * Pairs a payment type with a fiscal register payment type id and a default non-cash flag,
 * serialized by name through GetObjectData and read back by the private constructor. Unlike the
 * entity types beside it, it has no Id and no base class, so the parameterless constructor leaves
 * every property at its default.
 */
extern alias IxteMexApiV9;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV9::IxteMex.Api.Data.Device;
using IxteMexApiV9::IxteMex.Api.Data.Payments;

namespace IxteMex.Api.V9.Data.Device
{
    [Serializable]
    internal sealed class PaymentTypeToFiscalRegisterPaymentTypeId : IPaymentTypeToFiscalRegisterPaymentTypeId, ISerializable
    {
        /// <inheritdoc />
        public PaymentTypeToFiscalRegisterPaymentTypeId()
        {
        }

        /// <inheritdoc />
        public IPaymentType PaymentType { get; set; }

        /// <inheritdoc />
        public string FiscalRegisterPaymentTypeId { get; set; }

        /// <inheritdoc />
        public bool IsDefaultNonCash { get; set; }

        /// <summary>
        /// No base call is made here. The three keys written by GetObjectData are read back, and
        /// the payment type is restored as whatever object was stored, possibly null.
        /// </summary>
        private PaymentTypeToFiscalRegisterPaymentTypeId(SerializationInfo info, StreamingContext context)
        {
            PaymentType = (IPaymentType)info.GetValue("PaymentType", typeof(IPaymentType));
            FiscalRegisterPaymentTypeId = (string)info.GetValue("FiscalRegisterPaymentTypeId", typeof(string));
            IsDefaultNonCash = (bool)info.GetValue("IsDefaultNonCash", typeof(bool));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException(nameof(info));

            info.AddValue("PaymentType", PaymentType);
            info.AddValue("FiscalRegisterPaymentTypeId", FiscalRegisterPaymentTypeId);
            info.AddValue("IsDefaultNonCash", IsDefaultNonCash);
        }
    }
}
