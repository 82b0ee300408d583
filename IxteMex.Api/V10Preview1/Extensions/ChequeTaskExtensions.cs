/*
 * Converts a cash-server cheque task into the API ChequeTask. The cash and card payment lists are
 * first rebuilt as API ChequePayment objects. The task is then created with the shared receipt
 * fields in the constructor. The cheque-specific sums, times, electronic-receipt data, converted
 * enums and the two payment lists are set in the object initializer.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Device.Tasks;

namespace IxteMex.Api.V10Preview1.Extensions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	public static class ChequeTaskExtensions
	{
		/// <summary>
		/// Конвертировать в АПИ
		/// </summary>
		public static ChequeTask ConvertToApi(this Brarovo.Data.ChequeTask task)
		{
			// A null task is rejected before any of its fields are read.
			if (task == null) throw new ArgumentNullException(nameof(task));

			// A null payment collection becomes an empty list, so the API task never gets null
			// CashPayments or CardPayments.
			var cashPayments = new List<ChequePayment>();
			if (task.CashPayments != null)
				foreach (var pay in task.CashPayments)
					cashPayments.Add(new ChequePayment(pay.Name, pay.Sum, pay.PaymentRegisterId, pay.IsDefaultNonCash, pay.Comment));
			// Card payments are copied with the same five fields as cash payments, and each
			// element becomes a new ChequePayment.
			var cardPayments = new List<ChequePayment>();
			if (task.CardPayments != null)
				foreach (var pay in task.CardPayments)
					cardPayments.Add(new ChequePayment(pay.Name, pay.Sum, pay.PaymentRegisterId, pay.IsDefaultNonCash, pay.Comment));

			// Customer details, sales, taxation system, e-invoice type, fiscal tags and document
			// type go through their own ConvertToApi extensions. Every other value is assigned as
			// read from the task.
			var res = new ChequeTask(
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
				IsProductRefund = task.IsProductRefund,
				AdditionalChequeAttribute = task.AdditionalChequeAttribute,
				IsPaymentTypeFastReplacement = task.IsPaymentTypeFastReplacement,
				EInvoiceType = task.EInvoiceType.ConvertToApi(),
				EInvoiceNumber = task.EInvoiceNumber,
				FiscalTags = task.FiscalTags.ConvertToApi(),
				DocumentType = task.DocumentType.ConvertToApi()
			};

			return res;
		}
	}
}
