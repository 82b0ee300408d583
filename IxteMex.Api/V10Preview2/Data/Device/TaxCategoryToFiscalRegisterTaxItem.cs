/*
 * Maps an optional tax category id and a percent to a string tax id and has no Id of its own. It
 * round-trips through .NET runtime serialization as three named entries, written by GetObjectData
 * and read back by the private constructor.
 */
extern alias IxteMexApiV10;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV10::IxteMex.Api.Attributes.JetBrains;
using IxteMexApiV10::IxteMex.Api.Data.Device;
using IxteMexApiV10::IxteMex.Api.Data.Taxes;

namespace IxteMex.Api.V10Preview2.Data.Device
{
    using IxteMexApiV10::IxteMex.Api;
  /// <summary>
  /// Сопостовление ставки налога и ставки на РО
  /// </summary>
  [Serializable]
  internal sealed class TaxCategoryToFiscalRegisterTaxItem : ITaxCategoryToFiscalRegisterTaxItem, ISerializable
  {
    public TaxCategoryToFiscalRegisterTaxItem()
    {
    }
    /// <inheritdoc />
    public Guid? TaxCategoryId
    {
      get;
      set;
    }
    /// <inheritdoc />
    public decimal TaxPercent
    {
      get;
      set;
    }
    /// <inheritdoc />
    public string TaxId
    {
      get;
      set;
    }
    #region Serialization

    private TaxCategoryToFiscalRegisterTaxItem([NotNull] SerializationInfo info, StreamingContext context)
    {
      // A missing category is written as null and read back as null through the Guid? cast.
      TaxCategoryId = (Guid?)info.GetValue("TaxCategoryId", typeof(Guid?));
      // No range check is made on the percent, so a negative value or one above 100 round-trips
      // exactly as given.
      TaxPercent = (decimal)info.GetValue("TaxPercent", typeof(decimal));
      TaxId = (string)info.GetValue("TaxId", typeof(string));
    }
    [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
    public void GetObjectData([NotNull] SerializationInfo info, StreamingContext context)
    {
      if (info == null)
      {
        throw new ArgumentNullException(nameof(info));
      }
      info.AddValue("TaxCategoryId", TaxCategoryId);
      info.AddValue("TaxPercent", TaxPercent);
      info.AddValue("TaxId", TaxId);
    }
    #endregion
  }
}
