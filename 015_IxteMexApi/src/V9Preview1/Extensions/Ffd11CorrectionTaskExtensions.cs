/*
 * Converts the server's internal FFD 1.1 correction task into the API task object. Scalar fields
 * are copied as they are, while cash payments, card payments and sale lines are rebuilt as API
 * types. Payment and sale collections that are null become empty lists, so the result holds no
 * null lists for them. Nested values such as document type, correction reason, taxation system and
 * transfer type go through their own ConvertToApi extensions.
 */
using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Device.Tasks;

namespace IxteMex.Api.V9Preview1.Extensions
{
	/// <summary>
	/// Методы расширения для конвертации внутреннего типа сервера в объект <see cref="Ffd11CorrectionTask"/>.
	/// </summary>
	public static class Ffd11CorrectionTaskExtensions
	{
		/// <summary>
		/// Конвертирует внутренний тип сервера в <see cref="Ffd11CorrectionTask"/>.
		/// </summary>
		/// <param name="task">Конвертируемый экземпляр задания.</param>
		/// <returns>Задание, конвертированное в <see cref="Ffd11CorrectionTask"/>.</returns>
		public static Api.Data.Device.Tasks.Ffd11CorrectionTask ConvertToApi( this CashServer.Services.Data.AgentTasks.Ffd11CorrectionTask task )
		{
			// A null task is rejected up front, because every later step dereferences it.
			if( task == null )
			{
				throw new ArgumentNullException( nameof( task ) );
			}

			// Each cash payment is copied field by field into a new ChequePayment, and a null
			// CashPayments collection yields an empty list.
			List<ChequePayment> cashPayments = new List< ChequePayment >();
			if( task.CashPayments != null )
			{
				foreach( var cashPayment in task.CashPayments )
				{
					cashPayments.Add( new ChequePayment( cashPayment.Name, cashPayment.Sum, cashPayment.PaymentRegisterId, cashPayment.IsDefaultNonCash, cashPayment.Comment ) );
				}
			}

			// Card payments follow the same copy rule as cash payments.
			var cardPayments = new List<ChequePayment>();
			if( task.CardPayments != null )
			{
				foreach( var cardPayment in task.CardPayments )
				{
					cardPayments.Add( new ChequePayment( cardPayment.Name, cardPayment.Sum, cardPayment.PaymentRegisterId, cardPayment.IsDefaultNonCash, cardPayment.Comment ) );
				}
			}

			var sales = new List<ChequeSale>();
			
			if( task.Sales != null )
			{
				foreach( var sale in task.Sales )
				{
					// Comment lines are dropped, so the API sale list can be shorter than
					// task.Sales: three sales with one comment give two ChequeSale entries.
					if( sale.IsComment )
					{
						continue;
					}

					// Optional nested data (contractor, Ffd12, Kz and Ukraine data) is converted
					// with null-conditional calls and stays null when absent, while the transfer
					// type is converted unconditionally.
					sales.Add( new ChequeSale( sale.Name, sale.Code, sale.Price, sale.Amount, sale.GuestName, sale.Section, sale.Nds, sale.DiscountSum, sale.IncreaseSum, sale.Sum, sale.TaxId, sale.TransferType.ConvertToApi() )
					{
						Comment = sale.Comment,
						IsTaxable = sale.IsTaxable,
						CommodityCode = sale.CommodityCode,
						CommodityMark = sale.CommodityMark,
						Discount = sale.Discount,
						Increase = sale.Increase,
						ItemCategory = sale.ItemCategory,
						Contractor = sale.Contractor?.ConvertToApi(),
						GtinCode = sale.GtinCode,
						ProductId = sale.ProductId,
						TaricCode = sale.TaricCode,
						Ffd12 = sale.Ffd12?.ConvertToApi(),
						KzChequeSaleData = sale.KzChequeSaleData?.ConvertToApi(),
						UkraineChequeSaleData = sale.UkraineChequeSaleData?.ConvertToApi(),
					} );
				}
			}

			// The same sales list instance goes to both the constructor and the Sales property.
			// The payment lists are attached only through the initializer.
			var result =  new Api.Data.Device.Tasks.Ffd11CorrectionTask( task.CashPayment, task.SettlementAddress, task.SettlementPlace, task.CustomerDetailsInfo.ConvertToApi(), task.Storno, task.IsCancellation, sales, task.CancellingSaleNumber, task.Discount, task.Increase, task.ResultSum, task.DiscountSum, task.IncreaseSum, task.PrepaymentSum, task.TableNumber, task.OrderId, task.OrderNum, task.TableNum, task.PrintNds, task.PrintArticle, task.TextAfterCheque, task.TextBeforeCheque, task.Id, task.CashierName, task.CashierId, task.CashierTaxpayerId )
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
				IsOfdElectronicChequeOnly = task.IsOfdElectronicChequeOnly,
				OfdPhoneNumber = task.OfdPhoneNumber,
				OfdEmail = task.OfdEmail,
				TaxationSystem = task.TaxationSystem.ConvertToApi(),
				CashPayments = cashPayments,
				CardPayments = cardPayments,
				Sales = sales,
				PrepaymentIds = task.PrepaymentIds,
				AdditionalChequeAttribute = task.AdditionalChequeAttribute
			};

			return result;
		}
	}
}
