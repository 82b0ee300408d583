using System;

namespace IxteMex.Api.V4.Data.DataTransferObjects
{
    /// <summary>
    /// The SMS templates a delivery sends on a sum change and on each status change.
    /// </summary>
    [Serializable]
    public sealed class DeliverySmsNotificationSettings
    {
        public string TemplateForSumChange { get; set; }

        public string TemplateForChangeToUnconfirmedStatus { get; set; }

        public string TemplateForChangeToNewStatus { get; set; }

        public string TemplateForChangeToCookingStartedStatus { get; set; }

        public string TemplateForChangeToCookingCompletedStatus { get; set; }

        public string TemplateForChangeToWaitingStatus { get; set; }

        public string TemplateForChangeToOnWayStatus { get; set; }

        public string TemplateForChangeToDeliveredStatus { get; set; }

        public string TemplateForChangeToCancelledStatus { get; set; }

        public string TemplateForChangeToClosedStatus { get; set; }
    }
}
