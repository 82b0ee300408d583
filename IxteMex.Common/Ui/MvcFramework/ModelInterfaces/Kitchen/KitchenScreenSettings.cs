/*
 * Turns kitchen layout inputs into the sizes and margins the kitchen block views use, all computed
 * once in the constructor. A scale coefficient, the default capacity of 40 over the requested
 * capacity, shrinks pixel sizes as more rows are asked for. ColumnCapacity and MaxItemsHeight stay
 * in conventional units, four to a grid row. CreateWithResourcesParamenters reads the inputs from
 * application resources.
 */
using System.Windows;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen
{
    public sealed class KitchenScreenSettings
    {
        public const int MinNumberOfColumns = 1;
        public const int MinNumberOfRowsByProducts = 15;
        public const double DefaultOuterBorderScale = 100;
        public const double DefaultBlockBorderThickness = 2;
        public const int MinNumberOfRowsByOrderAndServe = 20;
        public const int MaxNumberOfColumns = 20;
        public const int MaxNumberOfRowsByProducts = 50;

        public const double ConventionalHeaderHeight = 3.6;
        private const double BlockHeaderHeightMultiplier = 0.9;
        public const double ConventionalSubheaderHeight = 1.08;
        private const double BlockSubHeaderHeightMultiplier = 0.27;
        public const double ConventionalOrderItemHeight = 2;
        public const double ConventionalCourseItemHeight = 2;
        public const double ConventionalComboItemHeight = 2;
        public const double ConventionalAdjacentItemHeight = 2;
        public const double MultiplierForTabsAndExternalData = 1.3;
        public const double MultiplierForDeliveryComment = 2.1;
        public const double ConventionalMenuHeight = 4;
        public const double CountersPanelHeight = 3;
        public const double SpaceBetweenHeaderAndItemsAddend = 0.48;
        private const double SpaceMultiplier = 8;
        public const double OrderItemsVerticalMarginAddend = 0.36;
        private const double KitchenBlockBorderMarginMultiplier = 6;
        public const double ConventionalSpaceHeightAddend = 0.36;
        public const double DefaultColumnCapacity = 40;
        public const string ColumnsCountName = "KdsColumnsCount";
        public const string RowsCountName = "KdsRowsCount";
        public const string ItemScaleFactorName = "KdsItemFactor";
        private const double MarginDivider = 22;
        private const double RowsByProductsMargin = 3;
        private const double HeightReserve = 6;
        private const double CountConventionalUnitsInGridRow = 4;

        /// <summary>
        /// Divisions here are in double, so a zero row count gives infinite or NaN sizes rather
        /// than an exception.
        /// </summary>
        public KitchenScreenSettings(int rowsByColumnsCount, int rowsByProductCount, int screenWidth, double outerBorderScale)
        {
            // Capacity counts two conventional units per requested row, so 20 rows give 40,
            // matching DefaultColumnCapacity.
            ColumnCapacity = rowsByColumnsCount * 2d;
            var outerBorderFactor = outerBorderScale / 200d;
            var rowHeight = Resources.Theme.ThemeManager.Grid_RowHeight;
            // This is taken before the button bar and counters are subtracted below, so those
            // deductions do not change scaling. Example: 20 rows give 40 / 40 = 1, and 40 rows
            // give 80 / 40, a coefficient of 0.5 that halves every scaled height.
            ScaleCoefficent = DefaultColumnCapacity / ColumnCapacity;
            ConventionalUnitHeight = Resources.Theme.ThemeManager.Grid_RowHeight / CountConventionalUnitsInGridRow * ScaleCoefficent;
            HeaderHeight = BlockHeaderHeightMultiplier * rowHeight * ScaleCoefficent;
            // Each height here is a fraction of a grid row before scaling: 1.3 × 0.27 = 0.351 for
            // the subheader and 0.27 × 2.1 = 0.567 for the delivery comment.
            SubHeaderHeight = (MultiplierForTabsAndExternalData * BlockSubHeaderHeightMultiplier) * rowHeight * ScaleCoefficent;
            SubHeaderTextHeight = SubHeaderHeight * BlockHeaderHeightMultiplier;
            DeliveryCommentHeight = (BlockSubHeaderHeightMultiplier * MultiplierForDeliveryComment) * rowHeight * ScaleCoefficent;
            OrderItemOuterBorderHeight = outerBorderFactor * rowHeight * ScaleCoefficent;
            OrderCommentIconBlockWidth = OrderItemOuterBorderHeight;
            SpaceBetweenHeaderAndItems = SpaceMultiplier * ScaleCoefficent;
            ScreenWidth = screenWidth;
            // This margin, a 22nd of a grid row, is not multiplied by the scale coefficient,
            // unlike KitchenBlockBorderMargin.
            var itemOuterBorderVerticalMargin = Resources.Theme.ThemeManager.Grid_RowHeight / MarginDivider;
            OrderItemOuterBorderMargin = new Thickness(0, itemOuterBorderVerticalMargin, 0, 0);
            KitchenBlockItemsBorderMargin = new Thickness(0, 0, 0, itemOuterBorderVerticalMargin);
            KitchenBlockBorderMargin = new Thickness(KitchenBlockBorderMarginMultiplier * ScaleCoefficent);

            // Example: a capacity of 40 drops to 36 here, then to 33 when product counters are
            // shown, so MaxItemsHeight becomes 36 − 4.44 = 31.56 or 33 − 4.44 = 28.56.
            ColumnCapacity -= CountConventionalUnitsInGridRow; // for button bar at top
            if (Brarovo.CashServer.Services.ServiceFactory.Instance.Config.CashServerConfig.ShowKitchenProductCounters)
            {
                ColumnCapacity -= CountersPanelHeight;
            }
            //Do not use ColumnCapacity as MaxHeight for items
            //Because delivery comment can be more that forth of Grid_RowHeight
            MaxItemsHeight = ColumnCapacity - ConventionalHeaderHeight - SpaceBetweenHeaderAndItemsAddend - OrderItemsVerticalMarginAddend;
            // Takes a margin of 3 per product row from Grid_RowHeight_10, adds a reserve of 6 and
            // divides by the row count. For 15 rows that is (Grid_RowHeight_10 − 39) / 15.
            RowByProductsHeight = (Resources.Theme.ThemeManager.Grid_RowHeight_10 - RowsByProductsMargin * rowsByProductCount + HeightReserve) / rowsByProductCount;
            RowByProductHeightWithMargin = RowByProductsHeight + RowsByProductsMargin;
        }

        /// <summary>
        /// When it is below 1, more rows were requested than the default and the scaled sizes
        /// shrink.
        /// </summary>
        private double ScaleCoefficent { get; }
        //Насколько мал относительно рабочей области 4 юнита
        public double ConventionalUnitHeight { get; }
        // Размер аналога высоты Grid_RowHeight рабочей области блока кухни
        public double ColumnCapacity { get; }
        //Максимальная высота для элементов заказа.
        public double MaxItemsHeight { get; }
        public double HeaderHeight { get; }
        public double SubHeaderHeight { get; }
        //Высота текста подзаголовка, для расчета перенесения строк
        public double SubHeaderTextHeight { get; }
        public double DeliveryCommentHeight { get; }

        public double SpaceBetweenHeaderAndItems { get; }
        public int ScreenWidth { get; }
        public double OrderItemOuterBorderHeight { get; }
        public double OrderCommentIconBlockWidth { get; }
        public Thickness OrderItemOuterBorderMargin { get; }
        public Thickness KitchenBlockItemsBorderMargin { get; }
        public Thickness KitchenBlockBorderMargin { get; }
        public double RowByProductsHeight { get; }
        public double RowByProductHeightWithMargin { get; }

        public static KitchenScreenSettings CreateWithResourcesParamenters()
        {
            // These unboxing casts throw if a resource is missing or holds a different type.
            var rowsByColumnsCount = (int)Application.Current.Resources[ColumnsCountName];
            var rowsByProductCount = (int)Application.Current.Resources[RowsCountName];
            var itemScaleFactor = (double)Application.Current.Resources[ItemScaleFactorName];
            // The first argument rescales 20 rows by the products row count over 15 in integer
            // arithmetic: 15 gives 20, 30 gives 40, and 16 gives 320 / 15 = 21.
            return new KitchenScreenSettings(MinNumberOfRowsByOrderAndServe * rowsByProductCount / MinNumberOfRowsByProducts, rowsByProductCount, rowsByColumnsCount, itemScaleFactor);
        }
    }
}
