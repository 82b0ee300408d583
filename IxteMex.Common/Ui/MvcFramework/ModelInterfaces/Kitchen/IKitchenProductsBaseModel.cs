/*
 * The base for the kitchen product screens: the shared all-products model, screen settings, a
 * selection reset, visible-product counts for the current, next and previous pages, a settable
 * first visible column and the serve-time deviation.
 */
using System;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen
{
    public interface IKitchenProductsBaseModel : IDisposable
    {
        IAllKitchenProductsModel AllKitchenProducts { get; }

        KitchenScreenSettings ScreenSettings { get; }

        void ResetSelection();

        /// <summary>
        /// The three counts cover the current, next and previous pages, so a view can show how many
        /// items lie on each side.
        /// </summary>
        int CurrentVisibleProductsCount { get; }

        int NextVisibleProductsCount { get; }

        int PreviousVisibleProductsCount { get; }

        /// <summary>
        /// The only settable member; moving it scrolls the view by columns.
        /// </summary>
        int FirstVisibleColumnIndex { get; set; }

        TimeSpan ServeTimeAverageDeviation { get; }
    }
}
