/*
 * Outcomes of a mark deletion: all deleted, partial, canceled, failed, or none present.
 */
namespace IxteMex.Controllers
{
    public enum MarkDeletionStatus
    {
        DeletedAllMarks,
        PartiallyDeleted,
        Canceled,
        Failed,
        NoMarksToDelete
    }
}
