using System;

namespace IxteMex.Api.Data.Brd
{
    [Serializable]
    public class DeliverySmsNotificationTemplates
    {
        public string SumChange { get; set; }
        public string ChangeToUnconfirmedStatus { get; set; }
        public string ChangeToNewStatus { get; set; }
        public string ChangeToCookingStartedStatus { get; set; }
        public string ChangeToCookingCompletedStatus { get; set; }
        public string ChangeToWaitingStatus { get; set; }
        public string ChangeToOnWayStatus { get; set; }
        public string ChangeToDeliveredStatus { get; set; }
        public string ChangeToCancelledStatus { get; set; }
        public string ChangeToClosedStatus { get; set; }
    }
}
