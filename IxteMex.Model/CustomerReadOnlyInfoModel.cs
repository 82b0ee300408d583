/*
 * Wraps a customer entity as a read-only customer view. The base class builds the disposable
 * customer model and its validation flags. This class adds the order builder, a flag for unbinding
 * the customer from the order, and wallet models projected from the supplied wallet info.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.BraratroCard51;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;
using IxteMex.Model.EntityBuilders.Orders;
using IxteMex.Model.BraratroCard51;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;

namespace IxteMex.Model
{
    internal sealed class CustomerReadOnlyInfoModel : CustomerWithDiscountInfoModel, ICustomerReadOnlyInfoModel
    {
	    /// <summary>
		/// Создаёт модель
		/// </summary>
		/// <param name="customer">Информация о клиенте</param>
		/// <param name="canUnbindCustomer">Может ли клиент быть отвязан от заказа</param>
        /// <param name="walletsInfo">Кошельки клиента</param>
        /// <param name="settings">Настройки для работы с ПД</param>
        /// <exception cref="ArgumentNullException"><paramref name="customer"/> равно <see langword="null"/></exception>
        public CustomerReadOnlyInfoModel(ICustomerEntity customer, IBaseOrderBuilder orderBuilder, bool canUnbindCustomer, UserWalletsInfo walletsInfo, Brarovo.Data.PersonalDataProcessingSettings settings) : base(customer, settings)
		{
			// The base constructor runs before this check, so a null customer is reported ahead of
			// a null order builder.
			if(orderBuilder == null)
			{
				throw new ArgumentNullException("orderBuilder");
			}
			OrderBuilder = orderBuilder;
			CanUnbindCustomer = canUnbindCustomer;
            if (walletsInfo != null)
            {
                // Each wallet becomes a wallet model carrying its name, balance and integer flag;
                // when walletsInfo is null the list is left null rather than empty.
                UserWallets = walletsInfo.UserWallets.Select(uw => new BraratroCard51UserWalletModel(uw.Name, uw.Balance, uw.IsInteger)).ToList();
            }
		}

	    public IBaseOrderBuilder OrderBuilder { get; }

	    public bool CanUnbindCustomer { get; }

	    public override bool IsReadOnly
        {
            get { return true; }
        }

        /// <summary>
        /// Кошельки клиента
        /// </summary>
        public IReadOnlyList<IBraratroCard51UserWalletModel> UserWallets { get; }
    }
}
