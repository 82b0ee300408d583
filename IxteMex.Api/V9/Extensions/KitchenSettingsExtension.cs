/*
 * Converts kitchen cooking mode and dish selection mode settings to their API enums through two
 * fixed lookup tables. Each method is a single dictionary index, so a server value missing from
 * its table throws KeyNotFoundException instead of falling back to a default.
 */
extern alias IxteMexApiV9;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data.Kitchen;

namespace IxteMex.Api.V9.Extensions
{
	internal static class KitchenSettingsExtension
	{
		/// <summary>
		/// Three entries, one per cooking mode, each mapped to the API member of the same name; a
		/// new server mode needs a line here.
		/// </summary>
		private static readonly Dictionary<CourseDishesCookingMode, IxteMexApiV9::IxteMex.Api.Data.Kitchen.CourseDishesCookingMode> ServerCookingModeToApiCookingMode = new Dictionary<CourseDishesCookingMode, IxteMexApiV9::IxteMex.Api.Data.Kitchen.CourseDishesCookingMode>
			{
				{ CourseDishesCookingMode.Simultaneously     , IxteMexApiV9::IxteMex.Api.Data.Kitchen.CourseDishesCookingMode.Simultaneously },
				{ CourseDishesCookingMode.ByCourses          , IxteMexApiV9::IxteMex.Api.Data.Kitchen.CourseDishesCookingMode.ByCourses },
				{ CourseDishesCookingMode.InSpecifiedSequence, IxteMexApiV9::IxteMex.Api.Data.Kitchen.CourseDishesCookingMode.InSpecifiedSequence },
			};

		/// <summary>
		/// Covers All, Hot and Daily only; any other selection mode makes ToApiDishesSelectionMode
		/// throw.
		/// </summary>
		private static readonly Dictionary<DishesSelectionMode, IxteMexApiV9::IxteMex.Api.Data.Kitchen.DishesSelectionMode> ServerSelectionModeToApiSelectionMode = new Dictionary<DishesSelectionMode, IxteMexApiV9::IxteMex.Api.Data.Kitchen.DishesSelectionMode>
			{
				{ DishesSelectionMode.All  , IxteMexApiV9::IxteMex.Api.Data.Kitchen.DishesSelectionMode.All },
				{ DishesSelectionMode.Hot  , IxteMexApiV9::IxteMex.Api.Data.Kitchen.DishesSelectionMode.Hot },
				{ DishesSelectionMode.Daily, IxteMexApiV9::IxteMex.Api.Data.Kitchen.DishesSelectionMode.Daily },
			};

		public static IxteMexApiV9::IxteMex.Api.Data.Kitchen.CourseDishesCookingMode ToApiCourseDishesCookingMode(this CourseDishesCookingMode mode)
		{
			// The indexer throws for missing keys; use TryGetValue instead if a default is ever
			// wanted.
			return ServerCookingModeToApiCookingMode[mode];
		}

		public static IxteMexApiV9::IxteMex.Api.Data.Kitchen.DishesSelectionMode ToApiDishesSelectionMode(this DishesSelectionMode mode)
		{
			return ServerSelectionModeToApiSelectionMode[mode];
		}
	}
}
