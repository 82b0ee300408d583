/*
 * Holds a payment type's name, kind and linked discount type, plus its flags on combining,
 * printing, discount handling, visibility, change display, external processing and cash drawer
 * opening, and carries them through .NET runtime serialization. The private constructor reads
 * back, by key, each value that GetObjectData writes. Keys are matched by name, so their order is
 * free, but their spelling must agree on both sides.
 */
extern alias IxteMexApiV8;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

using IxteMex.Api.Data;
using IxteMexApiV8::IxteMex.Api.Data.Payments;
using IxteMexApiV8::IxteMex.Api.Data.Orders;

namespace IxteMex.Api.V8.Data.Payments
{
    [Serializable]
    internal sealed class PaymentType : Entity, IPaymentType, ISerializable
    {
        public PaymentType(Guid id) : base(id) { }

        public string Name { get; set; }

        public bool IsCombinable { get; set; }

        public bool PrintCheque { get; set; }

        public bool ProcessAsDiscount { get; set; }

        public bool FiscalizeAsDiscount { get; set; }

        public PaymentTypeKind Kind { get; set; }

        public bool IsEnabled { get; set; }

        public bool IsHidden { get; set; }

        public bool CanDisplayChange { get; set; }

        /// <summary>
        /// DiscountType is a reference. A null one is written and read back as null, and a non-null
        /// one must have a serializable runtime type.
        /// </summary>
        public IDiscountType DiscountType { get; set; }

        public bool CanBeExternalProcessed { get; set; }

        public bool OpenCashDrawerOnPay { get; set; }

        /// <summary>
        /// Id is read in the base-constructor call because Entity takes it at construction, before
        /// the body assigns the rest. Any key absent from the stored data makes GetValue throw a
        /// SerializationException.
        /// </summary>
        private PaymentType(SerializationInfo info, StreamingContext context) : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Name = (string)info.GetValue("Name", typeof(string));
            IsCombinable = (bool)info.GetValue("IsCombinable", typeof(bool));
            PrintCheque = (bool)info.GetValue("PrintCheque", typeof(bool));
            ProcessAsDiscount = (bool)info.GetValue("ProcessAsDiscount", typeof(bool));
            FiscalizeAsDiscount = (bool)info.GetValue("FiscalizeAsDiscount", typeof(bool));
            // Kind is stored as its boxed enum value and unboxed to PaymentTypeKind on reading.
            Kind = (PaymentTypeKind)info.GetValue("Kind", typeof(PaymentTypeKind));
            IsEnabled = (bool)info.GetValue("IsEnabled", typeof(bool));
            IsHidden = (bool)info.GetValue("IsHidden", typeof(bool));
            CanDisplayChange = (bool)info.GetValue("CanDisplayChange", typeof(bool));
            DiscountType = (IDiscountType)info.GetValue("DiscountType", typeof(IDiscountType));
            CanBeExternalProcessed = (bool)info.GetValue("CanBeExternalProcessed", typeof(bool));
            OpenCashDrawerOnPay = (bool)info.GetValue("OpenCashDrawerOnPay", typeof(bool));
        }

        /// <summary>
        /// The attribute requires the immediate caller to hold the SerializationFormatter
        /// permission.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // A null info is rejected before any value is added.
            if (info == null)
                throw new ArgumentNullException("info");
            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
            info.AddValue("IsCombinable", IsCombinable);
            info.AddValue("PrintCheque", PrintCheque);
            info.AddValue("ProcessAsDiscount", ProcessAsDiscount);
            info.AddValue("FiscalizeAsDiscount", FiscalizeAsDiscount);
            info.AddValue("Kind", Kind);
            info.AddValue("IsEnabled", IsEnabled);
            info.AddValue("IsHidden", IsHidden);
            info.AddValue("CanDisplayChange", CanDisplayChange);
            info.AddValue("DiscountType", DiscountType);
            info.AddValue("CanBeExternalProcessed", CanBeExternalProcessed);
            info.AddValue("OpenCashDrawerOnPay", OpenCashDrawerOnPay);
        }
    }
}
