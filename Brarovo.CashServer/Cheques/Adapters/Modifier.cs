/*
 * Adapts a choice binding entry, the modifier, that is attached to a product adapter, and exposes
 * the entry's dish name, kitchen name, code, amount and cooking place. Equality and hash code both
 * come from the wrapped entry. The cooking place is fixed at construction: it is the parent
 * product's place when the entry cooks with the main dish, and the entry's own place otherwise.
 */
namespace Brarovo.CashServer.Cheques.Adapters
{
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;

/// <summary>
/// Адаптер для модификатора
/// </summary>
sealed class Modifier: IModifierAdapter, IEquatable<Modifier>
{
    public bool Equals(Modifier other)
    {
        if(ReferenceEquals(null, other))
            return false;
        if(ReferenceEquals(this, other))
            return true;
        return Equals(other.modifier, this.modifier);
    }

    public override bool Equals(object obj)
    {
        if(ReferenceEquals(null, obj))
            return false;
        if(ReferenceEquals(this, obj))
            return true;
        if(obj.GetType() != typeof (Modifier))
            return false;
        return Equals((Modifier) obj);
    }

    public override int GetHashCode()
    {
        return modifier == null ? 0 : this.modifier.GetHashCode();
    }

    internal Modifier(IChoiceBindingEntry modifier, IProductAdapter product)
    {
        if(modifier == null)
            throw new ArgumentNullException(nameof(modifier));
        if(product == null)
            throw new ArgumentNullException(nameof(product));

        this.modifier = modifier;
        this.Product = product;

        this.CookingPlace = modifier.GetCookWithMainDish() ? product.CookingPlace : modifier.GetCookingPlace();
    }

    public IEnumerable<IDishOrderEntry> BaseOrderEntries => new [] { this.modifier };

    public IProductAdapter Product { get; }

    public string Name => this.modifier.Dish.Name;

    public string KitchenName => this.modifier.Dish.GetKitchenNameOrDefault();

    public string Code => this.modifier.Dish.FastCode;

    /// <summary>
    /// Unless the amount is absolute, it is per unit of the parent product. For example, an entry
    /// amount of 4 on a product amount of 2 gives 2, while an absolute entry gives 4. For a
    /// non-absolute modifier, a product amount of 0 raises DivideByZeroException.
    /// </summary>
    public decimal Amount => this.IsAmountAbsolute ? this.modifier.Amount : this.modifier.Amount / this.Product.Amount;

    public bool IsAmountAbsolute => this.modifier.IsAmountIndependentOfParentAmount();

    public IRestaurantSection CookingPlace { get; }

    private readonly IChoiceBindingEntry modifier;
}
}
