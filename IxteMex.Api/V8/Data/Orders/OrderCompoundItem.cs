/*
 * Holds the state of a compound order item as a mutable entity and carries it through .NET runtime
 * serialization. The extern alias brings in the V8 API assembly's types under IxteMexApiV8, so
 * they can sit beside this assembly's own IxteMex.Api namespaces. The item refers to two component
 * objects and five modifier lists, and also holds cooking, serving, printing, status, deletion and
 * waiter data. GetObjectData writes the Id and each of the 23 properties under a key equal to the
 * property name. The private constructor reads the same keys back, so the two methods must stay in
 * step: a key written but not read is lost, and a key read but not written makes reading fail.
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
	/// <summary>
	/// The Id comes from this assembly's Entity base, while the class implements the V8 item and
	/// stub interfaces; the explicit member at the end connects the two.
	/// </summary>
	[Serializable]
	internal sealed class OrderCompoundItem : IxteMex.Api.Data.Entity, IOrderCompoundItem, IOrderCompoundItemStub
	{
		/// <summary>
		/// Creates an item that has only its identity. Reference properties start null, Amount
		/// starts at zero, Deleted starts false and the nullable times start null until a caller
		/// sets them.
		/// </summary>
		public OrderCompoundItem(Guid id) : base(id)
		{
		}




		public ICompoundItemTemplate Template { get; set; }




		/// <summary>
		/// The components are typed by interface. When an OrderCompoundItemComponent is stored
		/// here, the formatter serializes it as its own object in the graph, so whatever is
		/// assigned must itself be serializable.
		/// </summary>
		public IOrderCompoundItemComponent PrimaryComponent { get; set; }




		public IOrderCompoundItemComponent SecondaryComponent { get; set; }




		/// <summary>
		/// The five lists have internal setters, so code outside this assembly can read them
		/// through IReadOnlyList but cannot replace them. They stay null on a new object until
		/// assembly code or the serialization constructor assigns them.
		/// </summary>
		public System.Collections.Generic.IReadOnlyList<IOrderModifierItem> CommonModifiers { get;  internal set; }




		public System.Collections.Generic.IReadOnlyList<IFixedSimpleModifier> AvailableCommonSimpleModifiers { get;  internal set; }




		public System.Collections.Generic.IReadOnlyList<IFixedGroupModifier> AvailableCommonGroupModifiers { get;  internal set; }




		public System.Collections.Generic.IReadOnlyList<IFixedSimpleModifier> AvailableComponentSimpleModifiers { get;  internal set; }




		public System.Collections.Generic.IReadOnlyList<IFixedGroupModifier> AvailableComponentGroupModifiers { get;  internal set; }




		public decimal Amount { get; set; }




		/// <summary>
		/// The cooking, serve and print times are nullable. A null time is written as null and read
		/// back as null, so an unset time stays unset after a round trip.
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
		private OrderCompoundItem(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base((Guid)info.GetValue("Id", typeof(Guid)))
		{
			// Id was already read in the base call, because the base constructor needs it before
			// this body runs. The remaining values are looked up by key, so their order need not
			// match GetObjectData, but every key must be spelled the same. A key that is missing
			// makes GetValue throw a SerializationException.
			Template = (ICompoundItemTemplate)info.GetValue("Template", typeof(ICompoundItemTemplate));
			PrimaryComponent = (IOrderCompoundItemComponent)info.GetValue("PrimaryComponent", typeof(IOrderCompoundItemComponent));
			SecondaryComponent = (IOrderCompoundItemComponent)info.GetValue("SecondaryComponent", typeof(IOrderCompoundItemComponent));
			CommonModifiers = (System.Collections.Generic.IReadOnlyList<IOrderModifierItem>)info.GetValue("CommonModifiers", typeof(System.Collections.Generic.IReadOnlyList<IOrderModifierItem>));
			AvailableCommonSimpleModifiers = (System.Collections.Generic.IReadOnlyList<IFixedSimpleModifier>)info.GetValue("AvailableCommonSimpleModifiers", typeof(System.Collections.Generic.IReadOnlyList<IFixedSimpleModifier>));
			AvailableCommonGroupModifiers = (System.Collections.Generic.IReadOnlyList<IFixedGroupModifier>)info.GetValue("AvailableCommonGroupModifiers", typeof(System.Collections.Generic.IReadOnlyList<IFixedGroupModifier>));
			AvailableComponentSimpleModifiers = (System.Collections.Generic.IReadOnlyList<IFixedSimpleModifier>)info.GetValue("AvailableComponentSimpleModifiers", typeof(System.Collections.Generic.IReadOnlyList<IFixedSimpleModifier>));
			AvailableComponentGroupModifiers = (System.Collections.Generic.IReadOnlyList<IFixedGroupModifier>)info.GetValue("AvailableComponentGroupModifiers", typeof(System.Collections.Generic.IReadOnlyList<IFixedGroupModifier>));
			Amount = (decimal)info.GetValue("Amount", typeof(decimal));
			// GetValue returns null when null was stored, and the cast to DateTime? keeps it null.
			// A stored time is unboxed back to the same value.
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
		/// LinkDemand requires the immediate caller to hold the SerializationFormatter permission
		/// wherever code access security is enforced. It is checked when the call is linked, not on
		/// every call.
		/// </summary>
		[System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			// A null info is rejected before anything is added, so the call fails without writing
			// any values.
			if (info == null)
			{
				throw new System.ArgumentNullException(nameof(info));
			}

			// Each key equals its property name and must match the key read in the private
			// constructor. If a key is renamed here, data written earlier can no longer be found
			// under the new name.
			info.AddValue("Id", Id);
			info.AddValue("Template", Template);
			info.AddValue("PrimaryComponent", PrimaryComponent);
			info.AddValue("SecondaryComponent", SecondaryComponent);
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

		/// <summary>
		/// Explicit implementation of the V8 IEntity.Id. It returns the Id held by the Entity base,
		/// so both views of the object report the same identity.
		/// </summary>
		Guid IxteMexApiV8::IxteMex.Api.Data.Common.IEntity.Id
		{
			get { return base.Id; }
		}
	}
}
