/*
 * Describes a choice or modifier bound to an order position. It adds binding, rank, deletion
 * method, cooking time and secondary event ids to the data kept by ChildOrderEntry. The public
 * constructor hands the first group of arguments to the base and stores the rest. It then runs
 * CheckInvariants, so a built instance is bound either through a child binding with its parent
 * group modifier, or through a simple binding with no parent group. Like its base, it is immutable
 * and compared by Id.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data.Orders
{
  [CashServerDataClass]
  public sealed class ChoiceBindingEntry: ChildOrderEntry, IChoiceBindingEntry
  {
    // UpgradableTypeAttribute специально не добавлен, так как сущность никогда не добавляется в БД.
    [DefaultType(typeof(ProductGroup))] private readonly IProductGroup parentGroupModifer;

    // UpgradableTypeAttribute специально не добавлен, так как сущность никогда не добавляется в БД.
    [DefaultType(typeof(FixedChildChoiceBinding))] private readonly IFixedChildChoiceBinding childChoiceBinding;

    // UpgradableTypeAttribute специально не добавлен, так как сущность никогда не добавляется в БД.
    [DefaultType(typeof(FixedSimpleChoiceBinding))] private readonly IFixedSimpleChoiceBinding simpleChoiceBinding;

    /// <summary>
    /// Required: the public constructor throws ArgumentNullException when it is null.
    /// </summary>
    private readonly CompoundOrderRank rank;
    private readonly IOrderDeletionMethod deletionMethod;
    private readonly TimeSpan? cookingRequiredTime;

    [DontSerializeIfDefaultValue] private readonly Guid copiedFromItemId;

    private readonly Guid itemCookingEventId;
    /// <summary>
    /// The secondary cooking and sale event ids are nullable and stored as passed, while the
    /// primary cooking event id is a plain Guid.
    /// </summary>
    private readonly Guid? itemCookingEventIdSecondary;
    private readonly Guid? itemSaleEventIdSecondary;

    private readonly int? predefinedPayableAmount;

    private readonly bool isCommodityMarkScanningSkipped;

    public IProductGroup ParentGroupModifer
    {
      get { return parentGroupModifer; }
    }

    public IFixedChildChoiceBinding ChildChoiceBinding
    {
      get { return childChoiceBinding; }
    }

    public IFixedSimpleChoiceBinding SimpleChoiceBinding
    {
      get { return simpleChoiceBinding; }
    }

    public CompoundOrderRank Rank
    {
      get { return rank;  }
    }

    public IOrderDeletionMethod DeletionMethod
    {
      get { return deletionMethod; }
    }

    public TimeSpan? CookingRequiredTime
    {
      get { return cookingRequiredTime; }
    }

    public Guid CopiedFromItemId
    {
      get { return copiedFromItemId; }
    }

    public Guid ItemCookingEventId
    {
      get { return itemCookingEventId; }
    }

    public Guid? ItemCookingEventIdSecondary
    {
      get { return itemCookingEventIdSecondary; }
    }

    public Guid? ItemSaleEventIdSecondary
    {
      get { return itemSaleEventIdSecondary; }
    }

    public int? PredefinedPayableAmount
    {
      get { return predefinedPayableAmount; }
    }

    public bool IsCommodityMarkScanningSkipped
    {
      get { return isCommodityMarkScanningSkipped; }
    }

    /// <summary>
    /// Skips both the rank check and CheckInvariants, so an instance made here has no binding at
    /// all and a null rank.
    /// </summary>
    private ChoiceBindingEntry()
    {            
    }

    public ChoiceBindingEntry(Guid id, decimal amount, IProduct dish, string dishCustomName,
      decimal? fixedPrice, decimal? confirmedResultSum, decimal? predefinedPrice,
      VatData fixedVat, bool? fixedIncludeNdsInDishPrice, decimal? fixedVatSum,
      decimal? fixedAllTaxesSum, IOrderEntryLocalTax fixedLocalTaxes, Guid itemSaleEventId,
      IProductCategory category, Guid? priceListDocumentId, Guid releasedProductId,
      ICommodityMarkInfo commodityMark, IReadOnlyList<IReadOnlyList<OrderItemIdentifierCode>> codes, // parameters for ChildOrderEntry
      IProductGroup parentGroupModifer, IFixedChildChoiceBinding childChoiceBinding, IFixedSimpleChoiceBinding simpleChoiceBinding, // bindings
      CompoundOrderRank rank, IOrderDeletionMethod deletionMethod, TimeSpan? cookingRequiredTime,
      Guid copiedFromItemId, Guid itemCookingEventId, Guid? itemCookingEventIdSecondary,
      Guid? itemSaleEventIdSecondary, int? predefinedPayableAmount, bool isCommodityMarkScanningSkipped)
      : base(
        id, amount, dish, dishCustomName, fixedPrice, confirmedResultSum, predefinedPrice, fixedVat,
        fixedIncludeNdsInDishPrice, fixedVatSum, fixedAllTaxesSum, fixedLocalTaxes, itemSaleEventId,
        category, priceListDocumentId,  releasedProductId, commodityMark, codes)
    {
      // Dish has already been checked by the base constructor, which runs before this body.
      if (rank == null)
        throw new ArgumentNullException("rank");
      
      this.parentGroupModifer = parentGroupModifer;
      this.childChoiceBinding = childChoiceBinding;
      this.simpleChoiceBinding = simpleChoiceBinding;
      this.rank = rank;
      this.deletionMethod = deletionMethod;
      this.cookingRequiredTime = cookingRequiredTime;
      this.copiedFromItemId = copiedFromItemId;
      this.itemCookingEventId = itemCookingEventId;
      this.itemCookingEventIdSecondary = itemCookingEventIdSecondary;
      this.itemSaleEventIdSecondary = itemSaleEventIdSecondary;
      this.predefinedPayableAmount = predefinedPayableAmount;
      this.isCommodityMarkScanningSkipped = isCommodityMarkScanningSkipped;

      // Runs after all assignments because the checks read the properties, which would still be
      // null before them.
      CheckInvariants();
    }

    /// <summary>
    /// Allows exactly two shapes: a child binding plus a parent group modifier with no simple
    /// binding, or a simple binding alone. E.g. child = null, simple = S, parent = null passes;
    /// child = C, simple = null, parent = null fails the fourth check; both bindings set fails the
    /// second. Each failure throws ArgumentException.
    /// </summary>
    private void CheckInvariants()
    {
      if (ChildChoiceBinding == null && SimpleChoiceBinding == null)
        throw new ArgumentException("Both simple and child bindings are null.");

      if (ChildChoiceBinding != null && SimpleChoiceBinding != null)
        throw new ArgumentException("Both simple and child bindings are not null.");

      // These last two checks tie the parent group modifier to the child binding, so one is set
      // exactly when the other is.
      if (ChildChoiceBinding == null && ParentGroupModifer != null)
        throw new ArgumentException("Child binding is null, but parent group modifier is not null.");

      if (ChildChoiceBinding != null && ParentGroupModifer == null)
        throw new ArgumentException("Child binding is not null, but parent group modifier is null.");
    }
  }
}
