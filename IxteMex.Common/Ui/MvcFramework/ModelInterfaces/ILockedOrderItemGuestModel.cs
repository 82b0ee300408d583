namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    /// <summary>
    /// Guest header row of a locked order: it shows only the guest's name.
    /// </summary>
    public interface ILockedOrderItemGuestModel
    {
        string Name { get; }
    }
}
