/*
 * Converts a back-end cheque task, the model exchanged between the cash server and its agent, into
 * the API cheque task used with extensions. Cash and card payments are rebuilt as API cheque
 * payments. Nested data goes through their own ConvertToApi extensions: customer details, sales,
 * taxation system, fiscal tags, e-invoice type, document type and operation kind. All remaining
 * fields are copied as they are.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Data;
using IxteMex.Api.Data.Device.Tasks;
using OperationType = Brarovo.CashServer.Services.Data.LongRunningOperations.OperationType;

namespace IxteMex.Api.V10.Extensions
{
	/// <summary>
	/// Методы расширения для работы с чеками
	/// </summary>
	public static class ChequeTaskExtensions
	{
		/// <summary>
		/// Конвертация чека из модели для взаимодействия кассового сервера с агентом в модель для взаимодействия API с расширением.
		/// </summary>
		public static IxteMex.Api.Data.Device.Tasks.ChequeTask ConvertToApi(this Brarovo.Data.ChequeTask task)
		{
			// A null task throws ArgumentNullException instead of returning null.
			if (task == null)
				throw new ArgumentNullException("task");
			
			// A null payment collection gives an empty list, never null, so CashPayments and
			// CardPayments on the result can be enumerated without checks.
			var paymentsList = new List<ChequePayment>();
			if (task.CashPayments != null)
			{
				foreach (var payment in task.CashPayments)
				{
					// Cash payments are built without fiscal tags; only the card payments below
					// carry them over.
					paymentsList.Add(new ChequePayment(payment.Name, payment.Sum, payment.PaymentRegisterId, payment.IsDefaultNonCash, payment.Comment));
				}
			}

			var cardPaymentsList = new List<ChequePayment>();
			if (task.CardPayments != null)
			{
				foreach (var payment in task.CardPayments)
				{
					cardPaymentsList.Add(new ChequePayment(payment.Name, payment.Sum, payment.PaymentRegisterId, payment.IsDefaultNonCash, payment.Comment)
					{
						FiscalTags = payment.FiscalTags.ConvertToApi()
					});
				}
			}

			// OperationKind is cast to the long-running OperationType before conversion, so its
			// underlying number is reinterpreted as that enum. The texts before and after the
			// cheque are cast to the API Document type.
			var result = new IxteMex.Api.Data.Device.Tasks.ChequeTask(task.CashPayment,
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
				(IxteMex.Api.Data.Print.Document)task.TextAfterCheque,
				(IxteMex.Api.Data.Print.Document)task.TextBeforeCheque,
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
				CashPayments = paymentsList,
				CardPayments = cardPaymentsList,
				PrepaymentIds = task.PrepaymentIds,
				IsProductRefund = task.IsProductRefund,
				FiscalTags = task.FiscalTags.ConvertToApi(),
				AdditionalChequeAttribute = task.AdditionalChequeAttribute,
				IsPaymentTypeFastReplacement = task.IsPaymentTypeFastReplacement,
				EInvoiceType = task.EInvoiceType.ConvertToApi(),
				EInvoiceNumber = task.EInvoiceNumber,
				DocumentType = task.DocumentType.ConvertToApi(),
				OperationKind = ((OperationType)task.OperationKind).ConvertToApi(),
			};

			return result;
		}
	}
}
