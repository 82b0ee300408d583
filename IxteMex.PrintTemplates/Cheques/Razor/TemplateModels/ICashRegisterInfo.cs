using System;

namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>Registration data of the cash register and its fiscal module.</summary>
    public interface ICashRegisterInfo {
        string SerialNumber { get; }
        string RegistrationNumber { get; }
        string FiscalModuleSerialNumber { get; }
        DateTime? FiscalModuleActivationDate { get; }
        DateTime? FiscalModuleExpirationDate { get; }
    }
}
