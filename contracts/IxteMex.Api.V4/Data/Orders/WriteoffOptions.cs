using System;
using IxteMex.Api.V4.Data.Security;

namespace IxteMex.Api.V4.Data.Orders
{
    /// <summary>
    /// How a deleted printed item is written off: by the removal type's defaults, not at all, on the
    /// cafe, or on a user.
    /// </summary>
    [Serializable]
    public sealed class WriteoffOptions
    {
        public enum Type
        {
            DefaultOptions,
            Nowriteoff,
            Cafe,
            DefaultUser,
            SelectedUser
        }

        public Type WriteoffType { get; set; }

        public IRemovalType RemovalType { get; set; }

        public IUser User { get; set; }
    }
}
