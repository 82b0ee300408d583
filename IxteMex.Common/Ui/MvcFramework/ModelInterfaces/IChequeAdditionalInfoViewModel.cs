/*
 * Disposable contract for a cheque's extra receipt details: settable receipt, SMS and email
 * choices with phone, email and retail address, plus read-only flags for receipt enabling, virtual
 * cash register and input validity.
 */
using System;

using JetBrains.Annotations;

#nullable enable

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    /// <summary>
    /// Модель доп. информации чека.
    /// </summary>
    [UsedImplicitly]
    public interface IChequeAdditionalInfoViewModel : IDisposable
    {
        [UsedImplicitly]
        bool IsVirtualCashRegister { get; }

        bool IsNeedReceiptEnabled { get; }

        bool NeedReceipt
        {
            get;
            set;
        }

        bool NeedSMS { get; set; }

        bool NeedEmail { get; set; }

        string? Phone { get; set; }

        string? Email { get; set; }

        string? RetailAddress { get; set; }

        bool IsValidInput { get; }

        bool IsValidPhone { get; }

        bool IsValidEmail { get; }
    }
}
