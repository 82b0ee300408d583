/*
 * Represents the serializable state of a screen for editing a delivery order, and holds only that
 * delivery order. The order is kept as IDeliveryOrder and also handed out as the general IOrder
 * through an explicit IScreenWithOrder member. Serialization writes and reads a single Order key,
 * with no other state to restore.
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
  internal sealed class DeliveryOrderEditScreen : IxteMexApiV10::IxteMex.Api.Data.Screens.IDeliveryOrderEditScreen, ISerializable {

    /// <summary>
    /// Returns the same delivery order as the public property, viewed as IOrder; there is no second
    /// field, so the two views cannot diverge.
    /// </summary>
    IOrder IxteMexApiV10::IxteMex.Api.Data.Screens.IScreenWithOrder.Order => this.Order;

    public DeliveryOrderEditScreen()
    { }

    public IxteMexApiV10::IxteMex.Api.Data.Orders.IDeliveryOrder Order { get; set; }

    DeliveryOrderEditScreen(SerializationInfo info, StreamingContext context)
    {
      // Requests the value as IDeliveryOrder; an order that does not implement that interface
      // makes this read fail.
      this.Order = (IxteMexApiV10::IxteMex.Api.Data.Orders.IDeliveryOrder)info.GetValue("Order", typeof(IxteMexApiV10::IxteMex.Api.Data.Orders.IDeliveryOrder));
    }

    [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
    public void GetObjectData(SerializationInfo info, StreamingContext context) {
      if (info == null) throw new System.ArgumentNullException("info");
      info.AddValue("Order", this.Order);
    }
  }
}
