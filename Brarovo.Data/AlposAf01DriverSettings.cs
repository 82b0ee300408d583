/*
 * Driver settings for AlposAf01: a font width plus customer-display settings, on top of the
 * JavaDevice handled by DeviceSettings.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClass( RpcId = "AlposAf01DriverSettings" )]
	public class AlposAf01DriverSettings : DeviceSettings
	{
        /// <summary>
        /// Starts at 42, and neither constructor changes it, so only the setter gives another
        /// width.
        /// </summary>
        [HasDefaultValue]
        private int font0Width = 42;

		/// <summary>
		/// Leaves CustomerDisplaySettings null.
		/// </summary>
		protected AlposAf01DriverSettings()
			: base()
		{
		}

        public AlposAf01DriverSettings(string javaDevice, InternalCustomerDisplaySettings customerDisplaySettings)
            : base(javaDevice)
        {
            this.customerDisplaySettings = customerDisplaySettings;
        }

        public int Font0Width
        {
            get { return font0Width; }
            set { font0Width = value; }
        }

        private InternalCustomerDisplaySettings customerDisplaySettings;

        public InternalCustomerDisplaySettings CustomerDisplaySettings
        {
            get { return customerDisplaySettings; }
            set { customerDisplaySettings = value; }
        }
	}
}
