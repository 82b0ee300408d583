/*
 * Holds one plugin's settings as received from the office server: the plugin key, an optional
 * bound entity id, a version number and a serialized string. Every field is read-only from
 * outside, and ConvertFrom is the only place that sets them. The raw value is stored as received
 * and is not parsed here.
 */
#region Usings

using System;

using Brarovo.CashServer.Data;
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;

#endregion

using CoreEntity = Brarovo.Data;

namespace Brarovo.CashServer.PaymentSystem
{
    [ServerRootEntity]
    public sealed class PluginSettings : ServerEntity, IRmsAssignable<CoreEntity.PluginSettings>, IPluginSettings
    {
        private Guid pluginKey;

        private Guid? boundEntityId;

        private int version;

        private string rawValue;

        public PluginSettings()
        {
        }

        /// <summary>
        /// Идентификатор плагина
        /// </summary>
        public Guid PluginKey
        {
            get
            {
                return pluginKey;
            }
        }

        /// <summary>
        /// Идентификатор сущности, если настройки привязаны к сущности
        /// </summary>
        public Guid? BoundEntityId
        {
            get
            {
                return boundEntityId;
            }
        }

        /// <summary>
        /// Версия настроек
        /// </summary>
        public int Version
        {
            get
            {
                return version;
            }
        }

        /// <summary>
        /// Сериализованные настройки
        /// </summary>
        public string RawValue
        {
            get
            {
                return rawValue;
            }
        }

        /// <summary>
        /// Copies the common persisted-entity fields and then the four settings fields; the
        /// deserialization context is not used.
        /// </summary>
        public void ConvertFrom(CoreEntity.PluginSettings source, IDeserializationContext cache)
        {
            ReadPersistedEntityFields(source);

            pluginKey = source.PluginKey;
            boundEntityId = source.BoundEntityId;
            version = source.Version;
            rawValue = source.RawValue;
        }
    }
}
