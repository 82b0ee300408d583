/*
 * Client for the "currencyRate" service: a batch change call that takes separate insert, update
 * and delete lists, a rate query filtered by an optional date range and a currency, and a
 * parameterless query for the front. The constructor registers each method's arguments once. Every
 * overload then sends its values as an unnamed array in that registered order through CreateCall,
 * CallAsync or Call. GetRatesForFront has only a call-object form, with no callback or Task
 * overload.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using Brarovo;
using Brarovo.Data;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;
using NodaTime;
using System.Reactive;

namespace Brarovo.Data
{
	internal class CurrencyRateService: ICurrencyRateService
	{
		[NotNull] private readonly RemoteMethodCaller applyChangesCaller;
		[NotNull] private readonly RemoteMethodCaller getRatesCaller;
		[NotNull] private readonly RemoteMethodCaller getRatesForFrontCaller;

		internal CurrencyRateService()
		{
			applyChangesCaller = new RemoteMethodCaller("currencyRate", "applyChanges");
			// The three lists share one type, so the compiler cannot catch two of them being
			// swapped. Only the order here and in the call arrays tells inserts, updates and
			// deletes apart.
			applyChangesCaller.AddArg("ratesToInsert", typeof(List<CurrencyRate>));
			applyChangesCaller.AddArg("ratesToUpdate", typeof(List<CurrencyRate>));
			applyChangesCaller.AddArg("ratesToDelete", typeof(List<CurrencyRate>));

			getRatesCaller = new RemoteMethodCaller("currencyRate", "getRates");
			// dateFrom and dateTo are nullable, so either bound may be sent as null.
			getRatesCaller.AddArg("dateFrom", typeof(DateTime?));
			getRatesCaller.AddArg("dateTo", typeof(DateTime?));
			getRatesCaller.AddArg("currency", typeof(CurrencyEntity));

			// No arguments are registered for this method, which matches the empty array that
			// GetRatesForFront passes.
			getRatesForFrontCaller = new RemoteMethodCaller("currencyRate", "getRatesForFront");
		}

		public IServiceMethodCall<object> ApplyChanges(List<CurrencyRate> ratesToInsert, List<CurrencyRate> ratesToUpdate, List<CurrencyRate> ratesToDelete)
		{
			return applyChangesCaller.CreateCall<object>(new object[] { ratesToInsert, ratesToUpdate, ratesToDelete });
		}

		public IServiceMethodCall<System.Collections.Generic.ICollection<CurrencyRate>> GetRates(DateTime? dateFrom, DateTime? dateTo, CurrencyEntity currency)
		{
			return getRatesCaller.CreateCall<System.Collections.Generic.ICollection<CurrencyRate>>(new object[] { dateFrom, dateTo, currency });
		}

		/// <summary>
		/// The rates of the additional currencies that the front keeps.
		/// </summary>
		public IServiceMethodCall<ICollection<CurrencyRateDto>> GetRatesForFront()
		{
			// This call is typed to return CurrencyRateDto items, unlike GetRates, which returns
			// CurrencyRate.
			return getRatesForFrontCaller.CreateCall<ICollection<CurrencyRateDto>>(new object[0]);
		}

		public void ApplyChanges(List<CurrencyRate> ratesToInsert, List<CurrencyRate> ratesToUpdate, List<CurrencyRate> ratesToDelete, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			applyChangesCaller.CallAsync(new object[] { ratesToInsert, ratesToUpdate, ratesToDelete }, resultHandler, errorHandler);
		}

		public void GetRates(DateTime? dateFrom, DateTime? dateTo, CurrencyEntity currency, AsyncErrorHandler errorHandler, Action<System.Collections.Generic.ICollection<CurrencyRate>> resultHandler)
		{
			getRatesCaller.CallAsync(new object[] { dateFrom, dateTo, currency }, resultHandler, errorHandler);
		}

		public Task<object> ApplyChanges(List<CurrencyRate> ratesToInsert, List<CurrencyRate> ratesToUpdate, List<CurrencyRate> ratesToDelete, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			return applyChangesCaller.Call<object>(new object[] { ratesToInsert, ratesToUpdate, ratesToDelete }, asyncState, requestTimeout);
		}

		/// <summary>
		/// requestTimeout defaults to null and is forwarded to Call together with asyncState; the
		/// Task yields an ICollection&lt;CurrencyRate&gt;.
		/// </summary>
		public Task<System.Collections.Generic.ICollection<CurrencyRate>> GetRates(DateTime? dateFrom, DateTime? dateTo, CurrencyEntity currency, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			return getRatesCaller.Call<System.Collections.Generic.ICollection<CurrencyRate>>(new object[] { dateFrom, dateTo, currency }, asyncState, requestTimeout);
		}
	}
}
