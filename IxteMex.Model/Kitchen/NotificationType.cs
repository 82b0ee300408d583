namespace IxteMex.Model.Kitchen
{
    /// <summary>
    /// Kitchen notification whose pop-up duration the kitchen settings edit.
    /// </summary>
    public enum NotificationType
    {
        KitchenModifierAddedPopUpDuration,
        KitchenCloseDeletedDishPopUpDuration
    }
}
