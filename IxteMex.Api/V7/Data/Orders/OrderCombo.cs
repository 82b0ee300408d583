/*
 * Describes a combo within an order as an Entity: source action, program, name, integer amount,
 * price, guest and a Guid-to-Guid map keyed by group. GetObjectData writes the base Id together
 * with the other fields. The private constructor reads "Id" first and passes it to the base
 * constructor before restoring the rest, so the entity keeps the same identity after a round trip.
 */
extern alias IxteMexApiV7;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV7::IxteMex.Api.Data.Common;
using IxteMexApiV7::IxteMex.Api.Data.Orders;
using IxteMexApiV7::IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.V7.Data.Orders
{
	[Serializable]
	internal sealed class OrderCombo : Api.Data.Entity, IOrderCombo, ISerializable
	{
		public OrderCombo(Guid id) : base(id)
		{
		}

		public Guid SourceActionId { get; set; }

		public Guid ProgramId { get; set; }

		public String Name { get; set; }

		public Int32 Amount { get; set; }

		public Decimal Price { get; set; }
		
		public Guid GuestId { get; set; }

		public System.Collections.Generic.Dictionary<Guid, Guid> OrderRootItemsByGroups { get; set; }

		private OrderCombo(SerializationInfo info, StreamingContext context)
			: base((Guid) info.GetValue("Id", typeof(Guid)))
		{
			SourceActionId = (Guid) info.GetValue("SourceActionId", typeof(Guid));
			ProgramId = (Guid) info.GetValue("ProgramId", typeof(Guid));
			Name = (String) info.GetValue("Name", typeof(String));
			Amount = (Int32) info.GetValue("Amount", typeof(Int32));
			Price = (Decimal) info.GetValue("Price", typeof(Decimal));
			GuestId = (Guid) info.GetValue("GuestId", typeof(Guid));
			// As with any formatter-read Dictionary, the entries are filled in only after the
			// whole graph is built, so this constructor must not inspect them.
			OrderRootItemsByGroups = (System.Collections.Generic.Dictionary<Guid, Guid>) info.GetValue("OrderRootItemsByGroups", typeof(System.Collections.Generic.Dictionary<Guid, Guid>));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
			{
				throw new ArgumentNullException(nameof(info));
			}
			info.AddValue("Id", Id);
			info.AddValue("SourceActionId", SourceActionId);
			info.AddValue("ProgramId", ProgramId);
			info.AddValue("Name", Name);
			info.AddValue("Amount", Amount);
			info.AddValue("Price", Price);
			info.AddValue("GuestId", GuestId);
			info.AddValue("OrderRootItemsByGroups", OrderRootItemsByGroups);
		}
	}
}
