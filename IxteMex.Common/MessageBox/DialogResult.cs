using System;

namespace IxteMex.Common.MessageBox
{
    /// <summary>
    /// Специфицирует тип результата, полученного из окна диалогового сообщения.
    ///</summary>
    [Flags]
    public enum DialogResult
    {
        /// <summary>
        /// результат не определен. Продолжается выполнение модального диалогового окна.
        /// </summary>
        None = 0x0,

        /// <summary>
        /// Возвращаемое значение DialogResult.OK -как правило нужно пользователю нажать кнопку OK.
        /// </summary>
        Ok = 0x1,

        /// <summary>
        /// Возвращаемое значение DialogResult.Cancel -как правило, нужно пользователю нажать кнопку Cancel.
        /// </summary>
        Cancel = 0x2,

        /// <summary>
        /// Возвращаемое значение DialogResult.Yes -как правило нужно пользователю нажать кнопку  Yes.
        /// </summary>
        Yes = 0x4,

        /// <summary>
        /// Возвращаемое значение DialogResult.No -как правило нужно пользователю  нажать кнопку No.
        /// </summary>
        No = 0x8,

        /// <summary>
        /// Возвращаемое значение DialogResult.Retry -как правило, функция в диалоговом окне выбирает кнопку "повторить".
        /// </summary>
        Retry = 0x10,

        /// <summary>
        /// Возвращаемое значение DialogResult.Ignore -функции в диалоговом окне как правило выбирает кнопку  "игнорировать".
        /// </summary>
        Ignore = 0x20,

        /// <summary>
        /// The user chose the default value instead of entering one.
        /// </summary>
        ByDefault = 0x40,
        No2 = 0x80,
        Alternative = 0x100
    }
}
