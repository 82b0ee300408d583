using System;
using System.Threading.Tasks;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.BraratroCard51;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Common;

namespace Brarovo.CashServer.Services
{
    /// <summary>
    /// Сервис связывания клиентов (в том числе braratroCard 5.1) с заказами.
    /// </summary>
    public interface ICustomerToOrderBindingService
    {
        /// <summary>
        /// Добавляет гостя в заказ.
        /// </summary>
        /// <param name="orderBuilder">Строитель заказа.</param>
        /// <param name="customer">Гость.</param>
        /// <returns>Удалось ли добавить гостя в заказ.</returns>
        /// <exception cref="InvalidOperationException">
        /// В силу того, что этот метод обращается к данным карт, он должен выполняться вне локов резидентных данных (см. LockResidentOperativeDataAsync). Иначе можно получить странные взаимные блокировки.
        /// </exception>
        Task<bool> AddCustomerToOrder([NotNull]IBaseOrderBuilder orderBuilder, [NotNull]ICustomer customer, bool phoneNumberVerified = false);


        /// <summary>
        /// Добавляет гостя в заказ (только если текущий заказ привязан к дисконтной карте)
        /// </summary>
        bool AddCustomerToOrderInDiscountCardContext([NotNull] IBaseOrderBuilder orderBuilder, Guid customerId);

        /// <summary>
        /// Удаляет гостя из заказа
        /// </summary>
        /// <param name="orderBuilder">Строитель заказа.</param>
        /// <param name="customer">Гость.</param>
        /// <returns>Удалось ли удалить гостя из заказа.</returns>
        Task<bool> RemoveCustomerFromOrder([NotNull] IBaseOrderBuilder orderBuilder, [NotNull] ICustomer customer);

        /// <summary>
        /// Удаляет всех гостей из заказа
        /// </summary>
        /// <param name="orderBuilder">Строитель заказа.</param>
        /// <returns>Удалось ли удалить гостей из заказа.</returns>
        Task<bool> RemoveAllCustomersFromOrder([NotNull] IBaseOrderBuilder orderBuilder);

        /// <summary>
        /// Удаляет гостя из заказа (только если текущий заказ привязан к дисконтной карте)
        /// </summary>
        bool RemoveCustomerFromOrderInDiscountCardContext([NotNull] IBaseOrderBuilder orderBuilder, Guid customerId);

        /// <summary>
        /// Попытка найти или создать нового клиента в RMS, который соответствует указанному клиенту в braratro card 5.1
        /// </summary>
        /// <param name="authData">Данные по авторизации braratroCard 5.1</param>
        /// <returns>Клиент в RMS, соответствующий указанному клиенту в braratro card 5.1 или <c>null</c>, если не удалось этого сделать</returns>
        Task<ICustomerEntity> TryFindOrCreateNewCustomerInRmsByBraratroCard51Customer(AuthorizationData authData);

        /// <summary>
        /// Осуществляет привязку клиента braratroCard5.1 к заказу и авторизацию операции по счету.
        /// </summary>
        /// <param name="order">Заказ.</param>
        /// <param name="customer">Клиент.</param>
        Task<bool> CheckinOrRegisterCustomerInBraratroCard51ByRmsCustomer(IBaseOrderBuilder order, ICustomer customer, bool phoneNumberVerified = false);

        /// <summary>
        /// Осуществляет отвязку клиента из заказа.
        /// </summary>
        /// <param name="order">Заказ.</param>
        /// <exception cref="InvalidOperationException">В силу того, что этот метод обращается к данным карт, он должен выполняться вне локов резидентных данных (см. LockResidentOperativeDataAsync). Иначе можно получить странные взаимные блокировки.</exception>
        Task UnbindGuestFromOrder([NotNull] IBaseOrderBuilder order);
    }
}
