namespace IxteMex.Api.Data.Kitchen
{
    public enum KitchenOrderProcessingStatus
    {
        Cooking,
        InProgress,
        Packed,
        Ready,
        Waiting,
        NotCooked,
        Cooked,
        Finished,
        NotStarted,
        InProcess,
        Served,
    }
}
