/*
 * Represents a product line of an order as an Entity. It combines the product, its prices and
 * taxes, modifiers, cooking times, kitchen, guest, status and deletion details. The class
 * implements several interfaces, one each for the product, cooking and root views of an item, with
 * the same properties serving all of them. GetObjectData writes the Id and every property under a
 * key equal to the property's name. The private constructor reads each key back after passing the
 * Id to the Entity base.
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
	using IxteMexApiV10Preview1::IxteMex.Api.Data.DataTransferObjects;
	using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
	using IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.Sections;
	using IxteMexApiV10Preview1::IxteMex.Api.Data.Security;
	using IxteMexApiV10Preview1::IxteMex.Api.Editors.Stubs;

	[Serializable]
	internal sealed class OrderProductItem : Entity, IOrderProductItem, IOrderRootItem, IOrderCookingItem, ISerializable, IOrderRootItemStub, IOrderCookingItemStub, IOrderProductItemStub
	{
		/// <summary>
		/// Only the Id is set here; every other property keeps its default (null, zero or false)
		/// until assigned.
		/// </summary>
		public OrderProductItem(Guid id) : base(id)
		{
		}

		#region IOrderProductItem Members

		#region IOrderItem Members

		#region IProductItem Members

		public IProduct Product { get; set; }

		public String ProductCustomName { get; set; }

		public Decimal Price { get; set; }

		public Decimal Cost { get; set; }

		public Decimal? OpenPrice { get; set; }

		public Boolean IsPricePredefined { get; set; }

		public String CommodityMark { get; set; }

		/// <summary>
		/// Codes is a list of lists: each inner list is one group of identifier codes. It is
		/// written and read as a single object.
		/// </summary>
		public IReadOnlyList<IReadOnlyList<OrderItemIdentifierCode>> Codes { get; internal set; }

		#endregion

		#region IResultSumItem, IVatItem, ILocalTaxesItem Members

		public Decimal ResultSum { get; set; }

		public Decimal? TaxPercent { get; set; }

		public Decimal? VatSum { get; set; }

		/// <summary>
		/// LocalTaxes and the three modifier lists below have internal setters. Code outside this
		/// assembly reads them through the interfaces but cannot replace them.
		/// </summary>
		public IReadOnlyList<ILocalTaxInfo> LocalTaxes { get; internal set; }

		#endregion

		#region IModifierHolder Members

		public IReadOnlyList<IOrderModifierItem> AssignedModifiers { get; internal set; }

		public IReadOnlyList<IFixedSimpleModifier> AvailableSimpleModifiers { get; internal set; }

		public IReadOnlyList<IFixedGroupModifier> AvailableGroupModifiers { get; internal set; }

		#endregion
		public FoodValue FoodValue { get; set; }

		public Decimal Amount { get; set; }

		#endregion

		#region IOrderCookingItem Members

		public DateTime? CookingStartTime { get; set; }

		public DateTime? CookingFinishTime { get; set; }
		public TimeSpan? CookingTime { get; set; }

		public DateTime? ServeTime { get; set; }

		public IOrderCookingItemComment Comment { get; set; }

		public OrderItemCourse Course { get; set; }

		public IProductSize Size { get; set; }

		public IRestaurantSection Kitchen { get; set; }

		public IOrderGuestItem Guest { get; set; }

		public DateTime? PrintTime { get; set; }

		public OrderItemStatus Status { get; set; }

		#endregion

		#region IOrderRootItem Members

		public Boolean Deleted { get; set; }

		public IDeletionMethod DeletionMethod { get; set; }

		public IUser Waiter { get; set; }

		#endregion

		#endregion

		#region ISerializable Members

		/// <summary>
		/// Reading starts with "Id" in the base call because the Entity base is built before the
		/// body runs. Every key then read below must exist in the stream, or GetValue throws.
		/// </summary>
		private OrderProductItem(SerializationInfo info, StreamingContext context) :
			base((Guid)info.GetValue(@"Id", typeof(Guid)))
		{
			this.Product = (IProduct)info.GetValue("Product", typeof(IProduct));
			this.ProductCustomName = (String)info.GetValue("ProductCustomName", typeof(String));
			this.Price = (Decimal)info.GetValue("Price", typeof(Decimal));
			this.Cost = (Decimal)info.GetValue("Cost", typeof(Decimal));
			// A null Decimal? is stored as a null object and comes back as null. A value such as
			// 5.00 is stored boxed as a plain decimal, and the cast to Decimal? turns it back into
			// 5.00. The same holds for the other nullable prices, times and the cooking TimeSpan.
			this.OpenPrice = (Decimal?)info.GetValue("OpenPrice", typeof(Decimal?));
			this.IsPricePredefined = (Boolean)info.GetValue("IsPricePredefined", typeof(Boolean));
			this.CommodityMark = (String)info.GetValue("CommodityMark", typeof(String));
			this.Codes = (IReadOnlyList<IReadOnlyList<OrderItemIdentifierCode>>)info.GetValue("Codes", typeof(IReadOnlyList<IReadOnlyList<OrderItemIdentifierCode>>));
			this.ResultSum = (Decimal)info.GetValue("ResultSum", typeof(Decimal));
			this.TaxPercent = (Decimal?)info.GetValue("TaxPercent", typeof(Decimal?));
			this.VatSum = (Decimal?)info.GetValue("VatSum", typeof(Decimal?));
			this.LocalTaxes = (IReadOnlyList<ILocalTaxInfo>)info.GetValue("LocalTaxes", typeof(IReadOnlyList<ILocalTaxInfo>));
			this.AssignedModifiers = (IReadOnlyList<IOrderModifierItem>)info.GetValue("AssignedModifiers", typeof(IReadOnlyList<IOrderModifierItem>));
			this.AvailableSimpleModifiers = (IReadOnlyList<IFixedSimpleModifier>)info.GetValue("AvailableSimpleModifiers", typeof(IReadOnlyList<IFixedSimpleModifier>));
			this.AvailableGroupModifiers = (IReadOnlyList<IFixedGroupModifier>)info.GetValue("AvailableGroupModifiers", typeof(IReadOnlyList<IFixedGroupModifier>));
			this.FoodValue = (FoodValue)info.GetValue("FoodValue", typeof(FoodValue));
			this.Amount = (Decimal)info.GetValue("Amount", typeof(Decimal));
			this.CookingStartTime = (DateTime?)info.GetValue("CookingStartTime", typeof(DateTime?));
			this.CookingFinishTime = (DateTime?)info.GetValue("CookingFinishTime", typeof(DateTime?));
			this.CookingTime = (TimeSpan?)info.GetValue("CookingTime", typeof(TimeSpan?));
			this.ServeTime = (DateTime?)info.GetValue("ServeTime", typeof(DateTime?));
			// Comment, Guest, Kitchen, DeletionMethod and Waiter are object references restored by
			// their runtime types. An IOrderCookingItemComment of type OrderCookingItemComment,
			// for example, is rebuilt through its own private constructor.
			this.Comment = (IOrderCookingItemComment)info.GetValue("Comment", typeof(IOrderCookingItemComment));
			this.Course = (OrderItemCourse)info.GetValue("Course", typeof(OrderItemCourse));
			this.Size = (IProductSize)info.GetValue("Size", typeof(IProductSize));
			this.Kitchen = (IRestaurantSection) info.GetValue("Kitchen", typeof(IRestaurantSection));
			// When several items in one serialized graph point at the same guest object, a
			// formatter that tracks object references restores them as one shared instance, not as
			// copies.
			this.Guest = (IOrderGuestItem)info.GetValue("Guest", typeof(IOrderGuestItem));
			this.PrintTime = (DateTime?)info.GetValue("PrintTime", typeof(DateTime?));
			this.Status = (OrderItemStatus)info.GetValue("Status", typeof(OrderItemStatus));
			this.Deleted = (Boolean)info.GetValue("Deleted", typeof(Boolean));
			this.DeletionMethod = (IDeletionMethod)info.GetValue("DeletionMethod", typeof(IDeletionMethod));
			this.Waiter = (IUser)info.GetValue("Waiter", typeof(IUser));
		}

		/// <summary>
		/// This class lists ISerializable, so this public method is the one the interface maps to.
		/// Each key written here must match the one read in the constructor; renaming one side
		/// alone breaks round-tripping.
		/// </summary>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public new void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");

			// The Id is written first only for readability. SerializationInfo looks values up by
			// name, so the order of writes carries no meaning.
			info.AddValue("Id", this.Id);
			info.AddValue("Product", this.Product);
			info.AddValue("ProductCustomName", this.ProductCustomName);
			info.AddValue("Price", this.Price);
			info.AddValue("Cost", this.Cost);
			info.AddValue("OpenPrice", this.OpenPrice);
			info.AddValue("IsPricePredefined", this.IsPricePredefined);
			info.AddValue("CommodityMark", this.CommodityMark);
			info.AddValue("Codes", this.Codes);
			info.AddValue("ResultSum", this.ResultSum);
			info.AddValue("TaxPercent", this.TaxPercent);
			info.AddValue("VatSum", this.VatSum);
			info.AddValue("LocalTaxes", this.LocalTaxes);
			info.AddValue("AssignedModifiers", this.AssignedModifiers);
			info.AddValue("AvailableSimpleModifiers", this.AvailableSimpleModifiers);
			info.AddValue("AvailableGroupModifiers", this.AvailableGroupModifiers);
			info.AddValue("FoodValue", this.FoodValue);
			info.AddValue("Amount", this.Amount);
			info.AddValue("CookingStartTime", this.CookingStartTime);
			info.AddValue("CookingFinishTime", this.CookingFinishTime);
			info.AddValue("CookingTime", this.CookingTime);
			info.AddValue("ServeTime", this.ServeTime);
			info.AddValue("Comment", this.Comment);
			info.AddValue("Course", this.Course);
			info.AddValue("Size", this.Size);
			info.AddValue("Kitchen", this.Kitchen);
			info.AddValue("Guest", this.Guest);
			info.AddValue("PrintTime", this.PrintTime);
			info.AddValue("Status", this.Status);
			info.AddValue("Deleted", this.Deleted);
			info.AddValue("DeletionMethod", this.DeletionMethod);
			// Waiter is the last value written. Leaving out any key here would make the
			// constructor's matching GetValue throw on reading.
			info.AddValue("Waiter", this.Waiter);
		}

		#endregion
	}
}
