namespace IxteMex.Api.Data.Egais
{
    public enum ExciseStatus
    {
        ReceivedAlreadyRegistered,
        ReceivedNew,
        Consumed,
        SendingToCheque,
        None,
        Intermediate,
        Decided,
        Expired,
    }
}
