/*
 * Comparison callbacks for stop-list items, taking plain objects and returning negative, zero or
 * positive. Missing values sort before present ones.
 */
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;

namespace IxteMex.Views.Comparers {

    public static class StopListComparers {
        public static int CompareChangeTime(object obj1, object obj2) {
            var item1 = obj1 as IStopListItemModel;
            var item2 = obj2 as IStopListItemModel;
            // Equal values, including both being null, compare as equal before any parsing. An
            // argument that is not an IStopListItemModel counts as having no time.
            if (item1?.ChangeTime == item2?.ChangeTime) {
                return 0;
            } else if (string.IsNullOrWhiteSpace(item1?.ChangeTime)) {
                return -1;
            } else if (string.IsNullOrWhiteSpace(item2?.ChangeTime)) {
                return 1;
            } else {
                // Both strings are non-blank here and must parse as dates; text that does not
                // parse makes DateTime.Parse throw a FormatException.
                var result = System.DateTime.Parse(item1.ChangeTime);
                var result2 = System.DateTime.Parse(item2.ChangeTime);
                return result.CompareTo(result2);
            }
        }

        public static int ProductSizeIndexComparer(object obj1, object obj2) {
            var item1 = obj1 as IStopListItemModel;
            var item2 = obj2 as IStopListItemModel;
            var productSize1 

                = item1?.ProductSize;

            var productSize2 = item2?.ProductSize;

            // A missing item, a missing size, or a missing index all count as no index, so any two
            // of these compare equal.
            if (productSize1?.Index == productSize2?.Index) {
                return 0;
            }

            if (productSize1?.Index == null) {
                return -1;
            }

            if (productSize2?.Index == null) {
                return 1;
            }

            return productSize1.Index.CompareTo(productSize2.Index);
        }
    }
}
