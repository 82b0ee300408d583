/*
 * Runtime facts about a cash register: the serial number handled by PrinterRuntimeInfo, plus a
 * registration number and the fiscal module's serial number and activation and expiration dates.
 * The dates are nullable, so a register whose module dates are unknown carries null rather than a
 * placeholder date.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClass( RpcId = "CashRegisterRuntimeInfo" )]
	public class CashRegisterRuntimeInfo : PrinterRuntimeInfo
	{
        /// <summary>
        /// Leaves all four of its own fields null, and use from C# code draws an obsolete warning.
        /// </summary>
        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public CashRegisterRuntimeInfo()
			:base()
		{
		}

        /// <summary>
        /// Only serialNumber goes to PrinterRuntimeInfo; the other four values are stored here as
        /// given.
        /// </summary>
        public CashRegisterRuntimeInfo(string serialNumber, string registrationNumber, string fiscalModuleSerialNumber, DateTime? fiscalModuleActivationDate, DateTime? fiscalModuleExpirationDate)
			: base(serialNumber)
		{
            this.registrationNumber = registrationNumber;
            this.fiscalModuleSerialNumber = fiscalModuleSerialNumber;
            this.fiscalModuleActivationDate = fiscalModuleActivationDate;
            this.fiscalModuleExpirationDate = fiscalModuleExpirationDate;
		}

        private string registrationNumber;
        public string RegistrationNumber
        {
            get { return registrationNumber; }
            set { registrationNumber = value; }
        }

        private string fiscalModuleSerialNumber;
        public string FiscalModuleSerialNumber
        {
            get { return fiscalModuleSerialNumber; }
            set { fiscalModuleSerialNumber = value; }
        }

		private DateTime? fiscalModuleActivationDate;
		public DateTime? FiscalModuleActivationDate
		{
            get { return fiscalModuleActivationDate; }
            set { fiscalModuleActivationDate = value; }
		}

		private DateTime? fiscalModuleExpirationDate;
		public DateTime? FiscalModuleExpirationDate
		{
            get { return fiscalModuleExpirationDate; }
            set { fiscalModuleExpirationDate = value; }
		}
	}
}
