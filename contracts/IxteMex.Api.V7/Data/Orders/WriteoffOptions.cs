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
            Default,
            NoWriteoff,
            Cafe,
            User,
            SpecifiedUser,
            JustRemove,
            CreatdeActWithDefaultReserveDocNumber,
            CreatdeActForCurrentOpenTime,
            CreatdeActForReporterOpenTime,
            AssociateWithUser,
        }

        public Type WriteoffType { get; set; }

        public IRemovalType RemovalType { get; set; }

        public IUser User { get; set; }
    }
}
