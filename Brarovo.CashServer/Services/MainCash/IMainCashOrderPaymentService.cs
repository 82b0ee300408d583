using System;
using System.ServiceModel;
using IpcServiceFramework.Interfaces;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Services.MainCash
{
    /// <summary>
    /// The contract name is fixed, so renaming the interface does not change the service name on
    /// the wire.
    /// </summary>
    [ServiceContract(Namespace = "http://braratro.ru/", Name = "IMainCashOrderPaymentService")]
    public interface IMainCashOrderPaymentService : IHostedRemoteService
    {
        /// <summary>
        /// Печать фискального чека оплаты и приём оплаты заказа. Возвращает номер напечаченного чека для отчёта EJ, чтобы пропечатать на чеке оплаты.
        /// </summary>
        /// <param name="orderId">Идентификатор заказа.</param>
        /// <param name="userId">Идентификатор официанта.</param>
        /// <param name="paymentTypeId">Идентификатор способа оплаты.</param>
        /// <param name="paySum">Сумма оплаты.</param>
        /// <param name="defaultCashRegisterIfAmbiguity">Применять касовый автомат по умолчанию, если в связи неопределённости выбора ККМ.</param>
        /// <param name="chequeAdditionalInfo">Дополнительная информация</param>
        /// <param name="determinator">Идентификатор запроса</param>
        /// <param name="suggestRepeatOnError">Запросить возможность повтора операции</param>
        [OperationContract]
        [FaultContract(typeof(RemotePaymentFailure))]
        void PayOrderAndPayOutOnUser(
            Guid orderId,
            Guid userId,
            Guid paymentTypeId,
            decimal paySum,
            bool defaultCashRegisterIfAmbiguity,
            ChequeAdditionalInfo chequeAdditionalInfo,
            CallerDeterminator determinator,
            bool suggestRepeatOnError);

        /// <summary>
        /// Печать фискального чека оплаты до оплаты.
        /// </summary>
        /// <param name="orderId">Идентификатор заказа.</param>
        /// <param name="userId">Идентификатор официанта.</param>
        /// Параметр используется только для вывода ошибки о была ли возможность выбора кассы. Нельзя использовать для чего-то тяжёлого, т.к. мы и так ошибку вряд ли вернём, из-за
        /// ошибок IPC.
        /// <param name="defaultCashRegisterIfAmbiguity">Применять касовый автомат по умолчанию, если в связи неопределённости выбора ККМ.</param>
        /// <param name="chequeAdditionalInfo">Дополнительная информация</param>
        /// <param name="determinator">Идентификатор запроса</param>
        /// <param name="suggestRepeatOnError">Запросить возможность повтора операции</param>
        [OperationContract]
        [FaultContract(typeof(RemotePaymentFailure))]
        void PrintFiscalChequeBeforePaymentOrder(Guid orderId, Guid userId, bool defaultCashRegisterIfAmbiguity, ChequeAdditionalInfo chequeAdditionalInfo, CallerDeterminator determinator, bool suggestRepeatOnError);

        /// <summary>
        /// Проверяет, требуется ли сплитование заказа перед предчеком.
        /// </summary>
        /// <param name="orderId">Идентификатор заказа.</param>
        /// <returns>true если требуется.</returns>
        [OperationContract]
        [FaultContract(typeof(RemotePaymentFailure))]
        bool NeedToSplit(Guid orderId);

        /// <summary>
        /// Разделяет заказ на несколько чеков
        /// </summary>
        /// <param name="determinator">Идентификатор запроса</param>
        /// <param name="cashRegisterForReturnCheque">Касса, на которой был пробит первый чек и на которой должны быть оформлены возвраты</param>
        [OperationContract]
        [FaultContract(typeof(RemotePaymentFailure))]
        void SplitOrder(Guid orderId, Guid userId, CallerDeterminator determinator, ICashRegister cashRegisterForReturnCheque);
    }
}
