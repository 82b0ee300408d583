using System.Collections.Generic;

namespace IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels
{
    /// <summary>Whole course serve as XSLT cheque templates see it.</summary>
    public interface IWholeCourseServe
    {
        IChequeSettings Settings { get; }
        IKitchenChequeInfo Info { get; }
        IEnumerable<IKitchenChequeCourseGroup> CourseGroups { get; }
        int Course { get; }
        IEnumerable<IKitchenChequeItem> ChequeItems { get; }
        int PrinterCounter { get; }
        IOrderInfo Order { get; }
    }
}
