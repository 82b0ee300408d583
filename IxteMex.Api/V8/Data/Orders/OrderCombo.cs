/*
 * Describes a combo placed in an order as an Entity: its name, amount, price, guest, size, several
 * Guid references, and a Guid-to-Guid map of root items by group. GetObjectData writes the
 * inherited Id next to its own fields. The private constructor then passes that Id to the base
 * constructor before it restores the rest, so the entity keeps its identity across a round trip.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using IxteMex.Api.Data;
using IxteMexApiV8::IxteMex.Api.Data.Assortment;
using IxteMexApiV8::IxteMex.Api.Data.Orders;
using IxteMexApiV8::IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.V8.Data.Orders
{
	[Serializable]
	internal sealed class OrderCombo : Entity, IOrderCombo, IOrderComboStub
	{
		public OrderCombo(Guid id) : base(id) { }

		public Guid SourceActionId { get; set; }

		public Guid ProgramId { get; set; }

		public string Name { get; set; }

		public int Amount { get; set; }

		public decimal Price { get; set; }

		public Guid GuestId { get; set; }

		/// <summary>
		/// A null map is written as null and read back as null, so callers must not assume it
		/// exists.
		/// </summary>
		public Dictionary<Guid, Guid> OrderRootItemsByGroups { get; set; }

		public IProductSize Size { get; set; }

		#region ISerializable Members

		/// <summary>
		/// Id has to be read inside the base call, because Entity receives its ID only through its
		/// constructor.
		/// </summary>
		private OrderCombo(SerializationInfo info, StreamingContext context) : base((Guid)info.GetValue("Id", typeof(Guid)))
		{
			SourceActionId = (Guid)info.GetValue("SourceActionId", typeof(Guid));
			ProgramId = (Guid)info.GetValue("ProgramId", typeof(Guid));
			Name = (string)info.GetValue("Name", typeof(string));
			Amount = (int)info.GetValue("Amount", typeof(int));
			// Price is kept as decimal, so amounts such as 9.99 come back exactly, with no binary
			// rounding.
			Price = (decimal)info.GetValue("Price", typeof(decimal));
			GuestId = (Guid)info.GetValue("GuestId", typeof(Guid));
			OrderRootItemsByGroups = (Dictionary<Guid, Guid>)info.GetValue("OrderRootItemsByGroups", typeof(Dictionary<Guid, Guid>));
			Size = (IProductSize)info.GetValue("Size", typeof(IProductSize));
		}

		[System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.LinkDemand, Flags=System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
			{
				throw new ArgumentNullException("info");
			}
			// Leaving out Id would make the constructor's base call fail on deserialization.
			info.AddValue("Id", Id);
			info.AddValue("SourceActionId", SourceActionId);
			info.AddValue("ProgramId", ProgramId);
			info.AddValue("Name", Name);
			info.AddValue("Amount", Amount);
			info.AddValue("Price", Price);
			info.AddValue("GuestId", GuestId);
			info.AddValue("OrderRootItemsByGroups", OrderRootItemsByGroups);
			info.AddValue("Size", Size);
		}

		#endregion
	}
}
