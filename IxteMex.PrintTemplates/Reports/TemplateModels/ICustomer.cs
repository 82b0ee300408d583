using System.Collections.Generic;

namespace IxteMex.PrintTemplates.Reports.TemplateModels
{
    /// <summary>Customer as report templates see it.</summary>
    public interface ICustomer
    {
        string Name { get; }
        string Surname { get; }
        string Comment { get; }
        string CardNumber { get; }
        bool InBlackList { get; }
        string BlackListReason { get; }
        IEnumerable<IPhone> Phones { get; }
    }
}
