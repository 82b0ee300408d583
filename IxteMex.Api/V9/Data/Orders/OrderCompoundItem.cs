/*
 * Represents one compound order item, together with its cooking, serving, printing, status and
 * deletion data. The item consists of a template, primary and secondary components, common
 * modifiers, and the lists of modifiers available for it. It derives from Entity, so its identity
 * is the Guid passed to the constructor, and it exposes that Guid again through the explicit
 * IEntity.Id. Custom serialization writes Id and every property by name. On deserialization, Id is
 * read inside the base constructor call, before any property is set, because the base constructor
 * takes it.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV9::IxteMex.Api.Data.Assortment;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Data.Security;
using IxteMexApiV9::IxteMex.Api.Editors.Stubs;
using IxteMexApiV9::IxteMex.Api.Data.Organization.Sections;

namespace IxteMex.Api.V9.Data.Orders
{
	[Serializable]
	sealed class OrderCompoundItem : IxteMex.Api.Data.Entity, IOrderCompoundItem, IOrderCookingItem, IOrderRootItem, ISerializable, IEntity, IOrderRootItemStub, IOrderCookingItemStub, IOrderCompoundItemStub
	{
		/// <summary>
		/// This is the only public way to create an item. The id goes straight to Entity and no
		/// property is set, so every reference starts null and Amount starts at zero.
		/// </summary>
		public OrderCompoundItem(Guid id) : base(id)
		{
		}

		/// <summary>
		/// Template is saved as a reference, so the formatter serializes the object it points to as
		/// part of this item's graph.
		/// </summary>
		public ICompoundItemTemplate Template { get; set; }

        public IOrderCompoundItemComponent PrimaryComponent { get; set; }

        public IOrderCompoundItemComponent SecondaryComponent { get; set; }

        /// <summary>
        /// This list and the four below can be replaced only from this assembly or by
        /// deserialization. Outside code reads them through IReadOnlyList.
        /// </summary>
        public IReadOnlyList<IOrderModifierItem> CommonModifiers { get; internal set; }

        public IReadOnlyList<IFixedSimpleModifier> AvailableCommonSimpleModifiers { get; internal set; }

        public IReadOnlyList<IFixedGroupModifier> AvailableCommonGroupModifiers { get; internal set; }

        public IReadOnlyList<IFixedSimpleModifier> AvailableComponentSimpleModifiers { get; internal set; }

        public IReadOnlyList<IFixedGroupModifier> AvailableComponentGroupModifiers { get; internal set; }

		public decimal Amount { get; set; }

        /// <summary>
        /// The nullable times stay null until set. They are serialized as nullable values, so an
        /// unset time round-trips as null.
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

        /// <summary>
        /// Deleted and DeletionMethod are separate properties and are set independently. The class
        /// does not keep them in step.
        /// </summary>
        public bool Deleted { get; set; }

        public IDeletionMethod DeletionMethod { get; set; }

        public IUser Waiter { get; set; }


        /// <summary>
        /// Id must come from info before the body runs, because the base constructor call is
        /// evaluated first. Data without an "Id" key makes GetValue throw before any property is
        /// read.
        /// </summary>
        private OrderCompoundItem(SerializationInfo info, StreamingContext context)
			: base((Guid)info.GetValue("Id", typeof(Guid)))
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
            // Reading with typeof(DateTime?) and casting to DateTime? accepts both a stored null
            // and a stored date.
            CookingStartTime = (DateTime?)info.GetValue("CookingStartTime", typeof(DateTime?));
            CookingFinishTime = (DateTime?)info.GetValue("CookingFinishTime", typeof(DateTime?));
            CookingTime = (TimeSpan?)info.GetValue("CookingTime", typeof(TimeSpan?));
            ServeTime = (DateTime?)info.GetValue("ServeTime", typeof(DateTime?));
            Comment = (IOrderCookingItemComment)info.GetValue("Comment", typeof(IOrderCookingItemComment));
            // Course and Status are enum values and come back through the same unboxing cast as
            // the numeric fields.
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

        // Реализация ISerializable.
        #region Implementation of ISerializable

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            // Id is written apart from the properties because the deserialization constructor
            // needs it for the base call. Without this line, every restore of an item would fail.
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

		#endregion

        // Реализация IEntity.
		#region Implementation of IEntity

		Guid IEntity.Id => Id;

        #endregion
    }
}
