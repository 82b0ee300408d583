using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Combos
{
    /// <summary>
    /// Creation of a combo from an offered variant; the variant must belong to the given
    /// specification.
    /// </summary>
    public sealed class CreateComboByPromptParams : BaseComboInputParams
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="availableCombo">Вариант создания комбо.</param>
        /// <param name="comboSpecification">Спецификация комбо.</param>
        /// <param name="programId">Id схемы комбо.</param>
        /// <param name="order">Заказ, в котором происходит создание комбо.</param>
        /// <param name="selectedPriceListDocumentBySchedule">Выбранный документ прайс-листа по расписанию.</param>
        /// <param name="useBasePriceListDocument">Использовать базовый прайс-лист?</param>
        /// <param name="guestId">Id посетителя ресторана.</param>
        /// <param name="comboSize">Выбранный размер комбо.</param>
        public CreateComboByPromptParams(AvailableCombo availableCombo, ComboSpecification comboSpecification, Guid programId,
            IBaseOrderEntity order, IPriceListDocument selectedPriceListDocumentBySchedule, bool useBasePriceListDocument, Guid guestId, IProductSize comboSize = null)
            : base (comboSpecification, programId, order, selectedPriceListDocumentBySchedule, useBasePriceListDocument, guestId, comboSize)
        {
            if (availableCombo == null) throw new ArgumentNullException(nameof(availableCombo));
            // comboSpecification was already null-checked by the base constructor, so this
            // dereference follows that check.
            if (comboSpecification.SourceActionId != availableCombo.SpecificationId) 
                throw new InvalidOperationException("SourceActionId from AvailableCombo and ComboSpecification must be same.");

            AvailableCombo = availableCombo;
        }

        public AvailableCombo AvailableCombo { get; }
    }
}
