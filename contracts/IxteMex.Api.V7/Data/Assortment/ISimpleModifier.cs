namespace IxteMex.Api.Data.Assortment
{
    public interface ISimpleModifier
    {
        bool AmountIndependentOfParentAmount { get; }
        int DefaultAmount { get; }
        int FreeOfChargeAmount { get; }
        int MaximumAmount { get; }
        int MenuIndex { get; }
        int MinimumAmount { get; }
        IProduct Product { get; }
    }
}
