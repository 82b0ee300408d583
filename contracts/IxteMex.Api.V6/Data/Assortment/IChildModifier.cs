namespace IxteMex.Api.Data.Assortment
{
    /// <summary>
    /// IChildModifier of plug-in API V6 (implemented by ChildModifier).
    /// </summary>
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
