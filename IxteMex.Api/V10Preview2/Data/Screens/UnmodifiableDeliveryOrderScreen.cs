/*
 * Represents the serializable state of a screen that shows a delivery order that cannot be
 * modified, and holds only that delivery order. The order is stored as IDeliveryOrder and handed
 * out as the general IOrder through an explicit IScreenWithOrder member. One Order key is written
 * by GetObjectData and read back by the private constructor.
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
  internal sealed class UnmodifiableDeliveryOrderScreen : IxteMexApiV10::IxteMex.Api.Data.Screens.IUnmodifiableDeliveryOrderScreen, ISerializable {

    /// <summary>
    /// Both views return the one stored field, so they always agree and are null together.
    /// </summary>
    IOrder IxteMexApiV10::IxteMex.Api.Data.Screens.IScreenWithOrder.Order => this.Order;

    public UnmodifiableDeliveryOrderScreen()
    { }

    public IxteMexApiV10::IxteMex.Api.Data.Orders.IDeliveryOrder Order { get; set; }

    UnmodifiableDeliveryOrderScreen(SerializationInfo info, StreamingContext context)
    {
      // Requests the value as IDeliveryOrder, so stored data holding an order that lacks that
      // interface cannot be restored here.
      this.Order = (IxteMexApiV10::IxteMex.Api.Data.Orders.IDeliveryOrder)info.GetValue("Order", typeof(IxteMexApiV10::IxteMex.Api.Data.Orders.IDeliveryOrder));
    }

    [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
    public void GetObjectData(SerializationInfo info, StreamingContext context) {
      if (info == null) throw new System.ArgumentNullException("info");
      info.AddValue("Order", this.Order);
    }
  }
}
