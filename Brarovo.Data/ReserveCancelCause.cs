using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Why a reserve was cancelled (closed).
    /// </summary>
    [DataClass("ReserveCancelCause")]
    public enum ReserveCancelCause
    {
        /// <summary>The guests left.</summary>
        Left,
        /// <summary>The guests did not come.</summary>
        NotArrived,
        /// <summary>The guest refused the reserve.</summary>
        Refused,
        /// <summary>Another cause.</summary>
        Other
    }
}
