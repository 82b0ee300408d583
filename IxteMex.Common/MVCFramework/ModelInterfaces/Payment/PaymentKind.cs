namespace IxteMex.Common.MVCFramework.ModelInterfaces.Payment
{
  /// <summary>
  /// Тип оплаты
  /// </summary>
  public enum PaymentKind
  {
    /// <summary>
    /// Автоматическая безналичная обработка
    /// </summary>
    Automatic,
    /// <summary>
    /// Необработанная внешняя оплата
    /// </summary>
    ExternalNonProcessed,
    /// <summary>
    /// Обработанная внешняя оплата
    /// </summary>
    ExternalProcessed,
    /// <summary>
    /// Обычная оплата
    /// </summary>
    Payment,
    /// <summary>
    /// Предварительная оплата
    /// </summary>
    Preliminary,
    /// <summary>
    /// Предоплаты
    /// </summary>
    Prepay,
    /// <summary>
    /// Пожертвования
    /// </summary>
    Donation
  } 
}
