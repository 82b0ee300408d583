using System;
using IxteMex.Api.Data.Security;

namespace IxteMex.Api.Data.Orders
{
    /// <summary>How deleted printed items are written off.</summary>
    [Serializable]
    public class WriteoffOptions
    {
        public enum Type
        {
            Default,
            NoWriteoff,
            AsEmployee,
            AsExternalPerson,
            SelectedEmployee
        }

        public Type WriteoffType { get; set; }
        public IRemovalType RemovalType { get; set; }
        public IUser User { get; set; }

        /// <summary>The write-off the removal type sets; <paramref name="user"/> for a manual one.</summary>
        public static WriteoffOptions Auto(IRemovalType removalType, IUser user) =>
            new WriteoffOptions { WriteoffType = Type.Default, RemovalType = removalType, User = user };
    }
}
