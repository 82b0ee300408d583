// Part of the System.Data.SqlServerCe stand-in: turns the values SQLite gives back into the types
// SQL Server Compact's readers return, and orders index keys.
using System.Globalization;

namespace System.Data.SqlServerCe
{
    internal static class Values
    {
        public static Guid ToGuid(object value)
        {
            switch (value)
            {
                case Guid guid:
                    return guid;
                case byte[] bytes:
                    return new Guid(bytes);
                default:
                    return Guid.Parse(Convert.ToString(value, CultureInfo.InvariantCulture));
            }
        }

        public static DateTime ToDateTime(object value) =>
            value is string text
                ? DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind)
                : Convert.ToDateTime(value, CultureInfo.InvariantCulture);

        public static bool ToBoolean(object value) =>
            value is string text ? text != "0" && !string.Equals(text, "false", StringComparison.OrdinalIgnoreCase) : Convert.ToBoolean(value, CultureInfo.InvariantCulture);

        public static T To<T>(object value) => (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);

        /// <summary>Compares two key values: nulls first, numbers by value, text without case (as the default collation).</summary>
        public static int Compare(object x, object y)
        {
            var xNull = x == null || x is DBNull;
            var yNull = y == null || y is DBNull;
            if (xNull || yNull)
                return xNull == yNull ? 0 : xNull ? -1 : 1;

            if (x is string xText && y is string yText)
                return string.Compare(xText, yText, StringComparison.OrdinalIgnoreCase);
            if (x is Guid || y is Guid)
                return ToGuid(x).CompareTo(ToGuid(y));
            if (IsNumber(x) && IsNumber(y))
                return Convert.ToDecimal(x, CultureInfo.InvariantCulture).CompareTo(Convert.ToDecimal(y, CultureInfo.InvariantCulture));
            if (x is DateTime || y is DateTime)
                return ToDateTime(x).CompareTo(ToDateTime(y));
            if (x.GetType() == y.GetType() && x is IComparable comparable)
                return comparable.CompareTo(y);
            return string.CompareOrdinal(Convert.ToString(x, CultureInfo.InvariantCulture), Convert.ToString(y, CultureInfo.InvariantCulture));
        }

        private static bool IsNumber(object value) =>
            value is bool || value is byte || value is short || value is int || value is long || value is decimal || value is float || value is double;
    }
}
