/*
 * Models an order keyed by the Guid given to Entity: its full and result sums, discounts,
 * customers, tables, waiter and cashier, status, open, bill and close times, cheque and order
 * numbers, and a revision. The public constructor creates the three lists empty behind private
 * setters. GetObjectData writes Id and every property under a named key. The private constructor
 * reads Id into the base constructor, then restores the rest by the same keys. DeliveryOrder has
 * the same members and keys.
 */
extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using IxteMexApiV4::IxteMex.Api.V4.Data.Orders;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data;
using IxteMex.Api.V4.Data.Brd;
using IxteMexApiV4::IxteMex.Api.V4.Data.Brd;
using IxteMexApiV4::IxteMex.Api.V4.Data.Common;
using IxteMex.Api.V4.Data.Organization;
using IxteMexApiV4::IxteMex.Api.V4.Data.Organization;
using IxteMex.Api.V4.Data.Organization.Sections;
using IxteMexApiV4::IxteMex.Api.V4.Data.Organization.Sections;
using IxteMex.Api.V4.Data.Security;
using IxteMexApiV4::IxteMex.Api.V4.Data.Security;

namespace IxteMex.Api.V4.Data.Orders
{
    [Serializable]
    sealed class Order : Entity, IOrder, ISerializable
    {
        /// <summary>
        /// Starting the lists empty lets callers add to Discounts, Customers and Tables at once,
        /// with no null check.
        /// </summary>
        public Order(Guid id) : base(id)
        {
            Discounts = new List<IDiscountItem>();
            Customers = new List<IClient>();
            Tables = new List<ITable>();
        }

        public decimal FullSum { get; set; }

        public decimal ResultSum { get; set; }

        public List<IDiscountItem> Discounts { get; private set; }

        public List<IClient> Customers { get; private set; }

        public OrderStatus Status { get; set; }

        public DateTime OpenTime { get; set; }

        /// <summary>
        /// A null BillTime or CloseTime round-trips as null: a null nullable is written as null,
        /// and the cast to DateTime? yields null again.
        /// </summary>
        public DateTime? BillTime { get; set; }

        public DateTime? CloseTime { get; set; }

        public int? FiscalChequeNumber { get; set; }

        public int Number { get; set; }

        /// <summary>
        /// The private setter keeps this list instance fixed for callers; only the deserializing
        /// constructor assigns a different one.
        /// </summary>
        public List<ITable> Tables { get; private set; }

        public IUser Waiter { get; set; }

        public IUser Cashier { get; set; }

        public bool IsBanquetOrder { get; set; }

        public decimal ProcessedPaymentsSum { get; set; }

        public int EstimatedGuestsCount { get; set; }

        public IOrderType Type { get; set; }

        public string OriginName { get; set; }

        public int Revision { get; set; }

        /// <summary>
        /// ISerializable constructor to enable serialization/deserialization for Remoting calls
        /// </summary>
        private Order(SerializationInfo info, StreamingContext context) : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            // The body runs after the base initializer has already consumed the Id entry, so Id is
            // not set again here.
            FullSum = (decimal)info.GetValue("FullSum", typeof(decimal));
            ResultSum = (decimal)info.GetValue("ResultSum", typeof(decimal));
            // Lists are assigned as deserialized, without the empty defaults, because the public
            // constructor does not run on this path.
            Discounts = (List<IDiscountItem>)info.GetValue("Discounts", typeof(List<IDiscountItem>));
            Customers = (List<IClient>)info.GetValue("Customers", typeof(List<IClient>));
            Status = (OrderStatus)info.GetValue("Status", typeof(OrderStatus));
            OpenTime = (DateTime)info.GetValue("OpenTime", typeof(DateTime));
            BillTime = (DateTime?)info.GetValue("BillTime", typeof(DateTime?));
            CloseTime = (DateTime?)info.GetValue("CloseTime", typeof(DateTime?));
            // FiscalChequeNumber is nullable too. For instance, 1024 is stored boxed as an int and
            // cast back to 1024, while null stays null.
            FiscalChequeNumber = (int?)info.GetValue("FiscalChequeNumber", typeof(int?));
            Number = (int)info.GetValue("Number", typeof(int));
            Tables = (List<ITable>)info.GetValue("Tables", typeof(List<ITable>));
            Waiter = (IUser)info.GetValue("Waiter", typeof(IUser));
            Cashier = (IUser)info.GetValue("Cashier", typeof(IUser));
            IsBanquetOrder = (bool)info.GetValue("IsBanquetOrder", typeof(bool));
            ProcessedPaymentsSum = (decimal)info.GetValue("ProcessedPaymentsSum", typeof(decimal));
            EstimatedGuestsCount = (int)info.GetValue("EstimatedGuestsCount", typeof(int));
            Type = (IOrderType)info.GetValue("Type", typeof(IOrderType));
            OriginName = (string)info.GetValue("OriginName", typeof(string));
            Revision = (int)info.GetValue("Revision", typeof(int));
        }

        /// <summary>
        /// ISerializable implementation to enable serialization/deserialization for Remoting calls
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Failing here, before any AddValue, reports the bad argument by name instead of
            // faulting on the first write.
            if (info == null)
                throw new ArgumentNullException("info");

            info.AddValue("Id", Id);
            info.AddValue("FullSum", FullSum);
            info.AddValue("ResultSum", ResultSum);
            info.AddValue("Discounts", Discounts);
            info.AddValue("Customers", Customers);
            info.AddValue("Status", Status);
            info.AddValue("OpenTime", OpenTime);
            info.AddValue("BillTime", BillTime);
            info.AddValue("CloseTime", CloseTime);
            info.AddValue("FiscalChequeNumber", FiscalChequeNumber);
            info.AddValue("Number", Number);
            info.AddValue("Tables", Tables);
            info.AddValue("Waiter", Waiter);
            info.AddValue("Cashier", Cashier);
            info.AddValue("IsBanquetOrder", IsBanquetOrder);
            info.AddValue("ProcessedPaymentsSum", ProcessedPaymentsSum);
            info.AddValue("EstimatedGuestsCount", EstimatedGuestsCount);
            info.AddValue("Type", Type);
            info.AddValue("OriginName", OriginName);
            info.AddValue("Revision", Revision);
        }
    }
}
