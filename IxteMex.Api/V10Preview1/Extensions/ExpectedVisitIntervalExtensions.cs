extern alias IxteMexApiV10Preview1;
using Brarovo.CashServer.Services.Data.Deliveries;
using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;
using System;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Brd;

namespace IxteMex.Api.V10Preview1.Extensions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	/// <summary>
	/// Расширение для класса ExpectedVisitInterval
	/// </summary>
	internal static class ExpectedVisitIntervalExtensions
	{
		/// <summary>
		/// Конвертация информации об ожидаемом интервале времени посещения точки из API представления в представление CashServer
		/// </summary>
		/// <param name="expectedVisitIntervalApi">информация об ожидаемом интервале времени посещения точки</param>
		/// <returns></returns>
		public static Brarovo.CashServer.Services.Data.Deliveries.ExpectedVisitInterval ConvertToCashServer(this IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.ExpectedVisitInterval expectedVisitIntervalApi)
		{
			// A null interval is rejected rather than passed on as an empty one.
			if (expectedVisitIntervalApi == null)
			{
				throw new ArgumentNullException("expectedVisitIntervalApi");
			}

			// From and To are copied as given, and their order is not checked here.
			return new Brarovo.CashServer.Services.Data.Deliveries.ExpectedVisitInterval(expectedVisitIntervalApi.From, expectedVisitIntervalApi.To);
		}
	}
}
