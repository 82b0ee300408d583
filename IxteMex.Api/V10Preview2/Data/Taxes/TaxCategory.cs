/*
 * Mutable tax category entity with a name, a VatPercent decimal and an IsCalculated flag; none of
 * them is validated or derived from the others. It round-trips through .NET runtime serialization:
 * GetObjectData writes Id and the three properties under their names, and the private constructor
 * reads the same keys back.
 */
extern alias IxteMexApiV10;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV10::IxteMex.Api.Attributes.JetBrains;
using IxteMex.Api.Data;
using IxteMexApiV10::IxteMex.Api.Data;
using IxteMexApiV10::IxteMex.Api.Data.Taxes;

namespace IxteMex.Api.V10Preview2.Data.Taxes
{
    using IxteMexApiV10::IxteMex.Api;
  /// <summary>
  /// Категория налога.
  /// </summary>
  [Serializable]
  internal sealed class TaxCategory : Entity, ITaxCategory, ISerializable
  {
    public TaxCategory([NotNull] Guid id)
      : base(id)
    {
    }
    /// <inheritdoc />
    public string Name
    {
      get; set;
    }
    /// <inheritdoc />
    public decimal VatPercent
    {
      get; set;
    }
    /// <inheritdoc />
    public bool IsCalculated
    {
      get; set;
    }
    #region Serialization

    /// <summary>
    /// Id is read first for the base constructor. VatPercent is restored as the decimal that was
    /// written, so a percent of 20 comes back as 20, with no range check.
    /// </summary>
    private TaxCategory([NotNull] SerializationInfo info, StreamingContext context)
      : base((Guid)info.GetValue("Id", typeof(Guid)))
    {
      Name = (string)info.GetValue("Name", typeof(string));
      VatPercent = (decimal)info.GetValue("VatPercent", typeof(decimal));
      IsCalculated = (bool)info.GetValue("IsCalculated", typeof(bool));
    }

    [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
    public void GetObjectData([NotNull] SerializationInfo info, StreamingContext context)
    {
      if (info == null)
      {
        throw new ArgumentNullException(nameof(info));
      }
      info.AddValue("Id", Id);
      info.AddValue("Name", Name);
      info.AddValue("VatPercent", VatPercent);
      info.AddValue("IsCalculated", IsCalculated);
    }

    #endregion
  }
}
