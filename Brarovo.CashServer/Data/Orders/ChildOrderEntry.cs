/*
 * Holds one immutable child position of an order, with its amount, dish, fixed price and tax
 * figures, event and document ids, commodity mark and identifier codes. Every field is readonly
 * and is set once by the protected constructor. Subclasses such as ChoiceBindingEntry call that
 * constructor and add their own data on top. Identity rests on the Id passed to the Entity base:
 * equality and hash code use only it, so two entries with the same Id match even if their amounts
 * or dishes differ.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Data.Entities.CashServerEntities;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data.Orders
{
  [CashServerDataClass]
  public abstract class ChildOrderEntry: Entity, IChildOrderEntry
  {
    /// <summary>
    /// Quantity of the dish, kept as a decimal; the constructor accepts any value, including zero
    /// or a negative number.
    /// </summary>
    private readonly decimal amount;

    // UpgradableTypeAttribute специально не добавлен, так как сущность никогда не добавляется в БД.
    [DefaultType(typeof(Product))] private readonly IProduct dish;

    private readonly string dishCustomName;
    /// <summary>
    /// The nullable price, sum and flag fields here keep null when no value was supplied; the
    /// constructor stores them as passed, with no check.
    /// </summary>
    private readonly decimal? fixedPrice;
    private readonly decimal? confirmedResultSum;
    private readonly decimal? predefinedPrice;
    private readonly VatData fixedVat;
    private readonly bool? fixedIncludeNdsInDishPrice;
    private readonly decimal? fixedVatSum;
    private readonly decimal? fixedAllTaxesSum;

    // UpgradableTypeAttribute специально не добавлен, так как сущность никогда не добавляется в БД.
    [DefaultType(typeof(OrderEntryLocalTax))] private readonly IOrderEntryLocalTax fixedLocalTaxes;

    private readonly Guid itemSaleEventId;

    // UpgradableTypeAttribute специально не добавлен, так как сущность никогда не добавляется в БД.
    [DefaultType(typeof(ProductCategory))] private readonly IProductCategory category;

    private readonly Guid? priceListDocumentId;

    /// <summary>
    /// Guid.Empty is this field's default value, which is the case its serialization attribute
    /// refers to.
    /// </summary>
    [DontSerializeIfDefaultValue] private readonly Guid releasedProductId;
    private readonly ICommodityMarkInfo commodityMark;

    /// <summary>
    /// A nested list kept as the same reference the constructor received; it is neither copied nor
    /// checked for null.
    /// </summary>
    private readonly IReadOnlyList<IReadOnlyList<OrderItemIdentifierCode>> codes;

    public override int GetHashCode()
    {
      // Uses only Id, consistent with Equals, so changing any other data would not change the
      // hash.
      return Id.GetHashCode();
    }

    /// <summary>
    /// Accepts any IEntity, not only child entries, and compares Id alone; e.g. an entry and an
    /// entity of another type sharing one Guid are equal. A null or non-entity argument gives
    /// false.
    /// </summary>
    public override bool Equals(object obj)
    {
      var eo = obj as IEntity;
      if (eo != null)
      {
        return Id.Equals(eo.Id);
      }
      return false;
    }

    public decimal Amount
    {
      get { return amount;  }
    }

    public IProduct Dish
    {
      get { return dish; }
    }

    public string DishCustomName
    {
      get { return dishCustomName; }
    }

    public decimal? FixedPrice
    {
      get { return fixedPrice; }
    }

    public decimal? ConfirmedResultSum
    {
      get { return confirmedResultSum; }
    }

    public decimal? PredefinedPrice
    {
      get { return predefinedPrice; }
    }

    public VatData FixedVat
    {
      get { return fixedVat; }
    }

    public bool? FixedIncludeNdsInDishPrice
    {
      get { return fixedIncludeNdsInDishPrice; }
    }

    public decimal? FixedVatSum
    {
      get { return fixedVatSum; }
    }

    public decimal? FixedAllTaxesSum
    {
      get { return fixedAllTaxesSum; }
    }        

    public IOrderEntryLocalTax FixedLocalTaxes
    {
      get { return fixedLocalTaxes; }
    }

    public Guid ItemSaleEventId
    {
      get { return itemSaleEventId; }
    }    

    public IProductCategory Category
    {
      get { return category; }
    }        

    public Guid? PriceListDocumentId
    {
      get { return priceListDocumentId; }
    }

    public Guid ReleasedProductId
    {
      get { return releasedProductId; }
    }

    public ICommodityMarkInfo CommodityMark
    {
      get { return commodityMark; }
    }        

    public IReadOnlyList<IReadOnlyList<OrderItemIdentifierCode>> Codes
    {
      get { return codes; }
    }

    /// <summary>
    /// Leaves every field at its default, so Dish is null here, although the full constructor
    /// rejects a null dish.
    /// </summary>
    protected ChildOrderEntry()
    {
    }

    protected ChildOrderEntry(Guid id, decimal amount, IProduct dish, string dishCustomName, decimal? fixedPrice,
      decimal? confirmedResultSum, decimal? predefinedPrice, VatData fixedVat, bool? fixedIncludeNdsInDishPrice,
      decimal? fixedVatSum, decimal? fixedAllTaxesSum, IOrderEntryLocalTax fixedLocalTaxes, Guid itemSaleEventId,
      IProductCategory category, Guid? priceListDocumentId,
      Guid releasedProductId, ICommodityMarkInfo commodityMark, IReadOnlyList<IReadOnlyList<OrderItemIdentifierCode>> codes)
      : base(id)
    {
      // Dish is the only argument checked; all other references and nullable values may be null.
      if (dish == null)
        throw new ArgumentNullException("dish");
      
      this.amount = amount;
      this.dish = dish;
      this.dishCustomName = dishCustomName;
      this.fixedPrice = fixedPrice;
      this.confirmedResultSum = confirmedResultSum;
      this.predefinedPrice = predefinedPrice;
      this.fixedVat = fixedVat;
      this.fixedIncludeNdsInDishPrice = fixedIncludeNdsInDishPrice;
      this.fixedVatSum = fixedVatSum;
      this.fixedAllTaxesSum = fixedAllTaxesSum;
      this.fixedLocalTaxes = fixedLocalTaxes;
      this.itemSaleEventId = itemSaleEventId;
      this.category = category;
      this.priceListDocumentId = priceListDocumentId;        
      this.releasedProductId = releasedProductId;
      this.commodityMark = commodityMark;
      this.codes = codes;
    }
  }
}
