namespace IxteMex.Api.UI
{
    /// <summary>The numeric tab of an extended input dialog.</summary>
    public enum NumericInputMode
    {
        Disabled,
        Decimal,
        Cost,
    }
}
