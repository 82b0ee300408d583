namespace IxteMex.Api.Data.Egais
{
    public enum ExciseStatus
    {
        ReceivedAlreadyRegistered,
        ReceivedNew,
        Consumed,
        SendingToCheque,
    }
}
