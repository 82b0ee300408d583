/*
 * Converts a cash-server cheque task into the API ChequeTask. Cash payments, card payments and
 * non-comment sales are each copied into new lists. The lists are then handed over with the header
 * fields, and optional parts such as customer details, the taxation system and nested sale data
 * are converted along the way.
 */
extern alias IxteMexApiV7;
using IxteMexApiV7::IxteMex.Api.Data.Device.Tasks;
using System;
using System.Collections.Generic;
using CashServerBillTask = Brarovo.CashServer.Services.Data.AgentTasks.BillTask;

namespace IxteMex.Api.V7.Extensions
{
	public static class ChequeTaskExtensions
	{
		public static ChequeTask ConvertToApi(this Brarovo.Data.ChequeTask task)
		{
			if (task == null)
			{
				throw new ArgumentNullException("task");
			}
			// Cash and card payments are mapped into the same ChequePayment shape with the same
			// five fields, and only the list they land in tells them apart.
			List<ChequePayment> cashPayments = new List<ChequePayment>();
			// A null payment collection leaves an empty list, so the API task never gets a null
			// payment list.
			if (task.CashPayments != null)
			{
				foreach (Brarovo.Data.ChequeCardPayment cashPayment in task.CashPayments)
				{
                    cashPayments.Add(new ChequePayment(cashPayment.Name, cashPayment.Sum, cashPayment.PaymentRegisterId, cashPayment.IsDefaultNonCash, cashPayment.Comment));
				}
			}
			List<ChequePayment> cardPayments = new List<ChequePayment>();
			if (task.CardPayments != null)
			{
				foreach (Brarovo.Data.ChequeCardPayment cardPayment in task.CardPayments)
				{
                    cardPayments.Add(new ChequePayment(cardPayment.Name, cardPayment.Sum, cardPayment.PaymentRegisterId, cardPayment.IsDefaultNonCash, cardPayment.Comment));
				}
			}
			List<ChequeSale> sales = new List<ChequeSale>();
			// A null Sales collection likewise yields an empty list.
			if (task.Sales != null)
			{
				foreach (Brarovo.Data.ChequeSale sale in task.Sales)
				{
					// Comment rows are skipped, so the API sales list can be shorter than the
					// source.
					if (!sale.IsComment)
					{
						sales.Add(new ChequeSale(sale.Name, sale.Code, sale.Price, sale.Amount, sale.GuestName, sale.Section, sale.Nds, sale.DiscountSum, sale.IncreaseSum, sale.Sum, sale.TaxId)
						{
							IsTaxable = sale.IsTaxable,
							Comment = sale.Comment,
							CommodityCode = sale.CommodityCode,
							CommodityMark = sale.CommodityMark,
							Discount = sale.Discount,
							Increase = sale.Increase,
							TransferType = sale.TransferType.ConvertToApi(),
							ItemCategory = sale.ItemCategory,
							Contractor = sale.Contractor?.ConvertToApi(),
							GtinCode = sale.GtinCode,
							ProductId = sale.ProductId,
							TaricCode = sale.TaricCode,
							Ffd12 = sale.Ffd12?.ConvertToApi(),
							UkraineChequeSaleData = sale.UkraineChequeSaleData?.ConvertToApi()
						});
					}
				}
			}
			// When CustomerDetailsInfo is null, both the customer name and the customer code are
			// passed as null. The sales list goes to the constructor and to the Sales property as
			// the same instance.
			return new ChequeTask(task.CashPayment, task.SettlementAddress, task.SettlementPlace, task.CustomerDetailsInfo?.Name, task.CustomerDetailsInfo?.Code, task.Storno, task.IsCancellation, sales, task.CancellingSaleNumber, task.Discount, task.Increase, task.ResultSum, task.DiscountSum, task.IncreaseSum, task.TableNumber, task.OrderId, task.OrderNum, task.TableNum, task.PrintNds, task.PrintArticle, task.TextAfterChequeString, task.TextBeforeChequeString, task.Id, task.CashierName, task.CashierId, task.CashierTaxpayerId)
			{
				CreditSum = task.CreditSum,
				ConsiderationSum = task.ConsiderationSum,
				PrepaymentSum = task.PrepaymentSum,
				RoundSum = task.RoundSum,
				BillNumber = task.BillNumber,
				OperationTime = task.OperationTime,
				IsOfdElectronicChequeOnly = task.IsOfdElectronicChequeOnly,
				OfdPhoneNumber = task.OfdPhoneNumber,
				OfdEmail = task.OfdEmail,
				TaxationSystem = task.TaxationSystem.ConvertToApi(),
				CashPayments = cashPayments,
				CardPayments = cardPayments,
				Sales = sales,
				PrepaymentIds = task.PrepaymentIds
			};
		}
	}
}
