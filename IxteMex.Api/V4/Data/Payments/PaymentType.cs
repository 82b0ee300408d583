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
  /// <para>Класс, описывающий тип платежа</para>
  /// <para>Добавлен в 4.1.0.915</para>
  /// </summary>
  [Serializable]
  internal sealed class PaymentType : Entity, IPaymentType, ISerializable
  {
    /// <summary>
    /// Creates a payment type with only its identity; every other field keeps its default until
    /// set.
    /// </summary>
    public PaymentType(Guid id)
      : base(id)
    {
    }


    /// <summary>
    /// <para>Имя</para>
    /// <para>Добавлен в 4.1.0.915</para>
    /// </summary>
    public String Name { get; set; }

    /// <summary>
    /// <para>Определяет, могут ли данные платежи объединятся с платежами других типов, в одном заказе</para>
    /// <para>Добавлен в 4.1.0.915</para>
    /// </summary>
    public Boolean IsCombinable { get; set; }

    /// <summary>
    /// <para>Определяет, является ли данный тип платежа наличными</para>
    /// <para>Добавлен в 4.1.0.915</para>
    /// </summary>
    public Boolean IsCash { get; set; }

    /// <summary>
    /// <para>Определяет, будет ли данный тип платежа доступен для использования</para>
    /// <para>Добавлен в V4 (5.0.x.y)</para>
    /// </summary>
    public Boolean IsEnabled { get; set; }

    /// <summary>
    /// <para>Определяет, будет ли сдача отображаться в окне оплаты наличными</para>
    /// <para>Добавлен в V4 (5.0.x.y)</para>
    /// </summary>
    public Boolean CanDisplayChange { get; set; }

    /// <summary>
    /// <para>Возвращает тип скидки, которая будет отображены в окне платежа</para>
    /// </summary>
    public IDiscountType DiscountType { get; set; }

    /// <summary>
    /// Определяет, может ли платеж быть обработан во внешней системе.
    /// </summary>
    public bool CanBeExternalProcessed { get; set; }


    #region ISerializable
    /// <summary>
    /// Deserialization constructor called by the formatter. Every name read here must match a name
    /// written in GetObjectData, or GetValue throws SerializationException for the missing entry.
    /// </summary>
    private PaymentType(SerializationInfo info, StreamingContext context)
      : base((Guid)info.GetValue("Id", typeof(Guid)))
    {
      // Name may come back null, because a null string is stored as null.
      Name = (String)info.GetValue("Name", typeof(String));
      IsCombinable = (Boolean)info.GetValue("IsCombinable", typeof(Boolean));
      IsCash = (Boolean)info.GetValue("IsCash", typeof(Boolean));
      IsEnabled = (Boolean)info.GetValue("IsEnabled", typeof(Boolean));
      CanDisplayChange = (Boolean)info.GetValue("CanDisplayChange", typeof(Boolean));
      // DiscountType is stored as an object graph, so its runtime type must itself be serializable
      // or saving fails.
      DiscountType = (IDiscountType)info.GetValue("DiscountType", typeof(IDiscountType));
      CanBeExternalProcessed = (Boolean)info.GetValue("CanBeExternalProcessed", typeof(Boolean));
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
      info.AddValue("Id", Id);
      info.AddValue("Name", Name);
      info.AddValue("IsCombinable", IsCombinable);
      info.AddValue("IsCash", IsCash);
      info.AddValue("IsEnabled", IsEnabled);
      info.AddValue("CanDisplayChange", CanDisplayChange);
      info.AddValue("DiscountType", DiscountType);
      // Adding a new field here needs a matching read in the private constructor, and data saved
      // without that field will no longer load.
      info.AddValue("CanBeExternalProcessed", CanBeExternalProcessed);
    }
    #endregion
  }
}
