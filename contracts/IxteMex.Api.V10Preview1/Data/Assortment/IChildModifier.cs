namespace IxteMex.Api.Data.Assortment
{
    public interface IChildModifier
    {
        bool AmountIndependentOfParentAmount { get; }
        IProduct Product { get; }
        int DefaultAmount { get; }
        bool HideIfDefaultAmount { get; }
        int MinimumAmount { get; }
        int MaximumAmount { get; }
        int FreeOfChargeAmount { get; }
    }
}
