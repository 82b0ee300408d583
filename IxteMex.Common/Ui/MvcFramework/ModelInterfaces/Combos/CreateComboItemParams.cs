using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Combos
{
    /// <summary>
    /// Creation of a combo with no extra data beyond the shared base arguments.
    /// </summary>
    public sealed class CreateComboItemParams : BaseComboInputParams
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="comboSpecification">Спецификация комбо.</param>
        /// <param name="programId">Id схемы комбо.</param>
        /// <param name="order">Заказ, в котором происходит создание комбо.</param>
        /// <param name="selectedPriceListDocumentBySchedule">Выбранный документ прайс-листа по расписанию.</param>
        /// <param name="useBasePriceListDocument">Использовать базовый прайс-лист?</param>
        /// <param name="guestId">Id посетителя ресторана.</param>
        /// <param name="comboSize">Выбранный размер комбо.</param>
        public CreateComboItemParams(ComboSpecification comboSpecification, Guid programId, IBaseOrderEntity order,
            IPriceListDocument selectedPriceListDocumentBySchedule, bool useBasePriceListDocument, Guid guestId, IProductSize comboSize = null)
            : base (comboSpecification, programId, order, selectedPriceListDocumentBySchedule, useBasePriceListDocument, guestId, comboSize)
        { }
    }
}
