/*
 * Holds one immutable component of a compound order item. It carries dish, amount, price and tax
 * figures, event and document ids, category, commodity mark and codes, plus its own modifiers and
 * modifier binding additions. Unlike ChildOrderEntry, it does not derive from Entity and keeps its
 * own id; equality and hash code depend on that id alone. The public constructor validates the
 * dish and both collections and copies the collections into new lists. It stores the rest and
 * finally rejects an empty id through CheckInvariants.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Data.Entities.CashServerEntities;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data.Orders
{
  [CashServerDataClass]
  public sealed class CompoundItemComponent: ICompoundItemComponent
  {
    /// <summary>
    /// Cannot be Guid.Empty when built through the public constructor; the private constructor
    /// leaves it empty.
    /// </summary>
    private readonly Guid id;

    // UpgradableTypeAttribute специально не добавлен, так как сущность никогда не добавляется в БД.
    [DefaultType(typeof(Product))] private readonly IProduct dish;

    private readonly string dishCustomName;
    private readonly decimal amount;
    private readonly decimal? predefinedPrice;
    private readonly decimal? fixedPrice;
    private readonly decimal? confirmedResultSum;
    private readonly VatData fixedVat;
    private readonly bool? fixedIncludeNdsInDishPrice;
    private readonly decimal? fixedVatSum;
    private readonly decimal? fixedAllTaxesSum;

    // UpgradableTypeAttribute специально не добавлен, так как сущность никогда не добавляется в БД.
    [DefaultType(typeof(OrderEntryLocalTax))] private readonly IOrderEntryLocalTax fixedLocalTaxes;

    private readonly Guid itemSaleEventId;

    private readonly Guid itemCookingEventId;

    private readonly Guid? priceListDocumentId;

    [DontSerializeIfDefaultValue] private readonly Guid copiedFromItemId;

    [DontSerializeIfDefaultValue] private readonly Guid releasedProductId;

    // UpgradableTypeAttribute специально не добавлен, так как сущность никогда не добавляется в БД.
    [DefaultType(typeof(ProductCategory))] private readonly IProductCategory category;

    private readonly ICommodityMarkInfo commodityMark;

    private readonly IReadOnlyList<IReadOnlyList<OrderItemIdentifierCode>> codes;

    // UpgradableTypeAttribute специально не добавлен, так как сущность никогда не добавляется в БД.
    [DefaultCollectionItemType(typeof(ChoiceBindingEntry))] private readonly IReadOnlyList<IChoiceBindingEntry> modifiers = Array.Empty<IChoiceBindingEntry>();

    // UpgradableTypeAttribute специально не добавлен, так как сущность никогда не добавляется в БД.
    [DefaultCollectionItemType(typeof(ModifierSchemaAddition))] 
    private readonly IReadOnlyList<IModifierSchemaAddition> modifierBindingAdditions = Array.Empty<IModifierSchemaAddition>();


    /// <summary>
    /// Uses only Id, consistent with Equals, so a component's dish or amount never affects its
    /// hash.
    /// </summary>
    public override int GetHashCode()
    {
      return Id.GetHashCode();
    }

    /// <summary>
    /// Matches any ICompoundItemComponent with the same Id; e.g. two components with Id G but
    /// different dishes are equal. A null or other-type argument gives false.
    /// </summary>
    public override bool Equals(object obj)
    {
      var eo = obj as ICompoundItemComponent;
      if (eo != null)
      {
        return Id.Equals(eo.Id);
      }
      return false;
    }

    public Guid Id
    {
      get { return id; }
    }

    public IProduct Dish
    {
      get { return dish; }
    }

    public string DishCustomName
    {
      get { return dishCustomName;  }
    }

    public decimal Amount
    {
      get { return amount; }
    }

    public decimal? PredefinedPrice
    {
      get { return predefinedPrice; }
    }

    public decimal? FixedPrice
    {
      get { return fixedPrice; }
    }

    public decimal? ConfirmedResultSum
    {
      get { return confirmedResultSum; }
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

    public Guid ItemCookingEventId
    {
      get { return itemCookingEventId; }
    }

    public Guid? PriceListDocumentId
    {
      get { return priceListDocumentId; }
    }

    public Guid CopiedFromItemId
    {
      get { return copiedFromItemId; }
    }

    public Guid ReleasedProductId
    {
      get { return releasedProductId; }
    }

    public IProductCategory Category
    {
      get { return category; }
    }

    public ICommodityMarkInfo CommodityMark
    {
      get { return commodityMark; }
    }

    public IReadOnlyList<IReadOnlyList<OrderItemIdentifierCode>> Codes
    {
      get { return codes; }
    }

    public IReadOnlyList<IChoiceBindingEntry> Modifiers
    {
      get { return modifiers; }
    }

    public IReadOnlyList<IModifierSchemaAddition> ModifierBindingAdditions
    {
      get { return modifierBindingAdditions; }
    }

    /// <summary>
    /// Field initializers still run here, so Modifiers and ModifierBindingAdditions are empty
    /// arrays rather than null, while Id stays Guid.Empty and Dish stays null.
    /// </summary>
    private CompoundItemComponent()
    {         
    }

    public CompoundItemComponent(Guid id, IProduct dish, string dishCustomName, decimal amount, 
      decimal? predefinedPrice, decimal? fixedPrice, decimal? confirmedResultSum, VatData fixedVat, bool? fixedIncludeNdsInDishPrice, 
      decimal? fixedVatSum, decimal? fixedAllTaxesSum, IOrderEntryLocalTax fixedLocalTaxes, Guid itemSaleEventId, 
      Guid itemCookingEventId, Guid? priceListDocumentId, Guid copiedFromItemId, Guid releasedProductId, IProductCategory category, 
      ICommodityMarkInfo commodityMark, IEnumerable<IChoiceBindingEntry> modifiers, IEnumerable<IModifierSchemaAddition> modifierBindingAdditions, 
      IReadOnlyList<IReadOnlyList<OrderItemIdentifierCode>> codes)
    {
      if (dish == null)
        throw new ArgumentNullException("dish");

      // Both collections must be non-null and free of null elements; an empty sequence is accepted
      // and yields an empty list.
      if (modifiers == null)
        throw new ArgumentNullException("modifiers");

      if (modifierBindingAdditions == null)
        throw new ArgumentNullException("modifierBindingAdditions");

      // Any stops at the first null element, so e.g. the list [m1, null, m2] throws
      // ArgumentException naming modifiers.
      if (modifiers.Any(i => i == null))
        throw new ArgumentException("Collection contains null elements", "modifiers");

      if (modifierBindingAdditions.Any(i => i == null))
        throw new ArgumentException("Collection contains null elements", "modifierBindingAdditions");

      this.id = id;
      this.dish = dish;
      this.dishCustomName = dishCustomName;
      this.amount = amount;
      this.predefinedPrice = predefinedPrice;
      this.fixedPrice = fixedPrice;
      this.confirmedResultSum = confirmedResultSum;
      this.fixedVat = fixedVat;
      this.fixedIncludeNdsInDishPrice = fixedIncludeNdsInDishPrice;
      this.fixedVatSum = fixedVatSum;
      this.fixedAllTaxesSum = fixedAllTaxesSum;
      this.fixedLocalTaxes = fixedLocalTaxes;
      this.itemSaleEventId = itemSaleEventId;
      this.itemCookingEventId = itemCookingEventId;
      this.priceListDocumentId = priceListDocumentId;
      this.copiedFromItemId = copiedFromItemId;
      this.releasedProductId = releasedProductId;
      this.category = category;
      this.commodityMark = commodityMark;
      // ToList copies each sequence, so later changes to the caller's collection do not reach this
      // component; codes, in contrast, is stored by reference.
      this.modifiers = modifiers.ToList();
      this.modifierBindingAdditions = modifierBindingAdditions.ToList();
      this.codes = codes;

      // Runs last, so with both a null dish and an empty id the caller sees the dish error first.
      // An empty id with otherwise valid arguments throws ArgumentException.
      this.CheckInvariants();
    }

    /// <summary>
    /// Only Id is checked here; the dish and both collections are validated earlier in the
    /// constructor.
    /// </summary>
    private void CheckInvariants()
    {
      if (Id == Guid.Empty)
        throw new ArgumentException("Id is empty", "Id");
    }
  }
}
