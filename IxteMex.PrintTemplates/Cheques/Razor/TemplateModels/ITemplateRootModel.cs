namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>Marks a cheque model that a Razor template is rendered from directly.</summary>
    public interface ITemplateRootModel {
    }
}
