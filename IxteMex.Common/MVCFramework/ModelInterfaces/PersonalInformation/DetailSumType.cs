namespace IxteMex.Common.MVCFramework.ModelInterfaces.PersonalInformation
{
  /// <summary>
  /// Конст. для обозначения типов ключей словаря чеков начисления/списания
  /// </summary>
  /// <exclude/>
  public enum DetailSumType
  {
    /// <summary>
    /// Keys of the DetailSums dictionary in IPersonalMonthEmployeeTransactionInfo. Each key selects
    /// one formatted total of a monthly report.
    /// </summary>
    IncentiveSum,
    HourlyPaySum,
    PenaltySum,
    BonusSum,
    DeductionsSum,
    AddictionsSum,
    CashSum,
    PersonalTotalSum
  }
}
