/*
 * Bundles kitchen and courier workload lists with a peak-time flag for one delivery terminal,
 * serializing each value under its own key.
 */
extern alias IxteMexApiV10;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV10::IxteMex.Api.Data.Orders;
using Brarovo.Framework.Attributes.JetBrains;

namespace IxteMex.Api.V10Preview2.Data.Orders
{
    using IxteMexApiV10::IxteMex.Api;
  [Serializable]
  internal sealed class DeliveryTerminalWorkload : IDeliveryTerminalWorkload
  {
    public DeliveryTerminalWorkload() { }

    /// <summary>
    /// The setter is internal, so only this assembly fills the lists and outside callers can only
    /// read them.
    /// </summary>
    public IReadOnlyList<IKitchenWorkload> KitchenWorkload { get; internal set; }

    public IReadOnlyList<ICourierWorkload> CourierWorkload { get; internal set; }

    public bool IsTimePeak { get; set; }

    private DeliveryTerminalWorkload(SerializationInfo info, StreamingContext context)
    {
      // Each list is restored as the object that was written, elements included, so every element
      // type must be serializable. A null list comes back null.
      KitchenWorkload = (IReadOnlyList<IKitchenWorkload>)info.GetValue("KitchenWorkload", typeof(IReadOnlyList<IKitchenWorkload>));
      CourierWorkload = (IReadOnlyList<ICourierWorkload>)info.GetValue("CourierWorkload", typeof(IReadOnlyList<ICourierWorkload>));
      IsTimePeak = (bool)info.GetValue("IsTimePeak", typeof(bool));
    }

    [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      if (info == null) throw new ArgumentNullException("info");
      info.AddValue("KitchenWorkload", KitchenWorkload);
      info.AddValue("CourierWorkload", CourierWorkload);
      info.AddValue("IsTimePeak", IsTimePeak);
    }
  }
}
