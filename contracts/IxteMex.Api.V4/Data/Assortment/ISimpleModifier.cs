namespace IxteMex.Api.V4.Data.Assortment
{
    /// <summary>
    /// SimpleModifier as plug-in API V4 shows it.
    /// </summary>
    public interface ISimpleModifier
    {
        bool AmountIndependentOfParentAmount { get; }
        IProduct Product { get; }
        int MinimumAmount { get; }
        int MaximumAmount { get; }
        int DefaultAmount { get; }
    }
}
