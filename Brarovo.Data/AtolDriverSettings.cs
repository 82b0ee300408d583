/*
 * Settings for the Atol register driver: the same serial and network connection fields as
 * ArtSoftFiscalRegisterDriverSettings, plus a model number, an OFD protocol version, access-key
 * use and two printing flags. Five fields start from initialisers rather than constructor
 * arguments, so only their setters change them. AtolModels and GetModelOrDefault build fresh
 * AtolModel objects from UModel and OfdProtocolVersion on each call, so an edit to either shows up
 * on the next read.
 */
using System.Collections.Generic;
using System.Globalization;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClass( RpcId = "AtolDriverSettings" )]
	public class AtolDriverSettings : DeviceSettings
	{
        /// <summary>
        /// Defaults to 52, and GetModelOrDefault turns it into both the model name and the id, so
        /// 52 gives an AtolModel named "52" with ModelId 52.
        /// </summary>
        [HasDefaultValue]
        private int uModel = 52;

        [HasDefaultValue]
        private string accessKey = "0";

        [HasDefaultValue]
        private bool useAccessKey = true;

        [HasDefaultValue]
        private bool printFooter = false;

        [HasDefaultValue]
        private bool cutNonFiscal = false;

		/// <summary>
		/// Leaves OfdProtocolVersion null, so the derived model reports no OFD support until it is
		/// set.
		/// </summary>
		protected AtolDriverSettings()
			: base()
		{
		}

		public AtolDriverSettings( string javaDevice, ConnectionInterface connectionInterface, int portNumber, int baudRate, string hostAddress, int hostPort, string ofdProtocolVersion )
			: base( javaDevice )
		{
			this.connectionInterface = connectionInterface;
			this.portNumber = portNumber;
			this.baudRate = baudRate;
			this.hostAddress = hostAddress;
			this.hostPort = hostPort;
            this.ofdProtocolVersion = ofdProtocolVersion;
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

        public int UModel
        {
            get { return uModel; }
            set { uModel = value; }
        }

        /// <summary>
        /// A null or empty value makes GetModelOrDefault set SupportsOfd to false; any other text,
        /// whatever it holds, sets it to true.
        /// </summary>
        private string ofdProtocolVersion;
        public string OfdProtocolVersion
        {
            get { return ofdProtocolVersion; }
            set { ofdProtocolVersion = value; }
        }

        public string AccessKey
        {
            get { return accessKey; }
            set { accessKey = value; }
        }

        public bool UseAccessKey
        {
            get { return useAccessKey; }
            set { useAccessKey = value; }
        }

        public bool PrintFooter
        {
            get { return printFooter; }
            set { printFooter = value; }
        }

        public bool CutNonFiscal
        {
            get { return cutNonFiscal; }
            set { cutNonFiscal = value; }
        }

        /// <summary>
        /// The models the register editor offers. No file lists Atol's models, so only the stored
        /// one (UModel) is offered, named by its number (a choice).
        /// </summary>
        public IReadOnlyList<AtolModel> AtolModels => new[] { GetModelOrDefault() };

        /// <summary>
        /// The stored model; it counts as supporting OFD when the settings carry an OFD protocol
        /// version (the only sign of it the data give).
        /// </summary>
        public AtolModel GetModelOrDefault() =>
            new AtolModel(uModel.ToString(CultureInfo.InvariantCulture), uModel, !string.IsNullOrEmpty(ofdProtocolVersion));
	}

	/// <summary>
	/// Immutable model description with no Equals override, so two calls to GetModelOrDefault yield
	/// objects that compare unequal by reference even for the same UModel.
	/// </summary>
	public sealed class AtolModel
	{
		public AtolModel(string name, int modelId, bool supportsOfd)
		{
			Name = name;
			ModelId = modelId;
			SupportsOfd = supportsOfd;
		}

		public string Name { get; }

		public int ModelId { get; }

		public bool SupportsOfd { get; }
	}
}
