using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using IxteMex.PrintTemplates.RmsEntityWrappers;
using IxteMex.PrintTemplates.Reports.TemplateModels;
using IxteMex.PrintTemplates;
using IAdditionalCurrency = IxteMex.PrintTemplates.RmsEntityWrappers.IAdditionalCurrency;

namespace Brarovo.CashServer.Reports.CashServerEntityRazorWrappers
{
	/// <inheritdoc />
	internal sealed class CurrencyInfo : ICurrencyInfo
	{
		/// <summary>
		/// Создает wrapper из бизнес-объекта.
		/// </summary>
		/// <param name="currency">Объект наличной валюты.</param>
		/// <param name="rate">Курс.</param>
		/// <param name="sum">Сумма.</param>
		internal CurrencyInfo(IAdditionalCurrency currency, decimal rate, decimal sum)
		{
			// Values are stored as given with no validation or conversion, so the template sees
			// exactly the rate and sum the caller computed; a null currency is kept as null.
			Currency = currency;
			Rate = rate;
			Sum = sum;
		}

		/// <inheritdoc />
		public decimal Sum { get; }

		/// <inheritdoc />
		public decimal Rate { get; }

		/// <inheritdoc />
		public IAdditionalCurrency Currency { get; }
	}
}
