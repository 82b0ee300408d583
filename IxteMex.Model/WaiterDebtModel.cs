// ReSharper disable once CheckNamespace
namespace IxteMex.Model {
    using System.Collections.Generic;
    using System.Linq;

    using Brarovo.Data;

    using Brarovo.CashServer.Services.Data;
    using Brarovo.CashServer.Services;
    using Brarovo.CashServer.Services.Extensions;

    using IxteMex.Common.Ui.Core.Collections;

    using Common.Ui.MvcFramework;
    using Common.Ui.MvcFramework.ModelInterfaces;

    /// <summary>
    /// Модель нормализации долгов официантов.
    /// </summary>
    internal sealed class WaiterDebtModel : DisposableModelBase<WaiterDebtModel>, IWaiterDebtModel {
        #region Public readonly properties

        /// <summary>
        /// Получить официантов у которых имеются долги.
        /// </summary>
        public IReadOnlyObservableCollection<IWaiterDebtItemModel> Debts => this.debts.ReadOnlyView;

        /// <summary>
        /// Вид внесения в кассу для компенсации долга.
        /// </summary>
        public IPayInOutType PayInType { get; } = Services.Config.CafeSetup.Instance.WaiterDebtSettings.PayInType;

        /// <summary>
        /// Вид внесения из кассы для компенсации долга.
        /// </summary>
        public IPayInOutType PayOutType { get; } = Services.Config.CafeSetup.Instance.WaiterDebtSettings.PayOutType;

        #endregion

        #region Public methods

        /// <summary>
        /// Обновить список официантов с долгами.
        /// </summary>
        public void Update() {
            // Each tuple holds the waiter, the cash register and the debt amount.
            IEnumerable<(IUser User, ICashRegister CashRegister, decimal Debt)> debts = Services.PayInOut.GetWaitersDebtItems();

            // Without CAN_SEE_WAITERS_DEBT the list is narrowed to the current user's own debts.
            if (!CurrentUser.Allowed(Permission.CAN_SEE_WAITERS_DEBT))
            {
                // Because the comparison is made on an interface type, it matches only the same
                // object reference as CurrentUser.
                debts = debts.Where(item => item.Item1 == CurrentUser);
            }

            // The whole collection is replaced on every call. A zero debt from the service would
            // make the WaiterDebtItemModel constructor throw.
            this.debts.Set(debts.Select(d => new WaiterDebtItemModel(d.User, d.CashRegister, d.Debt)));
        }

        #endregion

        #region Private fields
        private readonly ObservableCollectionEx<IWaiterDebtItemModel> debts = new ObservableCollectionEx<IWaiterDebtItemModel>();
        #endregion
    }
}
