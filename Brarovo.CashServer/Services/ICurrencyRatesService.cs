using System;
using Brarovo.CashServer.Services.Core;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Common;
using Brarovo.Data;

namespace Brarovo.CashServer.Services
{
    /// <summary>
    /// Сервис валют.
    /// </summary>
    public interface ICurrencyRatesService : IInitable
    {
        /// <summary>
        /// Обновляет курсы валют для кассы
        /// </summary>
        void Update(ICollection<CurrencyRateDto> serverCurrencyRates);

        /// <summary>
        /// Возвращает актуальный курс валюты для заказа
        /// </summary>
        IDictionary<IAdditionalCurrency, decimal> GetCurrentOrFixedCurrencyRates(IBaseOrder order);

        /// <summary>
        /// Возвращает курс на указанный момент времени
        /// </summary>
        IDictionary<IAdditionalCurrency, decimal> GetCurrencyRates(DateTime dateTime);
    }
}
