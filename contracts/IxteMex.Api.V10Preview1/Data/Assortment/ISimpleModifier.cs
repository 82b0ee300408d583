namespace IxteMex.Api.Data.Assortment
{
    public interface ISimpleModifier
    {
        bool AmountIndependentOfParentAmount { get; }
        IProduct Product { get; }
        int MinimumAmount { get; }
        int MaximumAmount { get; }
        int DefaultAmount { get; }
        int FreeOfChargeAmount { get; }
        int MenuIndex { get; }
    }
}
