namespace IxteMex.Common.MVCFramework.ModelInterfaces.Payment
{
  /// <summary>
  /// Инфо о части стоимости заказа для оплаты
  /// </summary>
  public interface ISplitByPriceInfo: ISplitInfoBase
  {
    /// <summary>
    /// Устанавливали ли сумму вручную
    /// </summary>
    bool IsSpecifiedManually { get; }


    /// <summary>
    /// Устанавливает сумму
    /// </summary>
    /// <param name="manualSum">Сумма для оплаты</param>
    /// <param name="isSpecifiedManually">Устанавливалась ли сумма вручную</param>
    void SetSum(decimal manualSum, bool isSpecifiedManually);
  }
}
