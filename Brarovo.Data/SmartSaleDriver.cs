using System;
using Brarovo.Data.Properties;
using Brarovo.Framework.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// SmartSale driver
    /// </summary>
    [DataClass("SmartSaleDriver")]
    public class SmartSaleDriver : CardProcessingDriver
    {
        /// <summary>
        /// Native interface payment system name
        /// </summary>
        public const string SmartSalePaymentSystemName = "smartsale";

        /// <summary>
        /// Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.
        /// </summary>
        [Obsolete(@"Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public SmartSaleDriver()
        {

        }

        /// <summary>
        /// The device goes to the base driver, while the SmartSale-specific settings are stored
        /// here and may be null.
        /// </summary>
        public SmartSaleDriver(CardProcessingDevice device, PulsarSettings settings, PulsarTerminalSettings terminalSettings, PointOfSale pointOfSale) :
            base(device)
        {
            this.settings = settings;
            this.terminalSettings = terminalSettings;
            this.pointOfSale = pointOfSale;
        }

        /// <summary>
        /// The SmartSale driver reuses the Pulsar settings types rather than having its own.
        /// </summary>
        private PulsarSettings settings;
        /// <summary>
        /// Pulsar Settings for SmartSale
        /// </summary>
        public PulsarSettings Settings
        {
            get
            {
                return this.settings;
            }
            set
            {
                this.settings = value;
            }
        }

        private PulsarTerminalSettings terminalSettings;
        /// <summary>
        /// Pulsar Terminal Settings for SmartSale
        /// </summary>
        public PulsarTerminalSettings TerminalSettings
        {
            get
            {
                return this.terminalSettings;
            }
            set
            {
                this.terminalSettings = value;
            }
        }

        /// <summary>
        /// Point of Sale settings for SmartSale
        /// </summary>
        private PointOfSale pointOfSale;
        /// <summary>
        /// Point of Sale settings for SmartSale
        /// </summary>
        public PointOfSale PointOfSale
        {
            get
            {
                return this.pointOfSale;
            }
            set
            {
                this.pointOfSale = value;
            }
        }

        /// <summary>
        /// Driver name, to be used in GUI
        /// </summary>
        public override string Name
        {
            // Name and Description both return the same resource string, so the GUI shows
            // identical text for both.
            get
            {
                return Resources.SmartSaleDriverName;
            }
        }

        /// <summary>
        /// Driver description
        /// </summary>
        public override string Description
        {
            get
            {
                return Resources.SmartSaleDriverName;
            }
        }

        /// <summary>
        /// Agent model name
        /// </summary>
        public override string AgentModel
        {
            // This string has to match the model name the agent expects, so renaming the class
            // must not change it.
            get
            {
                return "SmartSaleDriver";
            }
        }

        /// <summary>
        /// Driver type, see AgentDriverType enum
        /// </summary>
        public override AgentDriverType DriverType
        {
            // Front type, unlike the TrposDriver, which reports Virtual.
            get
            {
                return AgentDriverType.Front;
            }
        }
    }
}
