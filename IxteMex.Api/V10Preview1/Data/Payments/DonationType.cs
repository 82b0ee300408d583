/*
 * Describes a donation type as an Entity with a name, the order service types it applies to and a
 * list of payment types. Serialization writes Id, Name, OrderServiceTypes and PaymentTypes, and
 * the private constructor reads Id into the base constructor before the others.
 */
extern alias IxteMexApiV10Preview1;
namespace IxteMex.Api.V10Preview1.Data.Payments
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	using System;
	using System.Collections.Generic;
	using System.Runtime.Serialization;
	using System.Security.Permissions;
	using IxteMexApiV10Preview1::IxteMex.Api.Data.Organization;
	using IxteMex.Api.Data;
	using IxteMexApiV10Preview1::IxteMex.Api.Data;
	using IxteMexApiV10Preview1::IxteMex.Api.Data.Payments;

	[Serializable]
	internal sealed class DonationType: Entity, IDonationType
	{
		#region Constructors

		public DonationType(Guid id):
			base(id)
		{
		}

		#endregion

		public String Name { get; set; }
		
		/// <summary>
		/// The enum is written boxed and read back with an unboxing cast, so the key must hold a
		/// value of that enum type.
		/// </summary>
		public OrderServiceTypes OrderServiceTypes { get; set; }

		/// <summary>
		/// PaymentTypes has an internal setter, so only code in this assembly, including the
		/// deserialization constructor, replaces the list. It is written as one nested object and
		/// may be null.
		/// </summary>
		public IReadOnlyList<IPaymentType> PaymentTypes { get; internal set; }

		#region ISerializable

		private DonationType(SerializationInfo info, StreamingContext context):
			base((Guid)info.GetValue("Id", typeof(Guid)))
		{
			Name = (String)info.GetValue("Name", typeof(String));
			OrderServiceTypes = (OrderServiceTypes)info.GetValue("OrderServiceTypes", typeof(OrderServiceTypes));
			PaymentTypes = (IReadOnlyList<IPaymentType>)info.GetValue("PaymentTypes", typeof(IReadOnlyList<IPaymentType>));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if(info == null) { throw new ArgumentNullException("info"); }

			info.AddValue("Id", Id);
			info.AddValue("Name", Name);
			info.AddValue("OrderServiceTypes", OrderServiceTypes);
			info.AddValue("PaymentTypes", PaymentTypes);
		}

		#endregion
	}
}
