/*
 * Describes a discount as a data record holding its type, a selective-application flag and an
 * associated payment item. Custom ISerializable support stores each property under a key equal to
 * its own name.
 */
extern alias IxteMexApiV8;
using System;
using System.Runtime.Serialization;
using IxteMexApiV8::IxteMex.Api.Data.Orders;
using IxteMexApiV8::IxteMex.Api.Data.Payments;

namespace IxteMex.Api.V8.Data.Orders
{
  [Serializable]
  internal sealed class DiscountItem : IDiscountItem, ISerializable
  {
    public DiscountItem()
    {
    }

    public IDiscountType DiscountType { get; set; }

    public bool IsSelectivelyApplied { get; set; }

    public IPaymentItem DiscountPaymentItem { get; set; }

    #region Serialization support

    /// <summary>
    /// This deserialization constructor is reached only through the formatter. It reads the three
    /// keys written by GetObjectData, so renaming or dropping a key on one side stops the other
    /// side from finding it.
    /// </summary>
    private DiscountItem(SerializationInfo info, StreamingContext context)
    {
        DiscountType = (IDiscountType)info.GetValue("DiscountType", typeof(IDiscountType));
        IsSelectivelyApplied = (bool)info.GetValue("IsSelectivelyApplied", typeof(bool));
        DiscountPaymentItem = (IPaymentItem)info.GetValue("DiscountPaymentItem", typeof(IPaymentItem)); 
    }

    [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand,
      Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      if (info == null)
      {
        throw new ArgumentNullException("info");
      }

      info.AddValue("DiscountType", DiscountType);
      info.AddValue("IsSelectivelyApplied", IsSelectivelyApplied);
      info.AddValue("DiscountPaymentItem", DiscountPaymentItem);
    }

    #endregion
  }
}
