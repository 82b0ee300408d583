/*
 * Represents a payment type entity with its name, kind, enabled and hidden state, flags for
 * combining, cheque printing, discount handling, change display, external processing and the cash
 * drawer, an optional discount type, and a list of compatible product categories. GetObjectData
 * writes Id plus the thirteen properties. The private constructor reads them back by the same
 * names, with Id first through the Entity base, so both key lists must change together.
 */
extern alias IxteMexApiV10;
using IxteMexApiV10::IxteMex.Api.Data.Payments;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV10::IxteMex.Api.Data.Assortment;
using IxteMexApiV10::IxteMex.Api.Data.Common;
using IxteMexApiV10::IxteMex.Api.Data.Orders;
using System.Xml.Serialization;
using System.Xml.Schema;

namespace IxteMex.Api.V10Preview2.Data.Payments
{
    using IxteMexApiV10::IxteMex.Api;
	[Serializable]
	sealed class PaymentType : IxteMex.Api.Data.Entity, IPaymentType, ISerializable, IEntity
	{
		public PaymentType(Guid id) : base(id)
		{
		}

		public string Name { get; set; }

		public bool IsCombinable { get; set; }

		public bool PrintCheque { get; set; }

		/// <summary>
		/// ProcessAsDiscount and FiscalizeAsDiscount are independent stored flags; this class keeps
		/// no rule tying them to each other or to DiscountType.
		/// </summary>
		public bool ProcessAsDiscount { get; set; }

		public bool FiscalizeAsDiscount { get; set; }

		/// <summary>
		/// The Kind enum is boxed on write and unboxed on read, like the other enums in these
		/// types.
		/// </summary>
		public PaymentTypeKind Kind { get; set; }

		public bool IsEnabled { get; set; }

		public bool IsHidden { get; set; }

		public bool CanDisplayChange { get; set; }

		/// <summary>
		/// May be null; null is written and read back unchanged.
		/// </summary>
		public IDiscountType DiscountType { get; set; }

		public bool CanBeExternalProcessed { get; set; }

		public bool OpenCashDrawerOnPay { get; set; }

		/// <summary>
		/// Settable only within this assembly. The concrete list must be serializable for
		/// GetObjectData's output to be written.
		/// </summary>
		public IReadOnlyList<IProductCategory> CompatibleCategories { get; internal set; }

		/// <summary>
		/// Every bool entry must be present and non-null, because unboxing a missing or null value
		/// to bool fails.
		/// </summary>
		private PaymentType(SerializationInfo info, StreamingContext context) :
		    base((Guid) info.GetValue("Id", typeof (Guid)))
		{
			Name = (string)info.GetValue("Name", typeof(string));
			IsCombinable = (bool)info.GetValue("IsCombinable", typeof(bool));
			PrintCheque = (bool)info.GetValue("PrintCheque", typeof(bool));
			ProcessAsDiscount = (bool)info.GetValue("ProcessAsDiscount", typeof(bool));
			FiscalizeAsDiscount = (bool)info.GetValue("FiscalizeAsDiscount", typeof(bool));
			Kind = (PaymentTypeKind)info.GetValue("Kind", typeof(PaymentTypeKind));
			IsEnabled = (bool)info.GetValue("IsEnabled", typeof(bool));
			IsHidden = (bool)info.GetValue("IsHidden", typeof(bool));
			CanDisplayChange = (bool)info.GetValue("CanDisplayChange", typeof(bool));
			DiscountType = (IDiscountType)info.GetValue("DiscountType", typeof(IDiscountType));
			CanBeExternalProcessed = (bool)info.GetValue("CanBeExternalProcessed", typeof(bool));
			OpenCashDrawerOnPay = (bool)info.GetValue("OpenCashDrawerOnPay", typeof(bool));
			// The list comes back as the concrete type that was written, with each category
			// restored from the same stream.
			CompatibleCategories = (IReadOnlyList<IProductCategory>)info.GetValue("CompatibleCategories", typeof(IReadOnlyList<IProductCategory>));
		}

		[SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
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
			info.AddValue("CompatibleCategories", CompatibleCategories);
		}
    }
}
