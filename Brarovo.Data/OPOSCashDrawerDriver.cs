using Brarovo.Framework.Common.Localization;
using Brarovo.Framework.Data;
using Brarovo.Data.Properties;

namespace Brarovo.Data
{
	/// <summary>
	/// OPOS CashDrawer driver
	/// </summary>
	[DataClass("OPOSCashDrawerDriver")]
	public class OPOSCashDrawerDriver : CashDrawerDeviceDriver
	{
		/// <summary>
		/// Driver name, to be used in GUI
		/// </summary>
		public override string Name
		{
			get
			{
				return Resources.OPOSCashDrawerDriverName;
			}
		}

		/// <summary>
		/// Driver description
		/// </summary>
		public override string Description
		{
			get
			{
				return Resources.OPOSCashDrawerDriverDescription;
			}
		}

		/// <summary>
		/// CashDrawer name, to be used in GUI
		/// </summary>
		public override string CashDrawerName
		{
			get
			{
				// Always an empty string, so the GUI has no name for OPOS drawers beyond the
				// driver name.
				return string.Empty;
			}
		}
	}
}
