using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data.Kitchen;

namespace Brarovo.CashServer.Services.Data
{
	/// <summary>
	/// Настройки производственного процесса в заведении
	/// </summary>
	public interface IRestaurantKitchenSettings
	{
		/// <summary>
		/// Подавать блюда сразу после готовности
		/// </summary>
		bool ServeDishesAsFastAsPossible { get; }

		/// <summary>
		/// Режим приготовления блюд заказа:
		/// приготовление по факту печати или с задержками между блюдами подач
		/// </summary>
		CourseDishesCookingMode CourseDishesCookingMode { get; }

		/// <summary>
		///	Автоподача готовых блюд
		/// </summary>
		bool AutoServeCompletedDishes { get; }

		/// <summary>
		///	Задержка на приготовление подачи 2 после её печати
		/// </summary>
		TimeSpan Course2PrintToCookingDelay { get; }

		/// <summary>
		///	Задержка на приготовление подачи 3 после её печати
		/// </summary>
		TimeSpan Course3PrintToCookingDelay { get; }

		/// <summary>
		///	Задержка на приготовление подачи 4 после её печати
		/// </summary>
		TimeSpan Course4PrintToCookingDelay { get; }

		/// <summary>
		///	Задержка на приготовление подач 3, 4 и 5
		/// </summary>
		TimeSpan HighCourseDelayInterval { get; }

		/// <summary>
		///	Интервал просрочки приготовления блюд
		/// </summary>
		TimeSpan DishesOverdueInterval { get; }

		/// <summary>
		///	Рассылать уведомления официанту о готовности всех блюд заказа 
		/// </summary>
		bool NotifyWaitersOnCookingComplete { get; }

		/// <summary>
		/// Использовать статус блюда "Упаковано"
		/// </summary>
		bool PackedStatusOnCookingEnabled { get; }

		/// <summary>
		/// Определяет механизм отбора блюд для приготовления
		/// </summary>
		DishesSelectionMode DishesSelectionMode { get; }

		/// <summary>
		/// Группировать блюда заказа по месту приготовления
		/// </summary>
		bool GroupKitchenProdutsByCookingPlace { get; }

		/// <summary>
		/// Показывать полный комментарий блюда
		/// </summary>
		bool ShowFullKitchenProductComment { get; }

		/// <summary>
		/// Разрешить менять статус конкретного блюда, кликнув по его названию
		/// </summary>
		bool AllowChangeStatusSpecificDishByClickingName { get; }
		
		/// <summary>
		/// Сортировать модификаторы блюда в соответствии с порядком в кухонной печатной форме
		/// </summary>
		bool OrderKitchenModifiersByFastCode { get; }

		/// <summary>
		/// Peak time intervals used by the kitchen.
		/// </summary>
		IEnumerable<ITimePeakInterval> TimePeakIntervals { get; }

		/// <summary>
		/// Time before a change of peak mode.
		/// </summary>
		TimeSpan BeforeTimePeakModeChangeInterval { get; }
	}
}
