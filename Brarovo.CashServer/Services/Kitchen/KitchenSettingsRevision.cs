/*
 * Identifies one version of the kitchen settings by a Guid and a modification time, both copied
 * from FrontCommonSettings. Revisions order by time first.
 */
using System;
using System.Runtime.Serialization;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Data.Entities;

namespace Brarovo.CashServer.Services.Kitchen
{
    [DataContract]
    internal sealed class KitchenSettingsRevision : IComparable<KitchenSettingsRevision>
    {
        public static KitchenSettingsRevision CreateFrom(FrontCommonSettings frontSettings)
        {
            return new KitchenSettingsRevision
            {
                Guid = frontSettings.KitchenSettingsGuid,
                Modified = frontSettings.KitchenSettingsModified
            };
        }

        [DataMember]
        public Guid Guid { get; set; }

        [DataMember]
        public DateTime Modified { get; set; }

        /// <summary>
        /// Compares Modified first and uses Guid only as a tie-breaker. For example, an earlier
        /// Modified sorts first whatever the Guids are, and two equal times fall back to
        /// Guid.CompareTo.
        /// </summary>
        public int CompareTo(KitchenSettingsRevision other)
        {
            var result = Modified.CompareTo(other.Modified);
            if (result == 0)
                return Guid.CompareTo(other.Guid);
            return result;
        }
    }
}
