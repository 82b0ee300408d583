using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Brarovo.Framework.Common;

namespace Brarovo.Common.Plugins {
    /// <summary>
    /// Сервис, сериализующий настройки плагина в строку и десериализующий в случае надобности.
    /// </summary>
    public static class PluginSettingsService {
        /// <summary>
        /// Максимальная длина сериализованных данных.
        /// </summary>
        private const int MaxPluginSettingsDataLength = 50000;

        /// <summary>
        /// Сериализует массив настроек в строку.
        /// </summary>
        /// <param name="settings">Массив настроек.</param>
        /// <returns>Строка с сериализованными данными.</returns>
        /// <exception cref="ArgumentNullException">Не должен быть равен <code>null</code>.</exception>
        /// <exception cref="ArgumentException">Если длина получающейся строки больше максимально допустимой.</exception>
        public static string Serialize(this List<Setting> settings) {
            if (settings == null) {
                throw new ArgumentNullException(nameof(settings));
            }

            // The output has no XML declaration, so no encoding is named in the stored text.
            // CheckCharacters makes the writer throw on characters that XML does not allow.
            XmlWriterSettings xmlWriterSettings =
                new XmlWriterSettings {
                    CheckCharacters = true,
                    OmitXmlDeclaration = true
                };

            using (StringWriter stringWriter = new StringWriter()) {
                using (XmlWriter xmlWriter = XmlWriter.Create(stringWriter, xmlWriterSettings)) {
                    // XmlSerializer writes the derived types only through the XmlInclude list on
                    // Setting. A new Setting subclass has to be added there, or serializing it
                    // throws.
                    new XmlSerializer(typeof(List<Setting>)).Serialize(xmlWriter, settings);
                    string settingsData = stringWriter.ToString();
                    xmlWriter.Close();
                    stringWriter.Close();
                    // The limit counts UTF-16 chars, not bytes, and is checked only after the full
                    // text is built. At 50001 chars the call throws, and nothing is returned.
                    if (settingsData.Length > MaxPluginSettingsDataLength) {
                        throw new ArgumentException("Object to store is too large.", nameof(settings));
                    }
                    return settingsData;
                }
            }
        }

        /// <summary>
        /// Десериализует строку в массив настроек.
        /// </summary>
        /// <param name="xml">Данные для десериализации.</param>
        /// <returns>Массив настроек.</returns>
        public static List<Setting> Deserialize(string xml) {
            // Missing data gives an empty list instead of an exception, so an unset value reads as
            // "no settings".
            if (xml.IsNullOrEmpty()) {
                return new List<Setting>(0);
            }

            XmlReaderSettings xmlReaderSettings = new XmlReaderSettings { CheckCharacters = true };

            using (StringReader stringReader = new StringReader(xml)) {
                using (XmlReader xmlReader = XmlReader.Create(stringReader, xmlReaderSettings)) {
                    // Malformed or unknown XML makes XmlSerializer throw
                    // InvalidOperationException, and the caller gets that exception.
                    object result = new XmlSerializer(typeof(List<Setting>)).Deserialize(xmlReader);
                    xmlReader.Close();
                    stringReader.Close();
                    return (List<Setting>)result;
                }
            }
        }
    }
}
