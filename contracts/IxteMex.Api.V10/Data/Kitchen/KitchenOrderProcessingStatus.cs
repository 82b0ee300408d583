namespace IxteMex.Api.Data.Kitchen
{
    public enum KitchenOrderProcessingStatus
    {
        Packed,
        Waiting,
        InProgress,
        Cooking,
        Ready,
        NotCooked,
        Cooked,
        Finished,
        NotStarted,
        InProcess,
        Served,
    }
}
