/*
 * Holds one kitchen order as a data object for the aliased version-10 API, with the ticket number,
 * table, waiter, cooking items, priority and status as settable properties. GetObjectData writes
 * each property under a string key, and the private constructor reads the same keys back, so the
 * two key lists must stay in step. The extern alias has to stay on the first line, because C#
 * accepts alias directives only before every using directive and namespace declaration.
 */
extern alias IxteMexApiV10;
namespace IxteMex.Api.V10Preview2.Data.Kitchen {
    using IxteMexApiV10::IxteMex.Api;
using System;
using System.Collections.Generic;
using System.Security.Permissions;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Brarovo.Framework.Common;
using ApiData = IxteMexApiV10::IxteMex.Api.Data;


[Serializable]
internal sealed class KitchenOrder : IxteMex.Api.Data.Entity, ApiData.Kitchen.IKitchenOrder
{
	public KitchenOrder(Guid id) : base(id) {}


	public Int32 Number { get; set; }

	public ApiData.Organization.Sections.ITable Table { get; set; }

	public ApiData.Security.IUser Waiter { get; set; }

	/// <summary>
	/// Only code in this assembly can replace the list. A null list is written as null and comes
	/// back as null.
	/// </summary>
	public IReadOnlyList<ApiData.Kitchen.IKitchenOrderCookingItem> Items { get; internal set; }

	public Guid BaseOrderId { get; set; }

	public ApiData.Organization.IOrderType OrderType { get; set; }

	public Boolean IsTopCookingPriority { get; set; }

	public Int32 CookingPriority { get; set; }

	public String TabName { get; set; }

	public String OriginName { get; set; }

	public String ExternalNumber { get; set; }

	/// <summary>
	/// May be null. The nullable Guid is stored as it is, so null survives the round trip.
	/// </summary>
	public Guid? GroupKitchenOrderId { get; set; }

	public Boolean IsExternal { get; set; }

	public ApiData.Kitchen.KitchenOrderProcessingStatus ProcessingStatus { get; set; }

	public IReadOnlyDictionary<String, ApiData.Common.ExternalDataItem> ExternalData { get; set; }

	public Int32 Revision { get; set; }


	#region ISerializable Members

	/// <summary>
	/// Restoring constructor. Id is read inside the base call because Entity takes it before the
	/// body runs. GetValue throws SerializationException for any missing key, so a stream that
	/// lacks even Revision cannot be read.
	/// </summary>
	private KitchenOrder(SerializationInfo info, StreamingContext context)
		: base((Guid)info.GetValue("Id", typeof(Guid)))
	{
		this.Number = (Int32)info.GetValue("Number", typeof(Int32));
		this.Table = (ApiData.Organization.Sections.ITable)info.GetValue("Table", typeof(ApiData.Organization.Sections.ITable));
		this.Waiter = (ApiData.Security.IUser)info.GetValue("Waiter", typeof(ApiData.Security.IUser));
		this.Items = (IReadOnlyList<ApiData.Kitchen.IKitchenOrderCookingItem>)info.GetValue("Items", typeof(IReadOnlyList<ApiData.Kitchen.IKitchenOrderCookingItem>));
		this.BaseOrderId = (Guid)info.GetValue("BaseOrderId", typeof(Guid));
		this.OrderType = (ApiData.Organization.IOrderType)info.GetValue("OrderType", typeof(ApiData.Organization.IOrderType));
		this.IsTopCookingPriority = (Boolean)info.GetValue("IsTopCookingPriority", typeof(Boolean));
		this.CookingPriority = (Int32)info.GetValue("CookingPriority", typeof(Int32));
		this.TabName = (String)info.GetValue("TabName", typeof(String));
		this.OriginName = (String)info.GetValue("OriginName", typeof(String));
		this.ExternalNumber = (String)info.GetValue("ExternalNumber", typeof(String));
		this.GroupKitchenOrderId = (Guid?)info.GetValue("GroupKitchenOrderId", typeof(Guid?));
		this.IsExternal = (Boolean)info.GetValue("IsExternal", typeof(Boolean));
		this.ProcessingStatus = (ApiData.Kitchen.KitchenOrderProcessingStatus)info.GetValue("ProcessingStatus", typeof(ApiData.Kitchen.KitchenOrderProcessingStatus));
		this.ExternalData = (IReadOnlyDictionary<String, ApiData.Common.ExternalDataItem>)info.GetValue("ExternalData", typeof(IReadOnlyDictionary<String, ApiData.Common.ExternalDataItem>));
		this.Revision = (Int32)info.GetValue("Revision", typeof(Int32));
	}

	/// <summary>
	/// Reference values such as Table, Waiter and Items are written as their runtime objects, so
	/// those concrete types must also be serializable. The LinkDemand checks only the immediate
	/// caller.
	/// </summary>
	[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		// A null info is rejected before anything is written.
		if (info == null)
		{
			throw new ArgumentNullException("info");
		}
		info.AddValue("Id", this.Id);
		info.AddValue("Number", this.Number);
		info.AddValue("Table", this.Table);
		info.AddValue("Waiter", this.Waiter);
		info.AddValue("Items", this.Items);
		info.AddValue("BaseOrderId", this.BaseOrderId);
		info.AddValue("OrderType", this.OrderType);
		info.AddValue("IsTopCookingPriority", this.IsTopCookingPriority);
		info.AddValue("CookingPriority", this.CookingPriority);
		info.AddValue("TabName", this.TabName);
		info.AddValue("OriginName", this.OriginName);
		info.AddValue("ExternalNumber", this.ExternalNumber);
		info.AddValue("GroupKitchenOrderId", this.GroupKitchenOrderId);
		info.AddValue("IsExternal", this.IsExternal);
		info.AddValue("ProcessingStatus", this.ProcessingStatus);
		info.AddValue("ExternalData", this.ExternalData);
		info.AddValue("Revision", this.Revision);
	}
	#endregion


	#region IEntity Members

	/// <summary>
	/// Explicit IEntity implementation that forwards to the inherited Id, so both views return the
	/// same Guid.
	/// </summary>
	Guid ApiData.Common.IEntity.Id { get { return this.Id; } }

	#endregion
}
}
