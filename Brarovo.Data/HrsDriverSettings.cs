/*
 * Settings for the Hrs driver: font width, network host address and port, a code page and
 * customer-display settings on top of DeviceSettings.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClass( RpcId = "HrsDriverSettings" )]
	public class HrsDriverSettings : DeviceSettings
	{
		/// <summary>
		/// Initialised here and taken by no constructor, so only the setter changes it.
		/// </summary>
		[HasDefaultValue]
		private string codePage = "";

		/// <summary>
		/// Leaves font width and host port at zero, and the host address and customer-display
		/// settings null.
		/// </summary>
		protected HrsDriverSettings()
			: base()
		{
		}

        /// <summary>
        /// Only javaDevice goes to DeviceSettings; the rest is stored as given.
        /// </summary>
        public HrsDriverSettings(string javaDevice, int font0Width, string hostAddress, int hostPort, InternalCustomerDisplaySettings customerDisplaySettings)
			: base( javaDevice )
		{
			this.font0Width = font0Width;
            this.hostAddress = hostAddress;
            this.hostPort = hostPort;
            this.customerDisplaySettings = customerDisplaySettings;
		}

		private int font0Width;
		public int Font0Width
		{
			get { return font0Width; }
			set { font0Width = value; }
		}

        private string hostAddress;
		public string HostAddress
		{
            get { return hostAddress; }
            set { hostAddress = value;}
		}

        private int hostPort;
        public int HostPort
        {
            get { return hostPort; }
            set { hostPort = value; }
        }

        public string CodePage
        {
            get { return codePage; }
            set { codePage = value; }
        }

        private InternalCustomerDisplaySettings customerDisplaySettings;

        public InternalCustomerDisplaySettings CustomerDisplaySettings
        {
            get { return customerDisplaySettings; }
            set { customerDisplaySettings = value; }
        }
	}
}
