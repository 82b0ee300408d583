namespace IxteMex.Api.Data.Brd
{
    public class DeliverySmsNotificationTemplates
    {
        public object SumChange { get; set; }

        public object ChangeToUnconfirmedStatus { get; set; }

        public object ChangeToNewStatus { get; set; }

        public object ChangeToCookingStartedStatus { get; set; }

        public object ChangeToCookingCompletedStatus { get; set; }

        public object ChangeToWaitingStatus { get; set; }

        public object ChangeToOnWayStatus { get; set; }

        public object ChangeToDeliveredStatus { get; set; }

        public object ChangeToCancelledStatus { get; set; }

        public object ChangeToClosedStatus { get; set; }
    }
}
