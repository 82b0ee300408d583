/*
 * Holds a kitchen order under a Guid id: an int number, a table, a waiter and a list of item
 * products that starts empty. Serialization writes the id and the four values by key. The private
 * constructor reads them back, passing the id to the Entity base before setting the rest.
 */
extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using IxteMexApiV4::IxteMex.Api.V4.Data.Kitchen;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using IxteMex.Api.V4.Data.Organization.Sections;
using IxteMexApiV4::IxteMex.Api.V4.Data.Organization.Sections;
using IxteMex.Api.V4.Data.Security;
using IxteMexApiV4::IxteMex.Api.V4.Data.Security;

namespace IxteMex.Api.V4.Data.Kitchen
{
	[Serializable]
	internal sealed class KitchenOrder : IxteMex.Api.Data.Entity, IKitchenOrder, ISerializable
	{
		public KitchenOrder(Guid id) : base(id)
		{
			Items = new List<IKitchenOrderItemProduct>();
		}

		// IKitchenOrder

		public int Number { get; set; }

		public ITable Table { get; set; }

		public IUser Waiter { get; set; }

		public List<IKitchenOrderItemProduct> Items { get; private set; }

		// ISerializable

		private KitchenOrder(SerializationInfo info, StreamingContext context): base((Guid)info.GetValue("Id", typeof(Guid)))
		{
			Number = (int)info.GetValue("Number", typeof(int));
			Table = (ITable)info.GetValue("Table", typeof(ITable));
			Waiter = (IUser)info.GetValue("Waiter", typeof(IUser));
			// Items becomes the stored list object itself, not the empty list the public
			// constructor makes. Each stored item is rebuilt by its own serialization logic.
			Items = (List<IKitchenOrderItemProduct>)info.GetValue("Items", typeof(List<IKitchenOrderItemProduct>));
		}

		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");
			info.AddValue("Id", Id);
			info.AddValue("Number", Number);
			info.AddValue("Table", Table);
			info.AddValue("Waiter", Waiter);
			info.AddValue("Items", Items);
		}
	}
}
