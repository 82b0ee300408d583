/*
 * Converts a penalty-or-bonus type between the Brarovo.Data DTO and this server entity in both
 * directions, and derives the transaction type from the penalty flag. ConvertFrom first reads the
 * common persisted-entity fields, then copies each specific field, wrapping names, notations and
 * comments as LocalizableString. ConvertTo reverses this, rebuilding LocalizableValue objects from
 * the stored strings. The penalty flag is the single switch that decides whether transactions
 * built from this type are penalties or bonuses.
 */
using System;
using System.Runtime.Serialization;

using Brarovo.Common.Extensions;
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;

namespace Brarovo.CashServer.Data
{
  /// <summary>
  /// Класс, описывающий штраф или бонус к заказу.
  /// </summary>
  [DataContract(Name = "PenaltyOrBonusTypeDTO", Namespace = DataContractNamespace.Messages)]
  [ServerRootEntity]
  public sealed class PenaltyOrBonusType : ServerEntity, IRmsAssignable<Brarovo.Data.PenaltyOrBonusType>, IRmsCompatible<Brarovo.Data.PenaltyOrBonusType>, IPenaltyOrBonusType
  {
    /// <summary>
    /// Признак штрафа.
    /// </summary>
    [DataMember]
    private bool penalty;

    /// <summary>
    /// Дата создания.
    /// </summary>
    [DataMember]
    private DateTime? dateCreated;

    /// <summary>
    /// Дата удаления.
    /// </summary>
    [DataMember]
    private DateTime? dateDeleted;

    /// <summary>
    /// Название.
    /// </summary>
    [DataMember]
    private LocalizableString name;

    /// <summary>
    /// Обозначение
    /// </summary>
    [DataMember]
    private LocalizableString notation;

    /// <summary>
    /// Комментарий.
    /// </summary>
    [DataMember]
    private LocalizableString comment;

    /// <summary>
    /// Сумма.
    /// </summary>
    [DataMember]
    private decimal? sum;

    /// <summary>
    /// Системный тип (нельзя удалить в velvoBex.Net).
    /// </summary>
    [DataMember(IsRequired = false)]
    private bool systemType;

    /// <summary>
    /// Возвращает тип транзакции для создания транзакции.
    /// </summary>
    public Brarovo.Data.TransactionType TransactionType
    {
      // Начисление - положительное, Штраф - отрицательное.
      get { return penalty ? Brarovo.Data.TransactionType.PENALTY : Brarovo.Data.TransactionType.BONUS; }
    }

    /// <summary>
    /// Explicit interface implementation, so it can only be called through
    /// IRmsCompatible&lt;Brarovo.Data.PenaltyOrBonusType&gt;, not on a PenaltyOrBonusType
    /// reference.
    /// </summary>
    Brarovo.Data.PenaltyOrBonusType IRmsCompatible<Brarovo.Data.PenaltyOrBonusType>.ConvertTo()
    {
      // Starts from the DTO built by CreatePersistedEntityWithCommonFields, so only the fields
      // specific to this type are set below.
      var dto = this.CreatePersistedEntityWithCommonFields<Brarovo.Data.PenaltyOrBonusType>();
      dto.PenaltyOrBonus = penalty;
      dto.DateCreated = dateCreated;
      dto.DateDeleted = dateDeleted;
      // Name, notation and comment go out as plain LocalizableValue objects built from their
      // current Value strings.
      dto.Name = new Brarovo.Data.LocalizableValue(name.Value);
      dto.Notation = new Brarovo.Data.LocalizableValue(notation.Value);
      dto.Comment = new Brarovo.Data.LocalizableValue(comment.Value);
      // Sum and dates are copied as stored, while ConvertFrom passes them through
      // GetValueOrFakeDefault, so a round trip need not return the exact source values.
      dto.Sum = sum;
      dto.SystemType = systemType;

      return dto;
    }

    public void ConvertFrom(Brarovo.Data.PenaltyOrBonusType source, IDeserializationContext cache)
    {
      // Reads the shared persisted fields before the type-specific ones, mirroring the
      // CreatePersistedEntityWithCommonFields call in ConvertTo.
      ReadPersistedEntityFields(source);

      // The DTO's PenaltyOrBonus flag maps directly onto penalty, which TransactionType uses: true
      // gives PENALTY, false gives BONUS.
      penalty = source.PenaltyOrBonus;
      dateCreated = source.DateCreated.GetValueOrFakeDefault();
      dateDeleted = source.DateDeleted.GetValueOrFakeDefault();
      name = LocalizableString.FromLocalizableValue(source.Name);
      notation = LocalizableString.FromLocalizableValue(source.Notation);
      comment = LocalizableString.FromLocalizableValue(source.Comment);
      sum = source.Sum.GetValueOrFakeDefault();
      // systemType is marked IsRequired = false, so serialized data that omits it deserializes
      // with false.
      systemType = source.SystemType;
    }
  }
}
