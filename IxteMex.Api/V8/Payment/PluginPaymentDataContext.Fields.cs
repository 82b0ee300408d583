extern alias IxteMexApiV8;
using System;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Api.V8.Payment
{
    using IxteMexApiV8::IxteMex.Api;
  /// <summary>
  /// Класс, реализующий получение и сохранение информации, связанной с внешним платежом
  /// </summary>
  internal sealed partial class PluginPaymentDataContext : MarshalByRefObject, IPaymentDataContext
  {
    /// <summary>
    /// Every call is forwarded to this payment item; the context keeps no copy of card or rollback
    /// data.
    /// </summary>
    private readonly IExternalPaymentItem item;
    private bool disposed;

#if REPEAT_OF_PluginPaymentDataContext_InitializeLifetimeService // a repeat: PluginPaymentDataContext.InitializeLifetimeService is built in PluginPaymentDataContext.PaymentData.cs
    /// <summary>
    /// Returning null gives the remoting proxy an unlimited lease, so it never expires while a
    /// module still holds the reference.
    /// </summary>
    public override object? InitializeLifetimeService()
    {
      /* Неограниченное время жизни, т.к. этот объект вернётся сразу же юзеру */
      return null;
    }
#endif

#if REPEAT_OF_PluginPaymentDataContext_PluginPaymentDataContext // a repeat: PluginPaymentDataContext.PluginPaymentDataContext is built in PluginPaymentDataContext.PaymentData.cs
    /// <summary>
    /// Инициализирует экземпляр класса <see cref="PluginPaymentDataContext"/>.
    /// </summary>
    /// <param name="item">Внешний платёж</param>
    public PluginPaymentDataContext(IExternalPaymentItem item)
    {
      if (item == null)
      {
        throw new ArgumentNullException(nameof(item));
      }
      this.item = item;
    }
#endif

#if REPEAT_OF_PluginPaymentDataContext_Dispose // a repeat: PluginPaymentDataContext.Dispose is built in PluginPaymentDataContext.PaymentData.cs
    /// <summary>
    /// Only sets the flag; the item is left as it is, and every later call throws
    /// ObjectDisposedException.
    /// </summary>
    public void Dispose()
    {
      disposed = true;
    }
#endif

#if REPEAT_OF_PluginPaymentDataContext_SetInfoForReports // a repeat: PluginPaymentDataContext.SetInfoForReports is built in PluginPaymentDataContext.PaymentData.cs
    public void SetInfoForReports(string cardNumber, string cardType)
    {
      if (disposed)
      {
        throw new ObjectDisposedException("PluginPaymentDataContext");
      }

      item.SetCardNumber(cardNumber);
      item.SetCardType(cardType);
    }
#endif

#if REPEAT_OF_PluginPaymentDataContext_SetRollbackData // a repeat: PluginPaymentDataContext.SetRollbackData is built in PluginPaymentDataContext.PaymentData.cs
    public void SetRollbackData(string data)
    {
      if (disposed)
      {
        throw new ObjectDisposedException("PluginPaymentDataContext");
      }

      // Data may be at most 5000 characters: 5000 is accepted, 5001 throws and leaves the old
      // value in place.
      const int maxDataLength = 5000;
      if (data == null)
      {
        // Null is not a size error; it clears the stored rollback data.
        item.RollbackData = null;
      }
      else if (data.Length > maxDataLength)
      {
        throw new ArgumentException("Object to store is too large.", nameof(data));
      }
      else
      {
        item.RollbackData = data;
      }
    }
#endif

#if REPEAT_OF_PluginPaymentDataContext_GetRollbackData // a repeat: PluginPaymentDataContext.GetRollbackData is built in PluginPaymentDataContext.PaymentData.cs
    public string? GetRollbackData()
    {
      if (disposed)
      {
        throw new ObjectDisposedException("PluginPaymentDataContext");
      }

      return item.RollbackData;
    }
#endif

#if REPEAT_OF_PluginPaymentDataContext_SetCustomData // a repeat: PluginPaymentDataContext.SetCustomData is built in PluginPaymentDataContext.PaymentData.cs
    public void SetCustomData(string data)
    {
      if (disposed)
      {
        throw new ObjectDisposedException("PluginPaymentDataContext");
      }

      const int maxDataLength = 5000;
      // Same rules as rollback data: null clears, over 5000 characters throws without changing the
      // item.
      if (data == null)
      {
        item.CustomData = null;
      }
      else if (data.Length > maxDataLength)
      {
        throw new ArgumentException("Object to store is too large.", nameof(data));
      }
      else
      {
        item.CustomData = data;
      }
    }
#endif

#if REPEAT_OF_PluginPaymentDataContext_GetCustomData // a repeat: PluginPaymentDataContext.GetCustomData is built in PluginPaymentDataContext.PaymentData.cs
    public string? GetCustomData()
    {
      if (disposed)
      {
        throw new ObjectDisposedException("PluginPaymentDataContext");
      }

      return item.CustomData;
    }
#endif
  }
}
