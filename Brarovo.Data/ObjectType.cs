namespace Brarovo.Data
{
    /// <summary>
    /// Kind of object an ObjectCreatorEntity queues for the server: a discount card saved by value,
    /// or an employee attendance opened with a personal session.
    /// </summary>
    public enum ObjectType
    {
        DiscountCard,

        PersonalSession,
    }
}
