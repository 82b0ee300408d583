/*
 * Holds read-only cash register and fiscal module details that cheque print templates read through
 * ICashRegisterInfo; every value is fixed in the constructor.
 */
using System;
using IxteMex.PrintTemplates.Cheques.Razor.TemplateModels;

namespace IxteMex.Views.Cheques.Razor.DataModels
{
    internal sealed class CashRegisterInfo : ICashRegisterInfo
    {
        /// <summary>
        /// Arguments are stored exactly as given, with no null, empty or range checks.
        /// </summary>
        public CashRegisterInfo(string serialNumber,
                                string registrationNumber,
                                string fiscalModuleSerialNumber,
                                DateTime? fiscalModuleActivationDate,
                                DateTime? fiscalModuleExpirationDate)
        {
            SerialNumber = serialNumber;
            RegistrationNumber = registrationNumber;
            FiscalModuleSerialNumber = fiscalModuleSerialNumber;
            FiscalModuleActivationDate = fiscalModuleActivationDate;
            FiscalModuleExpirationDate = fiscalModuleExpirationDate;
        }

        public string SerialNumber { get; }

        public string RegistrationNumber { get; }

        public string FiscalModuleSerialNumber { get; }

        /// <summary>
        /// Null is allowed and passed through unchanged, for both fiscal module dates.
        /// </summary>
        public DateTime? FiscalModuleActivationDate { get; }

        public DateTime? FiscalModuleExpirationDate { get; }
    }
}
