namespace IxteMex.PrintTemplates.Reports.TemplateModels
{
    /// <summary>Group of problem operation events.</summary>
    public interface ICommonGroup
    {
    }
}
