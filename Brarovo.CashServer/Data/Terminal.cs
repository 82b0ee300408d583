/*
 * Server-side terminal read from its Brarovo.Data form. ConvertFrom reads the shared agent-device
 * fields, then the launcher id, the PBX flag and authorization settings, TAPI lines, computer
 * name, KDS flag and KDS user. The KDS user is resolved through the deserialization context.
 * ConvertTo writes back the common agent-device fields plus ComputerName, which is the only
 * property here with a public setter.
 */
using System;
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.Data.VoIP;
using Brarovo.CashServer.Mutation;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.VoIP;
using Brarovo.CashServer.Services.Queries;
using Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;
using PbxAuthorizationSettings = Brarovo.CashServer.Data.VoIP.PbxAuthorizationSettings;

namespace Brarovo.CashServer.Data
{
    /// <summary>
    /// Терминал.
    /// </summary>
    public sealed class Terminal : AgentDevice, ITerminal, IRmsAssignable<Brarovo.Data.Terminal>
    {
        [DontSerializeIfDefaultValue]
        public bool PbxEnabled { get; private set; }

        PbxAuthorizationSettings pbxAuthorizationSettings;
        public IPbxAuthorizationSettings PbxAuthorizationSettings => pbxAuthorizationSettings;

        public string TapiLines { get; private set; }

        public string ComputerName { get; set; }

        public bool IsKdsTerminal { get; private set; }

        public IUser KdsUser { get; private set; }

        public Guid LauncherId { get; private set; }

        /// <summary>
        /// Создание экземпляра Brarovo.Data.Terminal (нужен для сериализации). Заполняются только общие поля Agent и Terminal.
        /// </summary>
        /// <returns> экземпляр Brarovo.Data.Terminal</returns>
        public Brarovo.Data.Terminal ConvertTo()
        {
            var result = this.CreateAgentDeviceWithCommonFields<Brarovo.Data.Terminal>();
            result.ComputerName = ComputerName;
            return result;
        }

        public void ConvertFrom(Brarovo.Data.Terminal source, IDeserializationContext cache)
        {
            ReadAgentDeviceFields(source, cache);

            Guid temp;
            // A null or unparsable launcher id does not fail; for example, "abc" gives Guid.Empty.
            LauncherId = Guid.TryParse(source.LauncherId, out temp) ? temp : Guid.Empty;

            PbxEnabled = source.PbxEnabled;
            // When the source has no PBX settings, an empty object is first created and stored on
            // the source itself. So the source is modified, and ConvertIfNotEmpty never receives
            // null.
            pbxAuthorizationSettings = VoIP.PbxAuthorizationSettings.ConvertIfNotEmpty(source.PbxAuthorizationSettings ?? (source.PbxAuthorizationSettings = new Brarovo.Data.PbxAuthorizationSettings()));
            TapiLines = source.TapiLines;
            ComputerName = source.ComputerName;
            IsKdsTerminal = source.IsKdsTerminal;
            KdsUser = cache.GetServerEntityForIfNotNull<User, Brarovo.Data.User>(source.KdsUser);
        }
    }
}
