/*
 * Holds a price category as a serializable entity with a name, a code and two flags, all written
 * and restored under matching keys.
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
  internal sealed class PriceCategory : Entity, IPriceCategory
  {
    public PriceCategory(Guid id) : base(id)
    {
    }

    public string Name { get; set; }

    public bool Deleted { get; set; }

    public string Code { get; set; }

    public bool CanApplyManually { get; set; }

    private PriceCategory(SerializationInfo info, StreamingContext context)
      : base((Guid)info.GetValue("Id", typeof(Guid)))
    {
      Name = (string)info.GetValue("Name", typeof(string));
      // The bool keys must exist, because GetValue throws on a missing key before any unboxing
      // could take place.
      Deleted = (bool)info.GetValue("Deleted", typeof(bool));
      Code = (string)info.GetValue("Code", typeof(string));
      CanApplyManually = (bool)info.GetValue("CanApplyManually", typeof(bool));
    }

    [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      // The null check makes a null info argument fail with ArgumentNullException before any
      // AddValue call.
      if (info == null) throw new ArgumentNullException("info");
      info.AddValue("Id", Id);
      info.AddValue("Name", Name);
      info.AddValue("Deleted", Deleted);
      info.AddValue("Code", Code);
      info.AddValue("CanApplyManually", CanApplyManually);
    }

    [NotNull]
    Guid IEntity.Id
    {
      get { return Id; }
    }
  }
}
