/*
 * Settings for a driver built on the ArtSoft fiscal register settings; it pins the model to a
 * single name and the protocol type to a fixed value, whatever was stored.
 */
using System.Collections.Generic;
using Brarovo.Data.Properties;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("CheckboxDriverSettings")]
    public class CheckboxDriverSettings : ArtSoftFiscalRegisterDriverSettings
    {
        private readonly List<string> checkboxModelNames = new List<string>{ Resources.CashRegisterArtSoftMaria };

        protected CheckboxDriverSettings()
        { }

        public CheckboxDriverSettings(string javaDevice, ConnectionInterface connectionInterface, int portNumber, int baudRate,
            string hostAddress, int hostPort, int protocolType,
            InternalCustomerDisplaySettings customerDisplaySettings)
            : base(javaDevice, connectionInterface, portNumber, baudRate, hostAddress, hostPort, protocolType, customerDisplaySettings)
        {
        }

        /// <summary>
        /// Returns the same one-entry list instance on every call, so a change made by a caller is
        /// seen by later calls.
        /// </summary>
        public override List<string> GetModelNames()
        {
            return checkboxModelNames;
        }

        public override string GetDefaultModelName()
        {
            return Resources.CashRegisterArtSoftMaria;
        }

        /// <summary>
        /// Ignores any stored model name and returns the same single name as the default.
        /// </summary>
        public override string GetModelNameOrDefault()
        {
            return Resources.CashRegisterArtSoftMaria;
        }

        /// <summary>
        /// The base load runs first and ProtocolType is overwritten with 2 afterwards, so a loaded
        /// protocol type never survives.
        /// </summary>
        public override void Load(DeviceSettingsVisitor visitor)
        {
            base.Load(visitor);

            ProtocolType = 2;
        }
    }
}
