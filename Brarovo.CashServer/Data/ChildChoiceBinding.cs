/*
 * Describes how a modifier product may be chosen under a parent: minimum, maximum, free-of-charge
 * and default amounts plus a hide flag, all readonly. The internal constructor rejects a null
 * modifier, but the public parameterless one leaves it null for serializers, which is why the
 * Product getter guards against null. Equality and hashing cover all six fields, so bindings with
 * the same values are interchangeable as dictionary keys.
 */
using System;
using System.Runtime.Serialization;

using log4net;

using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.Services.Data;

using Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;

namespace Brarovo.CashServer.Data
{
  /// <summary>
  /// Fields are set only by a constructor or by serialization and never change afterwards, which
  /// keeps the hash code stable.
  /// </summary>
  [CashServerDataClass]
  public sealed class ChildChoiceBinding : IChildChoiceBinding
  {
    [Framework.Data.DefaultType(typeof(Product))]
    [DataMember]
    private readonly IProduct modifier;

    [DataMember]
    private readonly int minAmount;

    [DataMember]
    private readonly int maxAmount;

    [DataMember]
    private readonly int freeOfChargeAmount;

    [DataMember]
    private readonly int defaultAmount;

    [DataMember(IsRequired = false)]
    private readonly bool hideIfDefaultAmount;

    public ChildChoiceBinding()
    {
    }

    internal ChildChoiceBinding(IProduct modifier, int minimumAmount, int maximumAmount, int freeOfChargeAmount, int defaultAmount, bool hideIfDefaultAmount)
    {
      if (modifier == null)
        throw new ArgumentNullException("modifier");

      this.modifier = modifier;
      minAmount = minimumAmount;
      maxAmount = maximumAmount;
      this.freeOfChargeAmount = freeOfChargeAmount;
      this.defaultAmount = defaultAmount;

      this.hideIfDefaultAmount = hideIfDefaultAmount;
    }

    public IProduct Product
    {
      get
      {
        // Only reachable on an instance made by the parameterless constructor whose fields were
        // never populated.
        if (modifier == null)
          throw new InvalidOperationException("Product is null");

        return modifier;
      }
    }

    public int MinimumAmount
    {
      get { return minAmount; }
    }

    public int MaximumAmount
    {
      get { return maxAmount; }
    }

    public int FreeOfChargeAmount
    {
      get { return freeOfChargeAmount; }
    }

    public int DefaultAmount
    {
      get { return defaultAmount; }
    }

    public bool HideIfDefaultAmount
    {
      get { return hideIfDefaultAmount; }
    }

    private bool Equals(ChildChoiceBinding other)
    {
      // Modifiers are compared with static object.Equals, so two null modifiers count as equal;
      // FreeOfChargeAmount is read through the property but holds the same field value.
      return Equals(modifier, other.modifier) && minAmount == other.minAmount && maxAmount == other.maxAmount && freeOfChargeAmount == other.FreeOfChargeAmount && defaultAmount == other.defaultAmount && hideIfDefaultAmount.Equals(other.hideIfDefaultAmount);
    }

    public override bool Equals(object obj)
    {
      if (ReferenceEquals(null, obj)) return false;
      if (ReferenceEquals(this, obj)) return true;
      // The class is sealed, so the type test matches exact ChildChoiceBinding instances only.
      return obj is ChildChoiceBinding && Equals((ChildChoiceBinding)obj);
    }

    public override int GetHashCode()
    {
      // Multiply-by-397 then XOR over the same fields Equals compares; unchecked makes overflow
      // wrap. Example: null modifier gives 0, minAmount 1 gives 0*397^1 = 1, maxAmount 3 gives
      // 397^3 = 398.
      unchecked
      {
        int hashCode = (modifier != null ? modifier.GetHashCode() : 0);
        hashCode = (hashCode * 397) ^ minAmount;
        hashCode = (hashCode * 397) ^ maxAmount;
        hashCode = (hashCode * 397) ^ freeOfChargeAmount;
        hashCode = (hashCode * 397) ^ defaultAmount;
        hashCode = (hashCode * 397) ^ hideIfDefaultAmount.GetHashCode();
        return hashCode;
      }
    }
  }
}
