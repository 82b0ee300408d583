using System;

namespace IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels
{
    /// <summary>Delivery info as XSLT cheque templates see it.</summary>
    public interface IDeliveryInfo
    {
        int DeliveryNumber { get; }
        string RestourantLegalName { get; }
        string TaxId { get; }
        string CustomerNameAndPatronymic { get; }
        string CustomerSurname { get; }
        string PhoneNumber { get; }
        string Address { get; }
        string Region { get; }
        string AdressComment { get; }
        string Comments { get; }
        string DiscountCardNumber { get; }
        string Manager { get; }
        string Courier { get; }
        string DeliveryOperator { get; }
        DateTime DeliveryReceiveTime { get; }
        DateTime DeliveryBillPrintTime { get; }
        DateTime DeliverTime { get; }
        bool IsPayed { get; }
        bool IsSelfService { get; }
        bool SplitBetweenPersons { get; }
        int PersonsCount { get; }
        int RepeatDeliveryBillNumber { get; }
        bool IsPrintedBillActual { get; }
    }
}
