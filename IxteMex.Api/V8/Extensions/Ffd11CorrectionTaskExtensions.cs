/*
 * Converts a cash-server correction task into the API's Ffd11CorrectionTask by copying its fields
 * one to one. The cash and card payment lists are rebuilt as new ChequePayment objects. Customer
 * details, sales, document type, correction reason and taxation system are each handed to their
 * own ConvertToApi extension. Most values go to the constructor by position, and the rest are set
 * in the object initializer. A null task throws, while null payment lists become empty lists.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using Brarovo.Data;
using IxteMexApiV8::IxteMex.Api.Data.Device.Tasks;
using IxteMexApiV8::IxteMex.Api.Data.Payments;
using IxteMexApiV8::IxteMex.Api.Data.Print;

namespace IxteMex.Api.V8.Extensions
{
	/// <summary>
	/// Методы преобразования Ffd11CorrectionTask CS-Массива к API-формату
	/// </summary>
	public static class Ffd11CorrectionTaskExtensions
	{
		/// <summary>
		/// Конвертирование Ffd11CorrectionTask заданий из формата Brarovo.CS.Library в Brarovo.API
		/// </summary>
		public static Ffd11CorrectionTask ConvertToApi(this Brarovo.CashServer.Services.Data.AgentTasks.Ffd11CorrectionTask task)
		{
			// Checked first, before any property of the task is read, so a null argument fails
			// with a clear parameter name rather than a NullReferenceException further down.
			if(task == null)
				throw new ArgumentNullException(nameof(task));
			// A null CashPayments becomes an empty list, so the result's CashPayments is never
			// null even when the server task has no payments.
			var cashPayments = new List<ChequePayment>();
			if(task.CashPayments != null)
				foreach(var payment in task.CashPayments)
				{
					// Each payment is copied field by field into a new ChequePayment, so the
					// result holds API objects and not the server's payment instances.
					cashPayments.Add(new ChequePayment(payment.Name, payment.Sum, payment.PaymentRegisterId, payment.IsDefaultNonCash, payment.Comment));
				}
			// Card payments are handled the same way as cash payments, and the two lists stay
			// separate in the result.
			var cardPayments = new List<ChequePayment>();
			if (task.CardPayments != null)
				foreach (var payment in task.CardPayments)
				{
					cardPayments.Add(new ChequePayment(payment.Name, payment.Sum, payment.PaymentRegisterId, payment.IsDefaultNonCash, payment.Comment));
				}
			// Arguments are matched by position, and many share a type (several sums, several
			// strings, two cashier identifiers), so reordering them here or in the constructor
			// would compile and silently swap values. The nested ConvertToApi calls decide for
			// themselves what happens when CustomerDetailsInfo or Sales is null.
			var correctionTask = new Ffd11CorrectionTask(
				task.CashPayment,
				task.SettlementAddress,
				task.SettlementPlace,
				task.CustomerDetailsInfo.ConvertToApi(), 
				task.Storno, 
				task.IsCancellation, 
				task.Sales.ConvertToApi(),
				task.CancellingSaleNumber,
				task.Discount,
				task.Increase,
				task.ResultSum,
				task.DiscountSum,
				task.IncreaseSum,
				task.PrepaymentSum,
				task.TableNumber,
				task.OrderId,
				task.OrderNum,
				task.TableNum,
				task.PrintNds,
				task.PrintArticle,
				task.TextAfterCheque,
				task.TextBeforeCheque,
				task.Id,
				task.CashierName,
				task.CashierId,
				task.CashierTaxpayerId) {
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
				                              TaxationSystem = task.TaxationSystem.ConvertToApi(),
				                              CashPayments = cashPayments,
				                              CardPayments = cardPayments,
				                              PrepaymentIds = task.PrepaymentIds,
				                              AdditionalChequeAttribute = task.AdditionalChequeAttribute,
				                              IsPaymentTypeFastReplacement = task.IsPaymentTypeFastReplacement
			                              };
			return correctionTask;
		}
	}
}
