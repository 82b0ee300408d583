namespace IxteMex.PrintTemplates.RmsEntityWrappers
{
    /// <summary>Write-off payment type.</summary>
    public interface IWriteoffPaymentType : IPaymentType
    {
        IAccount Account { get; }
    }
}
