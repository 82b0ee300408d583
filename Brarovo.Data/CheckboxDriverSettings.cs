/*
 * Checkbox register settings identical to ArtSoftFiscalRegisterDriverSettings: the constructor
 * forwards all eight arguments unchanged, and the class inherits ArtSoftModelNames, which derives
 * from ProtocolType.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClass( RpcId = "CheckboxDriverSettings" )]
	public class CheckboxDriverSettings : ArtSoftFiscalRegisterDriverSettings
	{
		protected CheckboxDriverSettings()
			: base()
		{
		}

		public CheckboxDriverSettings( string javaDevice, ConnectionInterface connectionInterface, int portNumber, int baudRate, string hostAddress, int hostPort, int protocolType, InternalCustomerDisplaySettings customerDisplaySettings )
            : base(javaDevice, connectionInterface, portNumber, baudRate, hostAddress, hostPort, protocolType, customerDisplaySettings)
        {
        }
	}
}
