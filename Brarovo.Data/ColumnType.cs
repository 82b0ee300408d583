/*
 * Lists the value types a column can hold, from strings and ids to money, dates, months, years and
 * durations in seconds.
 */
using Brarovo.Framework.Data;
using Brarovo.Common.Localization;

namespace Brarovo.Data {
    [DataClassAttribute("ColumnType")]
    public enum ColumnType {
        STRING,
        ENUM,
        ID,
        ID_STRING,
        MONEY,
        AMOUNT,
        PERCENT,
        INTEGER,
        DATETIME,
        DATE,
        DATE_WITH_DAY,
        MONTH,
        OBJECT,
        YEAR,
        DURATION_IN_SECONDS
    }
}
