using IxteMex.Localization.Resources;

namespace IxteMex.Common.MessageBox
{
    /// <summary>
    /// Представляет результат валидации. 
    /// </summary>
    public sealed class ValidationResult
    {
        /// <summary>
        /// Возвращает валидный результат без самой операции.
        /// </summary>
        public static ValidationResult ValidResult
        {
            // Every read builds a new instance. A null message makes Success true and leaves Title
            // null.
            get { return new ValidationResult(null, null); }
        }

        /// <summary>
        /// Возвращает неуспешный результат без сообщения с описанием самой операции.
        /// </summary>
        public static ValidationResult InvalidResultWithNoMessage
        {
            // Failure with a null message; the constructor then sets Title to the localized
            // default error caption.
            get { return new ValidationResult(null, null, success: false); }
        }

        /// <summary>
        /// Создает новый экземпляр класса <see cref="ValidationResult"/>.
        /// </summary>
        /// <param name="errorMessage">Сообщение с описанием результата.</param>
        /// <param name="title">Заголовок этого результата.</param>
        public ValidationResult(string errorMessage, string title = null)
            : this(errorMessage, title, string.IsNullOrEmpty(errorMessage))
        {
        }

        /// <summary>
        /// Title is set only for failures, falling back to the common error caption when it is
        /// empty; successful results always keep a null Title.
        /// </summary>
        public ValidationResult(string errorMessage, string title, bool success)
        {
            Message = errorMessage;
            Success = success;

            if (!Success)
                Title = string.IsNullOrEmpty(title) ? CommonLocalResources.Error : title;
        }

        /// <summary>
        /// Сообщение с описанием результата валидации.
        /// </summary>
        public readonly string Message;

        /// <summary>
        /// Заголовок этого результата.
        /// </summary>
        public readonly string Title;

        /// <summary>
        /// Признак того, что результат валидации является успешным.
        /// </summary>
        public readonly bool Success;
    }
}
