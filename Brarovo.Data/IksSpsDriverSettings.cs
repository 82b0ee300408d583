/*
 * Settings for the IksSps driver: serial port and baud rate, a cashier PIN held as an int, and
 * customer-display settings on top of DeviceSettings.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClass( RpcId = "IksSpsDriverSettings" )]
	public class IksSpsDriverSettings : DeviceSettings
	{
		/// <summary>
		/// Leaves the numbers at zero and CustomerDisplaySettings null.
		/// </summary>
		protected IksSpsDriverSettings()
			: base()
		{
		}

        public IksSpsDriverSettings(string javaDevice, int portNumber, int baudRate, int cashierPin, InternalCustomerDisplaySettings customerDisplaySettings)
			: base( javaDevice )
		{
			this.portNumber = portNumber;
			this.baudRate = baudRate;
            this.cashierPin = cashierPin;
            this.customerDisplaySettings = customerDisplaySettings;
		}

		private int portNumber;
		public int PortNumber
		{
            get { return portNumber; }
            set { portNumber = value; }
		}

		private int baudRate;
		public int BaudRate
		{
            get { return baudRate; }
            set { baudRate = value; }
		}

        /// <summary>
        /// Held as an int, a PIN keeps no leading zeros, so 0123 is stored as 123.
        /// </summary>
        private int cashierPin;
		public int CashierPin
		{
            get { return cashierPin; }
            set { cashierPin = value; }
		}

        private InternalCustomerDisplaySettings customerDisplaySettings;

        public InternalCustomerDisplaySettings CustomerDisplaySettings
        {
            get { return customerDisplaySettings; }
            set { customerDisplaySettings = value; }
        }
	}
}
