extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using IxteMexApiV4::IxteMex.Api.V4.Data.Payments;
namespace IxteMex.Api.V4.Data.Payments
{
  using System;
  using System.Runtime.Serialization;
  using System.Security.Permissions;

  using IxteMex.Api.V4.Data.Orders;
  using IxteMexApiV4::IxteMex.Api.V4.Data.Orders;
  using IxteMex.Api.Data;

  /// <summary>
  /// <para>Класс, описывающий строку платежа по кредитной карте/сертификату/безналиному платежу</para>
  /// <para>Добавлен в 4.1.0.915</para>
  /// </summary>
  [Serializable]
  internal sealed class PaymentItem : Entity, IPaymentItem, ISerializable
  {
    /// <summary>
    /// Order is fixed here and has only a private setter, so the owning order cannot change after
    /// creation except through deserialization.
    /// </summary>
    public PaymentItem(Guid id, IOrder order)
      : base(id)
    {
      Order = order;
    }


    /// <summary>
    /// <para>Сумма данного платежа</para>
    /// <para>Добавлен в 4.1.0.915</para>
    /// </summary>
    public Decimal Sum { get; set; }

    /// <summary>
    /// <para>Минимально/максимально возможная сумма платежа. Актуально только для предварительной оплаты.</para>
    /// <para>Добавлен в 6.1.x.y</para>
    /// </summary>
    public Nullable<Decimal> MinSum { get; set; }

    /// <summary>
    /// <para>Минимально/максимально возможная сумма платежа. Актуально только для предварительной оплаты.</para>
    /// <para>Добавлен в 6.1.x.y</para>
    /// </summary>
    public Nullable<Decimal> MaxSum { get; set; }

    /// <summary>
    /// <para>Статус данного платежа</para>
    /// <para>Добавлен в 4.1.0.915</para>
    /// </summary>
    public PaymentStatus Status { get; set; }

    /// <summary>
    /// <para>Дополнительная информация по данному платежу. Зависит от типа платежа.</para>
    /// <para>Добавлен в 4.1.0.915</para>
    /// </summary>
    public Object AdditionalData { get; set; }

    /// <summary>
    /// <para>Тип данного платежа</para>
    /// <para>Добавлен в 4.1.0.915</para>
    /// </summary>
    public IPaymentType Type { get; set; }

    /// <summary>
    /// <para>Обозначает предварительный платеж</para>
    /// </summary>
    public Boolean IsPreliminary { get; set; }

    /// <summary>
    /// Определяет, является ли этот платеж внешним.
    /// </summary>
    public Boolean IsExternal { get; set; }

    /// <summary>
    /// Определяет, был ли этот платеж обработан внешней системой
    /// </summary>
    public Boolean IsProcessedExternally { get; set; }

    /// <summary>
    /// Определяет, является ли этот платеж предоплатой.
    /// </summary>
    public Boolean IsPrepay { get; set; }

    /// <summary>
    /// <para>Заказ, в котором проведен данный платеж</para>
    /// <para>Добавлен в 4.1.0.915</para>
    /// </summary>
    public IOrder Order { get; private set; }


    #region ISerializable

    /// <summary>
    /// Field order does not matter because entries are looked up by name. A name missing from the
    /// stream throws, so a new key breaks loading of data saved before it existed.
    /// </summary>
    private PaymentItem(SerializationInfo info, StreamingContext context)
      : base((Guid) info.GetValue("Id", typeof(Guid)))
    {
      // The order is part of the saved graph. The formatter keeps object identity inside one
      // stream, so an order that also lists this payment is rebuilt once, not twice.
      Order = (IOrder) info.GetValue("Order", typeof(IOrder));
      Sum = (Decimal) info.GetValue("Sum", typeof(Decimal));
      // MinSum and MaxSum stay null when no limit is set. A stored null comes back as null, not
      // zero.
      MinSum = (Nullable<Decimal>) info.GetValue("MinSum", typeof(Nullable<Decimal>));
      MaxSum = (Nullable<Decimal>) info.GetValue("MaxSum", typeof(Nullable<Decimal>));
      Status = (PaymentStatus) info.GetValue("Status", typeof(PaymentStatus));
      // AdditionalData holds whatever object the payment type puts there. Its runtime type must be
      // serializable, or GetObjectData fails when the graph is written.
      AdditionalData = info.GetValue("AdditionalData", typeof (Object));
      Type = (IPaymentType) info.GetValue("Type", typeof(IPaymentType));
      IsPreliminary = (Boolean) info.GetValue("IsPreliminary", typeof(Boolean));
      IsExternal = (Boolean) info.GetValue("IsExternal", typeof(Boolean));
      IsProcessedExternally = (Boolean) info.GetValue("IsProcessedExternally", typeof(Boolean));
      IsPrepay = (Boolean) info.GetValue("IsPrepay", typeof(Boolean));
    }

    /// <summary>
    /// The link demand limits direct callers to code that holds the serialization formatter
    /// permission.
    /// </summary>
    [SecurityPermission(SecurityAction.LinkDemand, SerializationFormatter = true)]
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      // The null check is done before any AddValue, so no partial data is written.
      if (info == null)
      {
        throw new ArgumentNullException("info");
      }
      // The Id must be written, because the constructor passes it to the base Entity before
      // reading any other field.
      info.AddValue("Id", Id);
      info.AddValue("Order", Order);
      info.AddValue("Sum", Sum);
      info.AddValue("MinSum", MinSum);
      info.AddValue("MaxSum", MaxSum);
      info.AddValue("Status", Status);
      info.AddValue("AdditionalData", AdditionalData);
      info.AddValue("Type", Type);
      info.AddValue("IsPreliminary", IsPreliminary);
      info.AddValue("IsExternal", IsExternal);
      info.AddValue("IsProcessedExternally", IsProcessedExternally);
      info.AddValue("IsPrepay", IsPrepay);
    }
    #endregion
  }
}
