using System;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Ui.Core.Collections;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    /// <summary>
    /// Waiter list state for the order management screens, including display mode and ordering.
    /// </summary>
    public interface IAllWaitersModel
    {
        /// <summary>
        /// Все известные на текущий момент <see cref="IWaiterModel"/>.
        /// </summary>
        SortedEntityObservableSet<IWaiterModel> Waiters { get; }

        /// <summary>
        /// Публичное представление <see cref="IWaiterModel"/> для привязки
        /// на XAML. Включает в себя только отображаемых на текущий момент официантов(в том числе "Общий").
        /// </summary>
        ReadOnlyFilterCollection<IWaiterModel> VisibleWaiters { get; }

        /// <summary>
        /// Перечисление <see cref="IWaiterItem"/>, которые отображаются на текущий
        /// момент в списке элементов официантов.
        /// </summary>
        IReadOnlyObservableCollection<IWaiterItem> Linear { get; }

        /// <summary>
        /// Выбранный на текущий момент официант в отображении (может быть общий и вообще - null).
        /// </summary>
        IWaiterModel SelectedWaiter { get; set; }

        /// <summary>
        /// Какое отображение в данный момент установлено.
        /// </summary>
        ManageOrdersMode Mode { get; set; }

        /// <summary>
        /// Было ли установлено обычное отображение (все, кроме кухни и выбора официанта).
        /// </summary>
        bool IsNormalMode { get; }

        /// <summary>
        /// True when payment can be taken on the waiter's own account.
        /// </summary>
        bool IsPayOnWaiterConfigured { get; }

        /// <summary>
        /// Event on <see cref="Mode"/> change.
        /// </summary>
        event EventHandler ModeChanged;

        /// <summary>
        /// When set, tabs are grouped by waiter.
        /// </summary>
        bool IsTabsByWaiterActive { get; set; }

        /// <summary>
        /// Allows editing orders that failed fiscalization.
        /// </summary>
        bool CanEditOrderWithFiscalizationErrorSetting { get; set; }

        /// <summary>
        /// Позволяет обновить порядок официанта в списке с учетом положения его первого заказа.
        /// </summary>
        void UpdatePosition(IWaiterModel waiter);
    }
}
