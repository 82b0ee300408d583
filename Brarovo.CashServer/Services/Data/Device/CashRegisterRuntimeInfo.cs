/*
 * Mutable holder for a cash register's serial and registration numbers and its fiscal module's
 * serial number and validity dates. It is filled either all at once by the full constructor, or
 * field by field through setters after the empty one. Nothing is validated: any string may be null
 * and either date may be absent, so readers must handle missing values.
 */
using System;
using Brarovo.Data;

namespace Brarovo.CashServer.Services.Data.Device
{
    public sealed class CashRegisterRuntimeInfo : ICashRegisterRuntimeInfo
    {
        private string serialNumber;
        private string registrationNumber;
        private string fiscalModuleSerialNumber;
        private DateTime? fiscalModuleActivationDate;
        private DateTime? fiscalModuleExpirationDate;

        /// <summary>
        /// Leaves every field null until properties are assigned.
        /// </summary>
        public CashRegisterRuntimeInfo()
        {
        }

        /// <summary>
        /// Values are stored as passed, and the activation date is not checked to fall before the
        /// expiration date.
        /// </summary>
        public CashRegisterRuntimeInfo(string serialNumber, string registrationNumber, string fiscalModuleSerialNumber, DateTime? fiscalModuleActivationDate, DateTime? fiscalModuleExpirationDate)
        {
            this.serialNumber = serialNumber;
            this.registrationNumber = registrationNumber;
            this.fiscalModuleSerialNumber = fiscalModuleSerialNumber;
            this.fiscalModuleActivationDate = fiscalModuleActivationDate;
            this.fiscalModuleExpirationDate = fiscalModuleExpirationDate;
        }

        public string SerialNumber
        {
            get => serialNumber;
            set => serialNumber = value;
        }

        public string RegistrationNumber
        {
            get => registrationNumber;
            set => registrationNumber = value;
        }

        public string FiscalModuleSerialNumber
        {
            get => fiscalModuleSerialNumber;
            set => fiscalModuleSerialNumber = value;
        }

        public DateTime? FiscalModuleActivationDate
        {
            get => fiscalModuleActivationDate;
            set => fiscalModuleActivationDate = value;
        }

        public DateTime? FiscalModuleExpirationDate
        {
            get => fiscalModuleExpirationDate;
            set => fiscalModuleExpirationDate = value;
        }
    }
}
