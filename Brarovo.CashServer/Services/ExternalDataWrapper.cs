using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Services
{
    /// <summary>
    /// Обёртка для ключа источника внешних данных <see cref="string"/> и значения
    /// <see cref="ExternalDataItem"/>. Используются в качестве элементов массива внешних данных.
    /// </summary>
    [DataContract]
    public sealed class ExternalDataWrapper
    {
        /// <summary>
        /// <b>Конструктор по умолчанию, необходимый для сериализатора.</b>
        /// </summary>
        public ExternalDataWrapper()
        {
        }

        /// <summary>
        /// Создаёт объект <see cref="ExternalDataWrapper"/>.
        /// </summary>
        /// <param name="key">Значение свойства <see cref="Key"/>.</param>
        /// <param name="value">Значение свойства <see cref="Value"/>.</param>
        public ExternalDataWrapper(string key, ExternalDataItem value)
        {
            // Key and Value are stored exactly as passed, with no null check, so a wrapper can
            // carry a null key or null item.
            Key = key;
            Value = value;
        }
        
        /// <summary>
        /// Извлекает информацию об источниках данных.
        /// </summary>
        public static HashSet<ExternalDataWrapper> Convert(
            IReadOnlyDictionary<string, ExternalDataItem> externalData)
        {
            var result = new HashSet<ExternalDataWrapper>();
            // The set holds one wrapper per dictionary entry, because the class does not override
            // Equals or GetHashCode and each wrapper is a new object compared by reference. A null
            // dictionary makes Select throw ArgumentNullException. An empty dictionary gives an
            // empty set.
            result.AddRange(externalData.Select(i => new ExternalDataWrapper(i.Key, i.Value)));
            return result;
        }

        /// <summary>
        /// <b>Ключ источника данных.</b><br/>
        /// В идеале, он должен задавать взаимно-однозначное соответствие с <see cref="Value"/>,
        /// что позволит расширить его использование там, где строятся словари из массива.
        /// </summary>
        [DataMember]
        public string Key { get; set; }

        /// <summary>
        /// <b>Значение, которое хранится по <see cref="Key"/>.</b>
        /// </summary>
        [DataMember]
        public ExternalDataItem Value { get; set; }
    }
}
