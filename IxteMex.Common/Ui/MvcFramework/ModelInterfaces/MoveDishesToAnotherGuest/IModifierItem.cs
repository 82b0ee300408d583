namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.MoveDishesToAnotherGuest
{
    /// <summary>
    /// A modifier shown under its dish in the list of dishes moved between guests.
    /// </summary>
    public interface IModifierItem : IDishListItem
    {
    }
}
