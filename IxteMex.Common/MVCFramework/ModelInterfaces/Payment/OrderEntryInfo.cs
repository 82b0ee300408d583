/*
 * Immutable snapshot of one order entry's amount, name, size, cost and purchase flag, plus an
 * entry id, compared by value.
 */
using System;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Payment
{
  public sealed class OrderEntryInfo : IOrderItemInfoBase
  {
    public decimal Amount { get; }

    public string Name { get; }

    public string ProductSize { get; }

    public decimal Cost { get; }

    public bool IsForPurchase { get; }

    public Guid OrderEntryId { get; }

    public OrderEntryInfo(decimal amount, string name, string productSize, decimal cost, bool isForPurchase, Guid orderEntryId)
    {
      Amount = amount;
      Name = name;
      ProductSize = productSize;
      Cost = cost;
      IsForPurchase = isForPurchase;
      OrderEntryId = orderEntryId;
    }

    public override bool Equals(object obj)
    {
      var other = obj as OrderEntryInfo;

      return other != null && Equals(other);
    }

    /// <summary>
    /// OrderEntryId takes no part in equality, so two entries with different ids but identical
    /// content are equal.
    /// </summary>
    private bool Equals(OrderEntryInfo other)
    {
      return Amount == other.Amount &&
             string.Equals(Name, other.Name) &&
             string.Equals(ProductSize, other.ProductSize) &&
             IsForPurchase == other.IsForPurchase &&
             Cost == other.Cost;
    }

    public override int GetHashCode()
    {
      // The unchecked block lets the repeated multiply-by-397 wrap around instead of throwing on
      // overflow.
      unchecked
      {
        var hashCode = Amount.GetHashCode();
        hashCode = (hashCode*397) ^ Name.GetHashCode();
        // A null size contributes 0. The hash mixes the same five fields that Equals compares and
        // also leaves out the id.
        hashCode = (hashCode*397) ^ (ProductSize?.GetHashCode() ?? 0);
        hashCode = (hashCode*397) ^ Cost.GetHashCode();
        hashCode = (hashCode*397) ^ IsForPurchase.GetHashCode();
        return hashCode;
      }
    }
  }
}
