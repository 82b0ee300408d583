namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>Short Braratro card cheque (RazorChequeType.BraratroCardShort) as print templates see it.</summary>
    public interface IBraratroCardShortCheque : ITemplateRootModel {
    }
}
