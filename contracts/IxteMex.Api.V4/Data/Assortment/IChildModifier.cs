namespace IxteMex.Api.V4.Data.Assortment
{
    /// <summary>
    /// ChildModifier as plug-in API V4 shows it.
    /// </summary>
    public interface IChildModifier
    {
        bool AmountIndependentOfParentAmount { get; }
        IProduct Product { get; }
        int DefaultAmount { get; }
        bool HideIfDefaultAmount { get; }
        int MinimumAmount { get; }
        int MaximumAmount { get; }
    }
}
