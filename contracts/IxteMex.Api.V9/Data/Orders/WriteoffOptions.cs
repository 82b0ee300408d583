using System;
using IxteMex.Api.Data.Security;

namespace IxteMex.Api.Data.Orders
{
    public class WriteoffOptions
    {
        /// <summary>How the deleted items are written off.</summary>
        public enum Type
        {
            Default,
            Nowriteoff,
            Cafe,
            WithAccount,
            WithAccountAndSelectedUser,
            TracesNotFound,
            WithoutWriteoff,
            WrittenOffByCompany,
            WrittenOffByOwner,
            WrittenOffByUsers
        }

        public Type WriteoffType { get; set; }

        public IRemovalType RemovalType { get; set; }

        public IUser User { get; set; }
    }
}
