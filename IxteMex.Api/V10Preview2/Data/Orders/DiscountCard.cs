/*
 * Holds a discount card as a serializable entity. The owner name, card number, linked discount
 * type and price category travel with the Id under matching keys.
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
  internal sealed class DiscountCard : Entity, IDiscountCard
  {
    public DiscountCard(Guid id) : base(id)
    {

    }

    public string OwnerName { get; set; }

    public IDiscountType DiscountType { get; set; }

    public IPriceCategory PriceCategory { get; set; }

    public string CardNumber { get; set; }

    private DiscountCard(SerializationInfo info, StreamingContext context)
      : base((Guid)info.GetValue("Id", typeof(Guid)))
    {
      OwnerName = (string) info.GetValue("OwnerName", typeof(string));
      // Nested objects are rebuilt from their own serialized data. When they are the DiscountType
      // and PriceCategory types here, their private constructors restore them.
      DiscountType = (IDiscountType) info.GetValue("DiscountType", typeof(IDiscountType));
      PriceCategory = (IPriceCategory) info.GetValue("PriceCategory", typeof(IPriceCategory));
      CardNumber = (string) info.GetValue("CardNumber", typeof(string));
    }

    [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      if (info == null) throw new ArgumentNullException("info");
      info.AddValue("Id", Id);
      info.AddValue("OwnerName", OwnerName);
      // Writing an interface-typed value stores its runtime object, so that object's type must be
      // serializable.
      info.AddValue("DiscountType", DiscountType);
      info.AddValue("PriceCategory", PriceCategory);
      info.AddValue("CardNumber", CardNumber);
    }

    [NotNull]
    Guid IEntity.Id
    {
      get { return Id; }
    }
  }
}
