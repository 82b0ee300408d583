/*
 * Pairs a payment type with the string code a fiscal register uses for it, plus a flag marking the
 * default non-cash entry, and serializes the three values by hand. Unlike the entity classes here
 * it has no Id, so only its contents tell one mapping from another.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Device;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Payments;

namespace IxteMex.Api.V10Preview1.Data.Device
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    [Serializable]
    sealed class PaymentTypeToFiscalRegisterPaymentTypeId : IPaymentTypeToFiscalRegisterPaymentTypeId, ISerializable
    {
        /// <summary>
        /// Public parameterless constructor; callers build a mapping by setting the properties
        /// afterwards.
        /// </summary>
        public PaymentTypeToFiscalRegisterPaymentTypeId() {}
        
        public IPaymentType PaymentType { get; set; }

        public string FiscalRegisterPaymentTypeId { get; set; }

        public bool IsDefaultNonCash { get; set; }
        
        #region Serialization

        private PaymentTypeToFiscalRegisterPaymentTypeId(SerializationInfo info, StreamingContext context)
        {
            PaymentType = (IPaymentType)info.GetValue("PaymentType", typeof(IPaymentType));
            FiscalRegisterPaymentTypeId = (string)info.GetValue("FiscalRegisterPaymentTypeId", typeof(string));
            IsDefaultNonCash = (bool)info.GetValue("IsDefaultNonCash", typeof(bool));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException("info");

            // PaymentType is stored as a reference, so the payment type object is serialized
            // within the same graph.
            info.AddValue("PaymentType", PaymentType);
            info.AddValue("FiscalRegisterPaymentTypeId", FiscalRegisterPaymentTypeId);
            info.AddValue("IsDefaultNonCash", IsDefaultNonCash);
        }

        #endregion
    }
}
