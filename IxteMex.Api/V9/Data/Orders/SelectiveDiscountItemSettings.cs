extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using IxteMexApiV9::IxteMex.Api.Data.Orders;

namespace IxteMex.Api.V9.Data.Orders
{
	/// <summary>Класс-обертка для определения информации о блюдах и и модификаторах, которым скидка может быть применима </summary>
	[Serializable]
	public sealed class SelectiveDiscountItemSettings : ISelectiveDiscountItemSettings
	{
		/// <param name="products">Предоставляемые блюда, которые указаны в достпне для скидки</param>
		/// <param name="modifiers">Предоставляемые модификаторы, которые указаны в достпне для скидки</param>
		/// <param name="compoundItemComponents">Предоставляемые компоненты составного блюда, которые указаны в достпне для скидки</param>
		public SelectiveDiscountItemSettings([NotNull] IEnumerable<IOrderProductItem> products, [NotNull] IEnumerable<IOrderModifierItem> modifiers, [NotNull] IEnumerable<IOrderCompoundItemComponent> compoundItemComponents)
		{
			// All three sequences are required; an empty sequence is accepted and gives an empty
			// collection.
			if (products == null) {
				throw new ArgumentNullException(nameof(products));
			}
			if (modifiers == null) {
				throw new ArgumentNullException(nameof(modifiers));
			}
			if (compoundItemComponents == null) {
				throw new ArgumentNullException(nameof(compoundItemComponents));
			}
			// ToList copies each sequence once, so later changes to the caller's source do not
			// reach this object and a lazy query is run only here.
			Products = products.ToList();
			Modifiers = modifiers.ToList();
			CompoundItemComponents = compoundItemComponents.ToList();
		}
        #region implemented abstract members of SelectiveDiscountItemSettings
        /// <summary>
        /// Get-only and set only in the constructor; callers receive the lists as read-only
        /// collections.
        /// </summary>
        public IReadOnlyCollection<IOrderProductItem> Products { get; }

	    public IReadOnlyCollection<IOrderModifierItem> Modifiers { get; }

	    public IReadOnlyCollection<IOrderCompoundItemComponent> CompoundItemComponents { get; }

	    #endregion
    }
}
