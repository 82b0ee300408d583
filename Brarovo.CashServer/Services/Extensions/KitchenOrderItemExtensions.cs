/*
 * Extension helpers over kitchen order items, dispatching on the item's interface: a modifier, a
 * product with its own modifiers, or a compound item built from a primary component, an optional
 * secondary component and common modifiers. GetDishName, GetAmount and the kitchen-name helper
 * pick a name or quantity for each kind. The string view and the child enumerations walk the same
 * structure: the product first, then its modifiers. GetParent searches a whole order to map a
 * modifier back to the cooking item that holds it. Type checks run in a fixed order, and several
 * methods cast any item that fails the earlier checks to the compound interface.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Helpers;

namespace Brarovo.CashServer.Services.Extensions
{
  public static class KitchenOrderItemExtensions
  {
    /// <summary>
    /// Renders one item as a single linear text. BuildStringView feeds every product and modifier
    /// line into the builder, and GetResult turns what was collected into the text.
    /// </summary>
    public static string GetLinearStringView(this IKitchenOrderItem item)
    {
      if (item == null)
        throw new ArgumentNullException("item");

      var builder = ProductListStringViewBuilder.CreateLinear();
      BuildStringView(item, builder);
      return builder.GetResult();
    }

    private static void BuildStringView(this IKitchenOrderItem orderItem, ProductListStringViewBuilder builder)
    {
      if (orderItem == null)
        throw new ArgumentNullException("orderItem");

      if (builder == null)
        throw new ArgumentNullException("builder");

      // A standalone modifier is rendered as a product line with no size and no nested modifiers.
      var modifierItem = orderItem as IKitchenOrderModifierItem;
      if (modifierItem != null)
      {
        builder.AddProduct(modifierItem.GetDishName(), null, modifierItem.Amount);
        return;
      }

      var productItem = orderItem as IKitchenOrderProductItem;
      if (productItem != null)
      {
        builder.AddProduct(productItem.GetDishName(), productItem.ProductSize, productItem.Amount);
        // Modifiers follow their product in list order, and each one passes its amount settings to
        // the builder unchanged.
        productItem.Modifiers.ForEach(m =>
        {
          builder.AddModifier(m.GetDishName(), m.Amount, m.AmountIndependentOfParentAmount, m.DefaultAmount, m.HideIfDefaultAmount);
        });
        return;
      }

      // Any other item is treated as compound. An item of none of the three kinds makes this cast
      // throw InvalidCastException.
      var compoundItem = (IKitchenOrderCompoundItem) orderItem;
      // Both components share the compound item's single ProductSize but keep their own amounts.
      builder.AddProduct(compoundItem.PrimaryComponent.GetDishName(), compoundItem.ProductSize, compoundItem.PrimaryComponent.Amount);

      compoundItem.CommonModifiers.ForEach(m =>
      {
        builder.AddModifier(m.GetDishName(), m.Amount, m.AmountIndependentOfParentAmount, m.DefaultAmount, m.HideIfDefaultAmount);
      });

      compoundItem.PrimaryComponent.Modifiers.ForEach(m =>
      {
        builder.AddModifier(m.GetDishName(), m.Amount, m.AmountIndependentOfParentAmount, m.DefaultAmount, m.HideIfDefaultAmount);
      });

      if (compoundItem.SecondaryComponent != null)
      {
        builder.AddProduct(compoundItem.SecondaryComponent.GetDishName(), compoundItem.ProductSize, compoundItem.SecondaryComponent.Amount);

        // Common modifiers are added again under the secondary component, so a two-component item
        // lists them twice, once after each component's product line.
        compoundItem.CommonModifiers.ForEach(m =>
        {
          builder.AddModifier(m.GetDishName(), m.Amount, m.AmountIndependentOfParentAmount, m.DefaultAmount, m.HideIfDefaultAmount);
        });

        compoundItem.SecondaryComponent.Modifiers.ForEach(m =>
        {
          builder.AddModifier(m.GetDishName(), m.Amount, m.AmountIndependentOfParentAmount, m.DefaultAmount, m.HideIfDefaultAmount);
        });
      }
    }

    /// <summary>Найти родительскую позицию для модификатора.</summary>
    public static IKitchenOrderCookingItem GetParent(this IKitchenOrderModifierItem modifier, IKitchenOrder order)
    {
      if (modifier == null)
        throw new ArgumentNullException("modifier");

      if (order == null)
        throw new ArgumentNullException("order");

      // Order items are scanned in sequence, and the first product or compound item holding the
      // modifier is returned.
      foreach (var orderItem in order.Items)
      {
        var productItem = orderItem as IKitchenOrderProductItem;
        if (productItem != null)
        {
          if (productItem.Modifiers.Contains(modifier))
            return productItem;
          continue;
        }

        // Every non-product item is cast to compound. A match in its common, primary or secondary
        // modifiers returns the whole compound item, not a component.
        var compoundItem = (IKitchenOrderCompoundItem) orderItem;
        if (compoundItem.CommonModifiers.Contains(modifier) ||
            compoundItem.PrimaryComponent.Modifiers.Contains(modifier) ||
            compoundItem.SecondaryComponent != null && compoundItem.SecondaryComponent.Modifiers.Contains(modifier))
          return compoundItem;
      }
      // Reaching this line means no item holds the modifier, and the message carries the order and
      // modifier ids for tracing.
      throw new InvalidOperationException($"Order №{order.Number} ({order.Id}/{order.BaseOrderId}) doesn't contain modifier “{modifier.GetDishName()}” ({modifier.Id}/{modifier.BaseOrderItemId}).");
    }

    public static string GetDishName(this IKitchenOrderItem item)
    {
      if (item == null)
        throw new ArgumentNullException("item");

      var productItem = item as IKitchenOrderProductItem;
      if (productItem != null)
        return productItem.Dish.Name;

      var modifierItem = item as IKitchenOrderModifierItem;
      if (modifierItem != null)
        return modifierItem.Dish.Name;

      // A two-component item is named after its modifier schema, and a single-component item after
      // its primary dish.
      var compoundItem = item as IKitchenOrderCompoundItem;
      if (compoundItem != null)
        if (compoundItem.SecondaryComponent != null)
          return compoundItem.ModifierSchema.Name;
        else
          return compoundItem.PrimaryComponent.GetDishName();

      // Unlike the casting helpers, this method raises ArgumentException for an unrecognised item
      // type.
      throw new ArgumentException("Could not get the dish name of the kitchen order item.", "item");
    }

    /// <summary>
    /// The compiler picks this overload over the item overload whenever the static type is a
    /// compound component, as in the string view and the compound branch above.
    /// </summary>
    private static string GetDishName(this IKitchenCompoundItemComponent item)
    {
      if (item == null)
        throw new ArgumentNullException("item");

      return item.Dish.Name;
    }

    public static decimal GetAmount(this IKitchenOrderItem item)
    {
      if (item == null)
        throw new ArgumentNullException("item");

      var productItem = item as IKitchenOrderProductItem;
      if (productItem != null)
        return productItem.Amount;

      var modifierItem = item as IKitchenOrderModifierItem;
      if (modifierItem != null)
        return modifierItem.Amount;

      // A compound amount is the sum of its components. For example, a primary of 0.5 plus a
      // secondary of 0.5 gives 1, and with no secondary only the primary counts.
      var compoundItem = (IKitchenOrderCompoundItem) item;
      var amount = compoundItem.PrimaryComponent.Amount;
      if (compoundItem.SecondaryComponent != null)
        amount += compoundItem.SecondaryComponent.Amount;
      return amount;
    }

    /// <summary>
    /// Products use their dish's kitchen name or its default. A compound with a secondary component
    /// falls back to the schema name, just as GetDishName does.
    /// </summary>
    public static string GetKitchenNameOrDefault(this IKitchenOrderCookingItem cookingItem)
    {
      var productItem = cookingItem as IKitchenOrderProductItem;
      if (productItem != null)
        return productItem.Dish.GetKitchenNameOrDefault();
      var compoundItem = (IKitchenOrderCompoundItem) cookingItem;

      return compoundItem.SecondaryComponent != null
               ? compoundItem.ModifierSchema.Name
               : compoundItem.PrimaryComponent.Dish.GetKitchenNameOrDefault();
    }

    /// <summary>
    /// Yields the cooking item followed by every modifier. There is no eager null check here, so a
    /// null item fails only when enumeration starts.
    /// </summary>
    public static IEnumerable<IKitchenOrderItem> WithAllChildren(this IKitchenOrderCookingItem cookingItem)
    {
      return cookingItem.WithChildren(m => true);
    }

    public static IEnumerable<IKitchenOrderItem> WithIncludedSeparateChildren(this IKitchenOrderCookingItem cookingItem)
    {
      if (cookingItem == null)
        throw new ArgumentNullException("cookingItem");

      // Only modifiers that are separate and not deleted are included, and the cooking item itself
      // always comes first.
      return cookingItem.WithChildren(m => m.IsSeparate && !m.Deleted);
    }

    /// <summary>
    /// This is an iterator method, so its argument checks run on the first MoveNext, not at the
    /// call.
    /// </summary>
    private static IEnumerable<IKitchenOrderItem> WithChildren(this IKitchenOrderCookingItem cookingItem, Func<IKitchenOrderModifierItem, bool> filter)
    {
      if (cookingItem == null)
        throw new ArgumentNullException("cookingItem");
      if (filter == null)
        throw new ArgumentNullException("filter");

      var product = cookingItem as IKitchenOrderProductItem;
      if (product != null)
      {
        yield return product;
        foreach (var modifier in product.Modifiers.Where(filter))
          yield return modifier;
      }
      else
      {
        var compound = (IKitchenOrderCompoundItem) cookingItem;
        yield return compound;

        // For a compound item the order is common modifiers, then primary, then secondary. Common
        // modifiers appear only once here, unlike in the string view.
        foreach (var modifier in compound.CommonModifiers.Where(filter))
          yield return modifier;
        foreach (var modifier in compound.PrimaryComponent.Modifiers.Where(filter))
          yield return modifier;

        if (compound.SecondaryComponent != null)
          foreach (var modifier in compound.SecondaryComponent.Modifiers.Where(filter))
            yield return modifier;
      }
    }

    /// <summary>
    /// The format is the dish name followed by the id in parentheses. For example, a dish named
    /// Soup with id 7 gives "Soup (7)".
    /// </summary>
    public static string ToLogString(this IKitchenOrderItem item)
    {
      return $"{item.GetDishName()} ({item.Id})";
    }

    /// <summary>Проверяет, что блюдо относится к типу "услуга".</summary>
    /// <exception cref="ArgumentNullException">если <paramref name="cookingItem"/> == null</exception>
    public static bool IsService(this IKitchenOrderCookingItem cookingItem)
    {
      if (cookingItem == null)
        throw new ArgumentNullException("cookingItem");

      // Only product items can be services, so a compound item always yields false.
      var product = cookingItem as IKitchenOrderProductItem;

      return product != null && product.Dish.IsService;
    }

    public static IProductSize TryGetOrderItemSize(this IKitchenOrderItem item)
    {
      if (item == null)
        throw new ArgumentNullException("item");

      var cookingItem = item as IKitchenOrderCookingItem;
      // An item that is not a cooking item yields null instead of throwing.
      return cookingItem?.ProductSize;
    }
  }
}
