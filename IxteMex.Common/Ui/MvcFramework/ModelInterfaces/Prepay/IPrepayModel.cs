namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Prepay
{
    /// <summary>
    /// Prepayment screen of an order: its payments and prepayments, optionally per guest.
    /// </summary>
    public interface IPrepayModel : IPrepayModelBase
    {
    }
}
