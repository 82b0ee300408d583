using System.Collections.Generic;
using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>Customer as print templates see it.</summary>
    public interface ICustomer {
        string Name { get; }
        string Surname { get; }
        string Comment { get; }
        string CardNumber { get; }
        IDiscountType CardDiscountType { get; }
        bool InBlackList { get; }
        string BlackListReason { get; }
        IEnumerable<IPhone> Phones { get; }
        IEnumerable<IAddress> Addresses { get; }
        IEnumerable<IEmail> Emails { get; }
    }
}
