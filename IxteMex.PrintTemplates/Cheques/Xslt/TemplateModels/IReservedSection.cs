namespace IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels
{
    /// <summary>Reserved section as XSLT cheque templates see it.</summary>
    public interface IReservedSection
    {
        string Name { get; }
        string Tables { get; }
    }
}
