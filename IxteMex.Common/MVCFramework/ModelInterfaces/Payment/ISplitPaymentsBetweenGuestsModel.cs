using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Core.Collections;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Payment
{
  /// <summary>
  /// Model of a bill split among guests. Items holds the parts, and SelectedItem is the part
  /// currently being paid.
  /// </summary>
  public interface ISplitPaymentsBetweenGuestsModel
  {
    /// <summary>
    /// Выбранный пользователем объект для оплаты
    /// </summary>
    ISplitInfoBase SelectedItem { get; set; }

    /// <summary>
    /// The parts for the current SplitMode. Their sums together make up the amount to split.
    /// </summary>
    IReadOnlyObservableCollection<ISplitInfoBase> Items { get; }

    /// <summary>
    /// Mode that Items were built for. Update with reset returns it to the default.
    /// </summary>
    PaymentSplitMode SplitMode { get; }

    /// <summary>
    /// Обновить информацию из заказа
    /// </summary>
    /// <param name="reset">
    /// Требуется ли сбросить текущий режим разделения.
    /// Всегда происходит при обновлении из экрана информации о заказе
    /// </param>
    void Update(bool reset = false);
  }
}
