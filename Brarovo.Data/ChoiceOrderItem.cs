/*
 * An order entry linked to an OrderItem: the parent holds it in its Choices list, and it points
 * back through Parent and adds a deleted flag. Dish, amount, price and deletion data come from
 * OrderEntry.
 */
using Brarovo.Framework.Data;
using System;

#nullable disable
namespace Brarovo.Data;

[DataClass("ChoiceOrderItem")]
public class ChoiceOrderItem : OrderEntry
{
    private bool deleted;
    /// <summary>
    /// Neither the constructor nor the setter adds this item to the parent's Choices list, so the
    /// caller keeps the two links in step.
    /// </summary>
    private OrderItem parent;

    protected ChoiceOrderItem()
    {
    }

    public ChoiceOrderItem(
      Guid id,
      Product dish,
      decimal? amount,
      decimal? fixedPrice,
      OrderDeletionMethod delMethod,
      RemovalType removalType,
      bool deleted,
      OrderItem parent)
      : base(id, dish, amount, fixedPrice, delMethod, removalType)
    {
      this.deleted = deleted;
      this.parent = parent;
    }

    public ChoiceOrderItem(Guid id)
      : base(id)
    {
    }

    public bool Deleted
    {
      get => this.deleted;
      set => this.deleted = value;
    }

    public OrderItem Parent
    {
      get => this.parent;
      set => this.parent = value;
    }
}
