namespace IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels
{
    /// <summary>Kitchen cheque modifier as XSLT cheque templates see it.</summary>
    public interface IKitchenChequeModifier
    {
        string Name { get; }
        string NameInMenu { get; }
        string Code { get; }
        decimal Amount { get; }
        bool IsAmountAbsolute { get; }
        bool IsComment { get; }
        string CookingPlaceName { get; }
    }
}
