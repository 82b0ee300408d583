using System;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    /// <summary>
    /// Информация, сохраняемая в доп. полях чека при проведении оплаты.
    /// </summary>
    public interface IChequeAdditionalInfoViewModel : IDisposable
    {
        /// <summary>
        /// Phone and email are checked only when the matching Need flag is set; IsValidInput
        /// combines the checks.
        /// </summary>
        bool IsVirtualCashRegister { get; }
        bool NeedReceipt { get; set; }
        bool NeedSMS { get; set; }
        bool NeedEmail { get; set; }
        string Phone { get; set; }
        string Email { get; set; }
        bool IsValidInput { get; }
        bool IsValidPhone { get; }
        bool IsValidEmail { get; }
    }
}
