/*
 * A base for kitchen product screens: visible product counts for the current, next and previous
 * views, the first visible column, the serve time deviation and a selection reset.
 */
using System;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen
{
	public interface IKitchenProductsBaseModel : IDisposable
	{
		int CurrentVisibleProductsCount { get; }
		int NextVisibleProductsCount { get; }
		int PreviousVisibleProductsCount { get; }
		int FirstVisibleColumnIndex { get; set; }
		TimeSpan ServeTimeAverageDeviation { get; }
		IAllKitchenProductsModel AllKitchenProducts { get; }
		KitchenScreenSettings ScreenSettings { get; }
		void ResetSelection();
	}
}
