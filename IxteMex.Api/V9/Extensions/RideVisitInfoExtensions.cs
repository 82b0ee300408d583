/*
 * Copies API route point visit data into the cash server's delivery types, descending from the
 * visit info into its visit time and its expected interval. Each converter rejects a null input
 * with ArgumentNullException, so a missing nested part fails at its own level and names that
 * parameter.
 */
extern alias IxteMexApiV9;
using System;
using Brarovo.CashServer.Services.Data.Deliveries;

namespace IxteMex.Api.V9.Extensions {
	internal static class RideVisitInfoExtensions {
		public static RoutePointVisitInfo ConvertToCashServer(this IxteMexApiV9::IxteMex.Api.Data.Brd.RoutePointVisitInfo routePointVisitInfoApi) {
			if (routePointVisitInfoApi == null) {
				throw new ArgumentNullException(nameof(routePointVisitInfoApi));
			}

			// The nested properties go through the overloads below, chosen by their API type; a
			// null VisitedAt or ExpectedVisitInterval throws from those converters.
			return new RoutePointVisitInfo(
				routePointVisitInfoApi.VisitedAt.ConvertToCashServer(),
				routePointVisitInfoApi.ExpectedVisitInterval.ConvertToCashServer()
			);
		}
	}
	
	internal static class PointVisitTimeExtensions {
		public static PointVisitTime ConvertToCashServer(this IxteMexApiV9::IxteMex.Api.Data.Brd.PointVisitTime pointVisitTimeApi) {
			if (pointVisitTimeApi == null) {
				throw new ArgumentNullException(nameof(pointVisitTimeApi));
			}

			return new PointVisitTime(pointVisitTimeApi.Actual, pointVisitTimeApi.Expected, pointVisitTimeApi.ExpectedWaitingTimeSec);
		}
	}
	
	internal static class ExpectedVisitIntervalExtensions {
		public static ExpectedVisitInterval ConvertToCashServer(this IxteMexApiV9::IxteMex.Api.Data.Brd.ExpectedVisitInterval expectedVisitIntervalApi) {
			if (expectedVisitIntervalApi == null) {
				throw new ArgumentNullException(nameof(expectedVisitIntervalApi));
			}

			return new ExpectedVisitInterval(expectedVisitIntervalApi.From, expectedVisitIntervalApi.To);
		}
	}
}
