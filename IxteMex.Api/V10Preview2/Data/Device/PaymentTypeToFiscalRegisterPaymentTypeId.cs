/*
 * Pairs a payment type with a string identifier and a default-non-cash flag; the cash register
 * settings hold a list of this interface type. It is not an Entity, so it has no Id, and its
 * serialized form holds only three entries, written by GetObjectData and read back by the private
 * constructor under the same keys.
 */
extern alias IxteMexApiV10;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV10::IxteMex.Api.Attributes.JetBrains;
using IxteMexApiV10::IxteMex.Api.Data.Device;
using IxteMexApiV10::IxteMex.Api.Data.Payments;

namespace IxteMex.Api.V10Preview2.Data.Device
{
    using IxteMexApiV10::IxteMex.Api;
  /// <inheritdoc />
  [Serializable]
  internal sealed class PaymentTypeToFiscalRegisterPaymentTypeId : IPaymentTypeToFiscalRegisterPaymentTypeId, ISerializable
  {
    public PaymentTypeToFiscalRegisterPaymentTypeId()
    {
    }
    /// <inheritdoc />
    public IPaymentType PaymentType
    {
      get; set;
    }
    /// <inheritdoc />
    public string FiscalRegisterPaymentTypeId
    {
      get; set;
    }
    /// <inheritdoc />
    public bool IsDefaultNonCash
    {
      get; set;
    }
    #region Serialization

    private PaymentTypeToFiscalRegisterPaymentTypeId([NotNull] SerializationInfo info, StreamingContext context)
    {
      // The payment type is stored as a whole object, so it is rebuilt from the same stream as
      // this mapping rather than looked up again on reading.
      PaymentType = (IPaymentType)info.GetValue("PaymentType", typeof(IPaymentType));
      FiscalRegisterPaymentTypeId = (string)info.GetValue("FiscalRegisterPaymentTypeId", typeof(string));
      IsDefaultNonCash = (bool)info.GetValue("IsDefaultNonCash", typeof(bool));
    }
    [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
    public void GetObjectData([NotNull] SerializationInfo info, StreamingContext context)
    {
      if (info == null)
      {
        throw new ArgumentNullException(nameof(info));
      }
      info.AddValue("PaymentType", PaymentType);
      info.AddValue("FiscalRegisterPaymentTypeId", FiscalRegisterPaymentTypeId);
      info.AddValue("IsDefaultNonCash", IsDefaultNonCash);
    }
    #endregion
  }
}
