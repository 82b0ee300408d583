using System;
using System.Globalization;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Print.Tags.Xml;

namespace IxteMex.PrintTemplates
{
    /// <summary>
    /// The numbers, dates and table pieces the printed documents (cheques, reports, invoices) share, in
    /// the current culture: amounts kept to grams, prices to two places.
    /// </summary>
    public static class PrintUtils
    {
        /// <summary>A price or sum: two places, the culture's group separators ("1 234,50").</summary>
        public static string FormatPrice(decimal price) => price.ToString("N2", CultureInfo.CurrentCulture);

        /// <summary>An amount of goods without trailing zeros, its integer part grouped ("1 234,25", "2").</summary>
        public static string FormatAmount(this decimal amount) =>
            DecimalUtils.GetFormattedIntegerAmountPart(amount) + DecimalUtils.GetFormattedFractionalAmountPart(amount);

        /// <summary>A percent with up to two places and its sign ("12,5%").</summary>
        public static string FormatPercent(decimal percent) => percent.ToString("0.##", CultureInfo.CurrentCulture) + "%";

        /// <summary>A nutrition value (calories, grams of a component) with up to two places.</summary>
        public static string FormatFoodValueItem(decimal value) => value.ToString("0.##", CultureInfo.CurrentCulture);

        /// <summary>A date in the culture's short form.</summary>
        public static string FormatDate(DateTime date) => Brarovo.Common.DateTimeHelper.FormatDate(date);

        /// <summary>A date with the time to the second, in the culture's form.</summary>
        public static string FormatLongDateTime(DateTime dateTime) => dateTime.ToString("G", CultureInfo.CurrentCulture);

        /// <summary>A cell with the formatted price or sum.</summary>
        public static TextCell NewPriceCell(decimal price) => new TextCell(FormatPrice(price));

        /// <summary>A cell with the formatted amount.</summary>
        public static TextCell NewAmountCell(decimal amount) => new TextCell(FormatAmount(amount));

        /// <summary>A cell with an amount and the price of one ("2 x 150,00").</summary>
        public static TextCell NewAmountAndPriceCell(decimal amount, decimal price) =>
            new TextCell(FormatAmount(amount) + " x " + FormatPrice(price));

        /// <summary>A cell with a product's code.</summary>
        public static TextCell NewCodeCell(string code) => new TextCell(code);

        /// <summary>A cell that rules a line across the rest of its row (a row of its own when it starts one).</summary>
        public static Cell NewLineRow() => new Cell(new Line(), new ColSpanAttr(0));

        /// <summary>A line of '=' across the tape.</summary>
        public static Line NewDoubleLine() => new Line("=");

        /// <summary>The column of codes: as wide as the longest code.</summary>
        public static Column NewCodeColumn() => new Column(AlignAttr.Left, new AutoWidthAttr());

        /// <summary>The column of names: takes the width left, long names wrapped.</summary>
        public static Column NewNameColumn() => new Column(AlignAttr.Left, FormatterAttr.Split);

        /// <summary>The column of amounts: right-aligned, as wide as the widest amount.</summary>
        public static Column NewAmountColumn() => new Column(AlignAttr.Right, new AutoWidthAttr());

        /// <summary>The column of prices and sums: right-aligned, as wide as the widest one.</summary>
        public static Column NewPriceColumn() => new Column(AlignAttr.Right, new AutoWidthAttr());
    }
}
