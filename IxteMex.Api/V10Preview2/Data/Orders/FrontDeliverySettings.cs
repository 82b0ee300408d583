/*
 * Keeps optional courier and self-service delivery durations as a serializable entity, writing the
 * Id and both durations under matching keys.
 */
extern alias IxteMexApiV10;
using System;
using System.Security.Permissions;
using System.Runtime.Serialization;
using IxteMex.Api.Data;
using IxteMexApiV10::IxteMex.Api.Data;
using IxteMexApiV10::IxteMex.Api.Data.Common;
using IxteMexApiV10::IxteMex.Api.Data.Orders;
using Brarovo.Framework.Attributes.JetBrains;

namespace IxteMex.Api.V10Preview2.Data.Orders
{
    using IxteMexApiV10::IxteMex.Api;
  [Serializable]
  internal sealed class FrontDeliverySettings : Entity, IFrontDeliverySettings
  {
    public FrontDeliverySettings(Guid id) : base(id)
    {
    }

    public TimeSpan? CourierDeliveryDuration { get; set; }

    public TimeSpan? SelfServiceDeliveryDuration { get; set; }

    private FrontDeliverySettings(SerializationInfo info, StreamingContext context)
      : base((Guid)info.GetValue("Id", typeof(Guid)))
    {
      // Nullable durations round-trip as null when unset. For example, a
      // SelfServiceDeliveryDuration without a value is written as null and read back as an empty
      // TimeSpan?.
      CourierDeliveryDuration = (TimeSpan?) info.GetValue("CourierDeliveryDuration", typeof(TimeSpan?));
      SelfServiceDeliveryDuration = (TimeSpan?) info.GetValue("SelfServiceDeliveryDuration", typeof(TimeSpan?));
    }

    [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      if (info == null) throw new ArgumentNullException("info");
      info.AddValue("Id", Id);
      info.AddValue("CourierDeliveryDuration", CourierDeliveryDuration);
      info.AddValue("SelfServiceDeliveryDuration", SelfServiceDeliveryDuration);
    }

    [NotNull]
    Guid IEntity.Id
    {
      get { return Id; }
    }
  }
}
