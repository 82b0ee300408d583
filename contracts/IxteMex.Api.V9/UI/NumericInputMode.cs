namespace IxteMex.Api.UI
{
    /// <summary>The numeric tab of an extended input dialog (V10's member set: V9's own is shown by no file).</summary>
    public enum NumericInputMode
    {
        Disabled,
        Decimal,
        Cost,
    }
}
