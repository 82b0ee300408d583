/*
 * Base for card payment items. Each item owns a card transaction record of type T and saves it
 * after every state change. Subclasses supply the actual card work through PerformTransaction,
 * PerformCancelTransaction and PerformStorningTransaction. Processing creates and performs a
 * write-off transaction, then waits for cashier confirmation before Approve marks it accepted.
 * Cancellation and storno each create a new transaction linked to the current one by
 * OriginalTransactionId, and that new transaction replaces the current one only on success. The
 * rollback methods move items stuck in problem or failed statuses back to a status the flow can
 * continue from, chosen by the transaction's Executed and Accepted flags.
 */
using System;

using log4net;

using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Reports;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.CashServer.Services.Helpers.Access;
using Brarovo.CashServer.Services.PaymentProcessors;
using Brarovo.Data;
using Brarovo.Framework.Common;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;

namespace Brarovo.CashServer.PaymentSystem
{
	public abstract class CardPaymentItem : PaymentItem, ICardPaymentItem
	{
		protected CardPaymentItem()
		{
		}

		protected CardPaymentItem(Guid id, IPaymentType paymentType, decimal sum, Guid? guestId) : base(id, paymentType, sum, guestId)
		{
		}

		/// <summary>
		/// Casts BaseType directly, unlike NonCashType below, which first unwraps a
		/// ConfigurablePaymentType.
		/// </summary>
		public IPaymentSystem PaymentSystem => ((NonCashPaymentType) BaseType).PaymentSystem;
	}

	public abstract class CardPaymentItem<T> : CardPaymentItem where T : Brarovo.CashServer.Data.CardTransaction
	{
		/// <summary>
		/// This is a static field in a generic class, so each closed type T gets its own logger
		/// named after that type.
		/// </summary>
		protected static readonly ILog Log = LogFactory.Instance.GetLogger(typeof(CardPaymentItem<T>));

		protected CardPaymentItem()
		{
		}

		protected CardPaymentItem(Guid id, IPaymentType paymentType, decimal sum, Guid? guestId) : base(id, paymentType, sum, guestId)
		{
		}

		/// <summary>
		/// The current transaction of this item. It holds the write-off after processing, or the
		/// cancel or storno transaction once that succeeds. It is null before processing starts and
		/// after a rollback clears it.
		/// </summary>
		protected T Transaction { get; set; }
		protected ICheque Cheque { get; set; }

		/// <summary>
		/// Requires Transaction to be set. Accepted is set only after the base approval, so
		/// Accepted means the confirmation step completed.
		/// </summary>
		protected override void Approve(IBaseOrderBuilder orderBuilder, ILockedObjectsToken token)
		{
			base.Approve(orderBuilder, token);
			
			Transaction.Accepted = true;
			Transaction.Save();
		}

		/// <summary>
		/// Only the three problem statuses are handled. ProcessingProblem goes to
		/// WaitingForProcessing when there is no transaction, otherwise to Processed if accepted or
		/// WaitingForCancellation if not. StornoProblem always returns to Processed. Every change
		/// is saved through the order.
		/// </summary>
		public override void RollbackProblemPayments(IBaseOrderBuilder orderBuilder, ILockedObjectsToken token)
		{
			if (Status.NotIn(PaymentItemStatus.ProcessingProblem, PaymentItemStatus.CancellationProblem, PaymentItemStatus.StornoProblem))
			{
				// Пока ничего более не делаем.
				return;
			}

			Log.Warn($"Rolling back wrong payment item id: [{Id}], status: {Status}.");

			switch (Status)
			{
				case PaymentItemStatus.ProcessingProblem:
					if (Transaction == null)
					{
						Status = PaymentItemStatus.WaitingForProcessing;
						orderBuilder.ToBaseOrder().Save(token);
					}
					else
					{
						Status = Transaction.Accepted ? PaymentItemStatus.Processed : PaymentItemStatus.WaitingForCancellation;
						orderBuilder.ToBaseOrder().Save(token);
					}
					break;
				case PaymentItemStatus.CancellationProblem:
					if (Transaction == null || !Transaction.Executed)
					{
						// Отмена транзакции еще не была начата.
						Transaction = null;
						Status = PaymentItemStatus.WaitingForProcessing;
						orderBuilder.ToBaseOrder().Save(token);
					}
					else if (Transaction.Executed && !Transaction.Accepted)
					{
						// Отмена транзакции была выполнена, однако завершить не удалось. Завершаем отмену транзакции (мы не спрашиваем МС - status > executed принудительно).
						Status = PaymentItemStatus.WaitingForCancellation;
						orderBuilder.ToBaseOrder().Save(token);
					}
					else if (Transaction.Executed && Transaction.Accepted)
					{
						// Оба шага отмены завершены. Принудительно закрываем отмену транзакции.
						Status = PaymentItemStatus.Processed;
						orderBuilder.ToBaseOrder().Save(token);
					}
					break;
				case PaymentItemStatus.StornoProblem:
					{
						Status = PaymentItemStatus.Processed;
						orderBuilder.ToBaseOrder().Save(token);
						break;
					}
			}
		}

		/// <summary>
		/// Valid only in ProcessingFailed, otherwise it throws. It drops the transaction and resets
		/// to WaitingForProcessing only when the transaction was never executed; an executed
		/// transaction leaves the item unchanged. Changes are queued in orderSaver instead of saved
		/// directly.
		/// </summary>
		public override void RollbackFailedPayments(IBaseOrderBuilder orderBuilder, ILockedObjectsToken token, IOrderMultiSaver orderSaver)
		{
			if (Status != PaymentItemStatus.ProcessingFailed)
			{
				throw new InvalidOperationException($"Cannot rollback payment item {this} in status {Status}.");
			}

			Log.Warn($"Rolling back failed payment item id: [{Id}].");

			if (Transaction == null || !Transaction.Executed)
			{
				Transaction = null;
				Status = PaymentItemStatus.WaitingForProcessing;
				orderSaver.AddChanges(orderBuilder, token);
			}
		}

		/// <summary>
		/// Accepts only CancellationProblem or WaitingForCancellation. From CancellationProblem it
		/// first creates and performs a WRITEOFF transaction, moving to WaitingForCancellation on
		/// success. From WaitingForCancellation it goes straight to confirmation.
		/// </summary>
		protected override void ExecuteProcessingOperation(IBaseOrderBuilder orderBuilder, ILockedObjectsToken token, ICafeSession cafeSession, IUser cashier, IOrderMultiSaver orderSaver, Action<string> changeProgressBarMessage = null)
		{
			if (Status.NotIn(PaymentItemStatus.CancellationProblem, PaymentItemStatus.WaitingForCancellation))
			{
				throw new InvalidOperationException($"Invalid PaymentItem status for processing: {Status}.");
			}

			if (Status == PaymentItemStatus.CancellationProblem)
			{
				if (Transaction != null)
				{
					throw new InvalidOperationException("Operation is already executed.");
				}

				Transaction = CreateTransaction(Brarovo.Data.CardTransactionType.WRITEOFF, cafeSession.Id);
				Transaction.OrderId = orderBuilder.Id;
				// Saved before performing, so a record of the attempt exists even if
				// PerformTransaction throws.
				Transaction.Save();

				try
				{
					PerformTransaction(orderBuilder, token, cafeSession, cashier, changeProgressBarMessage);
					Transaction.Executed = true;
					Transaction.Save();
				}
				catch (BrarovoException exception)
				{
					// Any BrarovoException marks the item ProcessingFailed. If the processor
					// exception sets KeepInOrder, RollbackFailedPayments returns the item to
					// WaitingForProcessing. The order is then saved and the exception rethrown.
					Status = PaymentItemStatus.ProcessingFailed;

					var paymentProcessorActionCanceledException = exception as PaymentProcessorActionCanceledException;
					var paymentProcessorActionFailedException = exception as PaymentProcessorActionFailedException;
					if (paymentProcessorActionCanceledException != null && paymentProcessorActionCanceledException.KeepInOrder ||
						paymentProcessorActionFailedException != null && paymentProcessorActionFailedException.KeepInOrder)
					{
						RollbackFailedPayments(orderBuilder, token, orderSaver);
					}
					orderBuilder.ToBaseOrder().Save(token);
					throw;
				}

				Status = PaymentItemStatus.WaitingForCancellation;
				orderBuilder.ToBaseOrder().Save(token);
			}

			// Confirmation loop: a null answer cancels the payment and throws with CancelMessage.
			// False reprints the cheque and asks again. True approves and ends the loop.
			if (NeedShowApprovementConfirmation(BaseType, this))
			{
				bool cancel;
				do
				{
					var result = ServiceFactory.Instance.UserInteraction.SendConfirmRequest();
					cancel = result.HasValue && !result.Value;
					if (!result.HasValue)
					{
						Cancel(orderBuilder, token, cafeSession, cashier, changeProgressBarMessage);
						throw new BrarovoException(CancelMessage);
					}

					if (!result.Value)
					{
						RetryCheque(orderBuilder);
					}
					else
					{
						Approve(orderBuilder, token);
					}
				} while (cancel);
			}
			else
			{
				Approve(orderBuilder, token);
			}
		}

		/// <summary>
		/// Returns true for any type that is not a NonCashPaymentType. Returns false when
		/// ChecksNumber is 0 or signature confirmation is off. Otherwise returns true unless the
		/// item is an IConfirmable paid by card number. Example: ChecksNumber 2,
		/// ShowSignatureConfirmation true and a non-IConfirmable item give true.
		/// </summary>
		protected virtual bool NeedShowApprovementConfirmation(IPaymentType paymentType, CardPaymentItem<T> paymentItem)
		{
			var nonCashPaymentType = paymentType as NonCashPaymentType;
			if (nonCashPaymentType == null) return true;
			if (nonCashPaymentType.ChecksNumber == 0 || !nonCashPaymentType.ShowSignatureConfirmation) return false;

			var confirmable = paymentItem as IConfirmable;

			return confirmable == null || !confirmable.IsCardByNumber;
		}

		protected abstract T CreateTransaction(Brarovo.Data.CardTransactionType type, Guid sessionId);

		/// <summary>
		/// Without an executed transaction the item is simply deleted. Otherwise a linked CANCEL
		/// transaction is saved and then performed, with message pumping when called on the UI
		/// thread. On success it becomes the current transaction, is marked executed, and the item
		/// is deleted.
		/// </summary>
		protected sealed override void ExecuteCancelOperation(IBaseOrderBuilder orderBuilder, ILockedObjectsToken token, ICafeSession cafeSession, IUser cashier, Action<string> changeProgressBarMessage = null)
		{
			Log.Debug($"Executing cancel operation {this}.");
			if (Transaction == null || !Transaction.Executed)
			{
				// Транзакция не была начата. Просто удаляем платежный элемент.
				DeleteItem(orderBuilder, token);
			}
			else
			{
				T cancelTransaction = CreateTransaction(Brarovo.Data.CardTransactionType.CANCEL, cafeSession.Id);
				cancelTransaction.OriginalTransactionId = Transaction.Id;
				cancelTransaction.OrderId = Transaction.OrderId;
				cancelTransaction.Save();
				try
				{
					if (UiDispatcher.CheckAccess())
					{
						UiDispatcher.ExecuteWithMessagePumping(() => PerformCancelTransaction(orderBuilder, cancelTransaction, cafeSession, cashier, changeProgressBarMessage));
					}
					else
					{
						PerformCancelTransaction(orderBuilder, cancelTransaction, cafeSession, cashier, changeProgressBarMessage);
					}

					Transaction = cancelTransaction;
					Transaction.Executed = true;
					Transaction.Save();

					DeleteItem(orderBuilder, token);
				}
				// Отмена не прошла. Статусом транзакции могло быть выставлено "Обработано" по результату проведения.
				// Устанавливаем статус, в зависимости от результата операции проведения.
				catch (BrarovoException)
				{
					// Transaction still refers to the original here, because it is replaced only
					// after success. The status therefore follows whether that original was
					// accepted.
					Status = Transaction.Accepted ? PaymentItemStatus.Processed : PaymentItemStatus.WaitingForCancellation;
					orderBuilder.ToBaseOrder().Save(token);
					throw;
				}
			}
		}

		/// <summary>
		/// Requires a transaction. A linked STORNO transaction is saved and performed, and becomes
		/// current on success. On failure the item returns to Processed and the order is saved
		/// before rethrowing.
		/// </summary>
		protected override void ExecuteStorningOperation(IBaseOrderBuilder orderBuilder, ILockedObjectsToken token, ICafeSession cafeSession, IUser cashier, Action<string> changeProgressBarMessage = null)
		{
			Log.Debug($"Executing storning operation {this}.");
			if (this.Transaction == null)
				throw new BrarovoException("Operation is not executed.");

			T storningTransaction = this.CreateTransaction(Brarovo.Data.CardTransactionType.STORNO, cafeSession.Id);
			storningTransaction.OriginalTransactionId = this.Transaction.Id;
			storningTransaction.OrderId = this.Transaction.OrderId;
			storningTransaction.Save();
			try
			{
				this.PerformStorningTransaction(orderBuilder, storningTransaction, cafeSession, cashier, changeProgressBarMessage);
				this.Transaction = storningTransaction;
				this.Transaction.Executed = true;
				this.Transaction.Save();
			}
			catch (BrarovoException)
			{
				this.Status = PaymentItemStatus.Processed;
				orderBuilder.ToBaseOrder().Save(token);
				throw;
			}
		}

		/// <summary>
		/// Reprints through Cheque when one is set; otherwise does nothing.
		/// </summary>
		protected void RetryCheque(IBaseOrder order)
		{
			Cheque?.Print(order);
		}

		protected abstract void PerformTransaction(IBaseOrderBuilder orderBuilder, ILockedObjectsToken token, ICafeSession cafeSession, IUser cashier, Action<string> changeProgressBarMessage = null);
		protected abstract void PerformCancelTransaction(IBaseOrder order, T cancelTransaction, ICafeSession cafeSession, IUser cashier, Action<string> changeProgressBarMessage = null);
		protected abstract void PerformStorningTransaction(IBaseOrder order, T stornoTransaction, ICafeSession cafeSession, IUser cashier, Action<string> changeProgressBarMessage = null);

		/// <summary>
		/// Unwraps a ConfigurablePaymentType to its BasePaymentType before casting, so the non-cash
		/// settings are reached either way.
		/// </summary>
		protected NonCashPaymentType NonCashType
		{
			get
			{
				var configurablePaymentType = BaseType as ConfigurablePaymentType;
				return configurablePaymentType != null
					? (NonCashPaymentType)configurablePaymentType.BasePaymentType
					: (NonCashPaymentType)BaseType;
			}
		}
	}
}
