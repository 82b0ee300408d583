/*
 * Carries one payment: its sum and optional bounds, status, currency, payment type, donation type,
 * flags about prepayment, preliminary state, external processing and fiscalization, and the point
 * of sale, organization details and guest it relates to. One object serves both IPaymentItem and
 * IPaymentItemStub, and copies itself through .NET custom serialization. GetObjectData writes the
 * Id and nineteen properties and the private constructor reads the same twenty keys, so both lists
 * must change together.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Payments;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Organization;
using IxteMexApiV10Preview1::IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.V10Preview1.Data.Payments
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    [Serializable]
    sealed class PaymentItem : Entity, IPaymentItem, ISerializable, IPaymentItemStub
    {
        /// <summary>
        /// Sets only the identity; Sum starts at 0, the flags at false, and references and
        /// nullables at null until assigned.
        /// </summary>
        public PaymentItem(Guid id) : base(id){}
        
        public decimal Sum { get; set; }
        /// <summary>
        /// MinSum and MaxSum are nullable, so "no bound" is kept as null through serialization
        /// instead of becoming 0.
        /// </summary>
        public decimal? MinSum { get; set; }
        public decimal? MaxSum { get; set; }
        public PaymentStatus Status { get; set; }
        /// <summary>
        /// Typed as object, so any value may be attached; whatever is stored must be serializable
        /// or serializing the payment fails.
        /// </summary>
        public object AdditionalData { get; set; }
        public CurrencyInfo CurrencyInfo { get; set; }
        public IPaymentType Type { get; set; }
        public IDonationType DonationType { get; set; }
        public bool IsPreliminary { get; set; }
        public bool IsExternal { get; set; }
        public bool IsFiscalizedExternally { get; set; }
        public bool IsFiscalizedLocally { get; set; }
        public bool IsProcessedExternally { get; set; }
        public bool IsProcessedAsDiscount { get; set; }
        public bool IsFiscalizedAsDiscount { get; set; }
        public bool IsPrepay { get; set; }
        public IPointOfSale PointOfSale { get; set; }
        public OrganizationDetailsInfo OrganizationDetailsInfo { get; set; }
        public Guid? GuestId { get; set; }
        
        #region Serialization

        /// <summary>
        /// Called by the formatter; "Id" is read for the base constructor before the body, and each
        /// remaining key must be present or GetValue throws SerializationException.
        /// </summary>
        private PaymentItem(SerializationInfo info, StreamingContext context) : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Sum = (decimal)info.GetValue("Sum", typeof(decimal));
            MinSum = (decimal?)info.GetValue("MinSum", typeof(decimal?));
            MaxSum = (decimal?)info.GetValue("MaxSum", typeof(decimal?));
            Status = (PaymentStatus)info.GetValue("Status", typeof(PaymentStatus));
            // Read as plain object with no cast, so the restored value keeps whatever runtime type
            // was written.
            AdditionalData = info.GetValue("AdditionalData", typeof(object));
            CurrencyInfo = (CurrencyInfo)info.GetValue("CurrencyInfo", typeof(CurrencyInfo));
            Type = (IPaymentType)info.GetValue("Type", typeof(IPaymentType));
            DonationType = (IDonationType)info.GetValue("DonationType", typeof(IDonationType));
            IsPreliminary = (bool)info.GetValue("IsPreliminary", typeof(bool));
            IsExternal = (bool)info.GetValue("IsExternal", typeof(bool));
            IsFiscalizedExternally = (bool)info.GetValue("IsFiscalizedExternally", typeof(bool));
            IsFiscalizedLocally = (bool)info.GetValue("IsFiscalizedLocally", typeof(bool));
            IsProcessedExternally = (bool)info.GetValue("IsProcessedExternally", typeof(bool));
            IsProcessedAsDiscount = (bool)info.GetValue("IsProcessedAsDiscount", typeof(bool));
            IsFiscalizedAsDiscount = (bool)info.GetValue("IsFiscalizedAsDiscount", typeof(bool));
            IsPrepay = (bool)info.GetValue("IsPrepay", typeof(bool));
            PointOfSale = (IPointOfSale)info.GetValue("PointOfSale", typeof(IPointOfSale));
            OrganizationDetailsInfo = (OrganizationDetailsInfo)info.GetValue("OrganizationDetailsInfo", typeof(OrganizationDetailsInfo));
            GuestId = (Guid?)info.GetValue("GuestId", typeof(Guid?));
        }
        
        /// <summary>
        /// The LinkDemand limits direct callers to code holding the SerializationFormatter
        /// permission under code access security; a null info is rejected before anything is
        /// written.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if(info == null) throw new ArgumentNullException("info");

            info.AddValue("Id", Id);
            info.AddValue("Sum", Sum);
            info.AddValue("MinSum", MinSum);
            info.AddValue("MaxSum", MaxSum);
            info.AddValue("Status", Status);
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
            // PointOfSale, OrganizationDetailsInfo and the other reference properties are
            // serialized as part of the same object graph.
            info.AddValue("PointOfSale", PointOfSale);
            info.AddValue("OrganizationDetailsInfo", OrganizationDetailsInfo);
            info.AddValue("GuestId", GuestId);
        }

        #endregion

        /// <summary>
        /// Interface view of the inherited Id.
        /// </summary>
        Guid IEntity.Id { get { return Id; } }
    }
}
