using System.Collections.Generic;

namespace IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels
{
    /// <summary>Banquet service as XSLT cheque templates see it.</summary>
    public interface IBanquetService
    {
        IChequeSettings Settings { get; }
        IKitchenChequeInfo Info { get; }
        IEnumerable<IKitchenChequeCourseGroup> CourseGroups { get; }
        bool IsRepeatedPrint { get; }
        int BanquetNumber { get; }
    }
}
