namespace Brarovo.Common.Plugins {
    /// <summary>
    /// Абстрактный класс для типизированных настроек.
    /// </summary>
    /// <typeparam name="T">Тип настройки.</typeparam>
    public abstract class Setting<T> : Setting {
        /// <summary>
        /// Значение настройки.
        /// </summary>
        public T Value { get; set; }

        /// <summary>
        /// Текст, который будет отображаться перед контролом.
        /// </summary>
        public string LabelText { get; set; }

        /// <summary>
        /// Флаг, который обеспечивает "запрет на изменение".
        /// </summary>
        public bool IsReadonly { get; set; }
    }
}
