/*
 * Records one payment of a past order: its payment type, its sum and whether it was a prepayment.
 * GetObjectData saves these three values and the Id under string keys, and the private constructor
 * reads them back by the same keys, so both must change together.
 */
extern alias IxteMexApiV7;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data;
using IxteMexApiV7::IxteMex.Api.Data.Common;
using IxteMexApiV7::IxteMex.Api.Data.Orders;
using IxteMexApiV7::IxteMex.Api.Data.Payments;

namespace IxteMex.Api.V7.Data.Orders
{
    [Serializable]
	sealed class PastOrderPayment : Entity, IPastOrderPayment
	{
		public PastOrderPayment(Guid id) : base(id)
		{
		}

		public IPaymentType PaymentType
		{
			get; set;
		}

		public decimal Sum
		{
			get; set;
		}

		public bool IsPrepay
		{
			get; set;
		}

		Guid IEntity.Id => Id;

		#region Serialization/Deserialization stuff

		/// <summary>
		/// PaymentType may come back null, while Sum and IsPrepay are unboxed and need a stored
		/// value.
		/// </summary>
		private PastOrderPayment(SerializationInfo info, StreamingContext context)
			: base((Guid)info.GetValue("Id", typeof(Guid)))
		{
			this.PaymentType = (IPaymentType)info.GetValue("PaymentType", typeof(IPaymentType));
			this.Sum = (decimal)info.GetValue("Sum", typeof(decimal));
			this.IsPrepay = (bool)info.GetValue("IsPrepay", typeof(bool));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// This check makes a null bag fail with ArgumentNullException before any value is
			// added.
			if (info == null)
				throw new ArgumentNullException("info");

			info.AddValue("Id", Id);
			info.AddValue("PaymentType", this.PaymentType);
			info.AddValue("Sum", this.Sum);
			info.AddValue("IsPrepay", this.IsPrepay);
		}

		#endregion
	}
}
