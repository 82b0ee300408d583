/*
 * Persisted root entity with a localizable name, two default cooking durations in milliseconds,
 * three franchise link ids and a committent user. Every field is read and written through plain
 * properties with no checks or links between them.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [RootEntity]
    [DataClass("CookingPlaceType")]
    public class CookingPlaceType : LocalizableNamePersistedEntity
    {
        /// <summary>
        /// Stored as int milliseconds, so the largest value is 2147483647 ms, about 24.8 days; the
        /// two-argument constructor leaves it at 0.
        /// </summary>
        private int defaultCookingTimeMillis;
        [HasDefaultValue]
        private int defaultCookingTimePeakMillis;
        /// <summary>
        /// The Obsolete marker here and on the property makes the compiler warn wherever the
        /// property is used; the other two franchise ids carry no such marker.
        /// </summary>
        [Obsolete("Deprecated in Java code")]
        private Guid? franchiseOriginalId;
        private Guid? franchiseUniqueId;
        private Guid? franchiseMasterId;
        private User committent;

        /// <summary>
        /// Leaves every field at its default: 0 for both durations and null for the ids and the
        /// committent.
        /// </summary>
        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public CookingPlaceType()
        {
        }

        public CookingPlaceType(
            Guid id,
            LocalizableValue name,
            int defaultCookingTimeMillis
        ) : base(id, name)
        {
            this.defaultCookingTimeMillis = defaultCookingTimeMillis;
        }

        public CookingPlaceType(
            Guid id,
            LocalizableValue name
        ) : base(id, name)
        {
        }

        public int DefaultCookingTimeMillis
        {
            get { return defaultCookingTimeMillis; }
            set { defaultCookingTimeMillis = value; }
        }

        public int DefaultCookingTimePeakMillis
        {
            get { return defaultCookingTimePeakMillis; }
            set { defaultCookingTimePeakMillis = value; }
        }

        [Obsolete("Deprecated in Java code")]
        public Guid? FranchiseOriginalId
        {
            get { return franchiseOriginalId; }
            set { franchiseOriginalId = value; }
        }

        public Guid? FranchiseUniqueId
        {
            get { return franchiseUniqueId; }
            set { franchiseUniqueId = value; }
        }

        public Guid? FranchiseMasterId
        {
            get { return franchiseMasterId; }
            set { franchiseMasterId = value; }
        }

        public User Committent
        {
            get { return committent; }
            set { committent = value; }
        }
    }
}
