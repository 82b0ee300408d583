/*
 * Disposable editor for a customer's blacklist flag and reason, with a flag for valid input.
 */
using System;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    public interface ICustomerBlackListInfoEditModel : IDisposable
    {
        bool InBlackList { get; set; }

        string BlackListReason { get; set; }

        bool IsValidInput { get; }
    }
}
