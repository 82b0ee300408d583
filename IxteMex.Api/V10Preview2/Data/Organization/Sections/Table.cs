/*
 * Holds three serializable types that describe a restaurant section. Table records a numbered
 * table with its seating capacity and the section it belongs to. RestaurantSection records a
 * section's terminal group, kitchen colour, feature flags and its default order type and price
 * category. SectionSchema describes a drawing area of given size with lists of marks, images,
 * tables, rectangles and ellipses. Each type pairs GetObjectData with a private constructor that
 * reads the same keys. Because references are stored as objects, serializing a Table also carries
 * its section, and that section carries its defaults.
 */
extern alias IxteMexApiV10;
namespace IxteMex.Api.V10Preview2.Data.Organization.Sections {
    using IxteMexApiV10::IxteMex.Api;
  using System;
  using System.Runtime.Serialization;
  using System.Security.Permissions;
  using System.Collections.Generic;
  using IxteMexApiV10::IxteMex.Api.Data.Common;
  using Brarovo.Data;
  using System.Diagnostics.CodeAnalysis;
  // IxteMex.Api.Data.Organization.ITerminalsGroup
  using ITerminalsGroup = IxteMexApiV10::IxteMex.Api.Data.Organization.ITerminalsGroup;
  using System.Collections.Concurrent;
  // IxteMex.Api.Data.Organization.Sections.IRestaurantSection
  using IRestaurantSection = IxteMexApiV10::IxteMex.Api.Data.Organization.Sections.IRestaurantSection;
  // IxteMex.Api.Data.Orders.IPriceCategory
  using IPriceCategory = IxteMexApiV10::IxteMex.Api.Data.Orders.IPriceCategory;
  // IxteMex.Api.Data.Organization.IOrderType
  using IOrderType = IxteMexApiV10::IxteMex.Api.Data.Organization.IOrderType;
  // IxteMex.Api.Data.View.Color
  using Color = IxteMexApiV10::IxteMex.Api.Data.View.Color;
  // IxteMex.Api.Data.View.RestaurantSectionMark
  using RestaurantSectionMark = IxteMexApiV10::IxteMex.Api.Data.View.RestaurantSectionMark;
  // IxteMex.Api.Data.View.RestaurantSectionImage
  using RestaurantSectionImage = IxteMexApiV10::IxteMex.Api.Data.View.RestaurantSectionImage;
  // IxteMex.Api.Data.View.RestaurantSectionTable
  using RestaurantSectionTable = IxteMexApiV10::IxteMex.Api.Data.View.RestaurantSectionTable;
  // IxteMex.Api.Data.View.RestaurantSectionRectangle
  using RestaurantSectionRectangle = IxteMexApiV10::IxteMex.Api.Data.View.RestaurantSectionRectangle;
  // IxteMex.Api.Data.View.RestaurantSectionEllipse
  using RestaurantSectionEllipse = IxteMexApiV10::IxteMex.Api.Data.View.RestaurantSectionEllipse;
  // IxteMex.Api.Data.Orders.IOrder
  using IOrder = IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder;

  /// <summary>
  /// Table derives from Entity, which holds its identity; the explicit IEntity.Id member forwards
  /// that Guid so the V10 interface and the base class report the same value.
  /// </summary>
  [SuppressMessage("ReSharper", "LocalizableElement")]
  [global::System.SerializableAttribute()]
  internal sealed class Table : IxteMex.Api.Data.Entity, IxteMexApiV10::IxteMex.Api.Data.Organization.Sections.ITable, ISerializable {

    public Table(Guid id) : base(id) { }

    public int Number { get; set; }

    public string Name { get; set; }

    public int SeatingCapacity { get; set; }

    public bool IsActive { get; set; }

    public IRestaurantSection RestaurantSection { get; set; }

    /// <summary>
    /// Reads back each key GetObjectData writes, by name, so the order of the reads does not
    /// matter. A missing key makes GetValue throw. The section reference may be null if none was
    /// stored. Under graph-building formatters, the section object returned here may not yet be
    /// fully populated while this constructor runs, so its members should not be relied on inside
    /// it.
    /// </summary>
    Table(SerializationInfo info, StreamingContext context)
      : base((Guid) info.GetValue("Id", typeof(Guid))) {
      this.Number = (int)info.GetValue("Number", typeof(int));
      this.Name = (string)info.GetValue("Name", typeof(string));
      this.SeatingCapacity = (int)info.GetValue("SeatingCapacity", typeof(int));
      this.IsActive = (bool)info.GetValue("IsActive", typeof(bool));
      this.RestaurantSection = (IRestaurantSection)info.GetValue("RestaurantSection", typeof(IRestaurantSection));
    }

    [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
    public void GetObjectData(SerializationInfo info, StreamingContext context) {
      if (info == null) throw new System.ArgumentNullException("info");
      info.AddValue("Id", this.Id);
      info.AddValue("Number", this.Number);
      info.AddValue("Name", this.Name);
      info.AddValue("SeatingCapacity", this.SeatingCapacity);
      info.AddValue("IsActive", this.IsActive);
      // The section object itself goes into the graph, so a Table cannot be serialized unless the
      // object behind RestaurantSection can be too.
      info.AddValue("RestaurantSection", this.RestaurantSection);
    }

    /// <summary>
    /// Explicit implementation of the V10 IEntity.Id that forwards to the Guid held by the base
    /// Entity.
    /// </summary>
    Guid IxteMexApiV10::IxteMex.Api.Data.Common.IEntity.Id => base.Id;
  }

  /// <summary>
  /// RestaurantSection follows the same pattern as Table but carries more state. It has references
  /// to a terminal group, a default order type and a default price category, an optional kitchen
  /// colour and five on/off feature flags.
  /// </summary>
  [SuppressMessage("ReSharper", "LocalizableElement")]
  [SuppressMessage("ReSharper", "UseNameofExpression")]
  [global::System.SerializableAttribute()]
  internal sealed class RestaurantSection : IxteMex.Api.Data.Entity, IxteMexApiV10::IxteMex.Api.Data.Organization.Sections.IRestaurantSection, ISerializable {

    public RestaurantSection(Guid id) : base(id) { }

    public string Name { get; set; }

    public ITerminalsGroup TerminalsGroup { get; set; }

    public Color? KitchenColor { get; set; }

    public bool OrderItemCommentsEnabled { get; set; }

    public bool OrderItemsGroupingEnabled { get; set; }

    public bool KitchenCoursesEnabled { get; set; }

    public bool FiscalChequeBeforePaymentEnabled { get; set; }

    public bool PrintBillWithFiscalChequeBeforePaymentEnabled { get; set; }

    public IOrderType DefaultOrderType { get; set; }

    public IPriceCategory DefaultPriceCategory { get; set; }

    /// <summary>
    /// KitchenColor is read as Color?, so a section saved with no colour comes back as null instead
    /// of failing an unboxing cast. The five flags are plain bools, so their keys must be present
    /// with real values.
    /// </summary>
    RestaurantSection(SerializationInfo info, StreamingContext context)
      : base((Guid) info.GetValue("Id", typeof(Guid))) {
      this.Name = (string)info.GetValue("Name", typeof(string));
      this.TerminalsGroup = (ITerminalsGroup)info.GetValue("TerminalsGroup", typeof(ITerminalsGroup));
      this.KitchenColor = (Color?)info.GetValue("KitchenColor", typeof(Color?));
      this.OrderItemCommentsEnabled = (bool)info.GetValue("OrderItemCommentsEnabled", typeof(bool));
      this.OrderItemsGroupingEnabled = (bool)info.GetValue("OrderItemsGroupingEnabled", typeof(bool));
      this.KitchenCoursesEnabled = (bool)info.GetValue("KitchenCoursesEnabled", typeof(bool));
      this.FiscalChequeBeforePaymentEnabled = (bool)info.GetValue("FiscalChequeBeforePaymentEnabled", typeof(bool));
      this.PrintBillWithFiscalChequeBeforePaymentEnabled = (bool)info.GetValue("PrintBillWithFiscalChequeBeforePaymentEnabled", typeof(bool));
      // Both defaults are references to other objects that the formatter rebuilds. Each is null if
      // null was stored, and neither is looked up by Id here.
      this.DefaultOrderType = (IOrderType)info.GetValue("DefaultOrderType", typeof(IOrderType));
      this.DefaultPriceCategory = (IPriceCategory)info.GetValue("DefaultPriceCategory", typeof(IPriceCategory));
    }

    [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
    public void GetObjectData(SerializationInfo info, StreamingContext context) {
      if (info == null) throw new System.ArgumentNullException("info");
      info.AddValue("Id", this.Id);
      info.AddValue("Name", this.Name);
      info.AddValue("TerminalsGroup", this.TerminalsGroup);
      info.AddValue("KitchenColor", this.KitchenColor);
      info.AddValue("OrderItemCommentsEnabled", this.OrderItemCommentsEnabled);
      info.AddValue("OrderItemsGroupingEnabled", this.OrderItemsGroupingEnabled);
      info.AddValue("KitchenCoursesEnabled", this.KitchenCoursesEnabled);
      info.AddValue("FiscalChequeBeforePaymentEnabled", this.FiscalChequeBeforePaymentEnabled);
      info.AddValue("PrintBillWithFiscalChequeBeforePaymentEnabled", this.PrintBillWithFiscalChequeBeforePaymentEnabled);
      info.AddValue("DefaultOrderType", this.DefaultOrderType);
      // Every key written here must be read in the serialization constructor under the same name;
      // adding a property means adding it to both places.
      info.AddValue("DefaultPriceCategory", this.DefaultPriceCategory);
    }

    /// <summary>
    /// Explicit implementation of the V10 IEntity.Id that forwards to the Guid stored in the base
    /// Entity.
    /// </summary>
    Guid IxteMexApiV10::IxteMex.Api.Data.Common.IEntity.Id => base.Id;
  }

  /// <summary>
  /// SectionSchema is not an Entity: it has no Id and is built with a parameterless constructor.
  /// Callers then fill it through its setters. The element lists have internal setters, so only
  /// code in this assembly can replace them, while outside callers see read-only lists.
  /// </summary>
  [SuppressMessage("ReSharper", "LocalizableElement")]
  [global::System.SerializableAttribute()]
  internal sealed class SectionSchema : IxteMexApiV10::IxteMex.Api.Data.Organization.Sections.ISectionSchema, ISerializable {

    public SectionSchema() { }

    public int Width { get; set; }

    public int Height { get; set; }

    public IReadOnlyList<RestaurantSectionMark> MarkElements { get; internal set; }

    public IReadOnlyList<RestaurantSectionImage> ImageElements { get; internal set; }

    public IReadOnlyList<RestaurantSectionTable> TableElements { get; internal set; }

    public IReadOnlyList<RestaurantSectionRectangle> RectangleElements { get; internal set; }

    public IReadOnlyList<RestaurantSectionEllipse> EllipseElements { get; internal set; }

    public int Version { get; set; }

    /// <summary>
    /// No base call is needed because there is no identity. Every key, including Version, must be
    /// present in the stored data or GetValue throws.
    /// </summary>
    SectionSchema(SerializationInfo info, StreamingContext context) {
      this.Width = (int)info.GetValue("Width", typeof(int));
      this.Height = (int)info.GetValue("Height", typeof(int));
      this.MarkElements = (IReadOnlyList<RestaurantSectionMark>)info.GetValue("MarkElements", typeof(IReadOnlyList<RestaurantSectionMark>));
      this.ImageElements = (IReadOnlyList<RestaurantSectionImage>)info.GetValue("ImageElements", typeof(IReadOnlyList<RestaurantSectionImage>));
      this.TableElements = (IReadOnlyList<RestaurantSectionTable>)info.GetValue("TableElements", typeof(IReadOnlyList<RestaurantSectionTable>));
      this.RectangleElements = (IReadOnlyList<RestaurantSectionRectangle>)info.GetValue("RectangleElements", typeof(IReadOnlyList<RestaurantSectionRectangle>));
      this.EllipseElements = (IReadOnlyList<RestaurantSectionEllipse>)info.GetValue("EllipseElements", typeof(IReadOnlyList<RestaurantSectionEllipse>));
      this.Version = (int)info.GetValue("Version", typeof(int));
    }

    [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
    public void GetObjectData(SerializationInfo info, StreamingContext context) {
      if (info == null) throw new System.ArgumentNullException("info");
      info.AddValue("Width", this.Width);
      info.AddValue("Height", this.Height);
      // Each list goes in as the collection object behind the IReadOnlyList reference, so that
      // object's concrete type must itself be serializable. A null list is stored as null and read
      // back as null.
      info.AddValue("MarkElements", this.MarkElements);
      info.AddValue("ImageElements", this.ImageElements);
      info.AddValue("TableElements", this.TableElements);
      info.AddValue("RectangleElements", this.RectangleElements);
      info.AddValue("EllipseElements", this.EllipseElements);
      info.AddValue("Version", this.Version);
    }
  }
}
