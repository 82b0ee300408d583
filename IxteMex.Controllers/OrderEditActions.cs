namespace IxteMex.Controllers
{
    /// <summary>
    /// Order edit screen actions that a state handler method is marked with.
    /// </summary>
    internal enum OrderEditActions
    {
        OrderItemClick,
        MixClick,
        SplitItem,
        PrintCourse
    }
}
