namespace IxteMex.Common.MessageBox
{
    /// <summary>
    /// Задает набор кнопок, отображаемых в окне диалогового сообщения.
    /// </summary>
    public enum MessageBoxButtons
    {
        /// <summary>
        /// Окно диалогового сообщения отображает кнопку OK.
        /// </summary>
        Ok,

        /// <summary>
        /// Окно диалогового сообщения отображает кнопку Cancel.
        /// </summary>
        Cancel,

        /// <summary>
        /// Окно диалогового сообщения отображает кнопку Close.
        /// </summary>
        Close,

        /// <summary>
        /// Окно диалогового сообщения отображает кнопки OK и Cancel.
        /// </summary>
        OkCancel,

        /// <summary>
        /// Окно диалогового сообщения отображает кнопки Yes, No.
        /// </summary>
        YesNo,

        /// <summary>
        /// Окно диалогового сообщения отображает кнопки Yes, No и Cancel.
        /// </summary>
        YesNoCancel,

        /// <summary>
        /// Окно диалогового сообщения отображает кнопки Retry и Cancel.
        /// </summary>
        RetryCancel,

        /// <summary>
        /// Окно диалогового сообщения показывает кнопки Retry и Ignore.
        /// </summary>
        RetryIgnore,

        /// <summary>
        /// Окно диалогового сообщения показывает кнопки Retry, Ignore и Cancel.
        /// </summary>
        RetryIgnoreCancel,
    }
}
