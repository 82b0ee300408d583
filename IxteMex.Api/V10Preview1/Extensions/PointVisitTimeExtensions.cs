extern alias IxteMexApiV10Preview1;
using Brarovo.CashServer.Services.Data.Deliveries;
using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;
using System;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Brd;
using PointVisitTime = IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.PointVisitTime;

namespace IxteMex.Api.V10Preview1.Extensions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	/// <summary>
	/// Расширение для класса PointVisitTime
	/// </summary>
	internal static class PointVisitTimeExtensions
	{
		/// <summary>
		/// Конвертация моментов посещения точки из API представления в представление CashServer
		/// </summary>
		/// <param name="pointVisitTimeApi">моменты посещения точки</param>
		/// <returns>моменты посещения точки</returns>
		public static Brarovo.CashServer.Services.Data.Deliveries.PointVisitTime ConvertToCashServer(this PointVisitTime pointVisitTimeApi)
		{
			// A null input is rejected here instead of yielding an object with no times in it.
			if (pointVisitTimeApi == null)
			{
				throw new ArgumentNullException("pointVisitTimeApi");
			}

			// Actual, Expected and the expected waiting time in seconds are passed through as they
			// are, with no check of their values.
			return new Brarovo.CashServer.Services.Data.Deliveries.PointVisitTime(pointVisitTimeApi.Actual, pointVisitTimeApi.Expected, pointVisitTimeApi.ExpectedWaitingTimeSec);
		}
	}
}
