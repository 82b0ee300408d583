using System.Collections.Generic;

namespace IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels
{
    /// <summary>Kitchen cheque item: one course's products, mixed or single.</summary>
    public interface IKitchenChequeItem
    {
        IEnumerable<IKitchenChequeProduct> Products { get; }
        int Course { get; }
        bool IsWholeMix { get; }
    }
}
