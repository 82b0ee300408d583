/*
 * Carries the outcome of a validation as a message, a success flag and a title. A successful
 * result leaves Title null, while a failed one always gets a title, falling back to a localized
 * error string.
 */
using IxteMex.Localization;

namespace IxteMex.Common.MessageBox {
  public sealed class ValidationResult {
    public readonly string Message;
    public readonly bool Success;
    public readonly string Title;

    public static ValidationResult ValidResult {
      get { return new ValidationResult(null, null); }
    }

    public static ValidationResult InvalidResultWithNoMessage {
      get { return new ValidationResult(null, null, false); }
    }

    /// <summary>
    /// Success is inferred from the message: a null or empty message means success, so any text
    /// means failure.
    /// </summary>
    public ValidationResult(string errorMessage, string title = null) : this(errorMessage, title, string.IsNullOrEmpty(errorMessage)) {
    }

    public ValidationResult(string errorMessage, string title, bool success) {
      Message = errorMessage;
      Success = success;
      if (!Success) {
        Title = string.IsNullOrEmpty(title) ? Resources.CommonLocalResources.Error : title;
      }
    }
  }
}
