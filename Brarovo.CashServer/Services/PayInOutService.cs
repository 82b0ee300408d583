/*
 * Records cash pay-ins and pay-outs charged to a waiter, and keeps a running debt ledger per
 * waiter and cash register. Init loads the shared WaiterDebt singleton, which ChangeWaitersDebt
 * and GetWaitersDebtItems both read, so Init must run before either of them. PayInOutOnWaiter
 * builds a long-running-operation record and hands a negated sum to PayInOutInternal.
 * PayInOutInternal maps the transaction type to a user action and lets the cafe session process
 * the payment. The validation methods read the waiter-debt settings from the cafe setup to decide
 * whether remote debt repayment can go ahead.
 */
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Data.Entities.Events;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.FrontAgentMessages;
using Brarovo.CashServer.Services.Data.LongRunningOperations;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Tx;
using Brarovo.Common.Localization;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Resources;
using Brarovo.Framework.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;
using PayInOutEvent = Brarovo.CashServer.Data.PayInOutEvent;


namespace Brarovo.CashServer.Services
{
	internal sealed class PayInOutService : ServiceBase, IPayInOutService, IInitable
	{
		#region Private initonly dependencies
		private readonly IEntitiesManager entitiesManager;
        private readonly IEventsManager eventsManager;
        private readonly IConfigService configService;
        private readonly ICafeSessionService cafeSessionService;
        private readonly IDataFactory dataFactory;
		private readonly ILocalDevicesService localDevicesService;
		private readonly ILongRunningOperationsHelper longRunningOperationsHelper;
		#endregion

        #region Private fields
		/// <summary>
		/// Shared debt ledger; it stays null until Init runs, and ChangeWaitersDebt writes to it
		/// only while holding its lock.
		/// </summary>
		private WaiterDebt waiterDebt;
        #endregion


		public PayInOutService(
			IEntitiesManager entitiesManager,
		    IEventsManager eventsManager,
			IConfigService configService,
			ICafeSessionService cafeSessionService,
            IDataFactory dataFactory,
			ILocalDevicesService localDevicesService,
			ICashRegisterService cashRegisterService,
			ILongRunningOperationsHelper longRunningOperationsHelper,
			IServiceProvider serviceProvider)
			: base(serviceProvider)
		{
			this.entitiesManager = entitiesManager;
            this.eventsManager = eventsManager;
            this.configService = configService;
            this.cafeSessionService = cafeSessionService;
            this.dataFactory = dataFactory;
			this.localDevicesService = localDevicesService;
			this.longRunningOperationsHelper = longRunningOperationsHelper;
		}


		#region IInitable members

		public void Init()
		{
			waiterDebt = entitiesManager.FrontEntities.GetSingleton<WaiterDebt>();
		}
		#endregion


        #region IPayInOutService members

	    public IEnumerable<IPayInOutEvent> GetEvents(Guid cafeSessionId)
	    {
			// Only server-side PayInOutEvent records with a matching session id are returned;
			// other event kinds are ignored.
			return eventsManager.SelectServerEvents<PayInOutEvent>(e => e.SessionId == cafeSessionId);
	    }


		public bool PayInOutOnWaiter(
			decimal sum,
            IUser waiter,
			IPayInOutType type,
			string comment,
			ICafeSession cafeSession,
			Guid orderId,
			ICashDrawer externalCashDrawer,
			CallerDeterminator determinator,
            Action<string> changeProgressBarMessage,
            bool needOpenDrawer = true)
		{
			// The operation is tagged as a pay-out on the waiter and tied to the session, the
			// order, the cash register and its agent.
			var lroBuilder = longRunningOperationsHelper.CreateBuilder(
				OperationType.PayOutOnWaiter, cafeSession.Id, orderId, cafeSession.CashRegister.Id, cafeSession.CashRegister.AgentId);

		    // The sum is negated before processing, and the waiter acts as both the responsible
		    // user and the counterparty. Whether a service cheque is printed comes from the
		    // waiter-debt settings.
		    return PayInOutInternal(
		        cafeSession, waiter, lroBuilder, -sum, waiter, type, comment, externalCashDrawer, determinator,
                changeProgressBarMessage, orderId, configService.CafeSetup.Instance.WaiterDebtSettings.NeedPrintServiceChequeOnPayOut,
                needOpenDrawer: needOpenDrawer);
		}

	    public UserActionEventType GetUserActionTypeByTransactionType(TransactionType transactionType)
	    {
	        if (transactionType == TransactionType.PAYIN)
	        {
	            return UserActionEventType.PAY_IN;
	        }
            if (transactionType == TransactionType.PAYOUT)
            {
                return UserActionEventType.PAY_OUT;
            }
	        if (transactionType == TransactionType.PAY_COLLECTION)
	        {
	            return UserActionEventType.PAY_COLLECTION;
	        }
            // Any type other than pay-in, pay-out or collection ends here; the message carries the
            // raw value and its localized name.
            throw new ArgumentException(String.Format("Unexpected transaction type {0} ({1})", transactionType._Value, transactionType.GetLocalName()));
	    }

        public bool ChangeWaitersDebt(IUser waiter, ICashRegister cashRegister, decimal delta)
        {
            // A zero change skips locking and saving entirely and reports success.
            if (delta == 0)
            {
                return true;
            }

            // The lock is taken without throwing. If it cannot be acquired, the method returns
            // false and the debt is left untouched. The holder is disposed only after the save.
            using (var waitersDebtHolder = waiterDebt.GetNewLockSilent())
            {
                if (!waitersDebtHolder.IsSuccessLock)
                {
                    return false;
                }
                WaiterDebt wd = waiterDebt;

                // Entries are keyed by the waiter and cash register pair. An existing pair is
                // updated with delta through ChangeItem, while a new pair is added through
                // AddItem.
                if (wd.Items.ContainsKey(new UserAndCashRegister(waiter, cashRegister)))
                {
                    wd.ChangeItem(waiter, cashRegister, delta);
                }
                else
                {
                    wd.AddItem(waiter, cashRegister, delta);
                }

                // Saving uses the objects held by the lock, so it has to stay inside the using
                // block.
                wd.Save(waitersDebtHolder.LockedObjects);
                return true;
            }
        }


        public IEnumerable<(IUser, ICashRegister, decimal)> GetWaitersDebtItems()
        {
            // Entries are ordered by OrderByTemplate against the local cash register list, keyed
            // by each entry's cash register, then flattened into user, register and amount tuples.
            return waiterDebt.Items
                .OrderByTemplate(localDevicesService.CashRegisters,
                                 x => x.Key.CashRegister, cr => cr)
                .Select(x => (x.Key.User, x.Key.CashRegister, x.Value));
        }
		#endregion


        #region Private methods
        private bool PayInOutInternal(
            ICafeSession session,
            IUser responsibleUser,
            ILongRunningOperationBuilder lroBuilder,
            decimal sum,
            IUser waiter,
            IPayInOutType type,
            string comment,
            ICashDrawer externalCashDrawer,
            CallerDeterminator determinator,
            Action<string> changeProgressBarMessage,
            Guid? orderId = null,
            bool? needPrintServiceCheque = null,
            bool needOpenDrawer = true)
        {
            var authData = dataFactory.CreateAuthData(responsibleUser);
            // An unsupported transaction type throws here, before any payment is processed.
            var userEventType = GetUserActionTypeByTransactionType(type.Type);
            var postResult = session.ProcessPayInOrOut(lroBuilder, DateTime.Now, userEventType, waiter, sum, comment, responsibleUser,
                authData, session, type, externalCashDrawer, false, determinator, changeProgressBarMessage, orderId, needPrintServiceCheque, needOpenDrawer: needOpenDrawer);

            // A null post result is treated as success; only a non-null result with Success false
            // returns false.
            return (postResult == null) || postResult.Success;
        }
        #endregion

        #region IRemotePaymentValidationService members

        public RemotePaymentState IsDebtServiceConfigured(bool waiterOnly = false)
        {
            var waiterDebtSettings = configService.CafeSetup.Instance.WaiterDebtSettings;

            bool debtRepaymentRequiresWaiterDebt = waiterDebtSettings.IsWaiterDebtAllowed;
            bool debtRepaymentRequiresCourierDebt = waiterDebtSettings.IsCourierDebtAllowed;

            // With waiter debt off and courier debt on, the check passes when waiterOnly is false
            // but returns NotConfigured when waiterOnly is true. With waiter debt on, it always
            // goes on to the next checks.
            if (!debtRepaymentRequiresWaiterDebt &&
                (waiterOnly || !debtRepaymentRequiresCourierDebt))
            {
                return RemotePaymentState.NotConfigured;
            }

            // The pay-in type must exist, be a PAYIN and target an employee. Because this check
            // comes first, a bad pay-in type reports NotConfigured even if the pay-out type is
            // also wrong.
            bool isPayInOperationConfigured = waiterDebtSettings.PayInType != null &&
                                              waiterDebtSettings.PayInType.Type == TransactionType.PAYIN &&
                                              waiterDebtSettings.PayInType.CounteragentType ==
                                              CounteragentType.EMPLOYEE;
            if (!isPayInOperationConfigured)
            {
                return RemotePaymentState.NotConfigured;
            }

            bool isPayOutOperationConfigured = waiterDebtSettings.PayOutType != null &&
                                                 waiterDebtSettings.PayOutType.Type == TransactionType.PAYOUT;

            // A missing or non-PAYOUT pay-out type gets its own state, separate from
            // NotConfigured.
            if (!isPayOutOperationConfigured)
            {
                return RemotePaymentState.PayOutTypeIsIncorrect;
            }

            return RemotePaymentState.Ok;
        }

        public RemotePaymentState IsRemotePaymentPossible()
        {
            // Configuration errors are reported before session state. The call leaves waiterOnly
            // false, so courier debt alone is enough to pass.
            var result = IsDebtServiceConfigured();
            if (result != RemotePaymentState.Ok)
            {
                return result;
            }

            // If the session service reports that not all cafe sessions are open, remote payment
            // is blocked.
            var isNotReadyForCookingCafeSessionExist = !cafeSessionService.IsAllCafeSessionsOpen;

            if (isNotReadyForCookingCafeSessionExist)
            {
                return RemotePaymentState.SomeOfCafeSessionsIsClosed;
            }

            return RemotePaymentState.Ok;
        }

        #endregion 
    }
}
