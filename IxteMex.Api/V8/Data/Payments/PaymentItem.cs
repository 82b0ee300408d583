/*
 * Holds one payment: its sum and optional bounds, status, payment and donation types, point of
 * sale, organization details, guest, and flags on how it is processed and fiscalized. One set of
 * properties serves both IPaymentItem and IPaymentItemStub. Serialization is symmetric: the
 * private constructor reads back, by key, every value that GetObjectData writes, so the two key
 * lists must change together.
 */
extern alias IxteMexApiV8;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

using IxteMex.Api.Data;
using IxteMexApiV8::IxteMex.Api.Data.Common;
using IxteMexApiV8::IxteMex.Api.Data.Organization;
using IxteMexApiV8::IxteMex.Api.Data.Orders;
using IxteMexApiV8::IxteMex.Api.Data.Payments;
using IxteMexApiV8::IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.V8.Data.Payments
{
    [Serializable]
    internal sealed class PaymentItem : Entity, IPaymentItem, ISerializable, IPaymentItemStub
    {
        public PaymentItem(Guid id) : base(id) {}

        public decimal Sum { get; set; }

        /// <summary>
        /// MinSum and MaxSum are nullable; a null bound is written as null and read back as null.
        /// </summary>
        public decimal? MinSum { get; set; }

        public decimal? MaxSum { get; set; }

        public PaymentStatus Status { get; set; }

        /// <summary>
        /// AdditionalData can hold any object. Its runtime type must be serializable for the
        /// formatter to write the graph, and the value comes back as that same type.
        /// </summary>
        public object AdditionalData { get; set; }

        public IPaymentType Type { get; set; }

        public IDonationType DonationType { get; set; }

        public bool IsPreliminary { get; set; }

        public bool IsExternal { get; set; }

        public bool IsFiscalizedExternally { get; set; }

        public bool IsProcessedExternally { get; set; }

        public bool IsProcessedAsDiscount { get; set; }

        public bool IsFiscalizedAsDiscount { get; set; }

        public bool IsPrepay { get; set; }

        public IPointOfSale PointOfSale { get; set; }

        public OrganizationDetailsInfo OrganizationDetailsInfo { get; set; }

        public Guid? GuestId { get; set; }

        #region Serialization

        /// <summary>
        /// Id is read in the base-constructor call because Entity takes it at construction. Every
        /// other key must be present, or GetValue throws a SerializationException.
        /// </summary>
        private PaymentItem(SerializationInfo info, StreamingContext context) : base((Guid) info.GetValue("Id", typeof (Guid)))
        {
            Sum = (decimal) info.GetValue("Sum", typeof (decimal));
            MinSum = (decimal?)info.GetValue("MinSum", typeof(decimal?));
            MaxSum = (decimal?)info.GetValue("MaxSum", typeof(decimal?));
            // Status is stored as its boxed enum value and unboxed by type on reading.
            Status = (PaymentStatus) info.GetValue("Status", typeof (PaymentStatus));
            // Asking for typeof(object) returns the stored value without conversion, so no cast is
            // needed.
            AdditionalData = info.GetValue("AdditionalData", typeof (object));
            Type = (IPaymentType) info.GetValue("Type", typeof (IPaymentType));
            DonationType = (IDonationType)info.GetValue("DonationType", typeof(IDonationType));
            IsPreliminary = (bool)info.GetValue("IsPreliminary", typeof(bool));
            IsExternal = (bool)info.GetValue("IsExternal", typeof(bool));
            IsFiscalizedExternally = (bool)info.GetValue("IsFiscalizedExternally", typeof(bool));
            IsProcessedExternally = (bool)info.GetValue("IsProcessedExternally", typeof(bool));
            IsProcessedAsDiscount = (bool)info.GetValue("IsProcessedAsDiscount", typeof(bool));
            IsFiscalizedAsDiscount = (bool)info.GetValue("IsFiscalizedAsDiscount", typeof(bool));
            IsPrepay = (bool)info.GetValue("IsPrepay", typeof(bool));
            PointOfSale = (IPointOfSale)info.GetValue("PointOfSale", typeof(IPointOfSale));
            OrganizationDetailsInfo = (OrganizationDetailsInfo)info.GetValue("OrganizationDetailsInfo", typeof(OrganizationDetailsInfo));
            // A stored Guid unboxes into Guid?, and a stored null stays null.
            GuestId = (Guid?)info.GetValue("GuestId", typeof(Guid?));
        }

        /// <summary>
        /// The attribute requires the immediate caller to hold the SerializationFormatter
        /// permission.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Rejects a null info before anything is written.
            if (info == null)
                throw new ArgumentNullException("info");
            info.AddValue("Id", Id);
            info.AddValue("Sum", Sum);
            info.AddValue("MinSum", MinSum);
            info.AddValue("MaxSum", MaxSum);
            info.AddValue("Status", Status);
            info.AddValue("AdditionalData", AdditionalData);
            info.AddValue("Type", Type);
            info.AddValue("DonationType", DonationType);
            info.AddValue("IsPreliminary", IsPreliminary);
            info.AddValue("IsExternal", IsExternal);
            info.AddValue("IsFiscalizedExternally", IsFiscalizedExternally);
            info.AddValue("IsProcessedExternally", IsProcessedExternally);
            info.AddValue("IsProcessedAsDiscount", IsProcessedAsDiscount);
            info.AddValue("IsFiscalizedAsDiscount", IsFiscalizedAsDiscount);
            info.AddValue("IsPrepay", IsPrepay);
            info.AddValue("PointOfSale", PointOfSale);
            info.AddValue("OrganizationDetailsInfo", OrganizationDetailsInfo);
            info.AddValue("GuestId", GuestId);
        }

        #endregion //Serialization
    }
}
