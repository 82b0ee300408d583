/*
 * Settings for a cash drawer driver: port type, name, port number and timeout given at
 * construction, plus an OutOfProc flag that no constructor takes.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClass( RpcId = "CashDrawerDriverSettings" )]
	public class CashDrawerDriverSettings : DeviceSettings
	{
        /// <summary>
        /// Defaults to false, and only the setter changes it.
        /// </summary>
        [HasDefaultValue]
        private bool outOfProc = false;
		protected CashDrawerDriverSettings()
			: base()
		{
		}

		/// <summary>
		/// javaDevice goes to DeviceSettings, while the name here is stored apart from
		/// DeviceSettings.FriendlyName.
		/// </summary>
		public CashDrawerDriverSettings( string javaDevice, string portType, string name, int portNumber, int portTimeout )
			: base( javaDevice )
		{
			this.portType = portType;
			this.name = name;
			this.portNumber = portNumber;
			this.portTimeout = portTimeout;
		}

		private string portType;
		public string PortType
		{
			get { return portType; }
			set { portType = value; }
		}

		private string name;
		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		private int portNumber;
		public int PortNumber
		{
			get { return portNumber; }
			set { portNumber = value; }
		}

		private int portTimeout;
		public int PortTimeout
		{
			get { return portTimeout; }
			set { portTimeout = value; }
		}

        public bool OutOfProc
        {
            get { return outOfProc; }
            set { outOfProc = value; }
        }
    }
}
