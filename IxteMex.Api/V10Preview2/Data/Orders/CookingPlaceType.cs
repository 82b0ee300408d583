/*
 * Describes a cooking place type as a serializable entity. The Id goes to the Entity base, and
 * Name plus two optional cooking times are written and restored under matching keys.
 */
extern alias IxteMexApiV10;
using System;
using System.Security.Permissions;
using System.Runtime.Serialization;
using IxteMex.Api.Data;
using IxteMexApiV10::IxteMex.Api.Data;
using IxteMexApiV10::IxteMex.Api.Data.Common;
using IxteMexApiV10::IxteMex.Api.Data.Orders;
using IxteMexApiV10::IxteMex.Api.Data.Security;
using Brarovo.Framework.Attributes.JetBrains;

namespace IxteMex.Api.V10Preview2.Data.Orders
{
    using IxteMexApiV10::IxteMex.Api;
  [Serializable]
  internal sealed class CookingPlaceType : Entity, ICookingPlaceType
  {
    public CookingPlaceType(Guid id) : base(id)
    {

    }

    public string Name { get; set; }

    public TimeSpan? CookingTimeNormal { get; set; }

    public TimeSpan? CookingTimePeak { get; set; }

    private CookingPlaceType(SerializationInfo info, StreamingContext context)
      : base((Guid)info.GetValue("Id", typeof(Guid)))
    {
      Name = (string) info.GetValue("Name", typeof(string));
      // A null time is stored as null, so GetValue returns null and the cast gives an empty
      // TimeSpan?; for example, an unset CookingTimePeak stays unset after a round trip.
      CookingTimeNormal = (TimeSpan?) info.GetValue("CookingTimeNormal", typeof(TimeSpan?));
      CookingTimePeak = (TimeSpan?) info.GetValue("CookingTimePeak", typeof(TimeSpan?));
    }

    [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      if (info == null) throw new ArgumentNullException("info");
      info.AddValue("Id", Id);
      info.AddValue("Name", Name);
      info.AddValue("CookingTimeNormal", CookingTimeNormal);
      info.AddValue("CookingTimePeak", CookingTimePeak);
    }

    [NotNull]
    Guid IEntity.Id
    {
      get { return Id; }
    }
  }
}
