/*
 * Abstract entity for one line of an order: product, optional amount and fixed price, deletion
 * method and removal type. OrderItem and ChoiceOrderItem extend it, and the id goes to Entity. The
 * id-only constructor leaves all line data at null or default.
 */
using Brarovo.Framework.Data;
using System;

#nullable disable
namespace Brarovo.Data;

[DataClass("OrderEntry")]
public abstract class OrderEntry : Entity
{
    private Product dish;
    private decimal? amount;
    private decimal? fixedPrice;
    private OrderDeletionMethod delMethod;
    private RemovalType removalType;

    protected OrderEntry()
    {
    }

    /// <summary>
    /// Stores all five values without checks, so dish and deletion method may be null.
    /// </summary>
    protected OrderEntry(
      Guid id,
      Product dish,
      decimal? amount,
      decimal? fixedPrice,
      OrderDeletionMethod delMethod,
      RemovalType removalType)
      : base(id)
    {
      this.dish = dish;
      this.amount = amount;
      this.fixedPrice = fixedPrice;
      this.delMethod = delMethod;
      this.removalType = removalType;
    }

    protected OrderEntry(Guid id)
      : base(id)
    {
    }

    public Product Dish
    {
      get => this.dish;
      set => this.dish = value;
    }

    public decimal? Amount
    {
      get => this.amount;
      set => this.amount = value;
    }

    public decimal? FixedPrice
    {
      get => this.fixedPrice;
      set => this.fixedPrice = value;
    }

    public OrderDeletionMethod DelMethod
    {
      get => this.delMethod;
      set => this.delMethod = value;
    }

    public RemovalType RemovalType
    {
      get => this.removalType;
      set => this.removalType = value;
    }
}
