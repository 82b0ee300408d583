/*
 * Represents an order line built from a compound template. It holds primary and secondary
 * components, shared and per-component modifier lists, cooking, serving and print times, and
 * status, deletion and waiter data. It derives from Entity, so its identity is a Guid passed to
 * the base constructor. GetObjectData writes the Id followed by twenty-three named entries. The
 * private constructor reads the Id back before anything else, because the base constructor runs
 * ahead of the body.
 */
extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using IxteMexApiV5::IxteMex.Api.V5.Data.Orders;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;

using JetBrains.Annotations;

using IxteMex.Api.Data;
using IxteMex.Api.V5.Data.Assortment;
using IxteMexApiV5::IxteMex.Api.V5.Data.Assortment;
using IxteMexApiV5::IxteMex.Api.V5.Data.Common;
using IxteMex.Api.V5.Data.Organization.Sections;
using IxteMexApiV5::IxteMex.Api.V5.Data.Organization.Sections;
using IxteMex.Api.V5.Data.Security;
using IxteMexApiV5::IxteMex.Api.V5.Data.Security;
using IxteMexApiV5::IxteMex.Api.V5.Editors.Stubs;

namespace IxteMex.Api.V5.Data.Orders
{
	[UsedImplicitly]
	[Serializable]
	internal sealed class OrderCompoundItem : Entity, IOrderCompoundItem, ISerializable
	{
		/// <summary>
		/// Used for normal construction. Only the id is fixed here; every other property starts at
		/// its default, so the lists stay null until they are assigned.
		/// </summary>
		public OrderCompoundItem(Guid id) : base(id) {}

		public ICompoundItemTemplate Template { get; set; }
		public IOrderCompoundItemComponent PrimaryComponent { get; set; }
		public IOrderCompoundItemComponent SecondaryComponent { get; set; }
		/// <summary>
		/// CommonModifiers and the four Available lists have internal setters, so code outside the
		/// assembly sees them as read-only and cannot swap them.
		/// </summary>
		public IReadOnlyList<IOrderModifierItem> CommonModifiers { get; internal set; }
		public IReadOnlyList<IFixedSimpleModifier> AvailableCommonSimpleModifiers { get; internal set; }
		public IReadOnlyList<IFixedGroupModifier> AvailableCommonGroupModifiers { get; internal set; }
		public IReadOnlyList<IFixedSimpleModifier> AvailableComponentSimpleModifiers { get; internal set; }
		public IReadOnlyList<IFixedGroupModifier> AvailableComponentGroupModifiers { get; internal set; }
		public decimal Amount { get; set; }
		/// <summary>
		/// The cooking, serve and print times are nullable, so an unset time round-trips as null
		/// rather than as DateTime.MinValue.
		/// </summary>
		public DateTime? CookingStartTime { get; set; }
		public DateTime? CookingFinishTime { get; set; }
		public TimeSpan? CookingTime { get; set; }
		public DateTime? ServeTime { get; set; }
		public IOrderCookingItemComment Comment { get; set; }
		/// <summary>
		/// Course and Status are enums. They are stored as their enum type and cast straight back
		/// on deserialization.
		/// </summary>
		public OrderItemCourse Course { get; set; }
		public IProductSize Size { get; set; }
		public IRestaurantSection Kitchen { get; set; }
		public IOrderGuestItem Guest { get; set; }
		public DateTime? PrintTime { get; set; }
		public OrderItemStatus Status { get; set; }
		public bool Deleted { get; set; }
		public IDeletionMethod DeletionMethod { get; set; }
		public IUser Waiter { get; set; }

		/// <summary>
		/// The Id has to be read inside the base call, because Entity receives it before the body
		/// runs. A missing Id entry throws before any other field is touched.
		/// </summary>
		private OrderCompoundItem(SerializationInfo info, StreamingContext context) : base((Guid)info.GetValue("Id", typeof(Guid)))
		{
			Template = (ICompoundItemTemplate)info.GetValue("Template", typeof(ICompoundItemTemplate));
			PrimaryComponent = (IOrderCompoundItemComponent)info.GetValue("PrimaryComponent", typeof(IOrderCompoundItemComponent));
			SecondaryComponent = (IOrderCompoundItemComponent)info.GetValue("SecondaryComponent", typeof(IOrderCompoundItemComponent));
			CommonModifiers = (IReadOnlyList<IOrderModifierItem>)info.GetValue("CommonModifiers", typeof(IReadOnlyList<IOrderModifierItem>));
			AvailableCommonSimpleModifiers = (IReadOnlyList<IFixedSimpleModifier>)info.GetValue("AvailableCommonSimpleModifiers", typeof(IReadOnlyList<IFixedSimpleModifier>));
			AvailableCommonGroupModifiers = (IReadOnlyList<IFixedGroupModifier>)info.GetValue("AvailableCommonGroupModifiers", typeof(IReadOnlyList<IFixedGroupModifier>));
			AvailableComponentSimpleModifiers = (IReadOnlyList<IFixedSimpleModifier>)info.GetValue("AvailableComponentSimpleModifiers", typeof(IReadOnlyList<IFixedSimpleModifier>));
			AvailableComponentGroupModifiers = (IReadOnlyList<IFixedGroupModifier>)info.GetValue("AvailableComponentGroupModifiers", typeof(IReadOnlyList<IFixedGroupModifier>));
			Amount = (decimal)info.GetValue("Amount", typeof(decimal));
			// A boxed null from an unset timestamp casts back to a null DateTime?, so these lines
			// need no null check.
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
			// Deleted is unboxed straight to bool, so the entry must exist and hold a bool or
			// deserialization fails.
			Deleted = (bool)info.GetValue("Deleted", typeof(bool));
			DeletionMethod = (IDeletionMethod)info.GetValue("DeletionMethod", typeof(IDeletionMethod));
			Waiter = (IUser)info.GetValue("Waiter", typeof(IUser));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");

			// Writing Id first is just convention, since the constructor finds it by key. It must
			// still be written, or the base call cannot build the entity.
			info.AddValue("Id", Id);
			info.AddValue("Template", Template);
			info.AddValue("PrimaryComponent", PrimaryComponent);
			info.AddValue("SecondaryComponent", SecondaryComponent);
			// Each list is added as one object, so the formatter serializes the whole list graph,
			// including every item it references.
			info.AddValue("CommonModifiers", CommonModifiers);
			info.AddValue("AvailableCommonSimpleModifiers", AvailableCommonSimpleModifiers);
			info.AddValue("AvailableCommonGroupModifiers", AvailableCommonGroupModifiers);
			info.AddValue("AvailableComponentSimpleModifiers", AvailableComponentSimpleModifiers);
			info.AddValue("AvailableComponentGroupModifiers", AvailableComponentGroupModifiers);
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
