using System;
using System.Xml.Serialization;

namespace Brarovo.Common.Plugins {
    /// <summary>
    /// Абстрактный класс для всех типов настроек.
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(TextBox))]
    [XmlInclude(typeof(CheckBox))]
    public abstract class Setting {
        /// <summary>
        /// Ключ по которому можно получить значение настройки.
        /// </summary>
        public string Key { get; set; }
    }
}
