namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.MoveDishesToAnotherGuest
{
    /// <summary>
    /// A plain product in the list of dishes moved between guests.
    /// </summary>
    public interface IProductItem : IDishItem
    {
    }
}
