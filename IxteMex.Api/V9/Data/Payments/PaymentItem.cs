/*
 * Records one payment as a serializable entity that also implements IPaymentItemStub: its amount
 * and optional limits, status, currency, payment and donation types, processing and fiscalization
 * flags, point of sale, organization details and guest. GetObjectData writes the Id and each
 * property under its own name. The private constructor reads every name back and casts it, handing
 * the Id to the Entity base first. Any property added to the class needs a matching write and
 * read, or it is lost or the read throws.
 */
extern alias IxteMexApiV9;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV9::IxteMex.Api.Data;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Editors.Stubs;
using IxteMex.Api.Data;

namespace IxteMex.Api.V9.Data.Payments
{
    /// <summary>
    /// Needs the attribute as well as ISerializable for the formatter to accept it. The custom
    /// constructor and GetObjectData then replace default field copying.
    /// </summary>
    [Serializable]
    internal sealed class PaymentItem : Entity, IxteMexApiV9::IxteMex.Api.Data.Payments.IPaymentItem, ISerializable, IEntity, IPaymentItemStub
    {
        /// <inheritdoc />
        public PaymentItem(Guid id) : base(id)
        {
        }

        #region IPaymentItem members

        /// <inheritdoc />
        public decimal Sum { get; set; }

        /// <inheritdoc />
        public decimal? MinSum { get; set; }

        /// <inheritdoc />
        public decimal? MaxSum { get; set; }

        /// <inheritdoc />
        public PaymentStatus Status { get; set; }

        /// <inheritdoc />
        public object AdditionalData { get; set; }

        /// <inheritdoc />
        public IxteMexApiV9::IxteMex.Api.Data.Payments.CurrencyInfo CurrencyInfo { get; set; }

        /// <inheritdoc />
        public IxteMexApiV9::IxteMex.Api.Data.Payments.IPaymentType Type { get; set; }

        /// <inheritdoc />
        public IxteMexApiV9::IxteMex.Api.Data.Payments.IDonationType DonationType { get; set; }
        
        /// <inheritdoc />
        public bool IsPreliminary { get; set; }

        /// <inheritdoc />
        public bool IsExternal { get; set; }

        /// <inheritdoc />
        public bool IsFiscalizedExternally { get; set; }

        /// <inheritdoc />
        public bool IsFiscalizedLocally { get; set; }

        /// <inheritdoc />
        public bool IsProcessedExternally { get; set; }

        /// <inheritdoc />
        public bool IsProcessedAsDiscount { get; set; }

        /// <inheritdoc />
        public bool IsFiscalizedAsDiscount { get; set; }

        /// <inheritdoc />
        public bool IsPrepay { get; set; }

        /// <inheritdoc />
        public IxteMexApiV9::IxteMex.Api.Data.Organization.IPointOfSale PointOfSale { get; set; }

        /// <inheritdoc />
        public IxteMexApiV9::IxteMex.Api.Data.Payments.OrganizationDetailsInfo OrganizationDetailsInfo { get; set; }

        /// <inheritdoc />
        public Guid? GuestId { get; set; }

        #endregion

        #region ISerializable members

        /// <summary>
        /// Reads the same key set that GetObjectData writes. A missing key makes GetValue throw, so
        /// data written without one of these keys cannot be read.
        /// </summary>
        private PaymentItem(SerializationInfo info, StreamingContext context)
            : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Sum = (decimal)info.GetValue("Sum", typeof(decimal));
            // MinSum and MaxSum were written as boxed nullables, so an unset limit reads back as
            // null and a set one, such as 10.50, reads back as the same decimal?.
            MinSum = (decimal?)info.GetValue("MinSum", typeof(decimal?));
            MaxSum = (decimal?)info.GetValue("MaxSum", typeof(decimal?));
            Status = (PaymentStatus)info.GetValue("Status", typeof(PaymentStatus));
            // No cast is applied here. AdditionalData is restored as the object that was stored,
            // whatever its runtime type, and that object must itself have been serializable for
            // the write to succeed.
            AdditionalData = info.GetValue("AdditionalData", typeof(object));
            // Currency and organization details are cast back to the types they were written as,
            // and a null stays null.
            CurrencyInfo = (IxteMexApiV9::IxteMex.Api.Data.Payments.CurrencyInfo)info.GetValue("CurrencyInfo", typeof(IxteMexApiV9::IxteMex.Api.Data.Payments.CurrencyInfo));
            Type = (IxteMexApiV9::IxteMex.Api.Data.Payments.IPaymentType)info.GetValue("Type", typeof(IxteMexApiV9::IxteMex.Api.Data.Payments.IPaymentType));
            DonationType = (IxteMexApiV9::IxteMex.Api.Data.Payments.IDonationType)info.GetValue("DonationType", typeof(IxteMexApiV9::IxteMex.Api.Data.Payments.IDonationType));
            IsPreliminary = (bool)info.GetValue("IsPreliminary", typeof(bool));
            IsExternal = (bool)info.GetValue("IsExternal", typeof(bool));
            IsFiscalizedExternally = (bool)info.GetValue("IsFiscalizedExternally", typeof(bool));
            IsFiscalizedLocally = (bool)info.GetValue("IsFiscalizedLocally", typeof(bool));
            IsProcessedExternally = (bool)info.GetValue("IsProcessedExternally", typeof(bool));
            IsProcessedAsDiscount = (bool)info.GetValue("IsProcessedAsDiscount", typeof(bool));
            IsFiscalizedAsDiscount = (bool)info.GetValue("IsFiscalizedAsDiscount", typeof(bool));
            IsPrepay = (bool)info.GetValue("IsPrepay", typeof(bool));
            PointOfSale = (IxteMexApiV9::IxteMex.Api.Data.Organization.IPointOfSale)info.GetValue("PointOfSale", typeof(IxteMexApiV9::IxteMex.Api.Data.Organization.IPointOfSale));
            OrganizationDetailsInfo = (IxteMexApiV9::IxteMex.Api.Data.Payments.OrganizationDetailsInfo)info.GetValue("OrganizationDetailsInfo", typeof(IxteMexApiV9::IxteMex.Api.Data.Payments.OrganizationDetailsInfo));
            // A guest id that was unset when written reads back as null.
            GuestId = (Guid?)info.GetValue("GuestId", typeof(Guid?));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // A null info is rejected before anything is added.
            if (info == null)
                throw new ArgumentNullException(nameof(info));

            // Each name may be added only once, because AddValue throws on a repeated name, and
            // each must match the key the constructor reads.
            info.AddValue("Id", Id);
            info.AddValue("Sum", Sum);
            info.AddValue("MinSum", MinSum);
            info.AddValue("MaxSum", MaxSum);
            // The status enum is boxed here and unboxed by the constructor's cast to
            // PaymentStatus.
            info.AddValue("Status", Status);
            // The value is stored as its own runtime type, so a non-serializable object here makes
            // serialization fail.
            info.AddValue("AdditionalData", AdditionalData);
            info.AddValue("CurrencyInfo", CurrencyInfo);
            info.AddValue("Type", Type);
            info.AddValue("DonationType", DonationType);
            info.AddValue("IsPreliminary", IsPreliminary);
            info.AddValue("IsExternal", IsExternal);
            info.AddValue("IsFiscalizedExternally", IsFiscalizedExternally);
            info.AddValue("IsFiscalizedLocally", IsFiscalizedLocally);
            info.AddValue("IsProcessedExternally", IsProcessedExternally);
            info.AddValue("IsProcessedAsDiscount", IsProcessedAsDiscount);
            info.AddValue("IsFiscalizedAsDiscount", IsFiscalizedAsDiscount);
            info.AddValue("IsPrepay", IsPrepay);
            info.AddValue("PointOfSale", PointOfSale);
            info.AddValue("OrganizationDetailsInfo", OrganizationDetailsInfo);
            info.AddValue("GuestId", GuestId);
        }

        /// <summary>
        /// The explicit IEntity.Id forwards to the base Id, so both views report the same identity.
        /// </summary>
        Guid IEntity.Id => Id;

        #endregion

    }
}
