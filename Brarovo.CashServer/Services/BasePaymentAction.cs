using System;
using System.Xml.Serialization;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.CardProcessor;

namespace Brarovo.CashServer.Services {
  /// <summary>
  /// Derived actions raise payment and bonus events only through the protected On* methods below.
  /// </summary>
  public abstract class BasePaymentAction {

    /// <summary> Подписка на считывание карты. </summary>
    /// <param name="orderBuilder">Построитель заказа <see cref="IBaseOrderBuilder"/>.</param>
    public abstract void SubscribeToCardSlide( IBaseOrderBuilder orderBuilder );

    /// <summary> Отписка от считывания карты. </summary>
    public abstract void UnSubscribeToCardSlide();

    /// <summary> Перед выдачей сдачи </summary>
    /// <param name="order"> заказ </param>
    /// <param name="changeSum"> выдаваемая сумма сдачи </param>
    /// <returns> true - выдать сдачу, false - не выдавать сдачу </returns>
    public virtual bool BeforeChangeShow( IBaseOrder order, decimal changeSum ) {
      // By default change is always shown. Override to return false and suppress it.
      return true;
    }

    /// <summary> Событие добавления нового способа оплаты. </summary>
    public event EventHandler< Framework.Common.EventArgs<IPaymentItem> > NewPaymentItemAdded;

    /// <summary> Событие добавления нового способа оплаты. </summary>
    public event EventHandler< Framework.Common.EventArgs<IPaymentType, ICardInfo> > NewPaymentTypeWithCardInfoToAdd;

    /// <summary> Событие добавления новой бонусной транзакции </summary>
    public event EventHandler<Framework.Common.EventArgs<BaseBonusItem>> BonusItemAdded;
    /// <summary> Событие удаления бонусной транзакции </summary>
    public event EventHandler<Framework.Common.EventArgs<BaseBonusItem>> BonusItemRemoved;

    /// <summary> Вызывается при добавлении нового способа оплаты. </summary>
    protected void OnNewPaymentItemAdded( object sender, Framework.Common.EventArgs< IPaymentItem > e ) {
      // Only this raiser checks the payload. It throws even when nobody is subscribed, and a null
      // e fails here too.
      if(e.Value == null)
        throw new ArgumentException("e.Value cannot be null","e");
      // Copying the delegate first means an unsubscribe between the check and the call cannot
      // leave a null to invoke.
      var handler = NewPaymentItemAdded;
      if( handler != null )
        handler(sender, e );
    }

    /// <summary>
    /// Unlike the payment item raiser, nothing here checks the payload, so nulls reach handlers.
    /// </summary>
    protected void OnNewPaymentTypeWithCardInfoToAdd(object sender, Framework.Common.EventArgs<IPaymentType, ICardInfo> e) {
      var handler = NewPaymentTypeWithCardInfoToAdd;
      handler?.Invoke(sender, e);
    }

    protected void OnBonusItemAdded( object sender, Framework.Common.EventArgs< BaseBonusItem > e ) {
      var handler = BonusItemAdded;
      if(handler != null )
        handler( sender, e );
    }
    protected void OnBonusItemRemoved( object sender, Framework.Common.EventArgs< BaseBonusItem > e ) {
      var handler = BonusItemRemoved;
      if( handler != null )
        handler( sender, e );
    }

    /// <summary>
    /// Метод вызывается при переходе с экрана заказа на экран оплаты
    /// </summary>
    /// <param name="orderId">Идентификатор заказа</param>
    /// <param name="token">Информация о заблокированных заказах. В данный момент не используется.</param>
    public virtual void OnNavigatingToPaymentScreen(Guid orderId, ILockedObjectsToken token) { }
  }
}
