/*
 * Holds one combo line of an order: its source action, program, name, quantity, price, guest, and
 * a map from combo slot Guid to root order item Guid. The Id lives in the Entity base, so
 * GetObjectData writes it alongside the other seven values. The private constructor reads the Id
 * first, to hand it to the base constructor, then restores the rest under the same keys.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using System.Collections.Generic;
using System.Security.Permissions;
using IxteMex.Api.Data;
using IxteMexApiV6::IxteMex.Api.Data.Orders;
using IxteMexApiV6::IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.V6.Data.Orders {
	/// <summary>
	/// Represents combo in order
	/// </summary>
	[Serializable]
	internal sealed class OrderCombo : Entity, IOrderCombo, System.Runtime.Serialization.ISerializable, IOrderComboStub {
		#region constructor

		public OrderCombo(Guid id) : base(id) {
		}

		#endregion

		#region public properties

		public Guid SourceActionId { get; set; }

		public Guid ProgramId { get; set; }

		/// <summary>
		/// Combo name
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Combo quantity
		/// </summary>
		public int Amount { get; set; }

		/// <summary>
		/// Price
		/// </summary>
		public decimal Price { get; set; }

		/// <summary>
		/// Guest id
		/// </summary>
		public Guid GuestId { get; set; }

		/// <summary>
		/// Order items by combo slots
		/// </summary>
		public Dictionary<Guid, Guid> OrderRootItemsByGroups { get; set; }

		#endregion

		#region private - serialization

		/// <summary>
		/// Entity receives the Id through its constructor, so it has to be read inside the base
		/// call, before any property here can be assigned.
		/// </summary>
		private OrderCombo(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base((Guid)info.GetValue("Id", typeof(Guid))) {

			SourceActionId = (Guid)info.GetValue("SourceActionId", typeof(Guid));
			ProgramId = (Guid)info.GetValue("ProgramId", typeof(Guid));
			Name = (string)info.GetValue("Name", typeof(string));
			Amount = (int)info.GetValue("Amount", typeof(int));
			// Price keeps its decimal precision through the round trip; for example, 12.50 is
			// written and read back as 12.50, not as a floating-point approximation.
			Price = (decimal)info.GetValue("Price", typeof(decimal));
			GuestId = (Guid)info.GetValue("GuestId", typeof(Guid));
			// The map is cast back to the concrete Dictionary type. A null map written by
			// GetObjectData comes back as null, so readers must allow for that.
			OrderRootItemsByGroups = (Dictionary<Guid, Guid>)info.GetValue("OrderRootItemsByGroups", typeof(Dictionary<Guid, Guid>));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) {
			if (info == null) {
				throw new ArgumentNullException("info");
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

		#endregion
	}
}
