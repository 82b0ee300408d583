/*
 * Loads the serialized cash-server configuration once in Init and serves that same object through
 * both config interfaces; both properties return null until Init has run.
 */
using Brarovo.CashServer.Configs;
using Brarovo.CashServer.Services.Core;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common.CardProcessor;

namespace Brarovo.CashServer.Services.Config
{
    internal sealed class SerializableConfigService : ServiceBase, ISerializableConfigService
    {
        private Brarovo.CashServer.Configs.SerializableConfig serializableConfig;

        public SerializableConfigService()
            : base(null, null)
        {
        }

        public void Init()
        {
            serializableConfig = SerializableConfig.Load();
        }

        public ICashServerConfig CashServerConfig => serializableConfig;
        public ICardReaderConfig CardReaderConfig => serializableConfig;
    }
}
