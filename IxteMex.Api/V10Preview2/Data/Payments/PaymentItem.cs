/*
 * Represents a single payment: a sum with optional minimum and maximum, status, currency, payment
 * type, optional donation type, a set of external, fiscal, discount and prepay flags, point of
 * sale, organization and bank details, and an optional guest id. It serializes Id and twenty
 * properties by hand, writing and reading them under identical keys. Types from the V10 API are
 * reached through the IxteMexApiV10 extern alias, which binds them to the referenced V10 assembly.
 */
extern alias IxteMexApiV10;
using IxteMexApiV10::IxteMex.Api.Data.Orders;
using IxteMexApiV10::IxteMex.Api.Data.Payments;
using IxteMexApiV10::IxteMex.Api.Editors.Stubs;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV10::IxteMex.Api.Data.Common;
using System.Xml.Serialization;
using System.Xml.Schema;

namespace IxteMex.Api.V10Preview2.Data.Payments
{
    using IxteMexApiV10::IxteMex.Api;
	[Serializable]
	sealed class PaymentItem : IxteMex.Api.Data.Entity, IPaymentItem, ISerializable, IEntity, IPaymentItemStub
	{
		public PaymentItem(Guid id) : base(id)
		{
		}

		/// <summary>
		/// The three sums are stored exactly as assigned; nothing in this class relates Sum to
		/// MinSum or MaxSum.
		/// </summary>
		public Decimal Sum { get; set; }

		/// <summary>
		/// A null bound round-trips as null. For example, MinSum null and MaxSum 500m come back as
		/// null and 500m.
		/// </summary>
		public Decimal? MinSum { get; set; }

		public Decimal? MaxSum { get; set; }

		public PaymentStatus Status { get; set; }

		/// <summary>
		/// Held as object, so whatever runtime type is assigned is written as is and must be
		/// serializable. It is read back as object, and callers must cast it.
		/// </summary>
		public object AdditionalData { get; set; }

		public CurrencyInfo CurrencyInfo { get; set; }

		public IPaymentType Type { get; set; }

		/// <summary>
		/// May be null; null is written and read back unchanged.
		/// </summary>
		public IDonationType DonationType { get; set; }

		public bool IsPreliminary { get; set; }

		public bool IsExternal { get; set; }

		public bool IsFiscalizedExternally { get; set; }

		public bool IsFiscalizedLocally { get; set; }

		public bool IsProcessedExternally { get; set; }

		public bool IsProcessedAsDiscount { get; set; }

		public bool IsFiscalizedAsDiscount { get; set; }

		public bool IsPrepay { get; set; }

		/// <summary>
		/// Fully qualified through the extern alias because the Organization namespace is not
		/// imported in this file.
		/// </summary>
		public IxteMexApiV10::IxteMex.Api.Data.Organization.IPointOfSale PointOfSale { get; set; }

		public IxteMexApiV10::IxteMex.Api.Data.Payments.OrganizationDetailsInfo OrganizationDetailsInfo { get; set; }

		public IxteMexApiV10::IxteMex.Api.Data.Payments.BankTransactionDetails BankTransactionDetails { get; set; }

		public Guid? GuestId { get; set; }

		/// <summary>
		/// Id goes to the Entity base first; the other twenty values are then read by the same keys
		/// GetObjectData uses, and any absent key throws SerializationException.
		/// </summary>
		private PaymentItem(SerializationInfo info, StreamingContext context) :
		    base((Guid) info.GetValue("Id", typeof (Guid)))
		{
			Sum = (decimal)info.GetValue("Sum", typeof(decimal));
			MinSum = (decimal?)info.GetValue("MinSum", typeof(decimal?));
			MaxSum = (decimal?)info.GetValue("MaxSum", typeof(decimal?));
			Status = (PaymentStatus)info.GetValue("Status", typeof(PaymentStatus));
			// typeof(object) asks for no conversion, so the value keeps the runtime type it was
			// written with.
			AdditionalData = info.GetValue("AdditionalData", typeof(object));
			CurrencyInfo = (CurrencyInfo)info.GetValue("CurrencyInfo", typeof(CurrencyInfo));
			Type = (IPaymentType)info.GetValue("Type", typeof(IPaymentType));
			// The this. qualifier makes plain that the property is meant, not the DonationType
			// class in this same namespace.
			this.DonationType = (IDonationType)info.GetValue("DonationType", typeof(IDonationType));
			IsPreliminary = (bool)info.GetValue("IsPreliminary", typeof(bool));
			IsExternal = (bool)info.GetValue("IsExternal", typeof(bool));
			IsFiscalizedExternally = (bool)info.GetValue("IsFiscalizedExternally", typeof(bool));
			IsFiscalizedLocally = (bool)info.GetValue("IsFiscalizedLocally", typeof(bool));
			IsProcessedExternally = (bool)info.GetValue("IsProcessedExternally", typeof(bool));
			IsProcessedAsDiscount = (bool)info.GetValue("IsProcessedAsDiscount", typeof(bool));
			IsFiscalizedAsDiscount = (bool)info.GetValue("IsFiscalizedAsDiscount", typeof(bool));
			IsPrepay = (bool)info.GetValue("IsPrepay", typeof(bool));
			// These three V10 types are restored as whole objects from the same stream.
			PointOfSale = (IxteMexApiV10::IxteMex.Api.Data.Organization.IPointOfSale)info.GetValue("PointOfSale", typeof(IxteMexApiV10::IxteMex.Api.Data.Organization.IPointOfSale));
			OrganizationDetailsInfo = (IxteMexApiV10::IxteMex.Api.Data.Payments.OrganizationDetailsInfo)info.GetValue("OrganizationDetailsInfo", typeof(IxteMexApiV10::IxteMex.Api.Data.Payments.OrganizationDetailsInfo));
			BankTransactionDetails = (IxteMexApiV10::IxteMex.Api.Data.Payments.BankTransactionDetails)info.GetValue("BankTransactionDetails", typeof(IxteMexApiV10::IxteMex.Api.Data.Payments.BankTransactionDetails));
			// A null GuestId round-trips as null.
			GuestId = (Guid?)info.GetValue("GuestId", typeof(Guid?));
		}

		[SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
            if (info == null)
                throw new ArgumentNullException("info");

			info.AddValue("Id", Id);
			info.AddValue("Sum", Sum);
			info.AddValue("MinSum", MinSum);
			info.AddValue("MaxSum", MaxSum);
			info.AddValue("Status", Status);
			info.AddValue("AdditionalData", AdditionalData);
			info.AddValue("CurrencyInfo", CurrencyInfo);
			info.AddValue("Type", Type);
			info.AddValue("DonationType", this.DonationType);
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

    }
}
