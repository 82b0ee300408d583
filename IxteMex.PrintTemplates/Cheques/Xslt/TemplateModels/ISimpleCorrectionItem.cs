namespace IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels
{
    /// <summary>Simple correction item as XSLT cheque templates see it.</summary>
    public interface ISimpleCorrectionItem
    {
        string Name { get; }
        decimal Percent { get; }
        decimal Price { get; }
    }
}
