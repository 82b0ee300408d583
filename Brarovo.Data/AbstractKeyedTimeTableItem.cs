/*
 * Base for entities keyed by a Guid that carry an optional validity interval and records of their
 * creation and last change. Subclasses pass the id up to CachedEntity through one of the protected
 * constructors.
 */
using System;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("AbstractKeyedTimeTableItem")]
    public abstract class AbstractKeyedTimeTableItem : CachedEntity
    {
        private DateTime? dateFrom;
        private DateTime? dateTo;
        private OperationInfo createdInfo;
        private OperationInfo modifiedInfo;

        protected AbstractKeyedTimeTableItem()
        {
        }

        /// <summary>
        /// Stores both interval bounds exactly as given; a null on either side stays null.
        /// </summary>
        protected AbstractKeyedTimeTableItem(Guid id, DateTime? dateFrom, DateTime? dateTo)
            : base(id)
        {
            this.dateFrom = dateFrom;
            this.dateTo = dateTo;
        }

        /// <summary>
        /// Leaves DateFrom and DateTo null until they are assigned through the setters.
        /// </summary>
        protected AbstractKeyedTimeTableItem(Guid id)
            : base(id)
        {
        }

        public DateTime? DateFrom
        {
            get { return dateFrom; }
            set { dateFrom = value; }
        }

        public DateTime? DateTo
        {
            get { return dateTo; }
            set { dateTo = value; }
        }

        public OperationInfo CreatedInfo
        {
            get { return createdInfo; }
            set { createdInfo = value; }
        }

        public OperationInfo ModifiedInfo
        {
            get { return modifiedInfo; }
            set { modifiedInfo = value; }
        }
    }
}
