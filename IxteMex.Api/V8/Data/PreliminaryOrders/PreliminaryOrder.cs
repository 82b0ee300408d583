/*
 * Describes a preliminary order as a creation time, a number, an origin name and a list of product
 * items. It serializes through ISerializable using the keys Id, CreateTime, Number, OriginName and
 * Products. The private constructor passes Id to the Entity base and reads the rest, and the items
 * in the Products list are serialized as part of the same graph.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using IxteMex.Api.Data;
using IxteMexApiV8::IxteMex.Api.Data.Common;
using IxteMexApiV8::IxteMex.Api.Data.PreliminaryOrders;

namespace IxteMex.Api.V8.Data.PreliminaryOrders
{
	/// <summary>
	/// Предварительный заказ
	/// </summary>
	[Serializable]
	internal sealed class PreliminaryOrder : Entity, IPreliminaryOrder, ISerializable
	{
		public PreliminaryOrder(Guid id)
			: base(id)
		{
		}

		/// <summary>
		/// A non-nullable DateTime, so an unset value serializes as DateTime.MinValue.
		/// </summary>
		public DateTime CreateTime { get; set; }

		/// <summary>
		/// Number is a string here, unlike the integer Number on KitchenOrder, and it is read back
		/// with typeof(string).
		/// </summary>
		public string Number { get; set; }

		public string OriginName { get; set; }

		public IReadOnlyList<IPreliminaryOrderProductItem> Products { get; internal set; }

		// Special deserialization constructor
		private PreliminaryOrder(SerializationInfo info, StreamingContext context)
			: base((Guid)info.GetValue("Id", typeof(Guid)))
		{
			CreateTime = (DateTime)info.GetValue("CreateTime", typeof(DateTime));
			Number = (string)info.GetValue("Number", typeof(string));
			OriginName = (string)info.GetValue("OriginName", typeof(string));
			// The cast succeeds only if the stored list implements IReadOnlyList of
			// IPreliminaryOrderProductItem.
			Products = (IReadOnlyList<IPreliminaryOrderProductItem>)info.GetValue("Products", typeof(IReadOnlyList<IPreliminaryOrderProductItem>));
		}

		[System.Security.Permissions.SecurityPermission(
			System.Security.Permissions.SecurityAction.LinkDemand,
			Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter
		)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Rejects a null info before any AddValue call.
			if (info == null)
			{
				throw new ArgumentNullException("info");
			}

			info.AddValue("Id", Id);
			info.AddValue("CreateTime", CreateTime);
			info.AddValue("Number", Number);
			info.AddValue("OriginName", OriginName);
			info.AddValue("Products", Products);
		}

		#region IEntity Members
		Guid IEntity.Id
		{
			get { return Id; }
		}
		#endregion
	}
}
