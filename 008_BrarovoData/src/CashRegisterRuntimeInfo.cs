/*
 * Holds runtime details reported for a cash register. On top of the printer data from the base
 * class, it keeps a registration number, a fiscal module serial number and the module's activation
 * and expiration dates. Every field is a plain get/set pair with no checks, and the dates are
 * nullable so an unknown date stays null.
 */
using System;
using Brarovo.Data.Properties;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("CashRegisterRuntimeInfo")]
    public class CashRegisterRuntimeInfo : PrinterRuntimeInfo
    {

        private string registrationNumber;
        private string fiscalModuleSerialNumber;
        private DateTime? fiscalModuleActivationDate;
        private DateTime? fiscalModuleExpirationDate;

        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public CashRegisterRuntimeInfo()
        {}

        /// <summary>
        /// Passes only the serial number to the printer base. The other four values are stored as
        /// given, with null accepted for any of them.
        /// </summary>
        public CashRegisterRuntimeInfo(string serialNumber, string registrationNumber, string fiscalModuleSerialNumber, DateTime? fiscalModuleActivationDate, DateTime? fiscalModuleExpirationDate) : base(serialNumber)
        {
            this.registrationNumber = registrationNumber;
            this.fiscalModuleSerialNumber = fiscalModuleSerialNumber;
            this.fiscalModuleActivationDate = fiscalModuleActivationDate;
            this.fiscalModuleExpirationDate = fiscalModuleExpirationDate;
        }

        public string RegistrationNumber
        {
            get { return registrationNumber; }
            set { registrationNumber = value; }
        }

        public string FiscalModuleSerialNumber
        {
            get { return fiscalModuleSerialNumber; }
            set { fiscalModuleSerialNumber = value; }
        }

        public DateTime? FiscalModuleActivationDate
        {
            get { return fiscalModuleActivationDate; }
            set { fiscalModuleActivationDate = value; }
        }

        public DateTime? FiscalModuleExpirationDate
        {
            get { return fiscalModuleExpirationDate; }
            set { fiscalModuleExpirationDate = value; }
        }
    }
}
