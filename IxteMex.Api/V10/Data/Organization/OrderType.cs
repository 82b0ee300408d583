/*
 * Holds one order type record (a name, a service type, a default flag and an active flag) keyed by
 * a Guid, and serializes it by hand through ISerializable. GetObjectData writes the Id and the
 * four properties under string keys, and the private constructor reads the same keys back to
 * rebuild an equal object, so both lists of keys must stay in step.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.Common;

namespace IxteMex.Api.V10.Data.Organization
{
	/// <summary>Тип заказа</summary>
	[Serializable]
	internal sealed class OrderType : Api.Data.Entity, Api.Data.Organization.IOrderType, ISerializable
	{
		public OrderType(Guid id) : base(id) {}
		/// <summary>Название</summary>
		public string Name { get; set; }
		/// <summary>Тип обслуживания</summary>
		public OrderServiceTypes OrderServiceType { get; set; }
		/// <summary>По умолчанию для типа обслуживания</summary>
		public bool IsDefaultForServiceType { get; set; }
		/// <summary>Активен</summary>
		public bool IsActive { get; set; }

		/// <summary>
		/// The formatter calls this during deserialization. The Id is read inside the base call
		/// because the base constructor runs before this body.
		/// </summary>
		private OrderType(SerializationInfo info, StreamingContext context) : base( (Guid) info.GetValue("Id", typeof(Guid))
			) {
			Name = (string) info.GetValue("Name", typeof(string));
			OrderServiceType = (OrderServiceTypes) info.GetValue("OrderServiceType", typeof(OrderServiceTypes));
			IsDefaultForServiceType = (bool) info.GetValue("IsDefaultForServiceType", typeof(bool));
			IsActive = (bool) info.GetValue("IsActive", typeof(bool));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null) {
				throw new ArgumentNullException("info");
			}
            info.AddValue("Id", Id);
			info.AddValue("Name", Name);
			info.AddValue("OrderServiceType", OrderServiceType);
			info.AddValue("IsDefaultForServiceType", IsDefaultForServiceType);
			info.AddValue("IsActive", IsActive);
		}
		
		/// <summary>
		/// IEntity Implementation
		/// </summary>
	    Guid IEntity.Id => Id;
	}
}
