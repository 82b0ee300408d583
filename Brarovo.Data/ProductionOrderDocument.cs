/*
 * Processable document for an order from a source store or department to a target department. It
 * holds its order lines, two time limits, a supplier, and ids linking it to a blank and to other
 * documents. Items is an owned, never-null list edited in place, while the two linked id sets
 * start null and are replaced whole through their setters. Each ProductionOrderItem also holds a
 * required reference back to this document, and adding an item to Items does not set it.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("ProductionOrderDocument")]
    public class ProductionOrderDocument : ProcessableDocument
    {
        /// <summary>
        /// Kept as an id only, so no blank object is held with the document; null when none is
        /// given, as with the short constructor.
        /// </summary>
        private Guid? orderBlankId;
        private Store storeFrom;
        private DepartmentEntity departmentFrom;
        private DepartmentEntity departmentTo;
        private User supplier;
        /// <summary>
        /// Nullable; neither constructor sets it, so it stays null until assigned.
        /// </summary>
        private DateTime? dateChangedAmounts;
        private OrderTimeLimit orderLimitTime;
        private OrderTimeLimit orderEndTime;
        private Guid? franchiseOriginalId;
        [NotNullField]
        [HasDefaultValue]
        private readonly List<ProductionOrderItem> items = new List<ProductionOrderItem>();
        /// <summary>
        /// Unlike items, these sets have no initializer, so they stay null until a setter assigns
        /// one; check for null before adding ids. A HashSet ignores an id that is already present.
        /// </summary>
        private HashSet<Guid> linkedInternalTransfers;
        private HashSet<Guid> linkedOutgoingInvoices;

        protected ProductionOrderDocument()
        {

        }

        /// <summary>
        /// Full form; departmentFrom, supplier, dateChangedAmounts and franchiseOriginalId are left
        /// null here and are set only through their properties.
        /// </summary>
        public ProductionOrderDocument(
            Guid id,
            DateTime dateIncoming,
            string documentNumber,
            DocumentStatus status,
            Guid? orderBlankId,
            Store storeFrom,
            DepartmentEntity departmentTo,
            OrderTimeLimit orderLimitTime,
            OrderTimeLimit orderEndTime
        ) : base(id, dateIncoming, documentNumber, status)
        {
            this.orderBlankId = orderBlankId;
            this.storeFrom = storeFrom;
            this.departmentTo = departmentTo;
            this.orderLimitTime = orderLimitTime;
            this.orderEndTime = orderEndTime;
        }

        /// <summary>
        /// Short form that passes no status to the base and leaves every field of this class null
        /// except the empty items list.
        /// </summary>
        public ProductionOrderDocument(
            Guid id,
            DateTime dateIncoming,
            string documentNumber
        ) : base(id, dateIncoming, documentNumber)
        {
        }

        public Guid? OrderBlankId
        {
            get
            {
                return orderBlankId;
            }
            set
            {
                orderBlankId = value;
            }
        }

        public Store StoreFrom
        {
            get
            {
                return storeFrom;
            }
            set
            {
                storeFrom = value;
            }
        }

        public DepartmentEntity DepartmentFrom
        {
            get { return departmentFrom; }
            set { departmentFrom = value; }
        }

        public DepartmentEntity DepartmentTo
        {
            get
            {
                return departmentTo;
            }
            set
            {
                departmentTo = value;
            }
        }

        public User Supplier
        {
            get
            {
                return supplier;
            }
            set
            {
                supplier = value;
            }
        }

        public DateTime? DateChangedAmounts
        {
            get { return dateChangedAmounts; }
            set { dateChangedAmounts = value; }
        }

        public OrderTimeLimit OrderLimitTime
        {
            get { return orderLimitTime; }
            set { orderLimitTime = value; }
        }

        public OrderTimeLimit OrderEndTime
        {
            get { return orderEndTime; }
            set { orderEndTime = value; }
        }

        public Guid? FranchiseOriginalId
        {
            get { return franchiseOriginalId; }
            set { franchiseOriginalId = value; }
        }

        public HashSet<Guid> LinkedInternalTransfers
        {
            get { return linkedInternalTransfers; }
            set { linkedInternalTransfers = value; }
        }

        public HashSet<Guid> LinkedOutgoingInvoices
        {
            get { return linkedOutgoingInvoices; }
            set { linkedOutgoingInvoices = value; }
        }

        public List<ProductionOrderItem> Items
        {
            get
            {
                return items;
            }
        }
    }
}
