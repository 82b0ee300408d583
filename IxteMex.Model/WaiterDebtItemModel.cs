// ReSharper disable once CheckNamespace
namespace IxteMex.Model {
    using Brarovo.CashServer.Services.Data;
    using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;

    /// <summary>
    /// Модель долга официанта.
    /// </summary>
    internal sealed class WaiterDebtItemModel : IWaiterDebtItemModel {
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="WaiterDebtItemModel" />.
        /// </summary>
        /// <param name="waiter">Официант, по которому требуется сформировать строки отчет.</param>
        /// <param name="cashRegister">Касса официанта.</param>
        /// <param name="debt">Долг.</param>
        /// <exception cref="ArgumentNullException">waiter</exception>
        /// <exception cref="ArgumentNullException">cashRegister</exception>
        public WaiterDebtItemModel(IUser waiter, ICashRegister cashRegister, decimal debt) {
            // The debt amount must be non-zero; both positive and negative amounts are accepted.
            if (waiter == null) {
                throw new System.ArgumentNullException(nameof(waiter));
            }
            if (cashRegister == null) {
                throw new System.ArgumentNullException(nameof(cashRegister));
            }
            // A zero debt is rejected with ArgumentException, so callers must filter zero amounts
            // out before building items.
            if (debt == 0) {
                throw new System.ArgumentException(nameof(debt));
            }
            Waiter = waiter;
            CashRegister = cashRegister;
            Debt = debt;
        }

        /// <summary>
        /// Официант, по которому требуется сформировать строки отчет
        /// </summary>
        public IUser Waiter {
            get;
        }

        /// <summary>
        /// Долг перед кассой.
        /// </summary>
        public decimal Debt {
            get;
        }

        /// <summary>
        /// Кассовый аппарат.
        /// </summary>
        public ICashRegister CashRegister {
            get;
        }
    }
}
