namespace IxteMex.PrintTemplates.Reports.TemplateModels
{
    /// <summary>Whether and how a dish was deleted.</summary>
    public enum DishDeletionStatus
    {
        NOT_DELETED,
        DELETED_WITHOUT_WRITEOFF,
        DELETED_WITH_WRITEOFF
    }
}
