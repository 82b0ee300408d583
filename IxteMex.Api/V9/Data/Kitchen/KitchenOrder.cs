/*
 * Holds one kitchen order, with its table, waiter, cooking items, priority flags, processing
 * status and external data, and makes it serializable through ISerializable. GetObjectData writes
 * the id and each of the sixteen properties under a string key. The private constructor reads the
 * same keys back, passing the id to the Entity base first. Both sides must keep identical key
 * names and value types, since a missing key makes SerializationInfo.GetValue throw.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;

using IxteMex.Api.Data;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Data.Kitchen;
using IxteMexApiV9::IxteMex.Api.Data.Organization;
using IxteMexApiV9::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV9::IxteMex.Api.Data.Security;

namespace IxteMex.Api.V9.Data.Kitchen
{
	[Serializable]
	internal sealed class KitchenOrder : Entity, IKitchenOrder, ISerializable
	{
		public KitchenOrder(Guid id) : base(id) {}

		/// <summary>
		/// In this deserialization constructor, the id is read inside the base initializer because
		/// the base constructor runs before this body.
		/// </summary>
		private KitchenOrder(SerializationInfo info, StreamingContext context)
			: base((Guid)info.GetValue("Id", typeof(Guid)))
		{
			Number = (int)info.GetValue("Number", typeof(int));
			Table = (ITable)info.GetValue("Table", typeof(ITable));
			Waiter = (IUser)info.GetValue("Waiter", typeof(IUser));
			Items = (IReadOnlyList<IKitchenOrderCookingItem>)info.GetValue("Items", typeof(IReadOnlyList<IKitchenOrderCookingItem>));
			// BaseOrderId is a plain Guid and must be present as one. GroupKitchenOrderId below is
			// nullable, so a null written there comes back as null through the cast to Guid?.
			BaseOrderId = (Guid)info.GetValue("BaseOrderId", typeof(Guid));
			OrderType = (IOrderType)info.GetValue("OrderType", typeof(IOrderType));
			IsTopCookingPriority = (bool)info.GetValue("IsTopCookingPriority", typeof(bool));
			CookingPriority = (int)info.GetValue("CookingPriority", typeof(int));
			TabName = (string)info.GetValue("TabName", typeof(string));
			OriginName = (string)info.GetValue("OriginName", typeof(string));
			ExternalNumber = (string)info.GetValue("ExternalNumber", typeof(string));
			GroupKitchenOrderId = (Guid?)info.GetValue("GroupKitchenOrderId", typeof(Guid?));
			IsExternal = (bool)info.GetValue("IsExternal", typeof(bool));
			ProcessingStatus = (KitchenOrderProcessingStatus)info.GetValue("ProcessingStatus", typeof(KitchenOrderProcessingStatus));
			// The dictionary is restored as one object, so its runtime type and every
			// ExternalDataItem in it must be serializable by the formatter.
			ExternalData = (IReadOnlyDictionary<string, ExternalDataItem>)info.GetValue("ExternalData", typeof(IReadOnlyDictionary<string, ExternalDataItem>));
			Revision = (int)info.GetValue("Revision", typeof(int));
		}

		public int Number { get; set; }

		public ITable Table { get; set; }

		public IUser Waiter { get; set; }

		/// <summary>
		/// Only this assembly can replace the item list; callers outside see it read-only.
		/// </summary>
		public IReadOnlyList<IKitchenOrderCookingItem> Items { get; internal set; }

		public Guid BaseOrderId { get; set; }

		public IOrderType OrderType { get; set; }

		public bool IsTopCookingPriority { get; set;}

		public int CookingPriority { get; set; }

		public string TabName { get; set; }

		public string OriginName { get; set; }

		public string ExternalNumber { get; set; }

		public Guid? GroupKitchenOrderId { get; set; }

		public bool IsExternal { get; set; }

		public KitchenOrderProcessingStatus ProcessingStatus { get; set; }

		public IReadOnlyDictionary<string, ExternalDataItem> ExternalData { get; set; }

		public int Revision { get; set; }

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// A null info is rejected before any value is written.
			if (info == null)
				throw new ArgumentNullException("info");

			// The order here does not matter for reading, because values are fetched by key.
			info.AddValue("Id", base.Id);
			info.AddValue("Number", Number);
			info.AddValue("Table", Table);
			info.AddValue("Waiter", Waiter);
			info.AddValue("Items", Items);
			info.AddValue("BaseOrderId", BaseOrderId);
			info.AddValue("OrderType", OrderType);
			info.AddValue("IsTopCookingPriority", IsTopCookingPriority);
			info.AddValue("CookingPriority", CookingPriority);
			info.AddValue("TabName", TabName);
			info.AddValue("OriginName", OriginName);
			info.AddValue("ExternalNumber", ExternalNumber);
			info.AddValue("GroupKitchenOrderId", GroupKitchenOrderId);
			info.AddValue("IsExternal", IsExternal);
			info.AddValue("ProcessingStatus", ProcessingStatus);
			info.AddValue("ExternalData", ExternalData);
			info.AddValue("Revision", Revision);
		}

		/// <summary>
		/// The explicit IEntity.Id returns the base id, the same value stored under Id.
		/// </summary>
		Guid IEntity.Id
		{
			get { return base.Id; }
		}
	}
}
