namespace IxteMex.Common.MVCFramework.ModelInterfaces.Reserves
{
    /// <summary> Причина отмены/"нарушения" резерва </summary>
    public enum ReserveCancelCause
    {
        /// <summary> Гости ушли </summary>
        Left,

        /// <summary> Гости так и не пришли </summary>
        NotArrived,

        /// <summary> Отказались от резерва </summary>
        Refused,

        /// <summary> Иная причина </summary>
        Other,

        /// <summary>
        /// Alias equal to Other, the last real cause; it marks the upper bound of the cancellation
        /// causes.
        /// </summary>
        CancelledCauses = Other
    }
}
