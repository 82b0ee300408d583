/*
 * Stores a named summary report setup. A comment, a grouping and a filter are required; a
 * default-report flag, a system name, the last user who updated it and per-column captions are
 * optional. The public constructor sets the three required values directly, and their setters
 * refuse null afterwards. Column captions live in a readonly dictionary keyed by
 * StoreOperationsColumnNames, so callers edit it in place rather than replacing it.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Attributes;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("StoreSummaryReportSettings"), RootEntity]
    public class StoreSummaryReportSettings : LocalizableNamePersistedEntity
    {
        #region Constructors

        /// <summary>
        /// Protected, and leaves comment, grouping and filter null until they are set.
        /// DefaultReport starts false.
        /// </summary>
        protected StoreSummaryReportSettings()
        {
        }

        public StoreSummaryReportSettings(Guid id, LocalizableValue name, LocalizableValue comment, StoreOperationsReportGrouping grouping, StoreOperationsReportFilter filter) : base(id, name)
        {
            this.comment = comment;
            this.grouping = grouping;
            this.filter = filter;
        }

        #endregion

        #region Properties

        [HasDefaultValue]
        private bool defaultReport;

        public bool DefaultReport
        {
            get { return defaultReport; }
            set { defaultReport = value; }
        }


        private String systemName;

        public String SystemName
        {
            get { return systemName; }
            set { systemName = value; }
        }

        

        [NotNullField]
        private LocalizableValue comment;

        public LocalizableValue Comment
        {
            get { return comment; }
            set
            {
                // Each of the three required setters throws ArgumentNullException on null. After
                // construction these fields can only be replaced, not cleared.
                if (value == null) throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                comment = value;
            }
        }


        [NotNullField]
        private StoreOperationsReportGrouping grouping;

        public StoreOperationsReportGrouping Grouping
        {
            get { return grouping; }
            set
            {
                if (value == null) throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                grouping = value;
            }
        }

        [NotNullField]
        private StoreOperationsReportFilter filter;

        public StoreOperationsReportFilter Filter
        {
            get { return filter; }
            set
            {
                if (value == null) throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                filter = value;
            }
        }

        private User lastUpdateUser;

        public User LastUpdateUser
        {
            get { return lastUpdateUser; }
            set { lastUpdateUser = value; }
        }

        /// <summary>
        /// Readonly and created up front, so ColumnCaptions is never null. A column with no entry
        /// has no caption here, and reading it with the indexer throws KeyNotFoundException, while
        /// TryGetValue returns false.
        /// </summary>
        [NotNullField, HasDefaultValue]
        private readonly Dictionary<StoreOperationsColumnNames, String> columnCaptions = new Dictionary<StoreOperationsColumnNames, String>();

        public Dictionary<StoreOperationsColumnNames, String> ColumnCaptions
        {
            get { return columnCaptions; }
        }
        
        #endregion
    }
}
