/*
 * Describes one selectable entry of a combo step: a product, its position, the modifiers it
 * forbids, and size data held either as a map from one size to a list of sizes or as a plain list
 * named for unscaled combos. Unlike the other combo types it does not derive from Entity and has
 * no Id. Its serialized form therefore holds just the five property entries written by
 * GetObjectData and read back by the private constructor.
 */
extern alias IxteMexApiV10;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV10::IxteMex.Api.Attributes.JetBrains;
using IxteMexApiV10::IxteMex.Api.Data.Assortment;
using IxteMexApiV10::IxteMex.Api.Data.Combo;

namespace IxteMex.Api.V10Preview2.Data.Combo
{
    using IxteMexApiV10::IxteMex.Api;
  /// <summary>
  /// Возможный элемент шага комбо.
  /// </summary>
  [Serializable]
  internal sealed class ComboStepItem : IComboStepItem, ISerializable
  {
    /// <summary>
    /// All reference properties stay null until assigned; ForbiddenModifiers and
    /// SizesForUnscaledCombo can be assigned only from inside the assembly.
    /// </summary>
    public ComboStepItem()
    {
    }
    /// <inheritdoc />
    public int Position
    {
      get;
      set;
    }
    /// <inheritdoc />
    public IProduct Product
    {
      get;
      set;
    }
    /// <inheritdoc />
    [NotNull]
    [ItemNotNull]
    public IReadOnlyList<IProduct> ForbiddenModifiers
    {
      get;
      internal set;
    }
    /// <inheritdoc />
    [CanBeNull]
    public IReadOnlyDictionary<IProductSize, IReadOnlyList<IProductSize>> Sizes
    {
      get;
      set;
    }
    /// <inheritdoc />
    [CanBeNull]
    public IReadOnlyList<IProductSize> SizesForUnscaledCombo
    {
      get; internal set;
    }
    #region Serialization

    private ComboStepItem([NotNull] SerializationInfo info, StreamingContext context)
    {
      Position = (int)info.GetValue("Position", typeof(int));
      Product = (IProduct)info.GetValue("Product", typeof(IProduct));
      ForbiddenModifiers = (IReadOnlyList<IProduct>)info.GetValue("ForbiddenModifiers", typeof(IReadOnlyList<IProduct>));
      // The dictionary is stored and restored as one object, so its key and value objects travel
      // inside it and must be serializable too.
      Sizes = (IReadOnlyDictionary<IProductSize, IReadOnlyList<IProductSize>>)info.GetValue("Sizes", typeof(IReadOnlyDictionary<IProductSize, IReadOnlyList<IProductSize>>));
      SizesForUnscaledCombo = (IReadOnlyList<IProductSize>)info.GetValue("SizesForUnscaledCombo", typeof(IReadOnlyList<IProductSize>));
    }

    [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
    public void GetObjectData([NotNull] SerializationInfo info, StreamingContext context)
    {
      if (info == null)
      {
        throw new ArgumentNullException(nameof(info));
      }
      info.AddValue("Position", Position);
      info.AddValue("Product", Product);
      info.AddValue("ForbiddenModifiers", ForbiddenModifiers);
      info.AddValue("Sizes", Sizes);
      info.AddValue("SizesForUnscaledCombo", SizesForUnscaledCombo);
    }

    #endregion
  }
}
