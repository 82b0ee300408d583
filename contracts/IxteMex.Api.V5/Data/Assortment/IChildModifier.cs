namespace IxteMex.Api.V5.Data.Assortment
{
    /// <summary>
    /// IChildModifier of plug-in API V5 (implemented by ChildModifier).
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
