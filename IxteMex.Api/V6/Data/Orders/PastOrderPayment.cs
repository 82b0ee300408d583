/*
 * Stores one payment of a past order, its payment type, sum and prepay flag, keyed by an Entity
 * id. GetObjectData and the private constructor exchange these values through SerializationInfo
 * under matching keys, with "Id" read first to build the base.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using System.Security.Permissions;
using IxteMex.Api.Data;
using IxteMexApiV6::IxteMex.Api.Data.Orders;
using IxteMexApiV6::IxteMex.Api.Data.Payments;

namespace IxteMex.Api.V6.Data.Orders
{
	[Serializable]
    internal sealed class PastOrderPayment : Entity, IPastOrderPayment, System.Runtime.Serialization.ISerializable
	{
		public PastOrderPayment(Guid id) : base(id)
		{
		}

		public IPaymentType PaymentType { get; set; }
		
		public decimal Sum { get; set; }
		
		public bool IsPrepay { get; set; }

		/// <summary>
		/// The Entity base is built from "Id" before the body reads the remaining keys. PaymentType
		/// may come back null if null was written.
		/// </summary>
		private PastOrderPayment(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base((Guid)info.GetValue("Id", typeof(Guid)))
		{
			PaymentType = (IPaymentType)info.GetValue("PaymentType", typeof(IPaymentType));
			Sum = (decimal)info.GetValue("Sum", typeof(decimal));
			IsPrepay = (bool)info.GetValue("IsPrepay", typeof(bool));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			if (info == null)
                throw new ArgumentNullException("info");
			// Sum is written as decimal and read as decimal, so a value such as 99.90 is restored
			// exactly.
			info.AddValue("Id", Id);
			info.AddValue("PaymentType", PaymentType);
			info.AddValue("Sum", Sum);
			info.AddValue("IsPrepay", IsPrepay);
		}
	}
}
