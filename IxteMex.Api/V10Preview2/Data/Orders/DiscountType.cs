/*
 * Represents a discount type as a serializable entity with a name and nine flags for its state and
 * the ways it can be applied. The private constructor and GetObjectData must list the same eleven
 * keys, Id included. The order of the keys does not matter, because values are looked up by name.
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
  internal sealed class DiscountType : Entity, IDiscountType
  {
    public DiscountType(Guid id) : base(id)
    {
    }

    public string Name { get; set; }

    public bool Deleted { get; set; }

    public bool IsActive { get; set; }

    public bool IsAutomatic { get; set; }

    public bool CanApplyManually { get; set; }

    public bool CanApplyByCardNumber { get; set; }

    public bool DiscountByFlexibleSum { get; set; }

    public bool CanApplyByDiscountCard { get; set; }

    public bool CanApplySelectively { get; set; }

    public bool IsCardLoyalty { get; set; }

    private DiscountType(SerializationInfo info, StreamingContext context)
      : base((Guid)info.GetValue("Id", typeof(Guid)))
    {
      Name = (string)info.GetValue("Name", typeof(string));
      // Each flag is unboxed straight to bool. A flag added here without a matching AddValue, or
      // read from data written before the flag existed, makes GetValue throw instead of defaulting
      // to false.
      Deleted = (bool)info.GetValue("Deleted", typeof(bool));
      IsActive = (bool)info.GetValue("IsActive", typeof(bool));
      IsAutomatic = (bool)info.GetValue("IsAutomatic", typeof(bool));
      CanApplyManually = (bool)info.GetValue("CanApplyManually", typeof(bool));
      CanApplyByCardNumber = (bool)info.GetValue("CanApplyByCardNumber", typeof(bool));
      DiscountByFlexibleSum = (bool)info.GetValue("DiscountByFlexibleSum", typeof(bool));
      CanApplyByDiscountCard = (bool)info.GetValue("CanApplyByDiscountCard", typeof(bool));
      CanApplySelectively = (bool)info.GetValue("CanApplySelectively", typeof(bool));
      IsCardLoyalty = (bool)info.GetValue("IsCardLoyalty", typeof(bool));
    }

    [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      // info is checked first, so a null argument fails with ArgumentNullException rather than a
      // NullReferenceException on the first AddValue.
      if (info == null) throw new ArgumentNullException("info");
      info.AddValue("Id", Id);
      info.AddValue("Name", Name);
      info.AddValue("Deleted", Deleted);
      info.AddValue("IsActive", IsActive);
      info.AddValue("IsAutomatic", IsAutomatic);
      info.AddValue("CanApplyManually", CanApplyManually);
      info.AddValue("CanApplyByCardNumber", CanApplyByCardNumber);
      info.AddValue("DiscountByFlexibleSum", DiscountByFlexibleSum);
      info.AddValue("CanApplyByDiscountCard", CanApplyByDiscountCard);
      info.AddValue("CanApplySelectively", CanApplySelectively);
      info.AddValue("IsCardLoyalty", IsCardLoyalty);
    }

    [NotNull]
    Guid IEntity.Id
    {
      get { return Id; }
    }
  }
}
