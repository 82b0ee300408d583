/*
 * Holds the state of a service line in an order, together with the periods it is made of, and
 * round-trips both through .NET runtime serialization. OrderServiceItem keeps pricing, tax,
 * time-limit and rate data. Its Periods list holds IOrderServiceItemPeriod entries, each with its
 * own price, cost and elapsed time. Each class writes its members under string keys in
 * GetObjectData and reads the same keys in a private constructor. When a service item is
 * serialized, the period objects in its list are serialized as part of the same graph.
 */
extern alias IxteMexApiV10;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data;
using IxteMexApiV10::IxteMex.Api.Data;
using IxteMexApiV10::IxteMex.Api.Data.Assortment;
using IxteMexApiV10::IxteMex.Api.Data.Common;
using IxteMexApiV10::IxteMex.Api.Data.DataTransferObjects;
using IxteMexApiV10::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV10::IxteMex.Api.Data.Orders;
using IxteMexApiV10::IxteMex.Api.Data.Security;
using IxteMexApiV10::IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.V10Preview2.Data.Orders
{
    using IxteMexApiV10::IxteMex.Api;
    /// <summary>
    /// Unlike the product and compound items, this class lacks the Amount, cooking times, Course,
    /// Size and Comment members that the cooking items carry.
    /// </summary>
    [Serializable]
    internal sealed class OrderServiceItem : Entity, IOrderServiceItem, IOrderRootItem, ISerializable, IEntity, IOrderRootItemStub, IOrderServiceItemStub
    {
        /// <summary>
        /// Only the Id is set here. Periods and LocalTaxes stay null until code in this assembly
        /// assigns them, and IsStarted starts false.
        /// </summary>
        public OrderServiceItem(Guid id) : base(id)
        {
        }

        /// <summary>
        /// Formatter entry point: the base gets the Id first, then each key written by
        /// GetObjectData is read back. A missing key makes SerializationInfo throw.
        /// </summary>
        private OrderServiceItem(SerializationInfo info, StreamingContext context)
            : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Service = (IProduct)info.GetValue("Service", typeof(IProduct));
            ServiceCustomName = (string)info.GetValue("ServiceCustomName", typeof(string));
            Price = (decimal)info.GetValue("Price", typeof(decimal));
            Cost = (decimal)info.GetValue("Cost", typeof(decimal));
            // RemainingLimitCost is a non-nullable decimal, while TimeLimit below is nullable. The
            // two are stored independently, and a null TimeLimit comes back as null.
            RemainingLimitCost = (decimal)info.GetValue("RemainingLimitCost", typeof(decimal));
            ResultSum = (decimal)info.GetValue("ResultSum", typeof(decimal));
            TaxPercent = (decimal?)info.GetValue("TaxPercent", typeof(decimal?));
            VatSum = (decimal?)info.GetValue("VatSum", typeof(decimal?));
            LocalTaxes = (IReadOnlyList<ILocalTaxInfo>)info.GetValue("LocalTaxes", typeof(IReadOnlyList<ILocalTaxInfo>));
            TimeLimit = (TimeSpan?)info.GetValue("TimeLimit", typeof(TimeSpan?));
            IsStarted = (bool)info.GetValue("IsStarted", typeof(bool));
            // RateSchedule is restored as the object the formatter wrote under its key, and the
            // cast requires the stored value to be a RateSchedule.
            RateSchedule = (RateSchedule)info.GetValue("RateSchedule", typeof(RateSchedule));
            // The periods come back as a whole list. Each OrderServiceItemPeriod in it is rebuilt
            // through that class's own private constructor.
            Periods = (IReadOnlyList<IOrderServiceItemPeriod>)info.GetValue("Periods", typeof(IReadOnlyList<IOrderServiceItemPeriod>));
            Kitchen = (IRestaurantSection)info.GetValue("Kitchen", typeof(IRestaurantSection));
            Guest = (IOrderGuestItem)info.GetValue("Guest", typeof(IOrderGuestItem));
            PrintTime = (DateTime?)info.GetValue("PrintTime", typeof(DateTime?));
            Status = (OrderItemStatus)info.GetValue("Status", typeof(OrderItemStatus));
            Deleted = (bool)info.GetValue("Deleted", typeof(bool));
            DeletionMethod = (IDeletionMethod)info.GetValue("DeletionMethod", typeof(IDeletionMethod));
            Waiter = (IUser)info.GetValue("Waiter", typeof(IUser));
        }

        #region IOrderServiceItem Members

        public IProduct Service { get; set; }
        public string ServiceCustomName { get; set; }
        public decimal Price { get; set; }
        public decimal Cost { get; set; }
        public decimal RemainingLimitCost { get; set; }
        public decimal ResultSum { get; set; }
        public decimal? TaxPercent { get; set; }
        public decimal? VatSum { get; set; }
        public IReadOnlyList<IxteMexApiV10::IxteMex.Api.Data.Orders.ILocalTaxInfo> LocalTaxes { get; internal set; }
        public TimeSpan? TimeLimit { get; set; }
        public bool IsStarted { get; set; }
        public RateSchedule RateSchedule { get; set; }
        public IReadOnlyList<IOrderServiceItemPeriod> Periods { get; internal set; }
        public IRestaurantSection Kitchen { get; set; }
        public IOrderGuestItem Guest { get; set; }
        public DateTime? PrintTime { get; set; }
        public OrderItemStatus Status { get; set; }
        public bool Deleted { get; set; }
        public IDeletionMethod DeletionMethod { get; set; }
        public IUser Waiter { get; set; }

        #endregion

        #region Serialization

        /// <summary>
        /// The immediate caller must hold the serialization-formatter permission where code access
        /// security is enforced.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException("info");

            // Writes 21 entries, and each key has a GetValue counterpart in the private
            // constructor. A change to one side must be repeated on the other.
            info.AddValue("Id", Id);
            info.AddValue("Service", Service);
            info.AddValue("ServiceCustomName", ServiceCustomName);
            info.AddValue("Price", Price);
            info.AddValue("Cost", Cost);
            info.AddValue("RemainingLimitCost", RemainingLimitCost);
            info.AddValue("ResultSum", ResultSum);
            info.AddValue("TaxPercent", TaxPercent);
            info.AddValue("VatSum", VatSum);
            info.AddValue("LocalTaxes", LocalTaxes);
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

        #endregion

        #region Implementation of IEntity

        /// <summary>
        /// Explicit IEntity.Id returns the base Id, the same value stored under the Id key.
        /// </summary>
        Guid IEntity.Id
        {
            get { return Id; }
        }

        #endregion
    }

    /// <summary>
    /// One entry of a service item's Periods list, with its own service reference, custom name,
    /// price, cost and elapsed time. It holds no link back to the item that owns it.
    /// </summary>
    [Serializable]
    internal sealed class OrderServiceItemPeriod : Entity, IOrderServiceItemPeriod, ISerializable, IEntity, IOrderServiceItemPeriodStub
    {
        /// <summary>
        /// Leaves ElapsedTime at TimeSpan.Zero and the prices at zero until they are set.
        /// </summary>
        public OrderServiceItemPeriod(Guid id) : base(id)
        {
        }

        /// <summary>
        /// Reads the six keys written by GetObjectData, taking Id first through the base
        /// constructor. ElapsedTime is a non-nullable TimeSpan, so its entry must hold a value.
        /// </summary>
        private OrderServiceItemPeriod(SerializationInfo info, StreamingContext context)
            : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Service = (IProduct)info.GetValue("Service", typeof(IProduct));
            ServiceCustomName = (string)info.GetValue("ServiceCustomName", typeof(string));
            Price = (decimal)info.GetValue("Price", typeof(decimal));
            Cost = (decimal)info.GetValue("Cost", typeof(decimal));
            ElapsedTime = (TimeSpan)info.GetValue("ElapsedTime", typeof(TimeSpan));
        }

        #region IOrderServiceItemPeriod Members

        public IProduct Service { get; set; }
        public string ServiceCustomName { get; set; }
        public decimal Price { get; set; }
        public decimal Cost { get; set; }
        public TimeSpan ElapsedTime { get; set; }

        #endregion

        #region Serialization

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // A null info throws an ArgumentNullException before any entry is added.
            if (info == null) throw new ArgumentNullException("info");

            // Keys here must stay identical to those read in the private constructor.
            info.AddValue("Id", Id);
            info.AddValue("Service", Service);
            info.AddValue("ServiceCustomName", ServiceCustomName);
            info.AddValue("Price", Price);
            info.AddValue("Cost", Cost);
            info.AddValue("ElapsedTime", ElapsedTime);
        }

        #endregion

        #region Implementation of IEntity

        /// <summary>
        /// Forwards to the base Id, so IEntity callers see the identifier that was passed in or
        /// deserialized.
        /// </summary>
        Guid IEntity.Id
        {
            get { return Id; }
        }

        #endregion
     
    }
}
