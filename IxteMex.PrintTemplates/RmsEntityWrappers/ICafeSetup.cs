using System.Collections.Generic;

namespace IxteMex.PrintTemplates.RmsEntityWrappers
{
    /// <summary>Cafe setup joined with corporate properties and currency settings.</summary>
    public interface ICafeSetup
    {
        string ReportHeader { get; }
        string BillHeader { get; }
        string BillFooter { get; }
        string CafeName { get; }
        string CafeAddress { get; }
        string LegalName { get; }
        string LegalAddress { get; }
        string TaxId { get; }
        string Phone { get; }
        string AccountingReasonCode { get; }
        string DepartmentCode { get; }
        string CurrencyName { get; }
        string CurrencyIsoName { get; }
        string CurrencyShortName { get; }
        string ShortCurrencyName { get; }
        bool IncludeVatInDishPrice { get; }
        bool DisplayWaiterRevenueByDishes { get; }
        bool DisplayRelativeNumberOfModifiers { get; }
        IReadOnlyDictionary<int, string> CourseCustomNames { get; }
    }
}
