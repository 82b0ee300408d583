using System;
using IxteMex.Api.Data.Security;

namespace IxteMex.Api.Data.Orders
{
    /// <summary>
    /// How printed items a plug-in deletes are written off: the kind, the removal type and the user.
    /// </summary>
    [Serializable]
    public class WriteoffOptions
    {
        public enum Type
        {
            None,
            PreAuto,
            NoWriteoff,
            Cafe,
            Current,
            User,
            ChargeToAccount,
            ChargeToAccountWithoutProductSum,
            ChargeToAccountWithoutCategoryIncome,
            ChargeToPersonalSession,
        }

        public Type WriteoffType { get; set; }

        public IRemovalType RemovalType { get; set; }

        public IUser User { get; set; }
    }
}
