namespace IxteMex.Api.Data.Assortment
{
    /// <summary>
    /// ISimpleModifier of plug-in API V6 (implemented by SimpleModifier).
    /// </summary>
    public interface ISimpleModifier
    {
        bool AmountIndependentOfParentAmount { get; }
        IProduct Product { get; }
        int MinimumAmount { get; }
        int MaximumAmount { get; }
        int DefaultAmount { get; }
        int FreeOfChargeAmount { get; }
    }
}
