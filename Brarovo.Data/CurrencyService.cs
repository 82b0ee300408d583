/*
 * Client for the "currency" service with three operations: deleting or restoring a CurrencyEntity
 * by a bool flag, saving a Currency, and saving a currency entity wrapped in ByValue. Each
 * operation has a caller built once in the constructor, and its call-object, callback and Task
 * overloads share that caller. They send their values as an unnamed array in the order registered
 * with AddArg. None of the three returns a typed value: the result type is object and the
 * callbacks are plain Action.
 */
using System;
using System.Threading.Tasks;
using Brarovo;
using Brarovo.Data;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;
using NodaTime;
using System.Reactive;

namespace Brarovo.Data
{
	internal class CurrencyService: ICurrencyService
	{
		[NotNull] private readonly RemoteMethodCaller deleteOrRestoreCaller;
		[NotNull] private readonly RemoteMethodCaller saveCurrencyCaller;
		[NotNull] private readonly RemoteMethodCaller saveCurrencyEntityCaller;

		internal CurrencyService()
		{
			deleteOrRestoreCaller = new RemoteMethodCaller("currency", "deleteOrRestore");
			deleteOrRestoreCaller.AddArg("currency", typeof(CurrencyEntity));
			// deleteOrRestore takes the entity first and the bool second, and the arrays in the
			// three DeleteOrRestore overloads must keep that order.
			deleteOrRestoreCaller.AddArg("delete", typeof(bool));

			saveCurrencyCaller = new RemoteMethodCaller("currency", "saveCurrency");
			// saveCurrency and saveCurrencyEntity both register an argument named "currency" but
			// with different types: Currency here and ByValue<CurrencyEntity> below. Which
			// overload is chosen therefore decides both the remote method and the type sent.
			saveCurrencyCaller.AddArg("currency", typeof(Currency));

			saveCurrencyEntityCaller = new RemoteMethodCaller("currency", "saveCurrencyEntity");
			saveCurrencyEntityCaller.AddArg("currency", typeof(ByValue<CurrencyEntity>));
		}

		public IServiceMethodCall<object> DeleteOrRestore(CurrencyEntity currency, bool delete)
		{
			return deleteOrRestoreCaller.CreateCall<object>(new object[] { currency, delete });
		}

		public IServiceMethodCall<object> SaveCurrency(Currency currency)
		{
			return saveCurrencyCaller.CreateCall<object>(new object[] { currency });
		}

		public IServiceMethodCall<object> SaveCurrencyEntity(ByValue<CurrencyEntity> currency)
		{
			return saveCurrencyEntityCaller.CreateCall<object>(new object[] { currency });
		}

		public void DeleteOrRestore(CurrencyEntity currency, bool delete, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			// CallAsync takes resultHandler before errorHandler, the reverse of this method's
			// parameter order.
			deleteOrRestoreCaller.CallAsync(new object[] { currency, delete }, resultHandler, errorHandler);
		}

		public void SaveCurrency(Currency currency, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			saveCurrencyCaller.CallAsync(new object[] { currency }, resultHandler, errorHandler);
		}

		public void SaveCurrencyEntity(ByValue<CurrencyEntity> currency, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			saveCurrencyEntityCaller.CallAsync(new object[] { currency }, resultHandler, errorHandler);
		}

		public Task<object> DeleteOrRestore(CurrencyEntity currency, bool delete, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			return deleteOrRestoreCaller.Call<object>(new object[] { currency, delete }, asyncState, requestTimeout);
		}

		public Task<object> SaveCurrency(Currency currency, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			return saveCurrencyCaller.Call<object>(new object[] { currency }, asyncState, requestTimeout);
		}

		public Task<object> SaveCurrencyEntity(ByValue<CurrencyEntity> currency, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			return saveCurrencyEntityCaller.Call<object>(new object[] { currency }, asyncState, requestTimeout);
		}
	}
}
