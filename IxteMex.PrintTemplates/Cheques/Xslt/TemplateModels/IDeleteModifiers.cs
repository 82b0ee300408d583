using System.Collections.Generic;

namespace IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels
{
    /// <summary>Delete modifiers as XSLT cheque templates see it.</summary>
    public interface IDeleteModifiers
    {
        IChequeSettings Settings { get; }
        IKitchenChequeInfo Info { get; }
        IEnumerable<IKitchenChequeCourseGroup> CourseGroups { get; }
        string DeleteReason { get; }
    }
}
