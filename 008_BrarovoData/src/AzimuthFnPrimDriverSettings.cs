/*
 * Settings for a driver reached through a numbered port at a given baud rate, with a taxation
 * system, a font width and a protocol version string. Store, Load and CreateConfigPage hand this
 * object to the overload for its own type, and FillPreviousSettings copies the port and baud rate
 * into the previous-settings object.
 */
using System;
using Brarovo.Common;
using Brarovo.Configuration;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("AzimuthFnPrimDriverSettings")]
    public class AzimuthFnPrimDriverSettings : DeviceSettings
    {
        private int portNumber;
        private int baudRate;
        /// <summary>
        /// Marked not null; the property setter rejects null, while the constructors assign
        /// whatever they are given.
        /// </summary>
        [NotNullField]
        private TaxationSystem taxationSystem;
        /// <summary>
        /// 40 unless changed through the property; no constructor takes a width.
        /// </summary>
        [HasDefaultValue]
        private int font0Width = 40;
        private string ofdProtocolVersion;

        protected AzimuthFnPrimDriverSettings()
        {
        }

        public AzimuthFnPrimDriverSettings(string javaDevice,
            int portNumber, int baudRate, TaxationSystem taxationSystem, string ofdProtocolVersion)
            : base(javaDevice)
        {
            this.portNumber = portNumber;
            this.baudRate = baudRate;
            this.taxationSystem = taxationSystem;
            this.ofdProtocolVersion = ofdProtocolVersion;
        }

        /// <summary>
        /// Sets only the taxation system: port and baud rate stay 0, the protocol version stays
        /// null and the parameterless base constructor is used.
        /// </summary>
        public AzimuthFnPrimDriverSettings(TaxationSystem taxationSystem)
        {
            this.taxationSystem = taxationSystem;
        }

        public int PortNumber
        {
            get { return portNumber; }
            set { portNumber = value; }
        }

        public int BaudRate
        {
            get { return baudRate; }
            set { baudRate = value; }
        }

        public TaxationSystem TaxationSystem
        {
            get { return taxationSystem; }
            // A null value throws ArgumentNullException and leaves the field as it was.
            set { taxationSystem = value ?? throw new ArgumentNullException(nameof(value), "Unable to assign null to property marked as NotNull"); }
        }

        public int Font0Width
        {
            get { return font0Width; }
            set { font0Width = value; }
        }

        public string OfdProtocolVersion
        {
            get { return ofdProtocolVersion; }
            set { ofdProtocolVersion = value; }
        }

        public override void Store(DeviceSettingsVisitor visitor)
        {
            visitor.Store(this);
        }

        public override void Load(DeviceSettingsVisitor visitor)
        {
            visitor.Load(this);
        }

        public override void FillPreviousSettings(PreviousDeviceSettings previousDeviceSettings)
        {
            // Both values overwrite the previous ones even when they are 0; for example, an object
            // built with the taxation-only constructor writes port 0 and baud rate 0.
            previousDeviceSettings.PortNumber = PortNumber;
            previousDeviceSettings.BaudRate = BaudRate;
        }

        public override IValidator CreateConfigPage(IConfigPageCreator configPageCreator,
            PreviousDeviceSettings previousDeviceSettings)
        {
            return configPageCreator.Create(this, previousDeviceSettings);
        }
    }
}
