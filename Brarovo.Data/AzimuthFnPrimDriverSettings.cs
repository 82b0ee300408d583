/*
 * Settings for the AzimuthFnPrim driver: serial port and baud rate, taxation system, OFD protocol
 * version and a font width that starts at 40. The TaxationSystem setter rejects null, matching the
 * NotNullField mark on its field.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClass( RpcId = "AzimuthFnPrimDriverSettings" )]
	public class AzimuthFnPrimDriverSettings : DeviceSettings
	{
        [HasDefaultValue]
        private int font0Width = 40;

        /// <summary>
        /// Calls the parameterless DeviceSettings constructor, so JavaDevice stays null and only
        /// the taxation system is set, while port and baud rate stay zero.
        /// </summary>
        public AzimuthFnPrimDriverSettings(TaxationSystem taxationSystem)
        {
            this.taxationSystem = taxationSystem;
        }

		protected AzimuthFnPrimDriverSettings()
			: base()
		{
		}

        /// <summary>
        /// Sets every field except Font0Width, which keeps its initial 40.
        /// </summary>
        public AzimuthFnPrimDriverSettings( string javaDevice, int portNumber, int baudRate, TaxationSystem taxationSystem, string ofdProtocolVersion )
			: base( javaDevice )
		{
			this.portNumber = portNumber;
			this.baudRate = baudRate;
            this.taxationSystem = taxationSystem;
            this.ofdProtocolVersion = ofdProtocolVersion;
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

        [NotNullField]
        private TaxationSystem taxationSystem;
        public TaxationSystem TaxationSystem
        {
            get { return taxationSystem; }
            set
            {
                // Throws ArgumentNullException and leaves the previous taxation system in place.
                if (value == null)
                    throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                taxationSystem = value;
            }
        }

        public int Font0Width
        {
            get { return font0Width; }
            set { font0Width = value; }
        }

        private string ofdProtocolVersion;
        public string OfdProtocolVersion
        {
            get { return ofdProtocolVersion; }
            set { ofdProtocolVersion = value; }
        }
	}
}
