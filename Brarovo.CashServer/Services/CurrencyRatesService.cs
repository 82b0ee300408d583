/*
 * Keeps a saved table of additional-currency exchange rates and answers rate lookups for a given
 * time or order. Init loads the table from the front entity store, or creates an empty one, and
 * must run before Update or any lookup, since the table field is null until then. Update replaces
 * the rates from server data under the same lock as Init, while lookups read the table without
 * locking.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Brarovo.CashServer.Data.CurrencyRates;
using CurrencyRate = Brarovo.CashServer.Data.CurrencyRates.CurrencyRate;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Services
{
	internal sealed class CurrencyRatesService : ServiceBase, ICurrencyRatesService, IInitable
	{
		private IEntitiesManager entitiesManager;
		private readonly object syncObj;
		private CurrencyRatesTable currencyRates;

		public CurrencyRatesService(IEntitiesManager entitiesManager, IServiceProvider serviceProvider) : base(serviceProvider)
		{
			this.entitiesManager = entitiesManager;
			syncObj = new object();
		}

		public void Init()
		{
			lock (syncObj)
				currencyRates = entitiesManager.FrontEntities.TryGetSingleton<CurrencyRatesTable>() ?? new CurrencyRatesTable(Guid.NewGuid());
		}

		public void Update(ICollection<CurrencyRateDto> serverCurrencyRates)
		{
			if (serverCurrencyRates == null)
				throw new ArgumentNullException(nameof(serverCurrencyRates));

			lock (syncObj)
			{
				// Rates with no currency id are dropped; the inner join below also drops rates
				// whose currency is not found among server entities.
				var serverCurrencyRatesWithId = serverCurrencyRates.Where(rate => rate.CurrencyId.HasValue).ToList();
				// The ids are made distinct only for the lookup, so the join still keeps one rate
				// per DTO, even when two DTOs share a currency.
				var idsToFind = serverCurrencyRatesWithId.Select(rate => rate.CurrencyId)
					.Cast<Guid>()
					.Distinct(GuidComparer.Default)
					.ToList();
				var additionalCurrencies = entitiesManager.ServerEntities.TryGetByIds<IAdditionalCurrency>(idsToFind);
				var newCurrencyRates = serverCurrencyRatesWithId
					.Join(additionalCurrencies, rateDto => rateDto.CurrencyId.Value, (currency) => currency.Id, (rateDto, currency) => new CurrencyRate(rateDto, currency), GuidComparer.Default)
					.ToList();
				// If the joined rates match the stored ones item by item, the method returns and
				// nothing is saved.
				if (currencyRates.Items.SequenceEqual(newCurrencyRates))
				{
					return;
				}
				currencyRates.Items = newCurrencyRates;
				currencyRates.Save();
			}
		}

		public IDictionary<IAdditionalCurrency, decimal> GetCurrentOrFixedCurrencyRates(IBaseOrder order)
		{
			if (order == null) throw new ArgumentNullException(nameof(order));
			// Because && binds tighter than ||, this reads as NEW or (BILL and not storned): those
			// orders get live rates, and every other order gets the rates fixed on it.
			return order.Status == OrderStatus.NEW || order.Status == OrderStatus.BILL && !order.IsStorned() ?
				GetCurrencyRates(DateTime.Now) :
				GetFixedCurrencyRates(order);
		}

		public IDictionary<IAdditionalCurrency, decimal> GetCurrencyRates(DateTime dateTime)
		{
			// Each rate is valid from DateFrom up to but not including DateTo, and ToDictionary
			// throws if two matching rates share a currency.
			return
				currencyRates.Items
					.Where(item => dateTime >= item.DateFrom && dateTime < item.DateTo)
					.ToDictionary(item => item.Currency, item => item.Rate);
		}

		private IDictionary<IAdditionalCurrency, decimal> GetFixedCurrencyRates(IBaseOrder order)
		{
			if (order == null) throw new ArgumentNullException(nameof(order));
			if (order.Status == OrderStatus.NEW) throw new ArgumentException("Cannot get fixed currency rates from the new order.");

			return order.FixedCurrencyRates;
		}
	}
}
