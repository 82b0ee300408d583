using System.Collections.Generic;

namespace IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels
{
    /// <summary>Delete products as XSLT cheque templates see it.</summary>
    public interface IDeleteProducts
    {
        IChequeSettings Settings { get; }
        IKitchenChequeInfo Info { get; }
        IEnumerable<IKitchenChequeCourseGroup> CourseGroups { get; }
        string DeleteReason { get; }
    }
}
