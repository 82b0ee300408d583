/*
 * Describes a payment type entity with its name, kind, enable and visibility flags, change
 * display, linked discount type and external-processing flag, and serializes it by hand. The
 * private constructor forwards the stored Id to the Entity base and then reads the eight other
 * properties under the same keys GetObjectData writes.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.Data.Orders;
using IxteMexApiV6::IxteMex.Api.Data.Payments;
using IxteMexApiV6::IxteMex.Api.V6;
#region Using directives

using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data;
using IxteMex.Api.V6.Data.Orders;

#endregion

namespace IxteMex.Api.V6.Data.Payments
{
    [Serializable]
    internal sealed class PaymentType : Entity, IPaymentType, ISerializable
    {
		public PaymentType(Guid id)
            : base(id)
        {
        }

        public string Name { get; set; }

        public bool IsCombinable { get; set; }

        public PaymentTypeKind Kind { get; set; }

        public bool IsEnabled { get; set; }

        public bool IsHidden { get; set; }

        public bool CanDisplayChange { get; set; }

        /// <summary>
        /// Interface-typed, so the stored object must be serializable. Nothing here requires a
        /// value, and a null round-trips as null.
        /// </summary>
        public IDiscountType DiscountType { get; set; }

        public bool CanBeExternalProcessed { get; set; }

        private PaymentType(SerializationInfo info, StreamingContext context)
            : base(((Guid)(info.GetValue("Id", typeof(Guid)))))
        {
            Name = (string)info.GetValue("Name", typeof(string));
            IsCombinable = (bool)info.GetValue("IsCombinable", typeof(bool));
            // Reading fails if the key holds a value that cannot be cast to PaymentTypeKind.
            Kind = (PaymentTypeKind)info.GetValue("Kind", typeof(PaymentTypeKind));
            IsEnabled = (bool)info.GetValue("IsEnabled", typeof(bool));
            IsHidden = (bool)info.GetValue("IsHidden", typeof(bool));
            CanDisplayChange = (bool)info.GetValue("CanDisplayChange", typeof(bool));
            DiscountType = (IDiscountType)info.GetValue("DiscountType", typeof(IDiscountType));
            CanBeExternalProcessed = (bool)info.GetValue("CanBeExternalProcessed", typeof(bool));
        }

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");
			info.AddValue("Id", Id);
			info.AddValue("Name", Name);
			info.AddValue("IsCombinable", IsCombinable);
			// Kind is written as the enum itself, so the reader must unbox it to the same enum
			// type.
			info.AddValue("Kind", Kind);
			info.AddValue("IsEnabled", IsEnabled);
			info.AddValue("IsHidden", IsHidden);
			info.AddValue("CanDisplayChange", CanDisplayChange);
			info.AddValue("DiscountType", DiscountType);
			info.AddValue("CanBeExternalProcessed", CanBeExternalProcessed);
		}
    }
}
