using System.Windows;
using ThemeManager = IxteMex.Common.Ui.Resources.Theme.ThemeManager;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen
{
    /// <summary>
    /// Container for kitchen screen settings
    /// </summary>
    public sealed class KitchenScreenSettings
    {
        #region Constants

        /// <summary>
        /// Min number of columns
        /// </summary>
        public const int MinNumberOfColumns = 1;
        
        /// <summary>
        /// Min number of rows by products
        /// </summary>
        public const int MinNumberOfRowsByProducts = 15;

        /// <summary>
        /// Default value of <see cref="IKitchenScreenViewModel.OuterBorderScale"/> 
        /// </summary>
        public const double DefaultOuterBorderScale = 100;

        /// <summary>
        /// Min number of rows by orders and serve by orders views.
        /// </summary>
        public const int MinNumberOfRowsByOrderAndServe = 20;

        /// <summary>
        /// Max number of columns
        /// </summary>
        public const int MaxNumberOfColumns = 20;

        /// <summary>
        /// Max number of rows by products
        /// </summary>
        public const int MaxNumberOfRowsByProducts = 50;

        /// <summary>
        /// Height of order header in abstract conventional units at screen with 40 units capacity.
        /// </summary>
        public const double ConventionalHeaderHeight = 3.6;

        /// <summary>
        /// Multiplier for the height of block header.
        /// </summary>
        private const double BlockHeaderHeightMultiplier = 0.9;

        /// <summary>
        /// Height of order subheader in abstract conventional units at screen with 40 units capacity.
        /// </summary>
        public const double ConventionalSubheaderHeight = 1.08;

        /// <summary>
        /// Multiplier for the height of subheader of the block.
        /// </summary>
        private const double BlockSubHeaderHeightMultiplier = 0.27;

        /// <summary>
        /// Height of order item in abstract conventional units. 
        /// </summary>
        public const double ConventionalOrderItemHeight = 2;

        /// <summary>
        /// Height of Course item in abstract conventional units.
        /// </summary>
        public const double ConventionalCourseItemHeight = 2;

        /// <summary>
        /// Height of dish modifier item in abstract conventional units.
        /// </summary>
        public const double ConventionalAdjacentItemHeight = 2;

        /// <summary>
        /// Multiplier for adjustment height of tabs and additional information among additional fieds onto screen.
        /// </summary>
        public const double MultiplierForTabsAndExternalData = 1.3;

        /// <summary>
        /// Multiplier for calculation the order delivery comment height in byte order mode.
        /// </summary>
        public const double MultiplierForDeliveryComment = 2.1;

        /// <summary>
        /// Height of menu in abstract conventional units.
        /// </summary>
        public const double ConventionalMenuHeight = 4;

        /// <summary>
        /// Space between order header and order items in abstract conventional units.
        /// </summary>
        public const double SpaceBetweenHeaderAndItemsAddend = 0.48;
        /// <summary>
        /// Pixel space between header and items before scaling; at ScaleCoefficent 1 this gives 8.
        /// </summary>
        private const double SpaceMultiplier = 8;
        /// <summary>
        /// Addend for order items margin in abstract conventional units.
        /// </summary>
        public const double OrderItemsVerticalMarginAddend = 0.36;

        /// <summary>
        /// Multiplier for adjustment of displayed kitchen block border.
        /// </summary>
        private const double KitchenBlockBorderMarginMultiplier = 6;

        /// <summary>
        /// Space height addend in abstract conventional units.
        /// Just a filler to squeeze all the data in the column. 
        /// </summary>
        public const double ConventionalSpaceHeightAddend = 0.36;
        
        /// <summary>
        /// Default column capacity in conventional units.
        /// </summary>
        public const double DefaultColumnCapacity = 40;

        #endregion Constants

        #region Static fields

        /// <summary>
        /// Number of columns screen resource name.
        /// </summary>
        public const string ColumnsCountName = "KdsColumnsCount";

        /// <summary>
        /// Number of rows screen resource name.
        /// </summary>
        public const string RowsCountName = "KdsRowsCount";

        /// <summary>
        /// Default scale factor of item resource name.
        /// </summary>
        public const string ItemScaleFactorName = "KdsItemFactor";

        #endregion

        /// <summary>
        /// Items margin is one twenty-second of the theme grid row height; for example, a 44 px row
        /// gives 2 px.
        /// </summary>
        private const double MarginDivider = 22;
        /// <summary>
        /// Vertical margin added per product row.
        /// </summary>
        private const double RowsByProductsMargin = 3;
        /// <summary>
        /// Extra height added back before dividing among product rows.
        /// </summary>
        private const double HeightReserve = 6;
        /// <summary>
        /// One grid row holds 4 conventional units, so a conventional unit is a quarter of the row
        /// height.
        /// </summary>
        private const double CountConventionalUnitsInGridRow = 4;

        /// <summary>
        /// Initializes a new instance of the <see cref="KitchenScreenSettings"/> class.
        /// </summary>
        /// <param name="rowsByColumnsCount">Number of rows.</param>
        /// <param name="rowsByProductCount">Number of rows for product.</param>
        /// <param name="screenWidth">Screen width.</param>
        /// <param name="outerBorderScale">Scale factor of items.</param>
        public KitchenScreenSettings(int rowsByColumnsCount, int rowsByProductCount, int screenWidth, double outerBorderScale)
        {
            // Column capacity is twice the row count; for example, 20 rows give 40 units, the
            // default capacity.
            ColumnCapacity = rowsByColumnsCount * 2;
            // outerBorderScale is treated as a percentage of two rows; the default of 100 gives a
            // factor of 0.5.
            double itemScaleFactor = outerBorderScale / 200;
            double rowsHeight = ThemeManager.Grid_RowHeight;
            // Capacity 40 gives 1; capacity 80 gives 0.5, so every element shrinks as more rows
            // fit the column. A row count of 0 would make this infinite.
            ScaleCoefficent = DefaultColumnCapacity / ColumnCapacity;
            ConventionalUnitHeight = (ThemeManager.Grid_RowHeight / CountConventionalUnitsInGridRow) * ScaleCoefficent;
            HeaderHeight = BlockHeaderHeightMultiplier * rowsHeight * ScaleCoefficent;
            // The subheader is enlarged for tabs and extra data: 0.27 × 1.3 ≈ 0.35 of a row height
            // at scale 1.
            SubHeaderHeight = BlockSubHeaderHeightMultiplier * MultiplierForTabsAndExternalData * rowsHeight * ScaleCoefficent;
            SubHeaderTextHeight = SubHeaderHeight * BlockHeaderHeightMultiplier;
            // The delivery comment is 2.1 × 0.27 ≈ 0.57 of a row height at scale 1.
            DeliveryCommentHeight = MultiplierForDeliveryComment * BlockSubHeaderHeightMultiplier * rowsHeight * ScaleCoefficent;
            OrderItemOuterBorderHeight = itemScaleFactor * rowsHeight * ScaleCoefficent;
            // The comment icon is square, matching the item border height.
            OrderCommentIconBlockWidth = OrderItemOuterBorderHeight;
            SpaceBetweenHeaderAndItems = SpaceMultiplier*ScaleCoefficent;
            ScreenWidth = screenWidth;
            double margin = ThemeManager.Grid_RowHeight/MarginDivider;
            OrderItemOuterBorderMargin = new Thickness(0, margin, 0, 0);
            KitchenBlockItemsBorderMargin = new Thickness(0, 0, 0, margin);
            KitchenBlockBorderMargin = new Thickness(KitchenBlockBorderMarginMultiplier*ScaleCoefficent);
            // Runs after ScaleCoefficent was computed, so this reduction affects only the capacity
            // and MaxItemsHeight. For example, 40 becomes 36.
            ColumnCapacity -= 4;
            // For example, with capacity 36 this gives 36 − 3.6 − 0.48 − 0.36 = 31.56 units.
            MaxItemsHeight = ColumnCapacity - ConventionalHeaderHeight - (SpaceBetweenHeaderAndItemsAddend) -
                             OrderItemsVerticalMarginAddend;
            var itemsHeight = ThemeManager.Grid_RowHeight_10;
            // The ten-row height, minus a 3-unit margin per row plus the reserve, is shared evenly
            // among the product rows; rowsByProductCount must not be 0.
            RowByProductsHeight = (itemsHeight - RowsByProductsMargin * rowsByProductCount + HeightReserve) / rowsByProductCount;
            // Adds the per-row margin back to give the row pitch used for layout.
            RowByProductHeightWithMargin = RowByProductsHeight + RowsByProductsMargin;
        }

        #region Display unit size

        /// <summary>
        /// Gets scale coefficent for this display size.
        /// </summary>
        /// <value>
        /// Scale coefficent.
        /// </value>
        private double ScaleCoefficent { get; }

        /// <summary>
        /// Gets height of one abstract conventional unit.
        /// </summary>
        /// <value>
        /// Height of one abstract conventional unit.
        /// </value>
        public double ConventionalUnitHeight { get; }

        /// <summary>
        /// Gets capacity of products in this kitchen printing place column.
        /// Column capacity is one quarter of an order header height.
        /// </summary>
        /// <value>
        /// Column capacity.
        /// </value>
        public double ColumnCapacity { get; }

        /// <summary>
        /// Gets max items height (<see cref="ColumnCapacity"/> decreased by header and space height)
        /// </summary>
        /// <value>
        /// Max items height 
        /// </value>
        public double MaxItemsHeight { get; }

        /// <summary>
        /// Gets height of an order header in this settings.
        /// </summary>
        /// <value>
        /// Order header height.
        /// </value>
        public double HeaderHeight { get; }

        /// <summary>
        /// Gets height of an order subheader in this settings.
        /// </summary>
        /// <value>
        /// Order subheader height.
        /// </value>
        public double SubHeaderHeight { get; }

        /// <summary>
        /// Gets height of an order subheader's text in this settings.
        /// </summary>
        /// <value>
        /// Order subheader's text height.
        /// </value>
        public double SubHeaderTextHeight { get; }

        /// <summary>
        /// Gets height of an order delivery comment in this settings.
        /// </summary>
        /// <value>
        /// Order delivery comment height.
        /// </value>
        public double DeliveryCommentHeight { get; }

        /// <summary>
        /// Gets a space between header and kitchen block items.
        /// </summary>
        /// <value>Height of space.</value>
        public double SpaceBetweenHeaderAndItems { get; }

        #endregion Display unit size

        /// <summary>
        /// Gets screen width.
        /// </summary>
        /// <value>
        /// Screen width.
        /// </value>
        public int ScreenWidth { get; }

        /// <summary>
        /// Gets OuterBorder\MainGrid height.
        /// </summary>
        /// <value>
        /// OuterBorder\MainGrid height.
        /// </value>
        public double OrderItemOuterBorderHeight { get; }

        /// <summary>
        /// Gets the comment icon width.
        /// </summary>
        /// <value>
        /// Comment icon width.
        /// </value>
        public double OrderCommentIconBlockWidth { get; }

        /// <summary>
        /// Gets border margin.
        /// </summary>
        /// <value>
        /// Border margin.
        /// </value>
        public Thickness OrderItemOuterBorderMargin { get; }

        /// <summary>
        /// Gets margin for kitchen block items border.
        /// </summary>
        /// <value>
        /// Kitchen block items border margin.
        /// </value>
        public Thickness KitchenBlockItemsBorderMargin { get; }

        /// <summary>
        /// Kitchen block border margin.
        /// </summary>
        /// <value>
        /// The kitchen block border margin.
        /// </value>
        public Thickness KitchenBlockBorderMargin { get; }

        /// <summary>
        /// Gets rows by products height.
        /// </summary>
        /// <value>
        /// Rows by products height.
        /// </value>
        public double RowByProductsHeight { get; }

        /// <summary>
        /// Row by product height with margin.
        /// </summary>
        public double RowByProductHeightWithMargin { get; }

        /// <summary>
        /// Creates kitchen screen settings.
        /// </summary>
        /// <returns>Kitchen screen settings object.</returns>
        public static KitchenScreenSettings CreateWithResourcesParamenters()
        {
            // The columns count resource is passed on as screen width; each cast throws if the
            // resource is missing or of another type.
            int screenWidth = (int)Application.Current.Resources[ColumnsCountName];
            int rowCount = (int)Application.Current.Resources[RowsCountName];
            var itemSize = (double) Application.Current.Resources[ItemScaleFactorName];

            // Order rows are scaled by 20/15 from the product rows using integer division; for
            // example, 15 rows give 20, and 16 give 21.
            return new KitchenScreenSettings(MinNumberOfRowsByOrderAndServe*rowCount/MinNumberOfRowsByProducts, rowCount, screenWidth, itemSize);
        }
    }
}
