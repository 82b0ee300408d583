namespace Brarovo.Common.Plugins {
    /// <summary>
    /// Описание настройки со строковым набором символов.
    /// </summary>
    public sealed class TextBox : Setting<string> {

        /// <summary>
        /// Максимальная длина вводимой строки
        /// </summary>
        public int MaxLength { get; set; }
    }
}
