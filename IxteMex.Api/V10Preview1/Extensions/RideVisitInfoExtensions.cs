extern alias IxteMexApiV10Preview1;
using Brarovo.CashServer.Services.Data.Deliveries;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Brd;
using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;
using System;

namespace IxteMex.Api.V10Preview1.Extensions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	/// <summary>
	/// Расширение для класса RoutePointVisitInfo
	/// </summary>
	internal static class RideVisitInfoExtensions
	{
		/// <summary>
		/// Конвертация последней известной информации о посещении/ожидаемом посещении
		/// точки выезда из API представления в представление CashServer
		/// </summary>
		/// <param name="routePointVisitInfoApi">последняя известная информация о посещении/ожидаемом посещении точки выезда</param>
		/// <returns></returns>
		public static Brarovo.CashServer.Services.Data.Deliveries.RoutePointVisitInfo ConvertToCashServer(this IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.RoutePointVisitInfo routePointVisitInfoApi)
		{
			// A null input is rejected at once rather than turned into an empty cash-server
			// object.
			if (routePointVisitInfoApi == null)
			{
				throw new ArgumentNullException("routePointVisitInfoApi");
			}

			// Both nested parts go through their own ConvertToCashServer, which throws
			// ArgumentNullException when either VisitedAt or ExpectedVisitInterval is null.
			return new Brarovo.CashServer.Services.Data.Deliveries.RoutePointVisitInfo
			(
				routePointVisitInfoApi.VisitedAt.ConvertToCashServer(),
				routePointVisitInfoApi.ExpectedVisitInterval.ConvertToCashServer()
			);
		}
	}
}
