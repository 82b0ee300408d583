using System;
using System.Runtime.Serialization;

using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.PaymentSystem;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;

namespace Brarovo.CashServer.Data
{
  /// <summary>
  /// Маппинг одного типа оплаты.
  /// </summary>
  [DataContract(Name = "PaymentTypeToRegisterIdMappingDTO", Namespace = DataContractNamespace.Messages)]
  public sealed class PaymentTypeToRegisterIdMapping : IPaymentTypeToRegisterIdMapping, IRmsCompatible<Brarovo.Data.PaymentTypeToRegisterIdMapping>
  {
    /// <summary>
    /// Платёжная система.
    /// </summary>
    [DataMember]
    private readonly IPaymentType paymentType;

    /// <summary>
    /// Регистрационный номер платежной системы.
    /// </summary>
    [DataMember]
    private readonly string registerId;

    /// <summary>
    /// Marks the mapping that stands for the standard non-cash payment.
    /// </summary>
    [DataMember]
    private readonly bool isDefaultNonCash;

    /// <summary>
    /// Конструктор конвертера.
    /// </summary>
    public PaymentTypeToRegisterIdMapping()
    {
    }

    /// <summary>
    /// Конструктор
    /// </summary>
    /// <param name="registerId">Регистрационный номер типа оплаты</param>
    /// <param name="isDefaultNonCash">Является ли данный тип стандартной безналичной оплатой</param>
    public PaymentTypeToRegisterIdMapping(string registerId, bool isDefaultNonCash)
    {
      this.registerId = registerId;
      this.isDefaultNonCash = isDefaultNonCash;
    }

    /// <summary>
    /// Конструктор маппинга из clr-ных объектов шарпа в типизированную модель данных.
    /// </summary>
    public PaymentTypeToRegisterIdMapping(Brarovo.Data.PaymentTypeToRegisterIdMapping paymentTypeToRegisterIdMapping, IDeserializationContext cache)
    {
      // The source mapping is required, but its payment type is optional.
      if (paymentTypeToRegisterIdMapping == null)
        throw new ArgumentNullException("paymentTypeToRegisterIdMapping");

      registerId = paymentTypeToRegisterIdMapping.RegisterId;
      isDefaultNonCash = paymentTypeToRegisterIdMapping.IsDefaultNonCash;
      // A null source payment type leaves paymentType null, and ConvertTo then writes a null
      // PaymentType back.
      if (paymentTypeToRegisterIdMapping.PaymentType != null)
        paymentType = PaymentSystem.PaymentType.GetPaymentTypeFor(paymentTypeToRegisterIdMapping.PaymentType, cache);
    }

    /// <summary>
    /// Платёжная система.
    /// </summary>
    public IPaymentType PaymentType
    {
      get { return paymentType; }
    }

    /// <summary>
    /// Регистрационный номер платежной системы.
    /// </summary>
    public string RegisterId
    {
      get { return registerId; }
    }

    /// <summary>
    /// Является ли данный тип стандартной безналичной оплатой
    /// </summary>
    public bool IsDefaultNonCash
    {
      get { return isDefaultNonCash; }
    }

    /// <summary>
    /// Конвертация в сущность mandator-а.
    /// </summary>
    public Brarovo.Data.PaymentTypeToRegisterIdMapping ConvertTo()
    {
      // paymentType must implement IRmsCompatible<PaymentType>, otherwise the cast throws
      // InvalidCastException; a null paymentType converts to null.
      return new Brarovo.Data.PaymentTypeToRegisterIdMapping
      {
        PaymentType = ((IRmsCompatible<Brarovo.Data.PaymentType>)paymentType)?.ConvertTo(),
        IsDefaultNonCash = isDefaultNonCash,
        RegisterId = registerId
      };
    }
  }
}
