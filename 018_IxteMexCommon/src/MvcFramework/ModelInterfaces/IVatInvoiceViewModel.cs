/*
 * Customer data for a VAT invoice plus a cheque number, with checks on input and cheque validity.
 */
using System;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    public interface IVatInvoiceViewModel : ICustomerBaseInfoModel, IDisposable
    {
        string ChequeNumber { get; set; }

        bool IsValidInput { get; }

        bool IsValidChequeNumber { get; }
    }
}
