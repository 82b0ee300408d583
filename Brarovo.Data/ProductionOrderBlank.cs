/*
 * Persisted root entity grouping a date window, creating and changing users with a change date, a
 * name and comment, an owning department, a supplier, two time limits, franchise ids, and an
 * ordered list of tabs. Data nests three levels: this blank holds BlankTabs, and each tab holds
 * its own BlankItems. The collections at both levels are created with their owner and edited in
 * place. Apart from the two dates passed to the public constructor, every field starts unset and
 * is filled through setters.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [RootEntity]
    [DataClass("ProductionOrderBlank")]
    public class ProductionOrderBlank : PersistedEntity
    {
        /// <summary>
        /// Non-nullable, so both dates always hold a value; the protected constructor leaves them
        /// at DateTime.MinValue.
        /// </summary>
        private DateTime dateStart;
        private DateTime dateEnd;
        private DateTime? dateChanged;
        private string comment;
        private User userCreatedBlank;
        private User userChangedBlank;
        private string blankName;
        private DepartmentEntity department;
        private User supplier;
        /// <summary>
        /// Tabs are kept in list order; each tab also carries its own Num, which this class does
        /// not keep in step with the list index.
        /// </summary>
        [NotNullField]
        [HasDefaultValue]
        private readonly List<ProductionOrderBlankTab> blankTabs = new List<ProductionOrderBlankTab>();
        /// <summary>
        /// Two separate OrderTimeLimit references; each can be null as a whole or hold null parts
        /// inside.
        /// </summary>
        private OrderTimeLimit orderLimitTime;
        private OrderTimeLimit orderEndTime;

        private Guid? franchiseUniqueId;
        /// <summary>
        /// The Obsolete marker here and on the property makes the compiler warn where the property
        /// is used; the other two franchise ids carry no such marker.
        /// </summary>
        [Obsolete("Deprecated in Java code")]
        private Guid? franchiseOriginalId;
        private Guid? franchiseMasterId;

        protected ProductionOrderBlank()
        {
        }

        public ProductionOrderBlank(
            Guid id,
            DateTime dateStart,
            DateTime dateEnd
        ) : base(id)
        {
            this.dateStart = dateStart;
            this.dateEnd = dateEnd;
        }

        public DateTime DateStart
        {
            get { return dateStart; }
            set { dateStart = value; }
        }

        public DateTime DateEnd
        {
            get { return dateEnd; }
            set { dateEnd = value; }
        }

        public DateTime? DateChanged
        {
            get { return dateChanged; }
            set { dateChanged = value; }
        }

        public string Comment
        {
            get { return comment; }
            set { comment = value; }
        }

        public User UserCreatedBlank
        {
            get { return userCreatedBlank; }
            set { userCreatedBlank = value; }
        }

        public User UserChangedBlank
        {
            get { return userChangedBlank; }
            set { userChangedBlank = value; }
        }

        public string BlankName
        {
            get { return blankName; }
            set { blankName = value; }
        }

        public DepartmentEntity Department
        {
            get { return department; }
            set { department = value; }
        }

        public User Supplier
        {
            get { return supplier; }
            set { supplier = value; }
        }

        public List<ProductionOrderBlankTab> BlankTabs
        {
            get { return blankTabs; }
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

        public Guid? FranchiseUniqueId
        {
            get { return franchiseUniqueId; }
            set { franchiseUniqueId = value; }
        }

        [Obsolete("Deprecated in Java code")]
        public Guid? FranchiseOriginalId
        {
            get { return franchiseOriginalId; }
            set { franchiseOriginalId = value; }
        }
        
        public Guid? FranchiseMasterId
        {
            get { return franchiseMasterId; }
            set { franchiseMasterId = value; }
        }
    }
}
