/*
 * Represents a service line of an order as an entity. It holds the service product and custom
 * name, price, cost, remaining limit cost, result sum, tax percent, time limit, started flag, rate
 * schedule, periods, kitchen, guest, print time, status, deletion data and waiter. Its only
 * behavior is runtime serialization: GetObjectData writes the id and 18 properties by name. The
 * private constructor reads the same names back after giving Id to the Entity base.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using IxteMex.Api.Data;
using IxteMexApiV9::IxteMex.Api.Data.Assortment;
using IxteMexApiV9::IxteMex.Api.Data.DataTransferObjects;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Data.Security;
using IxteMexApiV9::IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.V9.Data.Orders
{
    [Serializable]
    internal sealed class OrderServiceItem: Entity, IOrderServiceItem, ISerializable, IOrderServiceItemStub
    {
        /// <summary>
        /// Only the id is set. The rest start at their defaults, with IsStarted false, TimeLimit
        /// without a value and Periods null.
        /// </summary>
        public OrderServiceItem(Guid id) : base(id)
        {
        }

        // <inheritdoc />
        public IProduct Service { get; set; }

        // <inheritdoc />
        public string ServiceCustomName { get; set; }

        // <inheritdoc />
        public decimal Price { get; set; }

        // <inheritdoc />
        public decimal Cost { get; set; }

        // <inheritdoc />
        public decimal RemainingLimitCost { get; set; }

        // <inheritdoc />
        public decimal ResultSum { get; set; }

        // <inheritdoc />
        public decimal? TaxPercent { get; set; }

        // <inheritdoc />
        public TimeSpan? TimeLimit { get; set; }

        // <inheritdoc />
        public bool IsStarted { get; set; }

        // <inheritdoc />
        public RateSchedule RateSchedule { get; set; }

        // <inheritdoc />
        public IReadOnlyList<IOrderServiceItemPeriod> Periods { get; internal set; }

        // <inheritdoc />
        public IRestaurantSection Kitchen { get; set; }

        // <inheritdoc />
        public IOrderGuestItem Guest { get; set; }

        // <inheritdoc />
        public DateTime? PrintTime { get; set; }

        // <inheritdoc />
        public OrderItemStatus Status { get; set; }

        // <inheritdoc />
        public bool Deleted { get; set; }

        // <inheritdoc />
        public IDeletionMethod DeletionMethod { get; set; }

        // <inheritdoc />
        public IUser Waiter { get; set; }

        #region Serialization

        /// <summary>
        /// Reached through reflection. The Id key goes to the Entity base before the body restores
        /// the other values, and any absent key throws SerializationException.
        /// </summary>
        private OrderServiceItem(SerializationInfo info, StreamingContext context) :
            base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Service = (IProduct)info.GetValue("Service", typeof(IProduct));
            ServiceCustomName = (string)info.GetValue("ServiceCustomName", typeof(string));
            Price = (decimal)info.GetValue("Price", typeof(decimal));
            Cost = (decimal)info.GetValue("Cost", typeof(decimal));
            RemainingLimitCost = (decimal)info.GetValue("RemainingLimitCost", typeof(decimal));
            ResultSum = (decimal)info.GetValue("ResultSum", typeof(decimal));
            TaxPercent = (decimal?)info.GetValue("TaxPercent", typeof(decimal?));
            // A TimeLimit written as no value comes back as no value; one written as 01:30:00
            // comes back unchanged.
            TimeLimit = (TimeSpan?)info.GetValue("TimeLimit", typeof(TimeSpan?));
            IsStarted = (bool)info.GetValue("IsStarted", typeof(bool));
            RateSchedule = (RateSchedule)info.GetValue("RateSchedule", typeof(RateSchedule));
            // Periods is an interface-typed list: the stored list keeps its own serializable
            // runtime type and only needs to implement the interface. Its internal setter keeps
            // assignment inside this assembly.
            Periods = (IReadOnlyList<IOrderServiceItemPeriod>)info.GetValue("Periods", typeof(IReadOnlyList<IOrderServiceItemPeriod>));
            // Kitchen, Guest, DeletionMethod and Waiter are references whose objects may not be
            // complete yet during this constructor, so they are only stored.
            Kitchen = (IRestaurantSection)info.GetValue("Kitchen", typeof(IRestaurantSection));
            Guest = (IOrderGuestItem)info.GetValue("Guest", typeof(IOrderGuestItem));
            PrintTime = (DateTime?)info.GetValue("PrintTime", typeof(DateTime?));
            Status = (OrderItemStatus)info.GetValue("Status", typeof(OrderItemStatus));
            Deleted = (bool)info.GetValue("Deleted", typeof(bool));
            DeletionMethod = (IDeletionMethod)info.GetValue("DeletionMethod", typeof(IDeletionMethod));
            Waiter = (IUser)info.GetValue("Waiter", typeof(IUser));
        }

        [System.Security.Permissions.SecurityPermission(
            System.Security.Permissions.SecurityAction.LinkDemand,
            Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // A null info throws before any value is written.
            if (info == null)
                throw new ArgumentNullException("info");

            // Keys are looked up by name, so their order is free, but renaming one here or in the
            // constructor breaks reading data written under the old name.
            info.AddValue("Id", this.Id);
            info.AddValue("Service", Service);
            info.AddValue("ServiceCustomName", ServiceCustomName);
            info.AddValue("Price", Price);
            info.AddValue("Cost", Cost);
            info.AddValue("RemainingLimitCost", RemainingLimitCost);
            info.AddValue("ResultSum", ResultSum);
            info.AddValue("TaxPercent", TaxPercent);
            info.AddValue("TimeLimit", TimeLimit);
            info.AddValue("IsStarted", IsStarted);
            info.AddValue("RateSchedule", RateSchedule);
            info.AddValue("Periods", Periods);
            info.AddValue("Kitchen", Kitchen);
            info.AddValue("Guest", Guest);
            info.AddValue("PrintTime", PrintTime);
            info.AddValue("Status", Status);
            info.AddValue("Deleted", Deleted);
            info.AddValue("DeletionMethod", DeletionMethod);
            info.AddValue("Waiter", Waiter);
        }

        /// <summary>
        /// Explicitly implements IEntity.Id with the base Id.
        /// </summary>
        Guid IEntity.Id => this.Id;

        #endregion
    }
}
