/*
 * Settings for the BrioFisFm32 driver: two font values and customer-display settings on top of
 * DeviceSettings.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClass( RpcId = "BrioFisFm32DriverSettings" )]
	public class BrioFisFm32DriverSettings : DeviceSettings
	{
		/// <summary>
		/// Starts at zero; the public constructor overwrites it, while the parameterless one keeps
		/// zero.
		/// </summary>
		[HasDefaultValue]
		private int font0Width;

		/// <summary>
		/// Starts at 65, and no constructor takes it, so only the setter changes it.
		/// </summary>
		[HasDefaultValue]
		private int font0Attribute = 65;

        /// <summary>
        /// Leaves CustomerDisplaySettings null, and use from C# code draws an obsolete warning.
        /// </summary>
        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public BrioFisFm32DriverSettings()
			:base()
		{
		}

        public BrioFisFm32DriverSettings(string javaDevice, int font0Width, InternalCustomerDisplaySettings customerDisplaySettings)
            : base(javaDevice)
        {
            this.font0Width = font0Width;
            this.customerDisplaySettings = customerDisplaySettings;
		}

		public int Font0Width
		{
			get { return font0Width; }
			set { font0Width = value; }
		}

		public int Font0Attribute
		{
			get { return font0Attribute; }
			set { font0Attribute = value; }
		}

        private InternalCustomerDisplaySettings customerDisplaySettings;

        public InternalCustomerDisplaySettings CustomerDisplaySettings
        {
            get { return customerDisplaySettings; }
            set { customerDisplaySettings = value; }
        }
	}
}
