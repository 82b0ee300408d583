/*
 * Holds an order's sums, its discount, guest, item, payment, table and combo lists, its status,
 * times and staff, and round-trips them through .NET runtime serialization. GetObjectData writes
 * each property, plus the Id inherited from Entity, under a key named after it. The private
 * constructor reads every key back with the same type and passes Id to the base constructor first.
 * DeliveryOrder uses the same keys for the members it shares with this class, including
 * "CloseTime".
 */
extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using IxteMexApiV5::IxteMex.Api.V5.Data.Orders;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data;
using IxteMexApiV5::IxteMex.Api.V5.Data.Common;
using IxteMex.Api.V5.Data.Organization;
using IxteMexApiV5::IxteMex.Api.V5.Data.Organization;
using IxteMex.Api.V5.Data.Organization.Sections;
using IxteMexApiV5::IxteMex.Api.V5.Data.Organization.Sections;
using IxteMex.Api.V5.Data.Payments;
using IxteMexApiV5::IxteMex.Api.V5.Data.Payments;
using IxteMex.Api.V5.Data.Security;
using IxteMexApiV5::IxteMex.Api.V5.Data.Security;
using IxteMexApiV5::IxteMex.Api.V5.Editors.Stubs;

namespace IxteMex.Api.V5.Data.Orders
{
    /// <summary>
    /// The class is sealed, so its deserialization constructor can stay private. [Serializable] is
    /// still needed alongside ISerializable for the formatter to accept the type.
    /// </summary>
    [Serializable]
    internal sealed class Order : Entity, IOrder, ISerializable
    {
        /// <summary>
        /// The id goes to Entity, which owns Id. The lists stay null until assigned.
        /// </summary>
        public Order(Guid id) : base(id) { }

        #region IOrder Members

        public decimal FullSum { get; set; }

        public decimal ResultSum { get; set; }

        /// <summary>
        /// Only the getter is public. The setter is internal, so code in this assembly, such as the
        /// deserialization constructor, assigns the list.
        /// </summary>
        public IReadOnlyList<IDiscountItem> Discounts { get; internal set; }

        public IReadOnlyList<Guid> CustomerIds { get; internal set; }

        public IReadOnlyList<IOrderGuestItem> Guests { get; internal set; }

        public IReadOnlyList<IOrderRootItem> Items { get; internal set; }

        public IReadOnlyList<IPaymentItem> Payments { get; internal set; }

        public OrderStatus Status { get; set; }

        public DateTime OpenTime { get; set; }

        /// <summary>
        /// BillTime and CloseTime are nullable, so an unset value is stored as null and restored as
        /// null rather than as DateTime.MinValue.
        /// </summary>
        public DateTime? BillTime { get; set; }

        public DateTime? CloseTime { get; set; }

        public int? FiscalChequeNumber { get; set; }

        public int Number { get; set; }

        public IReadOnlyList<ITable> Tables { get; internal set; }

        public IUser Waiter { get; set; }

        public IUser Cashier { get; set; }

        public bool IsBanquetOrder { get; set; }

        public decimal ProcessedPaymentsSum { get; set; }

        public int EstimatedGuestsCount { get; set; }

        public IOrderType Type { get; set; }

        public string OriginName { get; set; }

        public DateTime? PricingTime { get; set; }

        public IReadOnlyList<IOrderCombo> Combos { get; internal set; }

        public IBraratroCard51OrderInfo BraratroCard51Info { get; set; }

        public int Revision { get; set; }
        
        #endregion

        #region ISerializable Members

        /// <summary>
        /// LinkDemand requires the immediate caller to hold the SerializationFormatter permission
        /// where code access security is enforced.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            // The constructor needs "Id" before its body runs, to pass it to Entity. Lookup is by
            // name, so the position of this call does not matter.
            info.AddValue("Id", Id);

            info.AddValue("FullSum", FullSum);
            info.AddValue("ResultSum", ResultSum);

            // A list never assigned is stored as null and comes back null, not as an empty list.
            info.AddValue("Discounts", Discounts);
            info.AddValue("CustomerIds", CustomerIds);
            info.AddValue("Guests", Guests);
            info.AddValue("Items", Items);
            info.AddValue("Payments", Payments);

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
            info.AddValue("PricingTime", PricingTime);
            info.AddValue("Combos", Combos);
            info.AddValue("BraratroCard51Info", BraratroCard51Info);

            // AddValue throws SerializationException on a duplicate key, so each name appears
            // once. A new property needs both a key here and a matching GetValue in the
            // constructor.
            info.AddValue("Revision", Revision);
        }

        /// <summary>
        /// The formatter finds this constructor by its (SerializationInfo, StreamingContext)
        /// signature. The base call reads "Id" before any property is set.
        /// </summary>
        private Order(SerializationInfo info, StreamingContext context)
            : base((Guid) info.GetValue("Id", typeof (Guid)))
        {
            // GetValue throws SerializationException when a key is absent, so every key read here
            // must be written by GetObjectData.
            FullSum = (decimal) info.GetValue("FullSum", typeof (decimal));
            ResultSum = (decimal) info.GetValue("ResultSum", typeof (decimal));

            Discounts = (IReadOnlyList<IDiscountItem>) info.GetValue("Discounts", typeof (IReadOnlyList<IDiscountItem>));
            CustomerIds = (IReadOnlyList<Guid>) info.GetValue("CustomerIds", typeof (IReadOnlyList<Guid>));
            Guests = (IReadOnlyList<IOrderGuestItem>) info.GetValue("Guests", typeof (IReadOnlyList<IOrderGuestItem>));
            Items = (IReadOnlyList<IOrderRootItem>) info.GetValue("Items", typeof (IReadOnlyList<IOrderRootItem>));
            Payments = (IReadOnlyList<IPaymentItem>) info.GetValue("Payments", typeof (IReadOnlyList<IPaymentItem>));

            Status = (OrderStatus) info.GetValue("Status", typeof (OrderStatus));

            OpenTime = (DateTime) info.GetValue("OpenTime", typeof (DateTime));
            BillTime = (DateTime?) info.GetValue("BillTime", typeof (DateTime?));
            CloseTime = (DateTime?) info.GetValue("CloseTime", typeof (DateTime?));

            FiscalChequeNumber = (int?) info.GetValue("FiscalChequeNumber", typeof (int?));

            Number = (int) info.GetValue("Number", typeof (int));

            Tables = (IReadOnlyList<ITable>) info.GetValue("Tables", typeof (IReadOnlyList<ITable>));

            // Only references are kept. Objects returned by GetValue may not be fully deserialized
            // while this constructor runs, so none of their members should be used here.
            Waiter = (IUser) info.GetValue("Waiter", typeof (IUser));
            Cashier = (IUser) info.GetValue("Cashier", typeof (IUser));

            IsBanquetOrder = (bool) info.GetValue("IsBanquetOrder", typeof (bool));
            ProcessedPaymentsSum = (decimal) info.GetValue("ProcessedPaymentsSum", typeof (decimal));
            EstimatedGuestsCount = (int) info.GetValue("EstimatedGuestsCount", typeof (int));
            Type = (IOrderType) info.GetValue("Type", typeof (IOrderType));
            OriginName = (string)info.GetValue("OriginName", typeof(string));
            PricingTime = (DateTime?) info.GetValue("PricingTime", typeof (DateTime?));
            Combos = (IReadOnlyList<IOrderCombo>) info.GetValue("Combos", typeof (IReadOnlyList<IOrderCombo>));
            BraratroCard51Info = (IBraratroCard51OrderInfo) info.GetValue("BraratroCard51Info", typeof (IBraratroCard51OrderInfo));

            Revision = (int) info.GetValue("Revision", typeof (int));
        }

        #endregion
    }
}
