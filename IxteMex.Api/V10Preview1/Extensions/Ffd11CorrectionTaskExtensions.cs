/*
 * Converts a server FFD 1.1 correction task into the API's Ffd11CorrectionTask. First it rebuilds
 * the cash and card payment lists as API ChequePayment objects. Then it passes most fields to the
 * API constructor by position and sets the rest through an object initializer. Nested values such
 * as customer details, sales, document type, correction reason, taxation system and fiscal tags go
 * through their own ConvertToApi extensions.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Linq;

using Brarovo.CashServer.Services.Data.AgentTasks;
using Brarovo.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Tasks;

namespace IxteMex.Api.V10Preview1.Extensions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	/// <summary>
	/// Методы расширения для <see cref="Brarovo.CashServer.Services.Data.AgentTasks.Ffd11CorrectionTask"/>
	/// </summary>
	public static class Ffd11CorrectionTaskExtensions
	{
		/// <summary>
		/// Конвертирует <see cref="Brarovo.CashServer.Services.Data.AgentTasks.Ffd11CorrectionTask"/> в <see cref="Data.Device.Tasks.Ffd11CorrectionTask"/>
		/// </summary>
		/// <param name="task">Исходный <see cref="Brarovo.CashServer.Services.Data.AgentTasks.Ffd11CorrectionTask"/></param>
        public static IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Tasks.Ffd11CorrectionTask ConvertToApi(this Brarovo.CashServer.Services.Data.AgentTasks.Ffd11CorrectionTask task)
		{
			// Null input is rejected before any field is read.
			if (task == null)
				throw new ArgumentNullException("task");

			// The list starts empty, so a null CashPayments on the source yields an empty list
			// rather than null in the result.
			var cashPayments = new List<IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Tasks.ChequePayment>();
			// Each payment is rebuilt from its name, sum, payment register id, default-non-cash
			// flag and comment. The argument order must follow the ChequePayment constructor.
			if (task.CashPayments != null)
				foreach (var cashPayment in task.CashPayments)
					cashPayments.Add(new IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Tasks.ChequePayment(cashPayment.Name, cashPayment.Sum, cashPayment.PaymentRegisterId, cashPayment.IsDefaultNonCash, cashPayment.Comment));

			// Card payments get the same treatment, and a null source list likewise yields an
			// empty list.
			var cardPayments = new List<IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Tasks.ChequePayment>();
			// Same five fields per payment as for cash payments above.
			if (task.CardPayments != null)
				foreach (var cardPayment in task.CardPayments)
					cardPayments.Add(new IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Tasks.ChequePayment(cardPayment.Name, cardPayment.Sum, cardPayment.PaymentRegisterId, cardPayment.IsDefaultNonCash, cardPayment.Comment));

			// Twenty-seven positional arguments are passed here. Several neighbours share a type,
			// such as the sums or the table and order numbers, so a change in the constructor's
			// parameter order would shift values without a compile error.
			var ffd11CorrectionTask = new IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Tasks.Ffd11CorrectionTask(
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
				task.IsBuy,
				task.Id,
				task.CashierName,
				task.CashierId,
				task.CashierTaxpayerId)
			{
				// Fields outside the constructor are set here. Enum-like values are converted, the
				// payment lists built above are attached, and the remaining values are assigned
				// directly.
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
				FiscalTags = task.FiscalTags.ConvertToApi()
			};

			return ffd11CorrectionTask;
		}
	}
}
