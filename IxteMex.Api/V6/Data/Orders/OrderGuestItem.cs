/*
 * Represents a guest in an order by name and rank on top of the Entity Id. GetObjectData writes
 * those three values under fixed keys, and the private constructor reads them back in the same
 * shape.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using System.Security.Permissions;
using IxteMex.Api.Data;
using IxteMexApiV6::IxteMex.Api.Data.Orders;
using IxteMexApiV6::IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.V6.Data.Orders {
	/// <summary>
	/// Represents guest item in order
	/// </summary>
	[Serializable]
	internal sealed class OrderGuestItem : Entity, IOrderGuestItem, System.Runtime.Serialization.ISerializable, IOrderGuestItemStub {
		#region constructor

		public OrderGuestItem(Guid id) : base(id) {
		}

		#endregion

		#region public properties

		public string Name { get; set; }

		/// <summary>
		/// Rank
		/// </summary>
		public int Rank { get; set; }

		#endregion

		#region private - serialization

		/// <summary>
		/// The Id is read in the base-constructor call, so Entity is built with the stored Guid
		/// before Name and Rank are assigned.
		/// </summary>
		private OrderGuestItem(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base((Guid)info.GetValue("Id", typeof(Guid))) {
			Name = (string)info.GetValue("Name", typeof(string));
			Rank = (int)info.GetValue("Rank", typeof(int));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) {
			// A null info is rejected before the first AddValue call, so nothing is partly
			// written.
			if (info == null) {
				throw new ArgumentNullException("info");
			}
			info.AddValue("Id", Id);
			info.AddValue("Name", Name);
			info.AddValue("Rank", Rank);
		}

		#endregion
	}
}
