using System.Windows;

namespace Brarovo.Framework
{
    /// <summary>Coercion for string dependency properties whose default is the empty string.</summary>
    public static class EmptyAndNullStringsAreEqualCoerceValueHelper
    {
        /// <summary>
        /// Null becomes the empty string, so setting null to an empty property (or the other way
        /// round) changes nothing and raises no change.
        /// </summary>
        public static object CoerceString(DependencyObject d, object baseValue) => baseValue ?? string.Empty;
    }
}
