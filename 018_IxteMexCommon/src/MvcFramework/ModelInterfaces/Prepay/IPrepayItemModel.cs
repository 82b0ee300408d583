using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Prepay
{
  /// <summary>
  /// One prepayment line. Its Sum is in the base currency, and AdditionalCurrencySum is the same
  /// amount in the line's currency.
  /// </summary>
  public interface IPrepayItemModel : IEntity
  {
    decimal Sum { get; set; }

    /// <summary>
    /// Cash register that processes this line.
    /// </summary>
    ICashRegister CashRegister { get; }

    PaymentTypeAndCurrency TypeAndCurrency { get; }

    /// <summary>
    /// Donation type of the line, set only for donation lines.
    /// </summary>
    IDonationType DonationType { get; }

    string Name { get; }

    decimal AdditionalCurrencySum { get; }

    /// <summary>
    /// Является ли данный тип оплаты внешним
    /// </summary>
    bool IsExternal { get; }

    /// <summary>
    /// Является ли данный тип оплаты обработанным внешним
    /// </summary>
    bool IsProcessedExternally { get; }

    /// <summary>
    /// Processing status of the line. CanGiveChange tells whether change may be given for this
    /// payment type.
    /// </summary>
    PaymentItemStatus Status { get; }

    bool CanGiveChange { get; }

    /// <summary>
    /// Whether this line is a preliminary payment.
    /// </summary>
    bool IsPreliminary { get; }
  }
}
