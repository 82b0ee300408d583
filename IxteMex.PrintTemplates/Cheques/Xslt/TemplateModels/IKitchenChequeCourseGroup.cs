using System.Collections.Generic;

namespace IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels
{
    /// <summary>Kitchen cheque course group as XSLT cheque templates see it.</summary>
    public interface IKitchenChequeCourseGroup
    {
        int Course { get; }
        IEnumerable<IKitchenChequeItem> ChequeItems { get; }
    }
}
