using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;

using Brarovo.CashServer.Data.Entities;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;

namespace Brarovo.CashServer.Data
{
  /// <summary>
  /// Класс, описывающий платеж, не связанный со счетом.
  /// </summary>
  [DataContract(Name = "PayInOutTypeDTO", Namespace = DataContractNamespace.Messages)]
  [ServerRootEntity]
  public sealed class PayInOutType : ServerEntity, IRmsAssignable<Brarovo.Data.PayInOutType>, IPayInOutType
  {
    /// <summary>
    /// Счёт, смену которого будет уменьшать операция внесения/изъятия денег.
    /// </summary>
    [Framework.Data.DefaultType(typeof(Account))]
    [DataMember]
    private IAccount chiefAccount;

    /// <summary>
    /// Source or receiver of the funds; IsFiscal, IsFiscalPayIn and IsHidden call Equals on it, so
    /// they expect it to be set.
    /// </summary>
    [Framework.Data.DefaultType(typeof(Account))]
    [DataMember]
    private IAccount account;

    [DataMember]
    private Brarovo.Data.CounteragentType counteragentType;

    [DataMember]
    private decimal? limit;

    [DataMember]
    private bool? mandatoryFrontComment;

    [DataMember]
    private LocalizableString name;

    [DataMember]
    private Brarovo.Data.TransactionType type;

    [DataMember]
    private bool hideInFront;

    [Framework.Data.DefaultType(typeof(CashFlowCategory))]
    [DataMember(IsRequired = false)]
    private ICashFlowCategory cashFlowCategory;

    /// <summary>
    /// Имя, читается из сериализованной ДТО AccountDTO.
    /// </summary>
    public string Name
    {
      get { return name.Value; }
    }

    /// <summary>
    /// Счёт, смену которого будет уменьшать операция внесения/изъятия денег.
    /// </summary>
    public IAccount ChiefAccount
    {
      get { return chiefAccount; }
    }

    /// <summary>
    /// Источник/приёмник средств.
    /// </summary>
    public IAccount Account
    {
      get { return account; }
    }

    /// <summary>
    /// Тип контрагента.
    /// </summary>
    public Brarovo.Data.CounteragentType CounteragentType
    {
      get { return counteragentType; }
    }

    /// <summary>
    /// Every CounteragentType read into a pay-in/out type needs an entry here, because UserType
    /// indexes this dictionary directly and throws KeyNotFoundException for an unmapped value.
    /// </summary>
    private static readonly Dictionary<Brarovo.Data.CounteragentType, Brarovo.Data.UserType> CounteragentTypeToUserTypeMapping =
      new Dictionary<Brarovo.Data.CounteragentType, Brarovo.Data.UserType>
      {
          {Brarovo.Data.CounteragentType.COUNTERAGENT, Brarovo.Data.UserType.COUNTERAGENT},
          {Brarovo.Data.CounteragentType.EMPLOYEE, Brarovo.Data.UserType.EMPLOYEE},
          {Brarovo.Data.CounteragentType.CLIENT, Brarovo.Data.UserType.CLIENT},
          {Brarovo.Data.CounteragentType.SUPPLIER, Brarovo.Data.UserType.SUPPLIER},
          {Brarovo.Data.CounteragentType.NONE, Brarovo.Data.UserType.NONE}
      };

    public Brarovo.Data.TransactionType Type
    {
      get { return type; }
    }

    /// <summary>
    /// Ограничение на операции по приходу/расходу
    /// </summary>
    public decimal? Limit
    {
      get { return limit; }
    }

    /// <summary>
    /// Комментарий к приходу/расходу (например, его назначение)
    /// </summary>
    [DataMember]
    private string comment = string.Empty;

    /// <summary>
    /// Комментарий к приходу/расходу (например, его назначение)
    /// </summary>
    public string Comment
    {
      get { return comment; }
    }

    /// <summary>
    /// Обязательность или необязательность комментария для операций Внесения или Изъятия.
    /// Данная настройка отображается только для тех типов пополнений, у которых не стоит галочка "Скрывать на кассе".
    /// </summary>
    public bool? MandatoryFrontComment
    {
      get { return mandatoryFrontComment; }
    }

    /// <summary>
    /// Категория движения денежных средств
    /// </summary>
    public ICashFlowCategory CashFlowCategory
    {
      get { return cashFlowCategory; }
    }

    /// <summary>
    /// распаковка "виде, виде ДТО" 
    /// </summary>
    public void ConvertFrom(Brarovo.Data.PayInOutType source, IDeserializationContext cache)
    {
      // Common persisted fields are read first, then the type-specific fields are overwritten from
      // the source.
      ReadPersistedEntityFields(source);

      limit = source.Limit;
      name = LocalizableString.FromLocalizableValue(source.Name);
      mandatoryFrontComment = source.MandatoryFrontComment;
      comment = source.Comment;
      counteragentType = source.CounteragentType;
      type = source.Type;
      hideInFront = source.HideInFront;

      // Each account and category reference is resolved to the server entity through the
      // deserialization context, and stays null when the source reference is null.
      chiefAccount = cache.GetServerEntityForIfNotNull<Account, Brarovo.Data.Account>(source.ChiefAccount);

      account = cache.GetServerEntityForIfNotNull<Account, Brarovo.Data.Account>(source.Account);

      cashFlowCategory = cache.GetServerEntityForIfNotNull<CashFlowCategory, Brarovo.Data.CashFlowCategory>(source.CashFlowCategory);
    }

    /// <summary>
    /// The cash registers account of the chart of accounts, which is the account that fiscal and
    /// hidden checks compare against.
    /// </summary>
    private static IAccount CurrentAccount { get { return ServerEntity.Services.Config.CafeSetup.Instance.ChartOfAccounts.CashRegistersAccount; } }

    /// <summary>
    /// Тип для перевода, вычисляется по Типу контрагента.
    /// </summary>
    public Brarovo.Data.UserType UserType
    {
      // При маппинге передаётся CounteragentType.NONE, когда операция приходит из braratroBack,
      // так как там нет источника/получателя.
      get { return CounteragentTypeToUserTypeMapping[CounteragentType]; }
    }

    public override string ToString()
    {
      return Name;
    }

    #region Фискальные и нефискальные операции

    /// <summary>
    /// Возвращает true, если данный тип pay in/out фискальный.
    /// </summary>
    public bool IsFiscal
    {
      get
      {
        // With no chief account the type is treated as fiscal; otherwise it is fiscal when either
        // account is the cash registers account.
        return ChiefAccount == null || this.ChiefAccount.Equals(CurrentAccount) ||
               (this.Account != null && this.Account.Equals(CurrentAccount));
      }
    }

    /// <summary>
    /// Возвращает true, если данный тип pay in фискальный.
    /// </summary>
    private bool IsFiscalPayIn
    {
      get
      {
        return Type == Brarovo.Data.TransactionType.PAYIN &&
          (ChiefAccount == null || this.ChiefAccount.Equals(CurrentAccount)) ||
           (this.Account != null && this.Account.Equals(CurrentAccount));
      }
    }

    /// <summary>
    /// Возвращает true, если данный тип pay out фискальный.
    /// </summary>
    public bool IsFiscalPayOut
    {
      // A pay-out is fiscal when the type is fiscal overall but is not recognised as a fiscal
      // pay-in.
      get { return IsFiscal && !IsFiscalPayIn; }
    }

    /// <summary>
    /// Возвращает true, если данный тип pay in/out скрыт в braratro.Front.Net
    /// </summary>
    public bool IsHidden
    {
      get
      {
        // A type whose account is the cash registers account is hidden even when hideInFront is
        // false.
        return hideInFront ||
               (this.Account != null && this.Account.Equals(CurrentAccount));
      }
    }

    #endregion
  }
}
