namespace IxteMex.Api.V10Preview2.Data.Screens {
  using System;
  using System.Linq;
  using System.Runtime.Serialization;
  using System.Security.Permissions;
  using IxteMex.Api.Data.Common;
  using Brarovo.Data;
  using System.Diagnostics.CodeAnalysis;
  // IxteMex.Api.Data.Screens.IScreen
  using IScreen = IxteMex.Api.Data.Screens.IScreen;
  // IxteMex.Api.Data.Screens.IScreenWithOrder
  using IScreenWithOrder = IxteMex.Api.Data.Screens.IScreenWithOrder;
  // IxteMex.Api.Data.Orders.IOrder
  using IOrder = IxteMex.Api.Data.Orders.IOrder;

  /// <summary>
  /// Payment screen state: the order being paid and how the payment is split. Unlike the delivery
  /// screens it holds a plain IOrder, so any order kind round-trips.
  /// </summary>
  [SuppressMessage("ReSharper", "LocalizableElement")]
  [SuppressMessage("ReSharper", "UseNameofExpression")]
  [global::System.SerializableAttribute()]
  internal sealed class OrderPayScreen : IxteMex.Api.Data.Screens.IOrderPayScreen, ISerializable {

    public OrderPayScreen()
    { }

    public IxteMex.Api.Data.Payments.PaymentSplitMode PaymentSplitMode { get; set; }

    public IxteMex.Api.Data.Orders.IOrder Order { get; set; }

    /// <summary>
    /// The two keys, PaymentSplitMode and Order, must match GetObjectData. The enum is read back by
    /// its own type, so the cast keeps the split mode that was written.
    /// </summary>
    OrderPayScreen(SerializationInfo info, StreamingContext context)
    {
      this.PaymentSplitMode = (IxteMex.Api.Data.Payments.PaymentSplitMode)info.GetValue("PaymentSplitMode", typeof(IxteMex.Api.Data.Payments.PaymentSplitMode));
      this.Order = (IxteMex.Api.Data.Orders.IOrder)info.GetValue("Order", typeof(IxteMex.Api.Data.Orders.IOrder));
    }

    [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
    public void GetObjectData(SerializationInfo info, StreamingContext context) {
      if (info == null) throw new System.ArgumentNullException("info");
      info.AddValue("PaymentSplitMode", this.PaymentSplitMode);
      info.AddValue("Order", this.Order);
    }
  }
}
