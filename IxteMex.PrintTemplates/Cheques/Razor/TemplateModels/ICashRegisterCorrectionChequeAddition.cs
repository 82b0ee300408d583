using System;
using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>Cash register correction cheque addition as print templates see it.</summary>
    public interface ICashRegisterCorrectionChequeAddition : ICashChequeBase {
        IFfdCorrectionTask ChequeTask { get; }
        IOrder Order { get; }
        Guid? OrderId { get; }
        int? OrderNumber { get; }
        IOrganizationDetailsInfo OrganizationDetails { get; }
    }
}
