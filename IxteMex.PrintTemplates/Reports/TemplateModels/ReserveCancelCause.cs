namespace IxteMex.PrintTemplates.Reports.TemplateModels
{
    /// <summary>Why a reserve was cancelled.</summary>
    public enum ReserveCancelCause
    {
        NoSeatingAvailable,
        ReservationDeleted,
        NoReservationData,
        ReservationExpired
    }
}
