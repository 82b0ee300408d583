/*
 * Data contract for the kitchen settings sent remotely, meaning the manual time-peak flag and a
 * revision built from the same FrontCommonSettings.
 */
using System.Runtime.Serialization;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Data.Entities;

namespace Brarovo.CashServer.Services.Kitchen
{
    [DataContract]
    internal sealed class RemoteKitchenSettings
    {
        /// <summary>
        /// Both values are read from frontSettings at construction, so the flag and the revision
        /// describe the same settings snapshot.
        /// </summary>
        public RemoteKitchenSettings(FrontCommonSettings frontSettings)
        {
            IsManualTimePeak = frontSettings.IsManualTimePeak;
            Revision = KitchenSettingsRevision.CreateFrom(frontSettings);
        }

        [DataMember]
        public bool? IsManualTimePeak { get; set; }

        [DataMember]
        public KitchenSettingsRevision Revision { get; set; }
    }
}
