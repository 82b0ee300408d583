/*
 * Settings for one device driver: a customer display settings object and a font width. Storing,
 * loading and building the configuration page are all delegated to visitor or creator overloads
 * chosen by this concrete type.
 */
using Brarovo.Common;
using Brarovo.Configuration;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("AlposAf01DriverSettings")]
    public class AlposAf01DriverSettings : DeviceSettings
    {
        private InternalCustomerDisplaySettings customerDisplaySettings;
        /// <summary>
        /// 42 unless changed; the constructor does not take a width, so only the property alters
        /// it.
        /// </summary>
        [HasDefaultValue]
        private int font0Width = 42;

        protected AlposAf01DriverSettings()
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

        public InternalCustomerDisplaySettings CustomerDisplaySettings
        {
            get { return customerDisplaySettings; }
            set { customerDisplaySettings = value; }
        }

        // ReSharper disable once RedundantNameQualifier
        public override void Store(DeviceSettingsVisitor visitor)
        {
            // Passing this, typed as AlposAf01DriverSettings, makes the visitor pick its overload
            // for this class; Load and CreateConfigPage work the same way.
            visitor.Store(this);
        }

        // ReSharper disable once RedundantNameQualifier
        public override void Load(DeviceSettingsVisitor visitor)
        {
            visitor.Load(this);
        }

        /// <summary>
        /// Copies nothing, so previousDeviceSettings keeps whatever values it already had.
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
