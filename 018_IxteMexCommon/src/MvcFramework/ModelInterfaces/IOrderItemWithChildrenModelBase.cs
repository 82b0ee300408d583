using System.Collections.Generic;
using IxteMex.Common.Core.Collections;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    /// <summary>
    /// Line with a dish and child lines; base of products and time pay services.
    /// </summary>
    public interface IOrderItemWithChildrenModelBase
        : IOrderItemWithDishModelBase
        , ITreeItem<IOrderItemModel>
        , IOrderItemRootModel
    {
        /// <summary>
        /// Блюдо для позиции, находящейся в бланке заказа.
        /// ВНИМАНИЕ: Параметр, на который завязана логика работы программы.
        /// Убедитесь, что вы не смешиваете его с доп. логикой на дочерних интерфейсах, расчитанной на блюдо из меню (выбор блюда для отображения в списке предварительных заказов, например).
        /// </summary>
        IProduct Dish { get; }

        /// <summary>
        /// All dish children in one flat sequence, not grouped by parent.
        /// </summary>
        IEnumerable<IOrderItemChildWithDishModelBase> LinearChildrenWithDish { get; }

        /// <summary>
        /// Скидка.
        /// </summary>
        IFlyerDiscountItem Discount { get; set; }

        /// <summary>
        /// Гость.
        /// </summary>
        IOrderItemGuestModel Guest { get; set; }

        string IntegerAmountPart { get; }

        string FractionalAmountPart { get; }

        string PriceListDocumentName { get; }

        /// <summary>
        /// Price of the line plus its children.
        /// </summary>
        decimal PriceWithChildren { get; }

        /// <summary>
        /// Указывает, показывать ли рамку со ценой
        /// </summary>
        bool ShowPriceBorder { get; }

        /// <summary>
        /// The Show flags drive which buttons and borders the view draws.
        /// </summary>
        bool ShowCourseButton { get; }

        bool ShowGuestButton { get; }

        bool ShowCookingTimerBorder { get; }

        bool ShowUnserveBorder { get; }

        string SelectivelyAppliedDiscounts { get; }
    }
}
