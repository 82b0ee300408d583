/*
 * Stores a named menu template as a persisted root entity. It holds a name, a comment, a period
 * schedule, a price table of MenuTemplateItem rows, the users who created and last modified it,
 * and two optional franchise ids. Only the id is passed to PersistedEntity through a constructor.
 * Name and comment can also be set by the three-argument constructor; everything else is set only
 * through plain setters.
 */
using System;
using System.Collections.Generic;

using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [RootEntity]
    [DataClass("MenuTemplate")]
    public class MenuTemplate : PersistedEntity
    {
        private string name;
        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        private string comment;
        public string Comment
        {
            get { return this.comment; }
            set { this.comment = value; }
        }

        private DiscountPeriod periodSchedule;
        public DiscountPeriod PeriodSchedule
        {
            get { return this.periodSchedule; }
            set { this.periodSchedule = value; }
        }

        /// <summary>
        /// Null until assigned, because no constructor creates the list; code reading PriceTable on
        /// a new template must expect null, not an empty list.
        /// </summary>
        private List<MenuTemplateItem> priceTable;
        public List<MenuTemplateItem> PriceTable
        {
            get { return priceTable; }
            set { priceTable = value; }
        }

        private User userCreated;
        public User UserCreated
        {
            get { return userCreated; }
            set { userCreated = value; }
        }

        private User userModified;
        public User UserModified
        {
            get { return userModified; }
            set { userModified = value; }
        }

        private Guid? franchiseUniqueId;
        public Guid? FranchiseUniqueId
        {
            get { return this.franchiseUniqueId; }
            set { this.franchiseUniqueId = value; }
        }

        private Guid? franchiseMasterId;
        public Guid? FranchiseMasterId
        {
            get { return this.franchiseMasterId; }
            set { this.franchiseMasterId = value; }
        }

        protected MenuTemplate()
        {
        }

        public MenuTemplate(Guid id, string name, string comment)
            : base(id)
        {
            this.name = name;
            this.comment = comment;
        }

        /// <summary>
        /// Sets only the id; name and comment remain null.
        /// </summary>
        public MenuTemplate(Guid id)
            : base(id)
        {
        }
    }
}
