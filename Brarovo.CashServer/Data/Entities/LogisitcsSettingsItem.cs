/*
 * Read-only logistics settings for the terminal: an enabled flag, a REST server address and a
 * delivery terminal. The parameterless constructor leaves all three at their defaults. The
 * converting constructor copies them from the source data item and resolves the terminal reference
 * through the deserialization cache.
 */
using Brarovo.CashServer.Communication.Processing;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;

namespace Brarovo.CashServer.Data.Entities
{
    /// <summary>
    /// Параметры настроек логистики являющейся ресурсом на торговом компьютере
    /// </summary>
    public sealed class LogisitcsSettingsItem : Services.Data.ILogisticsSettingsItem
    {
        private readonly bool isEnabled;

        /// <summary>
        /// Включена ли логистика
        /// </summary>
        public bool IsEnabled
        {
            get { return isEnabled; }
        }

        private readonly Services.Data.ITerminal deliveryTerminal;

        /// <summary>
        /// Терминал доставки
        /// </summary>
        public Services.Data.ITerminal DeliveryTerminal
        {
            get { return deliveryTerminal; }
        }

        private readonly  string address;

        /// <summary>
        /// Адрес сервера REST
        /// </summary>
        public string Address
        {
            get { return address; }
        }

        public LogisitcsSettingsItem()
        {
        }

        public LogisitcsSettingsItem(Brarovo.Data.LogisticsSettingsItem source, IDeserializationContext cache)
        {
            isEnabled = source.IsEnabled;
            address = source.Address;
            // GetServerEntityForIfNotNull returns null when the source has no delivery terminal. A
            // null cache throws ArgumentNullException. Otherwise the terminal comes from
            // cache.GetRootEntity by its id.
            deliveryTerminal = cache.GetServerEntityForIfNotNull<Terminal, Brarovo.Data.Terminal>(source.DeliveryTerminal);
        }
    }
}
