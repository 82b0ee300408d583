using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>Cash register cheque addition as print templates see it.</summary>
    public interface ICashRegisterChequeAddition : ICashChequeBase {
        IChequeTask ChequeTask { get; }
        IOrder Order { get; }
        IOrganizationDetailsInfo OrganizationDetails { get; }
    }
}
