namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    /// <summary>
    /// Guest header row of a closed order: it shows only the guest's name.
    /// </summary>
    public interface IClosedOrderItemGuestModel : IClosedOrderItemModel
    {
    }
}
