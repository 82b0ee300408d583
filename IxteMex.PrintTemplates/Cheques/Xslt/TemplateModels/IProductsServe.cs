using System.Collections.Generic;

namespace IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels
{
    /// <summary>Products serve as XSLT cheque templates see it.</summary>
    public interface IProductsServe
    {
        IChequeSettings Settings { get; }
        IKitchenChequeInfo Info { get; }
        IEnumerable<IKitchenChequeCourseGroup> CourseGroups { get; }
    }
}
