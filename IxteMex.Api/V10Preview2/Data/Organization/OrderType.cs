/*
 * Defines a serializable order-type record: a name, the service type it belongs to, whether it is
 * the default for that service type, and whether it is active. It exposes these through the
 * IOrderType interface from the assembly reached by the IxteMexApiV10 extern alias. GetObjectData
 * writes each property under a string key. The private constructor reads the same keys back,
 * passing Id to the base Entity constructor before it assigns the other properties.
 */
extern alias IxteMexApiV10;
namespace IxteMex.Api.V10Preview2.Data.Organization {
    using IxteMexApiV10::IxteMex.Api;
  using System;
  using System.Runtime.Serialization;
  using System.Security.Permissions;
  using IxteMexApiV10::IxteMex.Api.Data.Common;
  using Brarovo.Data;
  using System.Diagnostics.CodeAnalysis;
  // IxteMex.Api.Data.Organization.OrderServiceTypes
  using OrderServiceTypes = IxteMexApiV10::IxteMex.Api.Data.Organization.OrderServiceTypes;
  using System.Collections.Concurrent;

  [SuppressMessage("ReSharper", "LocalizableElement")]
  [global::System.SerializableAttribute()]
  internal sealed class OrderType : IxteMex.Api.Data.Entity, IxteMexApiV10::IxteMex.Api.Data.Organization.IOrderType, ISerializable {

    public OrderType(Guid id) : base(id) { }

    public string Name { get; set; }

    public OrderServiceTypes OrderServiceType { get; set; }

    public bool IsDefaultForServiceType { get; set; }

    public bool IsActive { get; set; }

    /// <summary>
    /// Keys must match those written in GetObjectData. GetValue throws when a key is absent, so
    /// stored data lacking any of the five keys cannot be read back.
    /// </summary>
    OrderType(SerializationInfo info, StreamingContext context)
      : base((Guid) info.GetValue("Id", typeof(Guid))) {
      this.Name = (string)info.GetValue("Name", typeof(string));
      this.OrderServiceType = (OrderServiceTypes)info.GetValue("OrderServiceType", typeof(OrderServiceTypes));
      this.IsDefaultForServiceType = (bool)info.GetValue("IsDefaultForServiceType", typeof(bool));
      this.IsActive = (bool)info.GetValue("IsActive", typeof(bool));
    }

    [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
    public void GetObjectData(SerializationInfo info, StreamingContext context) {
      if (info == null) throw new System.ArgumentNullException("info");
      info.AddValue("Id", this.Id);
      info.AddValue("Name", this.Name);
      info.AddValue("OrderServiceType", this.OrderServiceType);
      info.AddValue("IsDefaultForServiceType", this.IsDefaultForServiceType);
      info.AddValue("IsActive", this.IsActive);
    }

    Guid IxteMexApiV10::IxteMex.Api.Data.Common.IEntity.Id => base.Id;
  }
}
