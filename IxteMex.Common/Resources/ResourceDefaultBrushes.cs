using System.Windows;
using System.Windows.Media;
using JetBrains.Annotations;

namespace IxteMex.Common.Resources
{
    /// <summary>
    /// Класс, обеспечивающий доступ к кистям (brushes) из ресурсов.
    /// 
    /// В большинстве случаев код должен быть без привязки к конкретным цветам, брать значения из теме.
    /// 
    /// Данный класс добавлен чтобы не переделывать кучу мест из-за минимальных изменений в стилях.
    /// </summary>
    static class ResourceDefaultBrushes
    {
        // Цвет фона "зеленого" столика
        public static Brush LateReserveBrush
        {
            // FindResource throws if the key is missing from the application resources, so every
            // key here must exist in each theme. The lookup is repeated on every get, so a theme
            // swap is picked up without restarting.
            get { return (Brush)Application.Current.FindResource("brdLateReserveBackground"); }
        }

        // Цвет фона "белого" столика
        [NotNull]
        public static Brush NotNearReserveBackground
        {
            get { return (Brush)Application.Current.FindResource("brdNotNearReserveBackground"); }
        }

        /// <summary>
        /// Background for a table with a near reservation, as opposed to the "white" not-near one
        /// above.
        /// </summary>
        [NotNull]
        public static Brush NearReserveBackground
        {
            get { return (Brush)Application.Current.FindResource("brdNearReserveBackground"); }
        }

        /// <summary>
        /// Looked up under a deliveryStatus key rather than a brd prefix, so renaming the theme key
        /// means updating this string too.
        /// </summary>
        [NotNull]
        public static Brush DeliveryStatusBackgroundGreen
        {
            get { return (Brush)Application.Current.FindResource("deliveryStatusBackgroundGreen"); }
        }

        // "белый" для смены
        [NotNull]
        public static Brush NoAttendancesBrush
        {
            get { return (Brush)Application.Current.FindResource("brdNoAttendances"); }
        }

        // "салатовый" для смены
        [NotNull]
        public static Brush OpenAttendances
        {
            get { return (Brush)Application.Current.FindResource("brdOpenAttendances"); }
        }

        // "серый" для смены
        [NotNull]
        public static Brush ClosedAttendancesBrush
        {
            get { return (Brush)Application.Current.FindResource("brdClosedAttendances"); }
        }

        // "красный" для статусов
        [NotNull]
        public static Brush RedBrush
        {
            get { return (Brush)Application.Current.FindResource("defaultColorRed"); }
        }

        /// <summary>
        /// Reuses the general green colour key, so restyling it also recolours EGAIS notifications.
        /// </summary>
        public static Brush EgaisNotificationBrush
        {
            get { return (Brush)Application.Current.FindResource("defaultColorGreen"); }
        }

        /// <summary>
        /// Shares the front error status key, so it changes together with that status colour.
        /// </summary>
        public static Brush EgaisWarningBrush
        {
            get { return (Brush)Application.Current.FindResource("brdErrorFrontStatus"); }
        }

        // "ярко-зелёный"
        [NotNull]
        public static Brush LightGreenBrush
        {
            get { return (Brush)Application.Current.FindResource("defaultColorLightGreen"); }
        }

        // "белый"
        [NotNull]
        public static Brush WhiteBrush
        {
            get { return (Brush)Application.Current.FindResource("defaultColorWhite"); }
        }

        // "серый"
        [NotNull]
        public static Brush GreyBrush
        {
            get { return (Brush)Application.Current.FindResource("defaultColorGrey"); }
        }

        // Цвет заказанных блюд и модификаторов в панели блюд заказов
        [NotNull]
        public static Brush AddedProductBrush
        {
            get { return (Brush)Application.Current.FindResource("txtProductColor"); }
        }

        // "черный"
        [NotNull]
        public static Brush BlackBrush
        {
            get { return (Brush)Application.Current.FindResource("defaultColorBlack"); }
        }

        // Цвет завершенных блюд в кухне
        [NotNull]
        public static Brush CookingCompleteProductBrush
        {
            get { return (Brush)Application.Current.FindResource("cookingCompleteProductBrush"); }
        }

        // "зелёный" для подгрупп в меню
        [NotNull]
        public static Brush MenuSubGroupBrush
        {
            get { return (Brush)Application.Current.FindResource("btnMenuSubGroup"); }
        }

        // Цвет для основного текста.
        [NotNull]
        public static Brush TxtDefaultForegroundBrush
        {
            get { return (Brush)Application.Current.FindResource("txtDefaultForeground"); }
        }

        // "оранжевый" для MessageBox при ошибке
        [NotNull]
        public static Brush MessageErrorBrush
        {
            get { return (Brush)Application.Current.FindResource("brdErrorMessage"); }
        }

        // "оранжевый" для MessageBox при некритическом сообщении
        [NotNull]
        public static Brush MessageWarnBrush
        {
            get { return (Brush)Application.Current.FindResource("brdWarnMessage"); }
        }

        // "зелёный" для MessageBox при информационном сообщении
        [NotNull]
        public static Brush MessageNotifyBrush
        {
            get { return (Brush)Application.Current.FindResource("brdNotifyMessage"); }
        }

        /// <summary>
        /// Возвращает цвет для индикации уже напечатанных блюд в счете на столике обычного зала.
        /// </summary>
        [NotNull]
        public static Brush TableWithPrintedDishes
        {
            // The resource key starts with "color" but is cast to Brush, so the resource must be a
            // brush and not a Color, or the cast throws.
            get { return (Brush)Application.Current.FindResource("colorTableWithPrintedDishes"); }
        }
    }
}
