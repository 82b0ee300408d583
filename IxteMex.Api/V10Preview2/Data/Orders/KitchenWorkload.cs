/*
 * Describes the load on one cooking place type as a serializable object. The type, a workload in
 * minutes and a cook count are written and read back by key.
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
  internal sealed class KitchenWorkload : IKitchenWorkload
  {
    public KitchenWorkload() { }

    public ICookingPlaceType CookingPlaceType { get; set; }

    public int KitchenWorkloadInMinutes { get; set; }

    public int CookCount { get; set; }

    private KitchenWorkload(SerializationInfo info, StreamingContext context)
    {
      // The cooking place type is rebuilt from its own serialized data. When it is the
      // CookingPlaceType class here, its private constructor restores Id, Name and both times.
      CookingPlaceType = (ICookingPlaceType)info.GetValue("CookingPlaceType", typeof(ICookingPlaceType));
      // Both counts are unboxed from int and must be present in the stream.
      KitchenWorkloadInMinutes = (int)info.GetValue("KitchenWorkloadInMinutes", typeof(int));
      CookCount = (int)info.GetValue("CookCount", typeof(int));
    }

    [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      if (info == null) throw new ArgumentNullException("info");
      info.AddValue("CookingPlaceType", CookingPlaceType);
      info.AddValue("KitchenWorkloadInMinutes", KitchenWorkloadInMinutes);
      info.AddValue("CookCount", CookCount);
    }
  }
}
