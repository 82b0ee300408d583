/*
 * Represents the serializable state of a payment screen: the order being paid and the mode used to
 * split its payment. Unlike the delivery screens, Order is declared as the general IOrder, so any
 * kind of order can be held and no explicit bridging member appears here. GetObjectData writes
 * PaymentSplitMode and then Order, and the private constructor reads both back by key.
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
  // IxteMex.Api.Data.Screens.IScreen
  using IScreen = IxteMexApiV10::IxteMex.Api.Data.Screens.IScreen;
  // IxteMex.Api.Data.Screens.IScreenWithOrder
  using IScreenWithOrder = IxteMexApiV10::IxteMex.Api.Data.Screens.IScreenWithOrder;
  // IxteMex.Api.Data.Orders.IOrder
  using IOrder = IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder;

  [SuppressMessage("ReSharper", "LocalizableElement")]
  [SuppressMessage("ReSharper", "UseNameofExpression")]
  [global::System.SerializableAttribute()]
  internal sealed class OrderPayScreen : IxteMexApiV10::IxteMex.Api.Data.Screens.IOrderPayScreen, ISerializable {

    public OrderPayScreen()
    { }

    public IxteMexApiV10::IxteMex.Api.Data.Payments.PaymentSplitMode PaymentSplitMode { get; set; }

    public IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder Order { get; set; }

    OrderPayScreen(SerializationInfo info, StreamingContext context)
    {
      // PaymentSplitMode is a value type, so a missing key throws rather than leaving the default.
      // The order of reads is irrelevant because lookup is by name.
      this.PaymentSplitMode = (IxteMexApiV10::IxteMex.Api.Data.Payments.PaymentSplitMode)info.GetValue("PaymentSplitMode", typeof(IxteMexApiV10::IxteMex.Api.Data.Payments.PaymentSplitMode));
      this.Order = (IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder)info.GetValue("Order", typeof(IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder));
    }

    [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
    public void GetObjectData(SerializationInfo info, StreamingContext context) {
      if (info == null) throw new System.ArgumentNullException("info");
      info.AddValue("PaymentSplitMode", this.PaymentSplitMode);
      // The order object itself is stored in the graph, so the object behind Order must be
      // serializable.
      info.AddValue("Order", this.Order);
    }
  }
}
