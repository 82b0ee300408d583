using System.Collections.Generic;

namespace IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels
{
    /// <summary>Customer as XSLT cheque templates see it.</summary>
    public interface ICustomer
    {
        string Name { get; }
        string Surname { get; }
        IEnumerable<string> PhoneNumbers { get; }
        string DiscountCardType { get; }
        string Comment { get; }
    }
}
