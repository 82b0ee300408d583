/*
 * Holds a service order line, such as a time-billed service, with its price, cost, remaining limit
 * cost, taxes, time limit, a started flag, a rate schedule and a list of billing periods, plus the
 * kitchen, guest, status and deletion fields. Serialization goes through ISerializable.
 * GetObjectData writes each property under a named key, and the private constructor reads the same
 * names back. The period list is written as part of the object graph, so each period object is
 * serialized along with this item.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using IxteMex.Api.Data;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.V10.Data.Orders
{
    /// <summary>
    /// Unlike the product and compound items, this type has no cooking interface, so it carries no
    /// cooking times, course, size or comment.
    /// </summary>
    [Serializable]
    internal sealed class OrderServiceItem : Entity, IOrderServiceItem, IOrderRootItem, ISerializable, IEntity, IOrderRootItemStub, IOrderServiceItemStub
    {
        /// <summary>
        /// Инициализирует новый экземпляр <see cref="OrderServiceItem"/>.
        /// </summary>
        public OrderServiceItem(Guid id) : base(id)
        {
        }

        /// <summary>
        /// The service is typed as IProduct, and a custom name is kept beside it. Both are
        /// serialized as they are.
        /// </summary>
        public IProduct Service { get; set; }

        public string ServiceCustomName { get; set; }

        public decimal Price { get; set; }

        public decimal Cost { get; set; }

        /// <summary>
        /// RemainingLimitCost is a separate stored decimal. This class neither computes it nor
        /// checks it against Cost or ResultSum.
        /// </summary>
        public decimal RemainingLimitCost { get; set; }

        public decimal ResultSum { get; set; }

        public decimal? TaxPercent { get; set; }

        public decimal? VatSum { get; set; }

        public IReadOnlyList<ILocalTaxInfo> LocalTaxes { get; internal set; }

        /// <summary>
        /// A null TimeLimit round-trips as null. IsStarted is an independent flag, so nothing here
        /// links it to TimeLimit or to Periods.
        /// </summary>
        public TimeSpan? TimeLimit { get; set; }

        public bool IsStarted { get; set; }

        public RateSchedule RateSchedule { get; set; }

        /// <summary>
        /// When the stored periods are OrderServiceItemPeriod instances, the formatter calls each
        /// one's own GetObjectData while serializing this list. The setter is internal to this
        /// assembly.
        /// </summary>
        public IReadOnlyList<IOrderServiceItemPeriod> Periods { get; internal set; }

        public IRestaurantSection Kitchen { get; set; }

        public IOrderGuestItem Guest { get; set; }

        public DateTime? PrintTime { get; set; }

        public OrderItemStatus Status { get; set; }

        /// <summary>
        /// Deleted and DeletionMethod are kept separately, and this class does not enforce
        /// consistency between them.
        /// </summary>
        public bool Deleted { get; set; }

        public IDeletionMethod DeletionMethod { get; set; }

        public IUser Waiter { get; set; }

        #region ISerializable members

        /// <summary>
        /// Десериализует экземпляр <see cref="OrderServiceItem"/>.
        /// </summary>
        private OrderServiceItem(SerializationInfo info, StreamingContext context)
            : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            // Keys are looked up by name, so the read order does not matter. A missing key makes
            // GetValue throw a SerializationException.
            Service = (IProduct)info.GetValue("Service", typeof(IProduct));
            ServiceCustomName = (string)info.GetValue("ServiceCustomName", typeof(string));
            Price = (decimal)info.GetValue("Price", typeof(decimal));
            Cost = (decimal)info.GetValue("Cost", typeof(decimal));
            RemainingLimitCost = (decimal)info.GetValue("RemainingLimitCost", typeof(decimal));
            ResultSum = (decimal)info.GetValue("ResultSum", typeof(decimal));
            TaxPercent = (decimal?)info.GetValue("TaxPercent", typeof(decimal?));
            VatSum = (decimal?)info.GetValue("VatSum", typeof(decimal?));
            LocalTaxes = (IReadOnlyList<ILocalTaxInfo>)info.GetValue("LocalTaxes", typeof(IReadOnlyList<ILocalTaxInfo>));
            // A nullable TimeSpan stored as null comes back as null.
            TimeLimit = (TimeSpan?)info.GetValue("TimeLimit", typeof(TimeSpan?));
            IsStarted = (bool)info.GetValue("IsStarted", typeof(bool));
            // RateSchedule is restored by a cast to its declared type, so the stored value must be
            // of that type.
            RateSchedule = (RateSchedule)info.GetValue("RateSchedule", typeof(RateSchedule));
            Periods = (IReadOnlyList<IOrderServiceItemPeriod>)info.GetValue("Periods", typeof(IReadOnlyList<IOrderServiceItemPeriod>));
            Kitchen = (IRestaurantSection)info.GetValue("Kitchen", typeof(IRestaurantSection));
            Guest = (IOrderGuestItem)info.GetValue("Guest", typeof(IOrderGuestItem));
            PrintTime = (DateTime?)info.GetValue("PrintTime", typeof(DateTime?));
            Status = (OrderItemStatus)info.GetValue("Status", typeof(OrderItemStatus));
            Deleted = (bool)info.GetValue("Deleted", typeof(bool));
            DeletionMethod = (IxteMex.Api.Data.Orders.IDeletionMethod)info.GetValue("DeletionMethod", typeof(IxteMex.Api.Data.Orders.IDeletionMethod));
            Waiter = (IUser)info.GetValue("Waiter", typeof(IUser));
        }

        /// <summary>
        /// Заполняет объект сериализации <paramref name="info"/> данными, необходимыми для сериализации экземпляра <see cref="OrderServiceItem"/>.
        /// </summary>
        [System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The null check runs before any value is written.
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            // Id from the base Entity goes first. The constructor has to read it before anything
            // else, to pass it to the base constructor.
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
            // This key list must stay identical to the reads in the private constructor.
            info.AddValue("Waiter", Waiter);
        }

        #endregion

        /// <summary>
        /// Внутренний идентификатор сущности.
        /// </summary>
        Guid IEntity.Id => Id;
    }
}
