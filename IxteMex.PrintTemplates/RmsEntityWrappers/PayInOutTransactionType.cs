namespace IxteMex.PrintTemplates.RmsEntityWrappers
{
    /// <summary>Cash drawer transaction type.</summary>
    public enum PayInOutTransactionType
    {
        PayIn,
        PayOut,
        PayCollection
    }
}
