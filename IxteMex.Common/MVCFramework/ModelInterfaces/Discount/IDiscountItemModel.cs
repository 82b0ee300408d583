using System;
using Brarovo.CashServer.Services.Data.Discounts;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Discount {
    /// <summary>
    /// Позиция скидки.
    /// </summary>
    public interface IDiscountItemModel : IDiscountItemModelBase {
        /// <summary>
        /// Идентификатор гостя.
        /// </summary>
        Guid? CustomerId { get; }

        /// <summary>
        /// Text about who owns the discount.
        /// </summary>
        string OwnerInformation { get; }

        /// <summary>
        /// Сумма скидки
        /// </summary>
        decimal DiscountSum { get; }

        /// <summary>
        /// Размер скидки в процентах
        /// </summary>
        decimal DiscountPercent { get; }

        /// <summary>
        /// Применяется ли скидка выборочно
        /// </summary>
        bool IsSelectivelyApplied { get; }

        /// <summary>
        /// Примененная скидка.
        /// </summary>
        IAppliedDiscountItem AppliedDiscountItem { get; }

        /// <summary>
        /// Доступна ли скидка только для чтения
        /// </summary>
        bool IsReadOnly { get; }

        /// <summary>
        /// Можно ли удалить данную скидку
        /// </summary>
        bool CanDelete { get; }
    }
}
