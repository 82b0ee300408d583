using System.Collections.Generic;

namespace IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels
{
    /// <summary>Service as XSLT cheque templates see it.</summary>
    public interface IService
    {
        IChequeSettings Settings { get; }
        IKitchenChequeInfo Info { get; }
        IEnumerable<IKitchenChequeCourseGroup> CourseGroups { get; }
        bool IsRepeatedPrint { get; }
    }
}
