using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Combos
{
    /// <summary>
    /// Shared arguments for creating or editing a combo; only the specification and the order are
    /// required.
    /// </summary>
    public abstract class BaseComboInputParams
    {
        protected BaseComboInputParams(ComboSpecification comboSpecification, Guid programId, IBaseOrderEntity order,
            IPriceListDocument selectedPriceListDocumentBySchedule, bool useBasePriceListDocument, Guid guestId, IProductSize comboSize = null)
        {
            if (comboSpecification == null)
                throw new ArgumentNullException(nameof(comboSpecification));
            if (order == null)
                throw new ArgumentNullException(nameof(order));

            ComboSpecification = comboSpecification;
            ProgramId = programId;
            Order = order;
            SelectedPriceListDocumentBySchedule = selectedPriceListDocumentBySchedule;
            UseBasePriceListDocument = useBasePriceListDocument;
            GuestId = guestId;
            // ComboSize defaults to null when no size was chosen.
            ComboSize = comboSize;
        }

        /// <summary>
        /// Спецификация комбо, в соответствии с которой происходит создание/редактирование комбо.
        /// </summary>
        public ComboSpecification ComboSpecification { get; }

        /// <summary>
        /// Id схемы комбо.
        /// </summary>
        public Guid ProgramId { get; }

        /// <summary>
        /// Заказ, в котором происходит создание/редактирование комбо.
        /// </summary>
        public IBaseOrderEntity Order { get; }

        /// <summary>
        /// Прайс-лист по расписанию.
        /// Отсутствует, если используется базовый.
        /// </summary>
        public IPriceListDocument SelectedPriceListDocumentBySchedule { get; }

        /// <summary>
        /// Флаг, наст. — базовый ли прайс-лист выбран как применяемый.
        /// </summary>
        public bool UseBasePriceListDocument { get; }

        /// <summary>
        /// id посетителя ресторана.
        /// </summary>
        public Guid GuestId { get; }

        /// <summary>
        /// Выбранный размер комбо.
        /// </summary>
        public IProductSize ComboSize { get; }
    }
}
