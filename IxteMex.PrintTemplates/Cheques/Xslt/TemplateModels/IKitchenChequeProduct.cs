using System.Collections.Generic;

namespace IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels
{
    /// <summary>Product (or independent modifier) line of a kitchen cheque.</summary>
    public interface IKitchenChequeProduct
    {
        IEnumerable<IKitchenChequeModifier> Modifiers { get; }
        string ParentProduct { get; }
        string Name { get; }
        string NameInMenu { get; }
        string Code { get; }
        string BarCode { get; }
        decimal Amount { get; }
        string CookingPlaceName { get; }
        int GuestPlace { get; }
    }
}
