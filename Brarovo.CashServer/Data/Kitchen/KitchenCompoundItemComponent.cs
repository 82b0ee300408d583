/*
 * Represents one component of a compound kitchen item: a dish with its amount, modifiers,
 * zero-amount modifier data, and the sale and cooking event ids. The public constructor rejects
 * null arguments and null elements, then copies both sequences into lists. The private constructor
 * serves deserialization, which fills the readonly fields directly. Properties expose the fields
 * without setters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.Framework.Data;
using JetBrains.Annotations;

namespace Brarovo.CashServer.Data.Kitchen
{
  [CashServerDataClass]
  internal sealed class KitchenCompoundItemComponent : IKitchenCompoundItemComponent
  {
    [UsedImplicitly] private readonly Guid id;

    [DefaultType(typeof(Product))]
    [NotNull]
    [UsedImplicitly]
    private readonly IProduct dish;

    [UsedImplicitly]
    private readonly decimal amount;

    [DefaultCollectionItemType(typeof(KitchenOrderModifierItem))]
    [NotNull]
    [UsedImplicitly]
    private readonly IReadOnlyList<IKitchenOrderModifierItem> modifiers = Array.Empty<IKitchenOrderModifierItem>();

    [DefaultCollectionItemType(typeof(ZeroAmountModifierData))]
    [NotNull]
    private readonly IReadOnlyList<IZeroAmountModifierData> zeroAmountModifiersData = Array.Empty<IZeroAmountModifierData>();

    [UsedImplicitly]
    private readonly Guid itemSaleEventId;

    [UsedImplicitly]
    private readonly Guid itemCookingEventId;

    /// <summary>
    /// The field initializers run here too, so both collections start empty rather than null.
    /// </summary>
    private KitchenCompoundItemComponent()
    {
      // used by deserialization
    }

    public KitchenCompoundItemComponent(
      Guid id,
      [NotNull] IProduct dish,
      decimal amount,
      [NotNull] IEnumerable<IKitchenOrderModifierItem> modifiers,
      [NotNull] IEnumerable<IZeroAmountModifierData> zeroAmountModifiersData,
      Guid itemSaleEventId,
      Guid itemCookingEventId)
    {
      if (dish == null) throw new ArgumentNullException(nameof(dish));
      if (modifiers == null) throw new ArgumentNullException(nameof(modifiers));
      if (zeroAmountModifiersData == null) throw new ArgumentNullException(nameof(zeroAmountModifiersData));

      // Any enumerates each sequence once for the check, and ToList below enumerates it again.
      if (modifiers.Any(i => i == null))
        throw new ArgumentException("Collection contains null elements", nameof(modifiers));
      if (zeroAmountModifiersData.Any(i => i == null))
        throw new ArgumentException("Collection contains null elements", nameof(zeroAmountModifiersData));

      this.id = id;
      this.dish = dish;
      this.amount = amount;
      // ToList snapshots the caller's sequence, so later changes to it do not alter this
      // component.
      this.modifiers = modifiers.ToList();
      this.zeroAmountModifiersData = zeroAmountModifiersData.ToList();
      this.itemSaleEventId = itemSaleEventId;
      this.itemCookingEventId = itemCookingEventId;
    }

    public Guid Id => id;

    public IProduct Dish => dish;

    public decimal Amount => amount;

    public Guid ItemSaleEventId => itemSaleEventId;

    public Guid ItemCookingEventId => itemCookingEventId;

    public IReadOnlyList<IKitchenOrderModifierItem> Modifiers => modifiers;

    public IReadOnlyList<IZeroAmountModifierData> ZeroAmountModifiersData => zeroAmountModifiersData;
  }
}
