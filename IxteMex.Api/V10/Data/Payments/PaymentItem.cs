/*
 * Holds one payment on an order: the amount with optional lower and upper bounds, status,
 * currency, payment and donation types, eight independent booleans about how it is handled, the
 * point of sale, organization and bank transaction details and an optional guest id. It can be
 * passed both as the read interface and as an editor stub. GetObjectData writes twenty-one
 * name-keyed values and the private constructor reads the same twenty-one back, Id through the
 * base call. An added property must appear in both, or it is either dropped on write or makes the
 * read throw.
 */
using System;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.V10.Data.Payments
{
	[Serializable]
    sealed class PaymentItem : IxteMex.Api.Data.Entity, IxteMex.Api.Data.Payments.IPaymentItem, IPaymentItemStub
    {
        public PaymentItem(Guid id) : base(id) { }
        
	    public decimal Sum { get; set; }

		/// <summary>
		/// MinSum and MaxSum are nullable bounds; nothing in this class compares them with Sum or
		/// with each other, and a null bound round-trips as null.
		/// </summary>
		public decimal? MinSum { get; set; }

		public decimal? MaxSum { get; set; }

	    public IxteMex.Api.Data.Orders.PaymentStatus Status { get; set; }

        /// <summary>
        /// Typed as object, so it can hold any value; the formatter writes its runtime type, which
        /// must itself be serializable, and GetValue with typeof(object) returns it unconverted.
        /// </summary>
        public object AdditionalData { get; set; }

        public IxteMex.Api.Data.Payments.CurrencyInfo CurrencyInfo { get; set; }

        public IxteMex.Api.Data.Payments.IPaymentType Type { get; set; }

        public IxteMex.Api.Data.Payments.IDonationType DonationType { get; set; }

        /// <summary>
        /// This and the seven booleans after it are independent fields; no combination is rejected
        /// here, and each is written and read under its own key.
        /// </summary>
        public bool IsPreliminary { get; set; }

        public bool IsExternal { get; set; }

        public bool IsFiscalizedExternally { get; set; }

        public bool IsFiscalizedLocally { get; set; }

        public bool IsProcessedExternally { get; set; }

        public bool IsProcessedAsDiscount { get; set; }

        public bool IsFiscalizedAsDiscount { get; set; }

        public bool IsPrepay { get; set; }

        public IxteMex.Api.Data.Organization.IPointOfSale PointOfSale { get; set; }

        public IxteMex.Api.Data.Payments.OrganizationDetailsInfo OrganizationDetailsInfo { get; set; }

        public IxteMex.Api.Data.Payments.BankTransactionDetails BankTransactionDetails { get; set; }

        /// <summary>
        /// Nullable, so a payment need not name a guest; null is stored and read back as null.
        /// </summary>
        public Guid? GuestId { get; set; }

        #region Implementation of ISerializable
        /// <summary>
        /// Restores all twenty-one keys by name. Non-nullable fields such as Sum and the booleans
        /// are unboxed directly, so their keys must be present and non-null, which GetObjectData
        /// guarantees by always writing a value.
        /// </summary>
        private PaymentItem(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            :base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Sum = (decimal)info.GetValue("Sum", typeof(decimal));
            MinSum = (decimal?)info.GetValue("MinSum", typeof(decimal?));
            MaxSum = (decimal?)info.GetValue("MaxSum", typeof(decimal?));
            Status = (IxteMex.Api.Data.Orders.PaymentStatus)info.GetValue("Status", typeof(IxteMex.Api.Data.Orders.PaymentStatus));
            // No cast here because the property is object.
            AdditionalData = info.GetValue("AdditionalData", typeof(object));
            CurrencyInfo = (IxteMex.Api.Data.Payments.CurrencyInfo)info.GetValue("CurrencyInfo", typeof(IxteMex.Api.Data.Payments.CurrencyInfo));
            Type = (IxteMex.Api.Data.Payments.IPaymentType)info.GetValue("Type", typeof(IxteMex.Api.Data.Payments.IPaymentType));
            DonationType = (IxteMex.Api.Data.Payments.IDonationType)info.GetValue("DonationType", typeof(IxteMex.Api.Data.Payments.IDonationType));
            IsPreliminary = (bool)info.GetValue("IsPreliminary", typeof(bool));
            IsExternal = (bool)info.GetValue("IsExternal", typeof(bool));
            IsFiscalizedExternally = (bool)info.GetValue("IsFiscalizedExternally", typeof(bool));
            IsFiscalizedLocally = (bool)info.GetValue("IsFiscalizedLocally", typeof(bool));
            IsProcessedExternally = (bool)info.GetValue("IsProcessedExternally", typeof(bool));
            IsProcessedAsDiscount = (bool)info.GetValue("IsProcessedAsDiscount", typeof(bool));
            IsFiscalizedAsDiscount = (bool)info.GetValue("IsFiscalizedAsDiscount", typeof(bool));
            IsPrepay = (bool)info.GetValue("IsPrepay", typeof(bool));
            PointOfSale = (IxteMex.Api.Data.Organization.IPointOfSale)info.GetValue("PointOfSale", typeof(IxteMex.Api.Data.Organization.IPointOfSale));
            OrganizationDetailsInfo = (IxteMex.Api.Data.Payments.OrganizationDetailsInfo)info.GetValue("OrganizationDetailsInfo", typeof(IxteMex.Api.Data.Payments.OrganizationDetailsInfo));
            BankTransactionDetails = (IxteMex.Api.Data.Payments.BankTransactionDetails)info.GetValue("BankTransactionDetails", typeof(IxteMex.Api.Data.Payments.BankTransactionDetails));
            GuestId = (Guid?)info.GetValue("GuestId", typeof(Guid?));
        }

        /// <summary>
        /// LinkDemand requires the SerializationFormatter permission of the immediate caller.
        /// </summary>
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            // Throws ArgumentNullException for a null info before anything is added.
            if (info == null) throw new System.ArgumentNullException("info");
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
            info.AddValue("PointOfSale", PointOfSale);
            info.AddValue("OrganizationDetailsInfo", OrganizationDetailsInfo);
            info.AddValue("BankTransactionDetails", BankTransactionDetails);
            info.AddValue("GuestId", GuestId);
        }
        #endregion

        #region Implementation of IEntity
        Guid IxteMex.Api.Data.Common.IEntity.Id
        {
            get { return Id; }
        }
        #endregion
    }
}
