/*
 * Represents the serializable state of a screen for editing the client of a delivery order, and
 * holds nothing but that order. Order is typed as IDeliveryOrder, while IScreenWithOrder.Order is
 * typed as the general IOrder. An explicit member therefore hands the same stored object out
 * through the wider type. GetObjectData and the private constructor round-trip the single Order
 * key.
 */
extern alias IxteMexApiV10;
namespace IxteMex.Api.V10Preview2.Data.Screens {
    using IxteMexApiV10::IxteMex.Api;
  using System;
  using System.Linq;
  using System.Runtime.Serialization;
  using System.Security.Permissions;
  using IxteMexApiV10::IxteMex.Api.Data.Common;
  using Brarovo.Data;
  using System.Diagnostics.CodeAnalysis;
  // IxteMex.Api.Data.Screens.IScreenWithOrder
  using IScreenWithOrder = IxteMexApiV10::IxteMex.Api.Data.Screens.IScreenWithOrder;
  // IxteMex.Api.Data.Screens.IScreen
  using IScreen = IxteMexApiV10::IxteMex.Api.Data.Screens.IScreen;
  // IxteMex.Api.Data.Orders.IOrder
  using IOrder = IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder;

  [SuppressMessage("ReSharper", "LocalizableElement")]
  [SuppressMessage("ReSharper", "UseNameofExpression")]
  [global::System.SerializableAttribute()]
  internal sealed class DeliveryClientEditScreen : IxteMexApiV10::IxteMex.Api.Data.Screens.IDeliveryClientEditScreen, ISerializable {

    /// <summary>
    /// Both views return the one stored field, so they always agree and are null together.
    /// </summary>
    IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder IScreenWithOrder.Order => this.Order;

    public DeliveryClientEditScreen()
    { }

    public IxteMexApiV10::IxteMex.Api.Data.Orders.IDeliveryOrder Order { get; set; }

    DeliveryClientEditScreen(SerializationInfo info, StreamingContext context)
    {
      // The value is requested as IDeliveryOrder, so stored data whose order does not implement
      // that interface cannot be read back.
      this.Order = (IxteMexApiV10::IxteMex.Api.Data.Orders.IDeliveryOrder)info.GetValue("Order", typeof(IxteMexApiV10::IxteMex.Api.Data.Orders.IDeliveryOrder));
    }

    [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
    public void GetObjectData(SerializationInfo info, StreamingContext context) {
      if (info == null) throw new System.ArgumentNullException("info");
      info.AddValue("Order", this.Order);
    }
  }
}
