namespace IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels
{
    /// <summary>Bill footer as XSLT cheque templates see it.</summary>
    public interface IBillFooter
    {
        string Value { get; }
    }
}
