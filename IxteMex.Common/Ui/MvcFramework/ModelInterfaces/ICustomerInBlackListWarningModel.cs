/*
 * Warning about a blacklisted customer, with a required message and a reason that may be null.
 */
using JetBrains.Annotations;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    public interface ICustomerInBlackListWarningModel
    {
        [NotNull]
        string WarningMessage { get; set; }

        [CanBeNull]
        string BlackListReason { get; set; }
    }
}
