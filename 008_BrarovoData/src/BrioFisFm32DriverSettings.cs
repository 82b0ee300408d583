/*
 * Settings for a driver with a font width, a font attribute and customer display settings. The
 * visitor and the config-page creator receive it through overloads for this class, and it
 * contributes nothing to previous settings.
 */
using System;
using Brarovo.Common;
using Brarovo.Configuration;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("BrioFisFm32DriverSettings")]
    public class BrioFisFm32DriverSettings : DeviceSettings
    {
        /// <summary>
        /// No default value, so it is 0 after the RPC constructor until a width is set.
        /// </summary>
        private int font0Width;

        /// <summary>
        /// 65 unless the property changes it; no constructor takes this value.
        /// </summary>
        [HasDefaultValue]
        private int font0Attribute = 65;

        private InternalCustomerDisplaySettings customerDisplaySettings;

        /// <summary>
        /// Public for RPC use; calling it in C# gives an Obsolete warning and leaves the font width
        /// 0 and the display settings null.
        /// </summary>
        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public BrioFisFm32DriverSettings() { }

        public BrioFisFm32DriverSettings(string javaDevice,
            int font0Width, InternalCustomerDisplaySettings customerDisplaySettings)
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

        public InternalCustomerDisplaySettings CustomerDisplaySettings
        {
            get { return customerDisplaySettings; }
            set { customerDisplaySettings = value; }
        }

        // ReSharper disable once RedundantNameQualifier
        public override void Store(DeviceSettingsVisitor visitor)
        {
            visitor.Store(this);
        }

        // ReSharper disable once RedundantNameQualifier
        public override void Load(DeviceSettingsVisitor visitor)
        {
            visitor.Load(this);
        }

        /// <summary>
        /// Copies nothing, so previousDeviceSettings keeps its values.
        /// </summary>
        public override void FillPreviousSettings(PreviousDeviceSettings previousDeviceSettings)
        {
        }

        public override IValidator CreateConfigPage(IConfigPageCreator configPageCreator,
            PreviousDeviceSettings previousDeviceSettings)
        {
            return configPageCreator.Create(this, previousDeviceSettings);
        }
    }
}
