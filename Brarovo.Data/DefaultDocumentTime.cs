/*
 * Holds a time of day together with a DocumentTimeType for it, and both are marked required.
 * Instances are the values of the DocumentSettings.DefaultDocumentTimes map.
 */
using System;

namespace Brarovo.Data
{
    [Brarovo.Framework.Data.DataClassAttribute("DefaultDocumentTime")]
    public class DefaultDocumentTime
    {
        [Brarovo.Framework.Data.NotNullFieldAttribute]
        private DayTime documentTime;

        [Brarovo.Framework.Data.NotNullFieldAttribute]
        private DocumentTimeType timeType;

        /// <summary>
        /// Protected, so only subclasses or framework code can create an empty instance with both
        /// fields unset.
        /// </summary>
        protected DefaultDocumentTime()
        {
        }

        /// <summary>
        /// Stores both arguments directly; only the property setters throw ArgumentNullException on
        /// null.
        /// </summary>
        public DefaultDocumentTime(DayTime documentTime, DocumentTimeType timeType)
        {
            this.documentTime = documentTime;
            this.timeType = timeType;
        }

        public DayTime DocumentTime
        {
            get
            {
                return documentTime;
            }
            set
            {
            	if (value == null) throw new System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                documentTime = value;
            }
        }

        public DocumentTimeType TimeType
        {
            get
            {
                return timeType;
            }
            set
            {
            	if (value == null) throw new System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                timeType = value;
            }
        }
    }
}
