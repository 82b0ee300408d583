using System;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    public interface ICustomerBlackListInfoEditModel : IDisposable
    {
        /// <summary>
        /// В черном списке
        /// </summary>
        bool InBlackList { get; set; }

        /// <summary>
        /// Причина отказа
        /// </summary>
        string BlackListReason { get; set; }

        /// <summary>
        /// True when the data can be saved; a reason is needed when InBlackList is set.
        /// </summary>
        bool IsValidInput { get; }
    }
}
