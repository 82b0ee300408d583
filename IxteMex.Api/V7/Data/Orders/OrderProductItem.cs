/*
 * Describes one product line of an order as an Entity, covering product, pricing, quantity,
 * modifiers, cooking and serving times, placement, guest, status, deletion and waiter.
 * GetObjectData writes the base Id and every property under a key equal to its name, and the
 * private constructor reads the same keys, passing Id to the base Entity first. Referenced objects
 * such as the comment, guest, size or deletion method are written as part of the same object
 * graph, so their runtime types must be serializable as well.
 */
extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV7::IxteMex.Api.Data.Assortment;
using IxteMexApiV7::IxteMex.Api.Data.Orders;
using IxteMexApiV7::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV7::IxteMex.Api.Data.Security;
using IxteMexApiV7::IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.V7.Data.Orders
{
	[Serializable]
	internal sealed class OrderProductItem : Api.Data.Entity, IOrderProductItem, ISerializable
	{
		public OrderProductItem(Guid id) : base(id)
		{
		}

		public IProduct Product { get; set; }

		public String ProductCustomName { get; set; }

		public Decimal Price { get; set; }

		public Decimal Cost { get; set; }

		/// <summary>
		/// OpenPrice and TaxPercent are nullable: a null written by AddValue comes back null
		/// through the Decimal? cast, while a value such as 12.50 is stored boxed as Decimal and
		/// unboxes back to 12.50.
		/// </summary>
		public Decimal? OpenPrice { get; set; }

		public Boolean IsPricePredefined { get; set; }

		public Decimal ResultSum { get; set; }
		
		public Decimal? TaxPercent { get; set; }

		/// <summary>
		/// The three modifier lists have internal setters, so only this assembly can replace them;
		/// each is written as one object together with its elements, which therefore must be
		/// serializable too.
		/// </summary>
		public IReadOnlyList<IOrderModifierItem> AssignedModifiers { get; internal set; }

		public IReadOnlyList<IFixedSimpleModifier> AvailableSimpleModifiers { get; internal set; }

		public IReadOnlyList<IFixedGroupModifier> AvailableGroupModifiers { get; internal set; }

		/// <summary>
		/// Amount is a Decimal here, unlike the Int32 Amount of OrderCombo, so fractional values
		/// such as 0.5 round-trip unchanged.
		/// </summary>
		public Decimal Amount { get; set; }

		/// <summary>
		/// The cooking, serving and print times are nullable; a null stays null after
		/// deserialization instead of turning into DateTime.MinValue.
		/// </summary>
		public DateTime? CookingStartTime { get; set; }

		public DateTime? CookingFinishTime { get; set; }

		public TimeSpan? CookingTime { get; set; }

		public DateTime? ServeTime { get; set; }

		public IOrderCookingItemComment Comment { get; set; }

		/// <summary>
		/// Course and Status are enums, written as boxed enum values and cast back to the same
		/// type, so renumbering their members changes what an already written stream reads as.
		/// </summary>
		public OrderItemCourse Course { get; set; }

		public IProductSize Size { get; set; }

		public IRestaurantSection Kitchen { get; set; }

		public IOrderGuestItem Guest { get; set; }

		public DateTime? PrintTime { get; set; }

		public OrderItemStatus Status { get; set; }

		public Boolean Deleted { get; set; }

		public IDeletionMethod DeletionMethod { get; set; }

		public IUser Waiter { get; set; }

		/// <summary>
		/// Every key read here must have been written by GetObjectData; a new property needs both
		/// an AddValue and a GetValue under the same name, or reading fails with
		/// SerializationException.
		/// </summary>
		private OrderProductItem(SerializationInfo info, StreamingContext context)
			: base((Guid) info.GetValue("Id", typeof(Guid)))
		{
			Product = (IProduct) info.GetValue("Product", typeof(IProduct));
			ProductCustomName = (String) info.GetValue("ProductCustomName", typeof(String));
			Price = (Decimal) info.GetValue("Price", typeof(Decimal));
			Cost = (Decimal) info.GetValue("Cost", typeof(Decimal));
			OpenPrice = (Decimal?) info.GetValue("OpenPrice", typeof(Decimal?));
			IsPricePredefined = (Boolean) info.GetValue("IsPricePredefined", typeof(Boolean));
			ResultSum = (Decimal) info.GetValue("ResultSum", typeof(Decimal));
			TaxPercent = (Decimal?) info.GetValue("TaxPercent", typeof(Decimal?));
			AssignedModifiers = (IReadOnlyList<IOrderModifierItem>) info.GetValue("AssignedModifiers", typeof(IReadOnlyList<IOrderModifierItem>));
			AvailableSimpleModifiers = (IReadOnlyList<IFixedSimpleModifier>) info.GetValue("AvailableSimpleModifiers", typeof(IReadOnlyList<IFixedSimpleModifier>));
			AvailableGroupModifiers = (IReadOnlyList<IFixedGroupModifier>) info.GetValue("AvailableGroupModifiers", typeof(IReadOnlyList<IFixedGroupModifier>));
			Amount = (Decimal) info.GetValue("Amount", typeof(Decimal));
			CookingStartTime = (DateTime?) info.GetValue("CookingStartTime", typeof(DateTime?));
			CookingFinishTime = (DateTime?) info.GetValue("CookingFinishTime", typeof(DateTime?));
			CookingTime = (TimeSpan?) info.GetValue("CookingTime", typeof(TimeSpan?));
			ServeTime = (DateTime?) info.GetValue("ServeTime", typeof(DateTime?));
			Comment = (IOrderCookingItemComment) info.GetValue("Comment", typeof(IOrderCookingItemComment));
			Course = (OrderItemCourse) info.GetValue("Course", typeof(OrderItemCourse));
			Size = (IProductSize) info.GetValue("Size", typeof(IProductSize));
			Kitchen = (IRestaurantSection) info.GetValue("Kitchen", typeof(IRestaurantSection));
			Guest = (IOrderGuestItem) info.GetValue("Guest", typeof(IOrderGuestItem));
			PrintTime = (DateTime?) info.GetValue("PrintTime", typeof(DateTime?));
			Status = (OrderItemStatus) info.GetValue("Status", typeof(OrderItemStatus));
			Deleted = (Boolean) info.GetValue("Deleted", typeof(Boolean));
			DeletionMethod = (IDeletionMethod) info.GetValue("DeletionMethod", typeof(IDeletionMethod));
			Waiter = (IUser) info.GetValue("Waiter", typeof(IUser));
		}

		/// <summary>
		/// Write order does not matter for reading, since SerializationInfo looks values up by
		/// name, but each name must match the constructor exactly, including case.
		/// </summary>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
			{
				throw new ArgumentNullException(nameof(info));
			}
			info.AddValue("Id", Id);
			info.AddValue("Product", Product);
			info.AddValue("ProductCustomName", ProductCustomName);
			info.AddValue("Price", Price);
			info.AddValue("Cost", Cost);
			info.AddValue("OpenPrice", OpenPrice);
			info.AddValue("IsPricePredefined", IsPricePredefined);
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
	}
}
