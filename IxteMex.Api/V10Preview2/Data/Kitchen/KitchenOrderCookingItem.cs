/*
 * Defines the line items of a kitchen order for the aliased version-10 API. A product item carries
 * one product, while a compound item combines a template with a primary and a secondary component
 * that each have their own product and modifiers. The two item kinds share a block of cooking
 * fields: course, print time, optional stage times, status, kitchen section, size, serve group,
 * comment and the base order item id, all written under identical keys. Every class follows the
 * same pattern, in which GetObjectData writes each property by name and a private constructor
 * reads the same names back. Each Entity-based class forwards the inherited Id to the aliased
 * IEntity interface.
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


/// <summary>
/// A single product line. From Course down, its fields match those of KitchenOrderCompoundItem, key
/// for key.
/// </summary>
[Serializable]
internal sealed class KitchenOrderProductItem : IxteMex.Api.Data.Entity, ApiData.Kitchen.IKitchenOrderProductItem
{
	public KitchenOrderProductItem(Guid id) : base(id) {}


	/// <summary>
	/// Amount is a Decimal, so fractional quantities such as 0.5 round-trip exactly.
	/// </summary>
	public Decimal Amount { get; set; }

	public ApiData.Assortment.IProduct Product { get; set; }

	/// <summary>
	/// Both modifier lists can be replaced only inside this assembly. Each is serialized as
	/// whatever list object it holds, null included.
	/// </summary>
	public IReadOnlyList<ApiData.Kitchen.IKitchenOrderModifierItem> Modifiers { get; internal set; }

	public IReadOnlyList<ApiData.Kitchen.IKitchenOrderZeroAmountModifierData> ZeroAmountModifiersData { get; internal set; }

	public ApiData.DataTransferObjects.FoodValue FoodValue { get; set; }


	public ApiData.Orders.OrderItemCourse Course { get; set; }

	/// <summary>
	/// IsCookingStarted, ProcessingStatus and the timestamps are independent fields, and nothing
	/// here keeps them consistent with each other.
	/// </summary>
	public Boolean IsCookingStarted { get; set; }

	/// <summary>
	/// PrintTime is not nullable, unlike the other times, so an unset value is DateTime.MinValue
	/// rather than null.
	/// </summary>
	public DateTime PrintTime { get; set; }

	public DateTime? EstimatedCookingBeginTime { get; set; }

	/// <summary>
	/// The four begin times, the completion time and the serve time are each optional. A null is
	/// written and read back as null.
	/// </summary>
	public DateTime? Processing1BeginTime { get; set; }

	public DateTime? Processing2BeginTime { get; set; }

	public DateTime? Processing3BeginTime { get; set; }

	public DateTime? Processing4BeginTime { get; set; }

	public DateTime? ProcessingCompleteTime { get; set; }

	public DateTime? ServeTime { get; set; }

	public ApiData.Kitchen.KitchenOrderItemProcessingStatus ProcessingStatus { get; set; }

	/// <summary>
	/// Null stays null through the round trip and is not turned into TimeSpan.Zero.
	/// </summary>
	public TimeSpan? CookingTime { get; set; }

	public ApiData.Organization.Sections.IRestaurantSection Kitchen { get; set; }

	public ApiData.Assortment.IProductSize Size { get; set; }

	/// <summary>
	/// Deleted is only a flag. The object keeps all its other fields and is still serialized in
	/// full.
	/// </summary>
	public Boolean Deleted { get; set; }

	public Int32 ServeGroupNumber { get; set; }

	public ApiData.Kitchen.IKitchenOrderCookingItemComment Comment { get; set; }

	/// <summary>
	/// BaseOrderItemId is not nullable, so an unset value is Guid.Empty.
	/// </summary>
	public Guid BaseOrderItemId { get; set; }


	#region ISerializable Members

	/// <summary>
	/// Restoring constructor. Id is read inside the base call because Entity receives it before the
	/// body runs. SerializationInfo looks values up by name, so the order of the reads does not
	/// matter, but every key must exist. A stream without Processing4BeginTime, for example, makes
	/// GetValue throw SerializationException.
	/// </summary>
	private KitchenOrderProductItem(SerializationInfo info, StreamingContext context)
		: base((Guid)info.GetValue("Id", typeof(Guid)))
	{
		this.Amount = (Decimal)info.GetValue("Amount", typeof(Decimal));
		this.Product = (ApiData.Assortment.IProduct)info.GetValue("Product", typeof(ApiData.Assortment.IProduct));
		this.Modifiers = (IReadOnlyList<ApiData.Kitchen.IKitchenOrderModifierItem>)info.GetValue("Modifiers", typeof(IReadOnlyList<ApiData.Kitchen.IKitchenOrderModifierItem>));
		this.ZeroAmountModifiersData = (IReadOnlyList<ApiData.Kitchen.IKitchenOrderZeroAmountModifierData>)info.GetValue("ZeroAmountModifiersData", typeof(IReadOnlyList<ApiData.Kitchen.IKitchenOrderZeroAmountModifierData>));
		this.FoodValue = (ApiData.DataTransferObjects.FoodValue)info.GetValue("FoodValue", typeof(ApiData.DataTransferObjects.FoodValue));
		this.Course = (ApiData.Orders.OrderItemCourse)info.GetValue("Course", typeof(ApiData.Orders.OrderItemCourse));
		this.IsCookingStarted = (Boolean)info.GetValue("IsCookingStarted", typeof(Boolean));
		this.PrintTime = (DateTime)info.GetValue("PrintTime", typeof(DateTime));
		this.EstimatedCookingBeginTime = (DateTime?)info.GetValue("EstimatedCookingBeginTime", typeof(DateTime?));
		this.Processing1BeginTime = (DateTime?)info.GetValue("Processing1BeginTime", typeof(DateTime?));
		this.Processing2BeginTime = (DateTime?)info.GetValue("Processing2BeginTime", typeof(DateTime?));
		this.Processing3BeginTime = (DateTime?)info.GetValue("Processing3BeginTime", typeof(DateTime?));
		this.Processing4BeginTime = (DateTime?)info.GetValue("Processing4BeginTime", typeof(DateTime?));
		this.ProcessingCompleteTime = (DateTime?)info.GetValue("ProcessingCompleteTime", typeof(DateTime?));
		this.ServeTime = (DateTime?)info.GetValue("ServeTime", typeof(DateTime?));
		this.ProcessingStatus = (ApiData.Kitchen.KitchenOrderItemProcessingStatus)info.GetValue("ProcessingStatus", typeof(ApiData.Kitchen.KitchenOrderItemProcessingStatus));
		this.CookingTime = (TimeSpan?)info.GetValue("CookingTime", typeof(TimeSpan?));
		this.Kitchen = (ApiData.Organization.Sections.IRestaurantSection)info.GetValue("Kitchen", typeof(ApiData.Organization.Sections.IRestaurantSection));
		this.Size = (ApiData.Assortment.IProductSize)info.GetValue("Size", typeof(ApiData.Assortment.IProductSize));
		this.Deleted = (Boolean)info.GetValue("Deleted", typeof(Boolean));
		this.ServeGroupNumber = (Int32)info.GetValue("ServeGroupNumber", typeof(Int32));
		this.Comment = (ApiData.Kitchen.IKitchenOrderCookingItemComment)info.GetValue("Comment", typeof(ApiData.Kitchen.IKitchenOrderCookingItemComment));
		this.BaseOrderItemId = (Guid)info.GetValue("BaseOrderItemId", typeof(Guid));
	}

	/// <summary>
	/// Each property is written under the key the constructor reads, so renaming a key on one side
	/// breaks reading data written by the other. Interface-typed values such as Product, Kitchen,
	/// Size and Comment are written as their runtime objects, so those concrete types must be
	/// serializable too. LinkDemand checks only the immediate caller for SerializationFormatter
	/// permission.
	/// </summary>
	[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		// A null info is rejected before any value is added.
		if (info == null)
		{
			throw new ArgumentNullException("info");
		}
		info.AddValue("Id", this.Id);
		info.AddValue("Amount", this.Amount);
		info.AddValue("Product", this.Product);
		info.AddValue("Modifiers", this.Modifiers);
		info.AddValue("ZeroAmountModifiersData", this.ZeroAmountModifiersData);
		info.AddValue("FoodValue", this.FoodValue);
		info.AddValue("Course", this.Course);
		info.AddValue("IsCookingStarted", this.IsCookingStarted);
		info.AddValue("PrintTime", this.PrintTime);
		info.AddValue("EstimatedCookingBeginTime", this.EstimatedCookingBeginTime);
		info.AddValue("Processing1BeginTime", this.Processing1BeginTime);
		info.AddValue("Processing2BeginTime", this.Processing2BeginTime);
		info.AddValue("Processing3BeginTime", this.Processing3BeginTime);
		info.AddValue("Processing4BeginTime", this.Processing4BeginTime);
		info.AddValue("ProcessingCompleteTime", this.ProcessingCompleteTime);
		info.AddValue("ServeTime", this.ServeTime);
		info.AddValue("ProcessingStatus", this.ProcessingStatus);
		info.AddValue("CookingTime", this.CookingTime);
		info.AddValue("Kitchen", this.Kitchen);
		info.AddValue("Size", this.Size);
		info.AddValue("Deleted", this.Deleted);
		info.AddValue("ServeGroupNumber", this.ServeGroupNumber);
		info.AddValue("Comment", this.Comment);
		info.AddValue("BaseOrderItemId", this.BaseOrderItemId);
	}
	#endregion


	#region IEntity Members

	/// <summary>
	/// Explicit IEntity member that returns the Guid inherited from Entity.
	/// </summary>
	Guid ApiData.Common.IEntity.Id { get { return this.Id; } }
	#endregion
}


/// <summary>
/// A kitchen line built from a template and two component slots. It has no Amount, Product or
/// FoodValue of its own, because those sit on the components, and the modifiers that apply to the
/// whole item sit in CommonModifiers.
/// </summary>
[Serializable]
internal sealed class KitchenOrderCompoundItem : IxteMex.Api.Data.Entity, ApiData.Kitchen.IKitchenOrderCompoundItem
{
	public KitchenOrderCompoundItem(Guid id) : base(id) {}


	public ApiData.Assortment.ICompoundItemTemplate Template { get; set; }

	public ApiData.Kitchen.IKitchenOrderCompoundItemComponent PrimaryComponent { get; set; }

	/// <summary>
	/// SecondaryComponent may be null. A null is written and read back as null.
	/// </summary>
	public ApiData.Kitchen.IKitchenOrderCompoundItemComponent SecondaryComponent { get; set; }

	/// <summary>
	/// These lists can be replaced only inside this assembly. They are separate from the Modifiers
	/// held by each component.
	/// </summary>
	public IReadOnlyList<ApiData.Kitchen.IKitchenOrderModifierItem> CommonModifiers { get; internal set; }

	public IReadOnlyList<ApiData.Kitchen.IKitchenOrderZeroAmountModifierData> ZeroAmountCommonModifiersData { get; internal set; }


	public ApiData.Orders.OrderItemCourse Course { get; set; }

	public Boolean IsCookingStarted { get; set; }

	public DateTime PrintTime { get; set; }

	public DateTime? EstimatedCookingBeginTime { get; set; }

	public DateTime? Processing1BeginTime { get; set; }

	public DateTime? Processing2BeginTime { get; set; }

	public DateTime? Processing3BeginTime { get; set; }

	public DateTime? Processing4BeginTime { get; set; }

	public DateTime? ProcessingCompleteTime { get; set; }

	public DateTime? ServeTime { get; set; }

	public ApiData.Kitchen.KitchenOrderItemProcessingStatus ProcessingStatus { get; set; }

	public TimeSpan? CookingTime { get; set; }

	public ApiData.Organization.Sections.IRestaurantSection Kitchen { get; set; }

	public ApiData.Assortment.IProductSize Size { get; set; }

	public Boolean Deleted { get; set; }

	public Int32 ServeGroupNumber { get; set; }

	public ApiData.Kitchen.IKitchenOrderCookingItemComment Comment { get; set; }

	public Guid BaseOrderItemId { get; set; }


	#region ISerializable Members

	/// <summary>
	/// Restoring constructor with the same pattern: Id goes through the base call, and each
	/// remaining key must be present or GetValue throws.
	/// </summary>
	private KitchenOrderCompoundItem(SerializationInfo info, StreamingContext context)
		: base((Guid)info.GetValue("Id", typeof(Guid)))
	{
		this.Template = (ApiData.Assortment.ICompoundItemTemplate)info.GetValue("Template", typeof(ApiData.Assortment.ICompoundItemTemplate));
		this.PrimaryComponent = (ApiData.Kitchen.IKitchenOrderCompoundItemComponent)info.GetValue("PrimaryComponent", typeof(ApiData.Kitchen.IKitchenOrderCompoundItemComponent));
		this.SecondaryComponent = (ApiData.Kitchen.IKitchenOrderCompoundItemComponent)info.GetValue("SecondaryComponent", typeof(ApiData.Kitchen.IKitchenOrderCompoundItemComponent));
		this.CommonModifiers = (IReadOnlyList<ApiData.Kitchen.IKitchenOrderModifierItem>)info.GetValue("CommonModifiers", typeof(IReadOnlyList<ApiData.Kitchen.IKitchenOrderModifierItem>));
		this.ZeroAmountCommonModifiersData = (IReadOnlyList<ApiData.Kitchen.IKitchenOrderZeroAmountModifierData>)info.GetValue("ZeroAmountCommonModifiersData", typeof(IReadOnlyList<ApiData.Kitchen.IKitchenOrderZeroAmountModifierData>));
		this.Course = (ApiData.Orders.OrderItemCourse)info.GetValue("Course", typeof(ApiData.Orders.OrderItemCourse));
		this.IsCookingStarted = (Boolean)info.GetValue("IsCookingStarted", typeof(Boolean));
		this.PrintTime = (DateTime)info.GetValue("PrintTime", typeof(DateTime));
		this.EstimatedCookingBeginTime = (DateTime?)info.GetValue("EstimatedCookingBeginTime", typeof(DateTime?));
		this.Processing1BeginTime = (DateTime?)info.GetValue("Processing1BeginTime", typeof(DateTime?));
		this.Processing2BeginTime = (DateTime?)info.GetValue("Processing2BeginTime", typeof(DateTime?));
		this.Processing3BeginTime = (DateTime?)info.GetValue("Processing3BeginTime", typeof(DateTime?));
		this.Processing4BeginTime = (DateTime?)info.GetValue("Processing4BeginTime", typeof(DateTime?));
		this.ProcessingCompleteTime = (DateTime?)info.GetValue("ProcessingCompleteTime", typeof(DateTime?));
		this.ServeTime = (DateTime?)info.GetValue("ServeTime", typeof(DateTime?));
		this.ProcessingStatus = (ApiData.Kitchen.KitchenOrderItemProcessingStatus)info.GetValue("ProcessingStatus", typeof(ApiData.Kitchen.KitchenOrderItemProcessingStatus));
		this.CookingTime = (TimeSpan?)info.GetValue("CookingTime", typeof(TimeSpan?));
		this.Kitchen = (ApiData.Organization.Sections.IRestaurantSection)info.GetValue("Kitchen", typeof(ApiData.Organization.Sections.IRestaurantSection));
		this.Size = (ApiData.Assortment.IProductSize)info.GetValue("Size", typeof(ApiData.Assortment.IProductSize));
		this.Deleted = (Boolean)info.GetValue("Deleted", typeof(Boolean));
		this.ServeGroupNumber = (Int32)info.GetValue("ServeGroupNumber", typeof(Int32));
		this.Comment = (ApiData.Kitchen.IKitchenOrderCookingItemComment)info.GetValue("Comment", typeof(ApiData.Kitchen.IKitchenOrderCookingItemComment));
		this.BaseOrderItemId = (Guid)info.GetValue("BaseOrderItemId", typeof(Guid));
	}

	/// <summary>
	/// Writes the template, both components and the common modifiers, then the cooking fields
	/// shared with KitchenOrderProductItem. The component objects are written as their runtime
	/// types, so those types must be serializable.
	/// </summary>
	[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		// A null info throws before any value is written.
		if (info == null)
		{
			throw new ArgumentNullException("info");
		}
		info.AddValue("Id", this.Id);
		info.AddValue("Template", this.Template);
		info.AddValue("PrimaryComponent", this.PrimaryComponent);
		info.AddValue("SecondaryComponent", this.SecondaryComponent);
		info.AddValue("CommonModifiers", this.CommonModifiers);
		info.AddValue("ZeroAmountCommonModifiersData", this.ZeroAmountCommonModifiersData);
		info.AddValue("Course", this.Course);
		info.AddValue("IsCookingStarted", this.IsCookingStarted);
		info.AddValue("PrintTime", this.PrintTime);
		info.AddValue("EstimatedCookingBeginTime", this.EstimatedCookingBeginTime);
		info.AddValue("Processing1BeginTime", this.Processing1BeginTime);
		info.AddValue("Processing2BeginTime", this.Processing2BeginTime);
		info.AddValue("Processing3BeginTime", this.Processing3BeginTime);
		info.AddValue("Processing4BeginTime", this.Processing4BeginTime);
		info.AddValue("ProcessingCompleteTime", this.ProcessingCompleteTime);
		info.AddValue("ServeTime", this.ServeTime);
		info.AddValue("ProcessingStatus", this.ProcessingStatus);
		info.AddValue("CookingTime", this.CookingTime);
		info.AddValue("Kitchen", this.Kitchen);
		info.AddValue("Size", this.Size);
		info.AddValue("Deleted", this.Deleted);
		info.AddValue("ServeGroupNumber", this.ServeGroupNumber);
		info.AddValue("Comment", this.Comment);
		info.AddValue("BaseOrderItemId", this.BaseOrderItemId);
	}
	#endregion


	#region IEntity Members

	/// <summary>
	/// Explicit IEntity member that forwards to the inherited Id.
	/// </summary>
	Guid ApiData.Common.IEntity.Id { get { return this.Id; } }
	#endregion
}


/// <summary>
/// One part of a compound item, holding a product, amount, modifiers and food value. It has no
/// timing or status fields, because the enclosing compound item keeps those.
/// </summary>
[Serializable]
internal sealed class KitchenOrderCompoundItemComponent : IxteMex.Api.Data.Entity, ApiData.Kitchen.IKitchenOrderCompoundItemComponent
{
	public KitchenOrderCompoundItemComponent(Guid id) : base(id) {}


	public ApiData.Assortment.IProduct Product { get; set; }

	/// <summary>
	/// Amount is a Decimal, so fractional amounts are kept exactly.
	/// </summary>
	public Decimal Amount { get; set; }

	public IReadOnlyList<ApiData.Kitchen.IKitchenOrderModifierItem> Modifiers { get; internal set; }

	public IReadOnlyList<ApiData.Kitchen.IKitchenOrderZeroAmountModifierData> ZeroAmountModifiersData { get; internal set; }

	public ApiData.DataTransferObjects.FoodValue FoodValue { get; set; }


	#region ISerializable Members

	/// <summary>
	/// Restoring constructor. Id is read in the base call, and all five other keys must be present.
	/// </summary>
	private KitchenOrderCompoundItemComponent(SerializationInfo info, StreamingContext context)
		: base((Guid)info.GetValue("Id", typeof(Guid)))
	{
		this.Product = (ApiData.Assortment.IProduct)info.GetValue("Product", typeof(ApiData.Assortment.IProduct));
		this.Amount = (Decimal)info.GetValue("Amount", typeof(Decimal));
		this.Modifiers = (IReadOnlyList<ApiData.Kitchen.IKitchenOrderModifierItem>)info.GetValue("Modifiers", typeof(IReadOnlyList<ApiData.Kitchen.IKitchenOrderModifierItem>));
		this.ZeroAmountModifiersData = (IReadOnlyList<ApiData.Kitchen.IKitchenOrderZeroAmountModifierData>)info.GetValue("ZeroAmountModifiersData", typeof(IReadOnlyList<ApiData.Kitchen.IKitchenOrderZeroAmountModifierData>));
		this.FoodValue = (ApiData.DataTransferObjects.FoodValue)info.GetValue("FoodValue", typeof(ApiData.DataTransferObjects.FoodValue));
	}

	/// <summary>
	/// Writes the same six keys the constructor reads, so any new property has to be added in both
	/// places.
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
		info.AddValue("Product", this.Product);
		info.AddValue("Amount", this.Amount);
		info.AddValue("Modifiers", this.Modifiers);
		info.AddValue("ZeroAmountModifiersData", this.ZeroAmountModifiersData);
		info.AddValue("FoodValue", this.FoodValue);
	}
	#endregion


	#region IEntity Members

	/// <summary>
	/// Explicit IEntity member that returns the inherited Id.
	/// </summary>
	Guid ApiData.Common.IEntity.Id { get { return this.Id; } }
	#endregion
}


/// <summary>
/// Free-text comment on a cooking item, plus a deleted flag. It does not derive from Entity, so it
/// has no Id and serializes only two keys.
/// </summary>
[Serializable]
internal sealed class KitchenOrderCookingItemComment : ApiData.Kitchen.IKitchenOrderCookingItemComment
{
	/// <summary>
	/// A public parameterless constructor is enough here, because there is no Id to supply. Comment
	/// starts as null and Deleted as false.
	/// </summary>
	public KitchenOrderCookingItemComment() {}


	public String Comment { get; set; }

	public Boolean Deleted { get; set; }


	#region ISerializable Members

	/// <summary>
	/// Restoring constructor with no base call, since there is no Entity base. Both keys must be
	/// present.
	/// </summary>
	private KitchenOrderCookingItemComment(SerializationInfo info, StreamingContext context)
	{
		this.Comment = (String)info.GetValue("Comment", typeof(String));
		this.Deleted = (Boolean)info.GetValue("Deleted", typeof(Boolean));
	}

	/// <summary>
	/// Writes Comment and Deleted under the keys the constructor reads. A null Comment is written
	/// and read back as null.
	/// </summary>
	[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		if (info == null)
		{
			throw new ArgumentNullException("info");
		}
		info.AddValue("Comment", this.Comment);
		info.AddValue("Deleted", this.Deleted);
	}
	#endregion
}
}
