using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Combos
{
    /// <summary>
    /// Editing an existing combo; the combo must come from the same specification as the one
    /// supplied.
    /// </summary>
    public sealed class EditExistingComboParams : BaseComboInputParams
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="combo">Комбо, которое нужно отредактировать.</param>
        /// <param name="comboSpecification">Спецификация комбо.</param>
        /// <param name="programId">Id схемы комбо.</param>
        /// <param name="order">Заказ, в котором происходит создание комбо.</param>
        /// <param name="selectedPriceListDocumentBySchedule">Выбранный документ прайс-листа по расписанию.</param>
        /// <param name="useBasePriceListDocument">Использовать базовый прайс-лист?</param>
        /// <param name="guestId">Id посетителя ресторана.</param>
        /// <param name="comboSize">Выбранный размер комбо.</param>
        public EditExistingComboParams(IOrderCombo combo, ComboSpecification comboSpecification, Guid programId, IBaseOrderEntity order,
            IPriceListDocument selectedPriceListDocumentBySchedule, bool useBasePriceListDocument, Guid guestId, IProductSize comboSize = null)
            : base (comboSpecification, programId, order, selectedPriceListDocumentBySchedule, useBasePriceListDocument, guestId, comboSize)
        {
            // These repeat checks the base constructor has already made, so they never throw here.
            if (comboSpecification == null)
                throw new ArgumentNullException(nameof(comboSpecification));
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            // combo itself is not null-checked, so a null combo fails here with
            // NullReferenceException rather than ArgumentNullException.
            if (combo.SourceActionId != comboSpecification.SourceActionId)
                throw new InvalidOperationException("SourceActionId from IOrderCombo and ComboSpecification must be same.");
            
            Combo = combo;
        }

        /// <summary>
        /// Комбо, которое нужно отредактировать.
        /// </summary>
        public IOrderCombo Combo { get; }
    }
}
