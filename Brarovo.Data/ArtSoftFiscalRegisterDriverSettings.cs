/*
 * Connection and protocol settings for the ArtSoft fiscal register driver, keeping serial values
 * (port number, baud rate) and network values (host address and port) side by side with a
 * ConnectionInterface value. The public constructor fills every field and passes only javaDevice
 * to DeviceSettings. ArtSoftModelNames derives its list from ProtocolType and builds a new list on
 * each read, so a change to ProtocolType shows up at once.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClass( RpcId = "ArtSoftFiscalRegisterDriverSettings" )]
	public class ArtSoftFiscalRegisterDriverSettings : DeviceSettings
	{
		/// <summary>
		/// Leaves every field at its default: zero numbers, and a null host address and null
		/// customer-display settings.
		/// </summary>
		protected ArtSoftFiscalRegisterDriverSettings()
			: base()
		{
		}

		public ArtSoftFiscalRegisterDriverSettings( string javaDevice, ConnectionInterface connectionInterface, int portNumber, int baudRate, string hostAddress, int hostPort, int protocolType, InternalCustomerDisplaySettings customerDisplaySettings )
			: base( javaDevice )
		{
			this.connectionInterface = connectionInterface;
			this.portNumber = portNumber;
			this.baudRate = baudRate;
			this.hostAddress = hostAddress;
			this.hostPort = hostPort;
			this.protocolType = protocolType;
            this.customerDisplaySettings = customerDisplaySettings;
		}

		private ConnectionInterface connectionInterface;
		public ConnectionInterface ConnectionInterface
		{
			get { return connectionInterface; }
			set { connectionInterface = value; }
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

		private string hostAddress;
		public string HostAddress
		{
			get { return hostAddress; }
			set { hostAddress = value; }
		}

		private int hostPort;
		public int HostPort
		{
			get { return hostPort; }
			set { hostPort = value; }
		}

        /// <summary>
        /// Also sizes ArtSoftModelNames, which lists the numbers 0 through ProtocolType as strings:
        /// 2 gives "0", "1", "2", and any negative value counts as 0 and gives just "0".
        /// </summary>
        private int protocolType;
		public int ProtocolType
		{
            get { return protocolType; }
            set { protocolType = value; }
		}

        private InternalCustomerDisplaySettings customerDisplaySettings;

        public InternalCustomerDisplaySettings CustomerDisplaySettings
        {
            get { return customerDisplaySettings; }
            set { customerDisplaySettings = value; }
        }

        /// <summary>
        /// Model names by protocol type (the index the editor stores in ProtocolType). No file names
        /// the types, so each up to the stored one is named by its number (a choice).
        /// </summary>
        public List<string> ArtSoftModelNames =>
            Enumerable.Range(0, Math.Max(protocolType, 0) + 1).Select(type => type.ToString(CultureInfo.InvariantCulture)).ToList();
	}
}
