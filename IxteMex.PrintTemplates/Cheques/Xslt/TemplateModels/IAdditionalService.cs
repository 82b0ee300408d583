namespace IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels
{
    /// <summary>Additional service as XSLT cheque templates see it.</summary>
    public interface IAdditionalService
    {
        string ClientBindCardInfo { get; }
        decimal AdditionalSum { get; }
        bool HasLimitSum { get; }
        decimal LimitLeftSum { get; }
    }
}
