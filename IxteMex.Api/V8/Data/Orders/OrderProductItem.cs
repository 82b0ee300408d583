/*
 * Holds the state of a single product line of an order as a mutable entity that round-trips
 * through .NET runtime serialization. Besides the product with its custom name, prices, commodity
 * mark, result sum and tax percent, it carries one assigned and two available modifier lists. It
 * also holds the same cooking, serving, printing, status, deletion and waiter data as the compound
 * item. GetObjectData writes the Id and all 27 properties under keys equal to their names. The
 * private constructor reads the same keys back after giving Id to the Entity base, so the two key
 * lists must stay identical.
 */
extern alias IxteMexApiV8;
using System;

using IxteMexApiV8::IxteMex.Api.Data.Assortment;
using IxteMexApiV8::IxteMex.Api.Data.Orders;
using IxteMexApiV8::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV8::IxteMex.Api.Data.Security;
using IxteMexApiV8::IxteMex.Api.Editors.Stubs;

// ReSharper disable once CheckNamespace

namespace IxteMex.Api.V8.Data.Orders
{
	[Serializable]
	internal sealed class OrderProductItem : IxteMex.Api.Data.Entity, IOrderProductItem, IOrderProductItemStub
	{
		/// <summary>
		/// Sets only the identity. Price, Cost, ResultSum and Amount start at zero, OpenPrice and
		/// TaxPercent start null, and the references start null.
		/// </summary>
		public OrderProductItem(Guid id) : base(id)
		{
		}




		public IProduct Product { get; set; }




		public string ProductCustomName { get; set; }




		public decimal Price { get; set; }




		public decimal Cost { get; set; }




		/// <summary>
		/// Unlike Price and Cost, OpenPrice and TaxPercent are nullable, so they can hold no value
		/// and keep it through a round trip.
		/// </summary>
		public decimal? OpenPrice { get; set; }




		public bool IsPricePredefined { get; set; }




		public string CommodityMark { get; set; }




		public decimal ResultSum { get; set; }




		public decimal? TaxPercent { get; set; }




		/// <summary>
		/// The three modifier lists have internal setters. Outside code reads them but cannot
		/// replace them, and they stay null until assembly code or deserialization sets them.
		/// </summary>
		public System.Collections.Generic.IReadOnlyList<IOrderModifierItem> AssignedModifiers { get;  internal set; }




		public System.Collections.Generic.IReadOnlyList<IFixedSimpleModifier> AvailableSimpleModifiers { get;  internal set; }




		public System.Collections.Generic.IReadOnlyList<IFixedGroupModifier> AvailableGroupModifiers { get;  internal set; }




		public decimal Amount { get; set; }




		/// <summary>
		/// A null cooking, serve or print time is written as null and restored as null.
		/// </summary>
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




		public bool Deleted { get; set; }




		public IDeletionMethod DeletionMethod { get; set; }




		public IUser Waiter { get; set; }





		// ReSharper disable once UnusedMember.Local
		private OrderProductItem(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base((Guid)info.GetValue("Id", typeof(Guid)))
		{
			// Id was consumed by the base call before this body runs. Each key below is looked up
			// by name, so order is free but a misspelled or missing key makes GetValue throw a
			// SerializationException.
			Product = (IProduct)info.GetValue("Product", typeof(IProduct));
			ProductCustomName = (string)info.GetValue("ProductCustomName", typeof(string));
			Price = (decimal)info.GetValue("Price", typeof(decimal));
			Cost = (decimal)info.GetValue("Cost", typeof(decimal));
			// A null OpenPrice is restored as null, and a stored 12.50 comes back as the same
			// decimal 12.50.
			OpenPrice = (decimal?)info.GetValue("OpenPrice", typeof(decimal?));
			IsPricePredefined = (bool)info.GetValue("IsPricePredefined", typeof(bool));
			CommodityMark = (string)info.GetValue("CommodityMark", typeof(string));
			ResultSum = (decimal)info.GetValue("ResultSum", typeof(decimal));
			TaxPercent = (decimal?)info.GetValue("TaxPercent", typeof(decimal?));
			AssignedModifiers = (System.Collections.Generic.IReadOnlyList<IOrderModifierItem>)info.GetValue("AssignedModifiers", typeof(System.Collections.Generic.IReadOnlyList<IOrderModifierItem>));
			AvailableSimpleModifiers = (System.Collections.Generic.IReadOnlyList<IFixedSimpleModifier>)info.GetValue("AvailableSimpleModifiers", typeof(System.Collections.Generic.IReadOnlyList<IFixedSimpleModifier>));
			AvailableGroupModifiers = (System.Collections.Generic.IReadOnlyList<IFixedGroupModifier>)info.GetValue("AvailableGroupModifiers", typeof(System.Collections.Generic.IReadOnlyList<IFixedGroupModifier>));
			Amount = (decimal)info.GetValue("Amount", typeof(decimal));
			CookingStartTime = (DateTime?)info.GetValue("CookingStartTime", typeof(DateTime?));
			CookingFinishTime = (DateTime?)info.GetValue("CookingFinishTime", typeof(DateTime?));
			CookingTime = (TimeSpan?)info.GetValue("CookingTime", typeof(TimeSpan?));
			ServeTime = (DateTime?)info.GetValue("ServeTime", typeof(DateTime?));
			Comment = (IOrderCookingItemComment)info.GetValue("Comment", typeof(IOrderCookingItemComment));
			Course = (OrderItemCourse)info.GetValue("Course", typeof(OrderItemCourse));
			Size = (IProductSize)info.GetValue("Size", typeof(IProductSize));
			Kitchen = (IRestaurantSection)info.GetValue("Kitchen", typeof(IRestaurantSection));
			Guest = (IOrderGuestItem)info.GetValue("Guest", typeof(IOrderGuestItem));
			PrintTime = (DateTime?)info.GetValue("PrintTime", typeof(DateTime?));
			Status = (OrderItemStatus)info.GetValue("Status", typeof(OrderItemStatus));
			Deleted = (bool)info.GetValue("Deleted", typeof(bool));
			DeletionMethod = (IDeletionMethod)info.GetValue("DeletionMethod", typeof(IDeletionMethod));
			Waiter = (IUser)info.GetValue("Waiter", typeof(IUser));
		}


		/// <summary>
		/// Under code access security, the immediate caller must hold the SerializationFormatter
		/// permission, which is checked when the call is linked.
		/// </summary>
		[System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			// Throws before any value is added, so a null info never receives a partial write.
			if (info == null)
			{
				throw new System.ArgumentNullException(nameof(info));
			}

			// Keys equal the property names and must match those read in the private constructor.
			// Renaming a key here makes data written earlier unreadable under the new name.
			info.AddValue("Id", Id);
			info.AddValue("Product", Product);
			info.AddValue("ProductCustomName", ProductCustomName);
			info.AddValue("Price", Price);
			info.AddValue("Cost", Cost);
			info.AddValue("OpenPrice", OpenPrice);
			info.AddValue("IsPricePredefined", IsPricePredefined);
			info.AddValue("CommodityMark", CommodityMark);
			info.AddValue("ResultSum", ResultSum);
			info.AddValue("TaxPercent", TaxPercent);
			info.AddValue("AssignedModifiers", AssignedModifiers);
			info.AddValue("AvailableSimpleModifiers", AvailableSimpleModifiers);
			info.AddValue("AvailableGroupModifiers", AvailableGroupModifiers);
			info.AddValue("Amount", Amount);
			info.AddValue("CookingStartTime", CookingStartTime);
			info.AddValue("CookingFinishTime", CookingFinishTime);
			info.AddValue("CookingTime", CookingTime);
			info.AddValue("ServeTime", ServeTime);
			info.AddValue("Comment", Comment);
			info.AddValue("Course", Course);
			info.AddValue("Size", Size);
			info.AddValue("Kitchen", Kitchen);
			info.AddValue("Guest", Guest);
			info.AddValue("PrintTime", PrintTime);
			info.AddValue("Status", Status);
			info.AddValue("Deleted", Deleted);
			info.AddValue("DeletionMethod", DeletionMethod);
			info.AddValue("Waiter", Waiter);
		}

		/// <summary>
		/// Forwards the V8 IEntity.Id to the Entity base, so both views share one identity.
		/// </summary>
		Guid IxteMexApiV8::IxteMex.Api.Data.Common.IEntity.Id
		{
			get { return base.Id; }
		}
	}
}
