/*
 * Item with an integer quantity bounded by minimal and maximal values, with step flags, validity
 * and a name.
 */
using System;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.QuantityChanger
{
  public interface IQuantityChangerItemModel : IDisposable
  {
    int Quantity { get; set; }
    bool CanAddOne { get; }
    bool CanRemoveOne { get; }
    bool IsValid { get; }
    string Name { get; }
    int MinimalQuantity { get; }
    int MaximalQuantity { get;  }
  }
}
