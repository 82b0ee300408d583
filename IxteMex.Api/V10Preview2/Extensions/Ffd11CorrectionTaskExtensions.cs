/*
 * Turns a cash-server Ffd11 correction task into the V10 API task object. It first rebuilds the
 * cash and card payment lists as API cheque payments. It then passes most of the task's values to
 * the API constructor and sets the rest through an object initializer. Nested enums and structures
 * are converted with their own ConvertToApi extensions.
 */
extern alias IxteMexApiV10;
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data.AgentTasks;
using Brarovo.CashServer.Services.Data.LongRunningOperations;
using Brarovo.Data;
using IxteMexApiV10::IxteMex.Api.Data.Device.Tasks;
using IxteMexApiV10::IxteMex.Api.Data.Organization;
using CashServerFfd11CorrectionTask = Brarovo.CashServer.Services.Data.AgentTasks.Ffd11CorrectionTask;
using Ffd11CorrectionTask = IxteMexApiV10::IxteMex.Api.Data.Device.Tasks.Ffd11CorrectionTask;

namespace IxteMex.Api.V10Preview2.Extensions
{
    using IxteMexApiV10::IxteMex.Api;
	public static class Ffd11CorrectionTaskExtensions
	{
		/// <exception cref="ArgumentNullException"><paramref name="task"/> is <see langword="null" />.</exception>
		public static Ffd11CorrectionTask ConvertToApi(this CashServerFfd11CorrectionTask task)
		{
			if (task == null)
				throw new ArgumentNullException(nameof(task));

			// A null CashPayments collection yields an empty list rather than null, so the API
			// task always receives a list. Each entry copies the name, sum, register id,
			// default-non-cash flag and comment.
			var cashPayments = new List<ChequePayment>();
			if (task.CashPayments != null)
				foreach (var cashPayment in task.CashPayments)
					cashPayments.Add(new ChequePayment(cashPayment.Name, cashPayment.Sum,
						cashPayment.PaymentRegisterId, cashPayment.IsDefaultNonCash, cashPayment.Comment));
			// Card payments are copied the same way, but each one also gets its FiscalTags
			// converted, which cash payments do not.
			var cardPayments = new List<ChequePayment>();
			if (task.CardPayments != null)
				foreach (var cardPayment in task.CardPayments)
					cardPayments.Add(new ChequePayment(cardPayment.Name, cardPayment.Sum, cardPayment.PaymentRegisterId, cardPayment.IsDefaultNonCash, cardPayment.Comment)
					{
						FiscalTags = cardPayment.FiscalTags.ConvertToApi()
					});

			// The constructor takes twenty-seven values by position, so reordering them would swap
			// values of the same type. Customer details and sales are converted on the way, and
			// the rest are copied as they are. In the initializer, OperationKind is first cast to
			// OperationType so that the OperationType conversion applies. The payment lists built
			// above replace the task's own lists.
			var result = new Ffd11CorrectionTask(task.CashPayment, task.SettlementAddress, task.SettlementPlace, task.CustomerDetailsInfo.ConvertToApi(),
				task.Storno, task.IsCancellation, task.Sales.ConvertToApi(), task.CancellingSaleNumber, task.Discount, task.Increase, task.ResultSum,
				task.DiscountSum, task.IncreaseSum,
				task.PrepaymentSum, task.TableNumber, task.OrderId, task.OrderNum, task.TableNum, task.PrintNds, task.PrintArticle,
				task.TextAfterCheque, task.TextBeforeCheque, task.IsBuy, task.Id, task.CashierName, task.CashierId, task.CashierTaxpayerId)
			{
				DocumentType = task.DocumentType.ConvertToApi(),
				CorrectionReason = task.CorrectionReason.ConvertToApi(),
				DocumentDate = task.DocumentDate,
				DocumentNumber = task.DocumentNumber,
				CreditSum = task.CreditSum,
				ConsiderationSum = task.ConsiderationSum,
				RoundSum = task.RoundSum,
				BillNumber = task.BillNumber,
				OperationTime = task.OperationTime,
				OpenTime = task.OpenTime,
				IsOfdElectronicChequeOnly = task.IsOfdElectronicChequeOnly,
				OfdPhoneNumber = task.OfdPhoneNumber,
				OfdEmail = task.OfdEmail,
				IsInternetPayment = task.IsInternetPayment,
				TaxationSystem = task.TaxationSystem.ConvertToApi(),
				CashPayments = cashPayments,
				CardPayments = cardPayments,
				PrepaymentIds = task.PrepaymentIds,
				AdditionalChequeAttribute = task.AdditionalChequeAttribute,
				IsPaymentTypeFastReplacement = task.IsPaymentTypeFastReplacement,
				FiscalTags = task.FiscalTags.ConvertToApi(),
				OperationKind = ((OperationType)task.OperationKind).ConvertToApi()
			};
			return result;
		}
	}
}
