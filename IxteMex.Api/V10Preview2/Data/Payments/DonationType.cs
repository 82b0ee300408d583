/*
 * Represents a donation type entity: a name, the order service types it is tied to, and a list of
 * payment types. Its ISerializable pair writes and reads Id, Name, OrderServiceTypes and
 * PaymentTypes by identical keys, with Id going to the Entity base first.
 */
extern alias IxteMexApiV10;
using IxteMexApiV10::IxteMex.Api.Data.Payments;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV10::IxteMex.Api.Data.Common;
using IxteMexApiV10::IxteMex.Api.Data.Organization;
using System.Xml.Serialization;
using System.Xml.Schema;

namespace IxteMex.Api.V10Preview2.Data.Payments
{
    using IxteMexApiV10::IxteMex.Api;
	[Serializable]
	sealed class DonationType : IxteMex.Api.Data.Entity, IDonationType, ISerializable, IEntity
	{
		public DonationType(Guid id) : base(id)
		{
		}

		public string Name { get; set; }

		/// <summary>
		/// The enum value is boxed by AddValue on write and unboxed by the cast on read.
		/// </summary>
		public OrderServiceTypes OrderServiceTypes { get; set; }

		/// <summary>
		/// Assignable only inside this assembly. The list's runtime type must be serializable for
		/// GetObjectData's output to be written.
		/// </summary>
		public IReadOnlyList<IPaymentType> PaymentTypes { get; internal set; }

		private DonationType(SerializationInfo info, StreamingContext context) :
		    base((Guid) info.GetValue("Id", typeof (Guid)))
		{
			Name = (string)info.GetValue("Name", typeof(string));
			OrderServiceTypes = (OrderServiceTypes)info.GetValue("OrderServiceTypes", typeof(OrderServiceTypes));
			// Each payment type in the list is restored from the same stream, so a PaymentType
			// here is rebuilt through its own serialization constructor.
			PaymentTypes = (IReadOnlyList<IPaymentType>)info.GetValue("PaymentTypes", typeof(IReadOnlyList<IPaymentType>));
		}

		[SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
            if (info == null)
                throw new ArgumentNullException("info");

			info.AddValue("Id", Id);
			info.AddValue("Name", Name);
			info.AddValue("OrderServiceTypes", OrderServiceTypes);
			info.AddValue("PaymentTypes", PaymentTypes);
		}

    }
}
