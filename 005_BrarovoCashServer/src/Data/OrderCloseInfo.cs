using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Brarovo.CashServer.PaymentSystem;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Data.Entities.Events;
using Brarovo.Data;

namespace Brarovo.CashServer.Data
{
  /// <summary>
  /// Информация о закрытии заказа
  /// </summary>
  [DataContract(Name = "OrderCloseInfoDTO", Namespace = DataContractNamespace.Messages)]
  public sealed class OrderCloseInfo : IOrderCloseInfo
  {
    [DataMember]
    private readonly decimal changeSum;
    [DataMember]
    private readonly IPaymentItem writeoffItem;
    [Framework.Data.DefaultType(typeof(User))]
    [DataMember]
    private readonly IUser cashier;
    [DataMember]
    private readonly DateTime closeTime;
    [DataMember]
    private readonly TaxationSystem taxationSystem;

    public decimal ChangeSum
    {
      get { return changeSum; }
    }

    public IPaymentItem WriteoffItem
    {
      get { return writeoffItem; }
    }

    public IPaymentType WriteoffType
    {
      get { return writeoffItem == null ? null : writeoffItem.Type; }
    }

    public bool IsWriteoff
    {
      // Only a WriteoffPaymentItem counts as a write-off; any other item still supplies
      // WriteoffType, but this stays false.
      get { return writeoffItem is WriteoffPaymentItem; }
    }

    public IUser Cashier
    {
      get { return cashier; }
    }

    public DateTime CloseTime
    {
      get { return closeTime; }
    }

    public TaxationSystem TaxationSystem
    {
      get { return taxationSystem; }
    }

    /// <summary>
    /// Конструктор для XmlSerializer.
    /// </summary>
    private OrderCloseInfo()
    {
    }

    /// <summary>
    /// Конструктор
    /// </summary>
    /// <param name="cashier">Сотрудник, который закрыл заказ</param>
    /// <param name="changeSum">Сдача наличными</param>
    /// <param name="writeoffItem">Информация о списании при закрытии заказа</param>
    /// <param name="taxationSystem">Система налогообложения</param>
    /// <param name="closeTime">Время закрытия заказа</param>
    public OrderCloseInfo(IUser cashier, decimal changeSum, IPaymentItem writeoffItem, TaxationSystem taxationSystem, DateTime? closeTime)
    {
      // A null closeTime falls back to the server's local DateTime.Now, so the stored value is
      // never left as default(DateTime).
      closeTime = closeTime ?? DateTime.Now;
      this.closeTime = closeTime.GetValueOrDefault();
      this.cashier = cashier;
      this.changeSum = changeSum;
      this.writeoffItem = writeoffItem;
      this.taxationSystem = taxationSystem;
    }

    /// <summary>
    /// Looks up the server event by order id alone, so a null result means no payment event was
    /// recorded for that order.
    /// </summary>
    public IOrderPaymentEvent GetEvent(Guid orderId)
    {
      return EventsManager.Instance.SelectServerEvent<OrderPaymentEvent>(entity => entity.OrderId == orderId);
    }

    /// <summary>
    /// Транзакции предоплаты заказа, которые были произведены при закрытии заказа.
    /// </summary>
    /// <param name="orderId">id заказа.</param>
    /// <returns>Cписок транзакций предоплаты, произведенных при закрытии заказа.</returns>
    public List<IOrderPrepayTransaction> GetPrepayTransactions(Guid orderId)
    {
      // Prepay transactions are searched only within the session of the order's payment event.
      var orderPaymentEvent = GetEvent(orderId);

      if (orderPaymentEvent != null)
        return
          LocalTransactionManager.Instance.GetTransactionsBySessionId<OrderPaymentTransaction>(orderPaymentEvent.SessionId,
          transaction => orderId == transaction.TransactionOrderId).OfType<IOrderPrepayTransaction>().ToList();

      // With no payment event there is no session to search, so an empty list is returned instead
      // of null.
      return new List<IOrderPrepayTransaction>();

    }

    /// <summary>
    /// Транзакции констракрования донорского заказа, которые были произведены при закрытии заказа.
    /// </summary>
    /// <param name="orderId">id заказа.</param>
    /// <returns>Cписок транзакций расконструирования донорского заказа.</returns>
    public List<IOrderDonationTransaction> GetDonationTransactions(Guid orderId)
    {
      // Same session-scoped lookup as the prepay case, filtered down to donation transactions.
      var orderPaymentEvent = GetEvent(orderId);

      if (orderPaymentEvent != null)
        return
          LocalTransactionManager.Instance.GetTransactionsBySessionId<OrderPaymentTransaction>(orderPaymentEvent.SessionId,
          transaction => orderId == transaction.TransactionOrderId).OfType<IOrderDonationTransaction>().ToList();

      // Callers always get a list, which is empty when no payment event exists.
      return new List<IOrderDonationTransaction>();
    }

    /// <summary>
    /// Транзакции закрытия заказа, которые были произведены при закрытии заказа.
    /// </summary>
    /// <param name="orderId">id заказа.</param>
    /// <returns>Cписок транзакций закрытия заказа, произведенных при закрытии заказа.</returns>
    public List<IOrderPaymentTransaction> GetPaymentTransactions(Guid orderId)
    {
      // Unlike the prepay and donation queries, this one is not limited to a session; it takes
      // every transaction of the order except those whose event codes mark prepay or donation.
      return
        LocalTransactionManager.Instance.GetTransactions<OrderPaymentTransaction>(transaction => orderId == transaction.TransactionOrderId &&
                                                                                                 !LocalTransactionManager.IOrderPrepayAndDonationEventCodes.Contains(transaction.EventCode))
        .ToList<IOrderPaymentTransaction>();
    }

    /// <summary>
    /// Производит агрегацию списка транзакций
    /// </summary>
    /// <param name="transactions">Список транзакций</param>
    /// <returns>Карту с суммами по типам транзакций</returns>
    public static AmountMap<TransactionType> MapTransactions(IReadOnlyCollection<IOrderPaymentTransaction> transactions)
    {
      // A null collection yields an empty map rather than an exception.
      var result = new AmountMap<TransactionType>();

      if (transactions != null)
      {
        foreach (var transaction in transactions)
        {
          // Each transaction's sum is added to the map under its own type.
          result.Add(transaction.Type, transaction.Sum);
        }
      }

      return result;
    }
    
    /// <summary>
    /// Получить суммы по видам транзакций
    /// </summary>
    /// <param name="orderId">id заказа</param>
    /// <returns>Карта с суммами по типам транзакций</returns>
    public AmountMap<TransactionType> GetPaymentByType(Guid orderId)
    {
      return MapTransactions(GetPaymentTransactions(orderId));
    }
  }
}
