/*
 * Cash server driver settings with nothing beyond the JavaDevice and other fields of
 * DeviceSettings.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClass( RpcId = "CashServerDriverSettings" )]
	public class CashServerDriverSettings : DeviceSettings
	{
		protected CashServerDriverSettings()
			: base()
		{
		}

		public CashServerDriverSettings( string javaDevice )
			: base( javaDevice )
		{
		}
	}
}
