using System;
using IxteMex.Api.Data.Security;

namespace IxteMex.Api.Data.Orders
{
    /// <summary>
    /// How a deleted printed item is written off (Editors/Actions/DeletePrintedOrderItem.cs): as the
    /// removal type says, not at all, on the business account, or on the default or a selected user.
    /// </summary>
    [Serializable]
    public sealed class WriteoffOptions
    {
        public enum Type
        {
            DoNotSet,
            NoWriteoff,
            BusinessAccount,
            UserAccountDefault,
            UserAccountSelected
        }

        public Type WriteoffType { get; set; }

        public IRemovalType RemovalType { get; set; }

        public IUser User { get; set; }
    }
}
