/*
 * Pairs a courier with a delivery count in a serializable object that writes and restores both
 * values by key name.
 */
extern alias IxteMexApiV10;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Brarovo.Framework.Attributes.JetBrains;
using IxteMexApiV10::IxteMex.Api.Data;
using IxteMexApiV10::IxteMex.Api.Data.Common;
using IxteMexApiV10::IxteMex.Api.Data.Orders;
using IxteMexApiV10::IxteMex.Api.Data.Security;

namespace IxteMex.Api.V10Preview2.Data.Orders
{
    using IxteMexApiV10::IxteMex.Api;
  [Serializable]
  internal sealed class CourierWorkload : ICourierWorkload
  {
    public CourierWorkload() { }

    public IUser Courier { get; set; }

    public int DeliveriesCount { get; set; }

    private CourierWorkload(SerializationInfo info, StreamingContext context)
    {
      // The courier is stored as whatever object backs IUser, so that object's runtime type must
      // itself be serializable for the round trip to work.
      Courier = (IUser)info.GetValue("Courier", typeof(IUser));
      // Unboxes the stored int. The key must exist, or GetValue throws.
      DeliveriesCount = (int)info.GetValue("DeliveriesCount", typeof(int));
    }

    [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      if (info == null) throw new ArgumentNullException("info");
      info.AddValue("Courier", Courier);
      info.AddValue("DeliveriesCount", DeliveriesCount);
    }
  }
}
