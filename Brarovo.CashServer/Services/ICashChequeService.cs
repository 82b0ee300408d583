using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.FrontAgentMessages;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Data.AgentTasks;
using Brarovo.Data;
using CurrencyInfo = Brarovo.CashServer.Services.Data.CurrencyInfo;
using ChequeTask = Brarovo.Data.ChequeTask;
using Ffd11CorrectionTask = Brarovo.CashServer.Services.Data.AgentTasks.Ffd11CorrectionTask;

namespace Brarovo.CashServer.Services
{
    /// <summary>
    /// Builds XML receipt markup for pay-in/out operations, prepayments, returns, receipts and
    /// additions; only markup is produced, printing happens elsewhere.
    /// </summary>
    public interface ICashChequeService
    {
        /// <summary>
        /// Возвращает markup приходного-кассового ордера для пришедшего события (внесения-изъятия) 
        /// </summary>
        /// <param name="cashRegister">Касса</param>
        /// <param name="evt">Событие внесения-изъятия</param>
        XElement GetPayInOutMarkup(ICashRegister cashRegister, IPayInOutEvent evt);

        /// <summary>
        /// Возвращает возвратную накладную.
        /// </summary>
        /// <param name="date">Дата и время.</param>
        /// <param name="cashier">Кассир.</param>
        /// <param name="cashRegister">Касса.</param>
        /// <param name="order">Заказ.</param>
        /// <param name="prepays">Внесения.</param>
        XElement GetPrepayReturnCheque(DateTime date, IUser cashier, ICashRegister cashRegister, IBaseOrder order, IReadOnlyCollection<(decimal Sum, IPaymentType PaymentType, CurrencyInfo Currency, string RRNCode)> prepays);

        /// <summary>
        /// Возвращает приходная накладную.
        /// </summary>
        /// <param name="date">Дата и время.</param>
        /// <param name="cashier">Кассир.</param>
        /// <param name="cashRegister">Касса.</param>
        /// <param name="order">Заказ.</param>
        /// <param name="prepays">Внесения.</param>
        XElement GetPrepayCheque(DateTime date, IUser cashier, ICashRegister cashRegister, IBaseOrder order, IReadOnlyCollection<(decimal Sum, IPaymentType PaymentType, CurrencyInfo Currency, string RRNCode)> prepays);

        /// <summary>
        /// Получает чек.
        /// </summary>
        /// <param name="chequeTask">Задача на печать чека.</param>
        /// <param name="chequeExtensions">Расширения для формирования чека (ШК на кассовой ленте, фирменное лого).</param>
        /// <param name="fullCheque">Нужно ли печатать полный чек?</param>
        /// <param name="cashRegister">Касса, на которой будет печататься чек.</param>
        /// <param name="orderPrices">Цены для позиций в заказе, печатающихся в чек.</param>
        /// <param name="orderTaxes">Налоги для позиций в заказе, печатающихся в чек.</param>
        XElement GetReceiptMarkup(ChequeTask chequeTask, CashRegisterChequeExtensions chequeExtensions, bool fullCheque, ICashRegister cashRegister, IOrderPrices orderPrices, IOrderTaxes orderTaxes);

        /// <summary>
        /// Дополнения в чек из <see cref="ICashRegisterChequeAdditionExtension"/>.
        /// </summary>
        XElement GetCashRegisterChequeAdditionMarkup(IBaseOrder order, ChequeTask chequeTask, ICashRegister cashRegister, OrganizationDetailsInfo organizationDetails);

        /// <summary>
        /// Дополнения в чек коррекции из <see cref="ICashRegisterCorrectionChequeAdditionExtension"/>.
        /// </summary>
        XElement GetCashRegisterCorrectionChequeAdditionMarkup(Ffd11CorrectionTask correctionTask, ICashRegister cashRegister, OrganizationDetailsInfo organizationDetails);

        /// <summary>
        /// Есть ли ВАДы для чеков.
        /// </summary>
        bool HasCashRegisterChequeAdditionMarkup();

        /// <summary>
        /// Есть ли ВАДы для чеков коррекции.
        /// </summary>
        bool HasCashRegisterCorrectionChequeAdditionMarkup();
    }
}
