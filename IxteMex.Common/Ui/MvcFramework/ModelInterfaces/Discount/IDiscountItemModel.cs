using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Api;
using Brarovo.CashServer.Services.Api.Buttons;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using IxteMex.Common.Ui.MVCFramework.ModelInterfaces.Discount;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Discount
{
    /// <summary>
    /// Типы редактирования данных
    /// </summary>
    public enum DiscountsEditType
    {
        /// <summary>
        /// Says whether the discount window was opened from an order or from the cash register.
        /// </summary>
        FromOrder,
        FromCash
    }

    /// <summary>
    /// Базовая обертка над элементами в окне скидок
    /// </summary>
    public interface IDiscountItemModelBase
    {
        // Название вида скидки
        String Name { get; }

        // Признак применения скидки
        Boolean IsActive { get; }
    }

    /// <summary>
    /// Customer entry in the discount window; CanBeRemoved says whether it may be taken off the
    /// order.
    /// </summary>
    public interface ICustomerItemModel : IDiscountItemModelBase
    {
        ICustomer Customer { get; }
        String OwnerInformation { get; }
        Boolean CanBeRemoved { get; }
    }

    // Модель видов скидки
    public interface IDiscountItemModel : IDiscountItemModelBase
    {
        // Id клиента
        Guid? CustomerId { get; }

        // Автоначисленная скидка
        String OwnerInformation { get; }

        // Сумма скидки
        Decimal DiscountSum { get; }

        // Размер скидки в процентах
        Decimal DiscountPercent { get; }

        // Признак частично примененной скидки
        Boolean IsSelectivelyApplied { get; }

        /// <summary>
        /// Примененная скидка.
        /// Null, если скидка не была применена.
        /// </summary>
        IAppliedDiscountItem AppliedDiscountItem { get; }

        // Признак того, что типом скидки можно управлять
        Boolean CanDelete { get; }

        // Признак того , что карту нельзя менять, когда меню вызывается не из окна гостя
        Boolean IsReadOnly { get; }
    }

    /// <summary>
    /// Same members as IDiscountItemModel, plus the coupon details of the card.
    /// </summary>
    public interface IBraratroCardItemModel : IDiscountItemModelBase
    {
        // Id клиента
        Guid? CustomerId { get; }

        // Автоначисленная скидка
        String OwnerInformation { get; }

        // Сумма скидки
        Decimal DiscountSum { get; }

        // Размер скидки в процентах
        Decimal DiscountPercent { get; }

        // Признак частично примененной скидки
        Boolean IsSelectivelyApplied { get; }

        /// <summary>
        /// Примененная скидка.
        /// Null, если скидка не была применена.
        /// </summary>
        IAppliedDiscountItem AppliedDiscountItem { get; }

        // Признак того, что типом скидки можно управлять
        Boolean CanDelete { get; }

        // Признак того , что карту нельзя менять, когда меню вызывается не из окна гостя
        Boolean IsReadOnly { get; }

        /// <summary>
        /// Доступные купоны (активные, с кодами, скидка на свой выбор еще не выбрана)
        /// </summary>
        IReadOnlyCollection<ICard51CouponInfoModel> CouponsDetails { get; }
    }

    /// <summary>
    /// Обертка над ручными акциями для конкретного заказа
    /// </summary>
    public interface IManualConditionItemModel : IDiscountItemModelBase
    {
        /// <summary>
        /// Идентификатор ручного условия для отображения в кнопке скидки
        /// </summary>
        Guid Id { get; }

        /// <summary>
        /// Название программы ручного условия
        /// </summary>
        String ProgramName { get; }

        // Признак того, что это динамическая скидка
        Boolean IsDynamicDiscount { get; }
    }

    /// <summary>
    /// Price category entry; Id identifies the category chosen.
    /// </summary>
    public interface IPriceCategoryItemModel : IDiscountItemModelBase
    {
        Guid Id { get; }
        // Id клиента
        Guid? CustomerId { get; }

        // Автоначисленная скидка
        String OwnerInformation { get; }
    }
}
