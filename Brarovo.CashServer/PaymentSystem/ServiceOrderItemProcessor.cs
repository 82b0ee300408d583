using System;
using log4net;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Data.Entities.Events.Transactions;
using Brarovo.CashServer.EntityBuilders.Orders;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.DependencyInjection;
using IxteMex.Localization;
using IxteMex.Localization.Resources;

namespace Brarovo.CashServer.PaymentSystem
{
    /// <summary>
    /// <para>Базовый класс для процессоров платежных систем. На данный момент позволяет:</para>
    /// <list type="bullet">
    ///     <item><description>Выполнить платеж</description></item>
    ///     <item><description>Отменить платеж</description></item>
    /// </list>
    /// <para>
    /// Для добавления процессора платежной системы:
    /// </para>
    /// <list type="number">
    ///     <item><description>
    ///     Выделить класс для транзакции, наследованный от <see cref="CardTransaction"/>. В нем добавить информацию, которая потребуется для выполнения платежа и для печати на чеке.
    ///     </description></item>
    ///     <item><description>
    ///     Выделить класс, наследованный от <see cref="ServiceOrderItemProcessor{TData,TTransaction}"/>, в котором переопределить методы:
    ///         <list type="bullet">
    ///             <item>
    ///             <description>
    ///             <see cref="CreateTransaction"/> - создает транзакцию, в которой храниться информация необходимая для проведения платежа. При этом класс транзакции должен наследоваться от <see cref="CardTransaction"/>
    ///             </description>
    ///             </item>
    ///             <item>
    ///             <description>
    ///             <see cref="PerformTransaction"/> - вызывает платеж и возвращает чек, если платеж прошел успешно. 
    ///             При возникновении ошибок (неверный тип карты, невалидный PIN-код, недостаток средств и т.д) - необходимо выбрасывать исключение <see cref="BrarovoException"/> и указывать в нем понятное кассиру сообщение об ошибке.
    ///             Объект чека <see cref="ICheque"/> должен предоставлять методы для печати чеков с продажей и с возвратом.
    ///             </description>
    ///             </item>
    ///             <item>
    ///             <description>
    ///             <see cref="CreateCancelTransaction"/> - создает транзакцию для отмены. <see cref="CardTransaction.OriginalTransactionId"/> перезапишется в <see cref="Cancel"/>.
    ///             </description>
    ///             </item>
    ///             <item>
    ///             <description>
    ///             <see cref="PerformCancelTransaction"/> - отменяет предыдущую транзакцию если обе не были отменены.
    ///             При возникновении ошибок (неверный тип карты, невалидный PIN-код, недостаток средств и т.д) - необходимо выбрасывать исключение <see cref="BrarovoException"/> и указывать в нем понятное кассиру сообщение об ошибке.
    ///             </description>
    ///             </item>
    ///         </list>
    ///     </description></item>
    ///     <item><description>
    ///     Добавить разметку к классу процессора (<see cref="ServiceOrderItemProcessorAttribute"/>)
    ///     </description></item>
    /// </list>
    /// </summary>
    /// <typeparam name="TData">Класс модификатора, связанного с данным процессором.</typeparam>
    /// <typeparam name="TTransaction">Класс транзакции. Должен наследоваться от <see cref="CardTransaction"/></typeparam>
    public abstract class ServiceOrderItemProcessor<TData, TTransaction>: IServiceOrderItemProcessor
        where TData : IServiceOrderItemData
        where TTransaction : CardTransaction
    {
        private static readonly ILog Log = LogFactory.Instance.GetLogger(typeof (ServiceOrderItemProcessor<,>));

        private static ILocalTransactionManager LocalTransactionManager
        {
            // Resolved from the container on every access rather than cached, so each call gets
            // whatever registration is current.
            get { return DiHelper.Container.Resolve<ILocalTransactionManager>(); }
        }

        /// <summary> Проверяет возможность добавления блюда в заказ </summary>
        /// <param name="dish">блюдо</param>
        /// <param name="order">Заказ, к которому добавляется блюдо (возможно, что его еще нет в базе)</param>
        public virtual void ValidateOrder(IProduct dish, IBaseOrder order)
        {
        }

        /// <summary> Изменение статуса модификатора и сохранение всего объекта </summary>
        /// <param name="orderItem">Модификатор в заказе</param>
        /// <param name="orderBuilder">Заказ, в котором меняется статус модификатора</param>
        /// <param name="value">Новый статус модификатора</param>
        /// <param name="token">Блокировка объекта заказа, в котором хранится модификатор</param>
        public void SetStatus(IServiceOrderItemBuilder orderItem, IBaseOrderBuilder orderBuilder, ServiceOrderItemState value, ILockedObjectsToken token)
        {
            orderItem.Status = value;
            // The whole order is saved, not just the item, so every status change is persisted
            // under the caller's lock token.
            orderBuilder.ToBaseOrder().Save(token);
        }

        /// <summary>
        /// Процесс платежа (основной процесс данного класса)
        /// 
        /// В случае ошибки выбрасывать исключение BrarovoException, сообщение которого кассир увидит на экран в диалоговом окне
        /// </summary>
        /// <param name="orderItem">Модификатор в заказе</param>
        /// <param name="orderBuilder">Заказ, в котором меняется статус модификатора</param>
        /// <param name="token">Блокировка объекта заказа, в котором хранится модификатор</param>
        /// <param name="sessionId">Id смены</param>
        public void Process(IServiceOrderItemBuilder orderItem, IBaseOrderBuilder orderBuilder, ILockedObjectsToken token, Guid sessionId)
        {
            // Executing is saved before the provider is called, so the stored state shows an
            // operation in progress if the process stops midway.
            SetStatus(orderItem, orderBuilder, ServiceOrderItemState.Processing, token);
            try
            {
                ExecuteServiceOperation((ServiceOrderItemBuilder) orderItem, orderBuilder, sessionId, token);
            }
            catch (BrarovoException)
            {
                // Any cashier-facing failure removes the item from the order without a write-off;
                // the exception is then rethrown so the cashier sees its message.
                ServiceFactory.Instance.Orders.DeleteAndUnprocess(
                    orderItem,
                    orderBuilder,
                    ServiceFactory.Instance.Orders.CreateNowriteoffDeletionMethod(null, null),
                    token);
                throw;
            }
        }

        /// <summary>
        /// Отмена заказа (создать транзакцию отмены и попытаться отменить заказ)
        /// 
        /// В случае ошибки выбрасывать исключение BrarovoException, сообщение которого кассир увидит на экран в диалоговом окне
        /// </summary>
        /// <param name="orderItem">Модификатор в заказе</param>
        /// <param name="orderBuilder">Заказ, в котором меняется статус модификатора</param>
        /// <param name="token">Блокировка объекта заказа, в котором хранится модификатор</param>
        public void Cancel(IServiceOrderItemBuilder orderItem, IBaseOrderBuilder orderBuilder, ILockedObjectsToken token)
        {
            SetStatus(orderItem, orderBuilder, ServiceOrderItemState.Cancelling, token);

            ExecuteCancelOperation((ServiceOrderItemBuilder)orderItem, orderBuilder, token);
        }

        /// <summary>
        /// Создает транзакцию для модификатора 
        /// </summary>
        /// <param name="orderItem">Модификатор</param>
        /// <param name="data">Данные, связанные с модификатором</param>
        /// <param name="orderPrices">Информация о ценах в заказе</param>
        /// <param name="sessionId">Id смены</param>
        /// <returns>Только что созданная транзакция</returns>
        protected abstract TTransaction CreateTransaction(IServiceOrderItem orderItem, TData data, IOrderPrices orderPrices, Guid? sessionId);

        /// <summary>
        /// Произвести продажу
        /// Метод будет вызвать только один раз, при обработке модификатора. 
        /// Транзакция передается непустая, но не прошедшая
        /// </summary>
        /// <param name="orderItem">Модификатор</param>
        /// <param name="transaction">Транзакция, связанная с текущей сущностью</param>
        /// <param name="data">Данные, связанные с текущей сущностью</param>
        /// <param name="order">Заказ, в котором находится текущая сущность</param>
        /// <param name="orderPrices">Информация о ценах в заказе</param>
        /// <returns>Чек с информацией о продажи сущности</returns>
        protected abstract ICheque PerformTransaction(IServiceOrderItem orderItem, TTransaction transaction, TData data, IBaseOrder order, IOrderPrices orderPrices);

        /// <summary>
        /// Создает транзакцию отмены для всей позиции (возврат биллинга).
        /// Отмена вызывается только один раз. 
        /// </summary>
        /// <param name="orderItem">Модификатор</param>
        /// <param name="data">Данные, связанные с текущей составляющей заказа</param>
        /// <param name="orderPrices">Информация о ценах в заказе</param>
        /// <param name="sessionId">Id смены</param>
        /// <returns>Только что созданная транзакция отмены</returns>
        protected abstract TTransaction CreateCancelTransaction(IServiceOrderItem orderItem, TData data, IOrderPrices orderPrices, Guid? sessionId);

        /// <summary>
        /// Отмена уже произведенной продажи
        /// Метод вызывается только один раз, при обработке транзакции отмены. 
        /// Наличие вызов метода <see cref="CreateCancelTransaction"/> гарантированно.
        /// </summary>
        /// <param name="transaction">Транзакция платежа</param>
        /// <param name="data">Данные, связанные с текущей составляющей заказа</param>
        /// <param name="orderId">Id заказа, в котором находится modifier</param>
        /// <param name="cancelTransaction">Транзакция отмены</param>
        protected abstract void PerformCancelTransaction(TTransaction transaction, TData data, Guid orderId, TTransaction cancelTransaction);

        private void ExecuteServiceOperation(ServiceOrderItemBuilder orderItem, IBaseOrderBuilder orderBuilder, Guid sessionId, ILockedObjectsToken token)
        {
            // Prices are computed once here and passed to both CreateTransaction and
            // PerformTransaction, so both see the same figures.
            var info = ServiceFactory.Instance.PriceList.CalculateOrGetFixedPriceInfos(orderBuilder);

            // A transaction left from an earlier attempt is reused instead of created again, so a
            // retry cannot open a second payment for the same item.
            if (orderItem.Transaction == null)
            {
                orderItem.Transaction = CreateTransaction(orderItem.ToServiceOrderItem(), (TData)orderItem.Data, info, sessionId);
                // Saved before the provider is called, so the transaction record exists even if
                // the payment call fails or the process stops.
                LocalTransactionManager.SaveTransaction(orderItem.Transaction);
            }

            // An already executed transaction is not sent again; the item only takes the outcome
            // already stored (Accepted gives Ready, otherwise Failed).
            if (orderItem.Transaction.Executed)
            {
                SetStatus(orderItem, orderBuilder, orderItem.Transaction.Accepted ? ServiceOrderItemState.Processed : ServiceOrderItemState.NeedApprove, token);
                return;
            }

            try
            {
                var cheque = PerformTransaction(orderItem.ToServiceOrderItem(), (TTransaction)orderItem.Transaction, (TData)orderItem.Data, orderBuilder, info);
				
                // Marked executed and saved right after the provider returns, so a later retry
                // goes through the branch above and never pays twice.
                orderItem.Transaction.Executed = true;
                LocalTransactionManager.SaveTransaction(orderItem.Transaction);
                // The item stays Failed until the customer confirms; only Approve below moves it
                // to Ready.
                SetStatus(orderItem, orderBuilder, ServiceOrderItemState.NeedApprove, token);

                // Loops until the customer confirms. true approves and ends the loop, false
                // reprints the cheque and asks again, null cancels the payment and throws.
                for (var needToCancelTransaction = true; needToCancelTransaction;)
                {
                    var res = ServiceFactory.Instance.UserInteraction.SendConfirmRequest();

                    needToCancelTransaction = res != true;

                    if (res == null)
                    {
                        Cancel(orderItem, orderBuilder, token);
                        // Cancel has already reset the item and the transaction at this point, so
                        // the catch below sees state None.
                        throw new BrarovoException(PaymentPageLocalResources.SignatureDenied);
                    }
                    if (!res.GetValueOrDefault())
                    {
                        cheque.Print(orderBuilder);
                    }
                    else
                    {
                        Approve(orderItem);
                    }
                }
            }
            catch (BrarovoException)
            {
                // Executing, Failed and Ready keep their transaction. Any other state, such as
                // None after a cancel, drops the transaction so that a new one is created next
                // time.
                if (orderItem.Status.NotIn(
                    ServiceOrderItemState.Processing,
                    ServiceOrderItemState.NeedApprove,
                    ServiceOrderItemState.Processed))
                {
                    //В случае если операция прошла и затем была отменена мы пытаемся создать транзакцию снова, но она сохранилась, тогда удаляем её
                    orderItem.Transaction = null;
                    SetStatus(orderItem, orderBuilder, ServiceOrderItemState.New, token);
                }
                throw;
            }
            finally
            {
                // Runs on success and on failure, so the transaction reference and status as they
                // stand are always stored with the order.
                orderBuilder.ToBaseOrder().Save(token);
            }
        }

        private void ExecuteCancelOperation(ServiceOrderItemBuilder orderItem, IBaseOrderBuilder orderBuilder, ILockedObjectsToken token)
        {
            var info = ServiceFactory.Instance.PriceList.CalculateOrGetFixedPriceInfos(orderBuilder);
            // Nothing was charged, so there is nothing to return to the provider; the item is only
            // reset.
            if (orderItem.Transaction == null || orderItem.Transaction.Executed == false)
            {
                orderItem.Transaction = null;
                SetStatus(orderItem, orderBuilder, ServiceOrderItemState.New, token);
                return;
            }

            try
            {
                //создаем транзакцию отмены
                var cancelTransaction = CreateCancelTransaction(orderItem.ToServiceOrderItem(), (TData)orderItem.Data, info, orderItem.Transaction.SessionId);
                // The link to the original payment is always set here, overwriting anything
                // CreateCancelTransaction put in it.
                cancelTransaction.OriginalTransactionId = orderItem.Transaction.Id;
                // The cancel transaction is saved before the provider call, so an attempt that
                // fails is still on record.
                LocalTransactionManager.SaveTransaction(cancelTransaction);

                //пытаемся отменить по oldTransaction
                PerformCancelTransaction((TTransaction)orderItem.Transaction, (TData)orderItem.Data, orderBuilder.Id, cancelTransaction);

                //если вдруг все получилось, то сохраняем транзакцию
                cancelTransaction.Executed = true;
                LocalTransactionManager.SaveTransaction(cancelTransaction);

                //после того как мы попытались отменить транзакцию мы ее удаляем, т к либо она отменилась и модификатор больше не нужен,
                //либо не отменилась и nullом дает возможность провести модификатор еще раз
                orderItem.Transaction = null;
                SetStatus(orderItem, orderBuilder, ServiceOrderItemState.New, token);
            }
            catch (Exception ex)
            {
                Log.Error("Failed on cancel item", ex);

                //если при попытке отмены еще что-то пошло не так, то мы должны перевести состояние в Ready или Failed
                //при этом транзакцию мы не удаляем, если она в каком-то состоянии, то мы все может все таки, нагнать
                if (orderItem.Transaction != null)
                {
                    // The original transaction is kept and the item goes back to Ready or Failed,
                    // so cancellation can be tried again.
                    SetStatus(orderItem, orderBuilder, orderItem.Transaction.Accepted ? ServiceOrderItemState.Processed : ServiceOrderItemState.NeedApprove, token);
                }
                throw;
            }
        }

        private void Approve(ServiceOrderItemBuilder orderItem)
        {
            orderItem.Status = ServiceOrderItemState.Processed;
            // Accepted is what a retry of Process reads to decide between Ready and Failed, so it
            // has to be saved together with the status.
            orderItem.Transaction.Accepted = true;
            
            LocalTransactionManager.SaveTransaction(orderItem.Transaction);
        }
    }
}
