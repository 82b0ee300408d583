using System;
using System.IO;
using System.Xml.Serialization;

namespace Brarovo.CashServer.Data.Helpers
{
    /// <summary>
    /// Сериализатор
    /// </summary>
    public static class SerializerHelper
    {
        #region Methods

        /// <summary>
        /// Десериализация из RMSXML-документа
        /// </summary>
        /// <typeparam name="T">Тип контракта</typeparam>
        /// <param name="text">Контракт в виде строки</param>
        public static T DeserializeXML<T>(string text)
        {
            // Input is URL-unescaped before XML parsing, so it must be percent-encoded text; a
            // null text throws.
            var serializer = new XmlSerializer(typeof (T));
            using (var stream = new StringReader(Uri.UnescapeDataString(text)))
                return (T) serializer.Deserialize(stream);
        }

        #endregion
    }
}
