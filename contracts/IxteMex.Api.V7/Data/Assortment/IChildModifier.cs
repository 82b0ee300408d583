namespace IxteMex.Api.Data.Assortment
{
    public interface IChildModifier
    {
        bool AmountIndependentOfParentAmount { get; }
        int DefaultAmount { get; }
        int FreeOfChargeAmount { get; }
        bool HideIfDefaultAmount { get; }
        int MaximumAmount { get; }
        int MinimumAmount { get; }
        IProduct Product { get; }
    }
}
