namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>Braratro card cheque (RazorChequeType.BraratroCard) as print templates see it.</summary>
    public interface IBraratroCardCheque : ITemplateRootModel {
    }
}
