/*
 * Holds four independent boolean flags and an optional OuterEanCode string for an entity; no flag
 * depends on another and nothing validates them. It round-trips through .NET runtime
 * serialization, with GetObjectData writing Id and the five properties by name and the private
 * constructor reading the same keys.
 */
extern alias IxteMexApiV10;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV10::IxteMex.Api.Attributes.JetBrains;
using IxteMex.Api.Data;
using IxteMexApiV10::IxteMex.Api.Data;
using IxteMexApiV10::IxteMex.Api.Data.Device;

namespace IxteMex.Api.V10Preview2.Data.Device
{
    using IxteMexApiV10::IxteMex.Api;
  /// <summary>
  /// Номенклатурные коды товаров для ЕГАИС
  /// </summary>
  [Serializable]
  internal sealed class OuterEconomicActivityNomenclatureCode : Entity, IOuterEconomicActivityNomenclatureCode, ISerializable
  {
    /// <summary>
    /// All flags start false and OuterEanCode starts null, so a fresh instance reports
    /// AllowSkipMarkScan as false until it is set.
    /// </summary>
    public OuterEconomicActivityNomenclatureCode([NotNull] Guid id)
      : base(id)
    {
    }
    /// <inheritdoc />
    public bool IsMarked
    {
      get; set;
    }
    /// <inheritdoc />
    public bool AllowSkipMarkScan
    {
      get; set;
    }
    /// <inheritdoc />
    [CanBeNull]
    public string OuterEanCode
    {
      get; set;
    }
    /// <inheritdoc />
    public bool PermissiveMode
    {
      get; set;
    }
    /// <inheritdoc />
    public bool ByInstanceAccounting
    {
      get; set;
    }
    #region Serialization

    /// <summary>
    /// Id is read first for the base constructor. A null OuterEanCode is stored and read back as
    /// null, while every boolean entry must be present or GetValue throws a SerializationException.
    /// </summary>
    private OuterEconomicActivityNomenclatureCode([NotNull] SerializationInfo info, StreamingContext context)
      : base((Guid)info.GetValue("Id", typeof(Guid)))
    {
      IsMarked = (bool)info.GetValue("IsMarked", typeof(bool));
      AllowSkipMarkScan = (bool)info.GetValue("AllowSkipMarkScan", typeof(bool));
      OuterEanCode = (string)info.GetValue("OuterEanCode", typeof(string));
      PermissiveMode = (bool)info.GetValue("PermissiveMode", typeof(bool));
      ByInstanceAccounting = (bool)info.GetValue("ByInstanceAccounting", typeof(bool));
    }
    [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
    public void GetObjectData([NotNull] SerializationInfo info, StreamingContext context)
    {
      if (info == null)
      {
        throw new ArgumentNullException(nameof(info));
      }

      info.AddValue("Id", Id);
      info.AddValue("IsMarked", IsMarked);
      info.AddValue("AllowSkipMarkScan", AllowSkipMarkScan);
      info.AddValue("OuterEanCode", OuterEanCode);
      info.AddValue("PermissiveMode", PermissiveMode);
      info.AddValue("ByInstanceAccounting", ByInstanceAccounting);
    }

    #endregion
  }
}
