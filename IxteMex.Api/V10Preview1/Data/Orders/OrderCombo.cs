/*
 * Represents a combo line of an order as an Entity keyed by a Guid. It holds the combo's name,
 * amount, price and size, the guest it belongs to, and a map from combo group to the Guid of the
 * order root item chosen for that group. GetObjectData writes the Id and every property under
 * string keys. The private constructor reads the Id first to build the Entity base and then
 * restores the rest.
 */
extern alias IxteMexApiV10Preview1;
namespace IxteMex.Api.V10Preview1.Data.Orders
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	using System;
	using System.Collections.Generic;
	using System.Runtime.Serialization;
	using System.Security;
	using System.Security.Permissions;

	using IxteMex.Api.Data;
	using IxteMexApiV10Preview1::IxteMex.Api.Data;
	using IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment;
	using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
	using IxteMexApiV10Preview1::IxteMex.Api.Editors.Stubs;

	[Serializable]
	internal sealed class OrderCombo: Entity, IOrderCombo, ISerializable, IOrderComboStub
	{
		public OrderCombo(Guid id) :
			base(id)
		{
		}

		#region IOrderCombo Members

		public Guid SourceActionId { get; set; }

		public Guid ProgramId { get; set; }

		public String Name { get; set; }

		public Int32 Amount { get; set; }

		public Decimal Price { get; set; }
		
		public Guid GuestId { get; set; }
		
		public Dictionary<ComboGroupIdAndName, Guid> OrderRootItemsByGroups { get; set; }
		
		public IProductSize Size { get; set; }

		#endregion

		#region ISerializable Members

		/// <summary>
		/// Base-constructor arguments run before the body, so the Id is read from the stream in the
		/// base call before any other property is set.
		/// </summary>
		private OrderCombo(SerializationInfo info, StreamingContext context) :
			base((Guid)info.GetValue(@"Id", typeof(Guid)))
		{
			this.SourceActionId = (Guid)info.GetValue("SourceActionId", typeof(Guid));
			this.ProgramId = (Guid)info.GetValue("ProgramId", typeof(Guid));
			this.Name = (String)info.GetValue("Name", typeof(String));
			this.Amount = (Int32)info.GetValue("Amount", typeof(Int32));
			this.Price = (Decimal)info.GetValue("Price", typeof(Decimal));
			this.GuestId = (Guid) info.GetValue("GuestId", typeof(Guid));
			// The dictionary comes back as one object, keys included, so ComboGroupIdAndName must
			// also be serializable for the formatter to write it.
			this.OrderRootItemsByGroups = (Dictionary<ComboGroupIdAndName, Guid>) info.GetValue("OrderRootItemsByGroups", typeof(Dictionary<ComboGroupIdAndName, Guid>));
			this.Size = (IProductSize)info.GetValue(@"Size", typeof(IProductSize));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public new void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");

			info.AddValue("Id", this.Id);
			info.AddValue("SourceActionId", this.SourceActionId);
			info.AddValue("ProgramId", this.ProgramId);
			info.AddValue("Name", this.Name);
			info.AddValue("Amount", this.Amount);
			info.AddValue("Price", this.Price);
			info.AddValue("GuestId", this.GuestId);
			info.AddValue("OrderRootItemsByGroups", this.OrderRootItemsByGroups);
			info.AddValue("Size", this.Size);
		}

		#endregion
	}
}
