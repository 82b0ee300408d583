namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.MoveDishesToAnotherGuest
{
    /// <summary>
    /// A combo in the list of dishes moved between guests; its parts are combo parts and its own
    /// amount is not offered for a split.
    /// </summary>
    public interface IComboItem : IDishItem
    {
    }
}
