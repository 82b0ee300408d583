/*
 * Journal record with a permission name, a nullable success flag and the nullable id of the
 * permission user.
 */
using System;
using Brarovo.CashServer.Services.EventsJournal;

namespace Brarovo.CashServer.Services.EventsJournal
{
    public interface IPersonalGroup : ICommonGroup
    {
        string PermissionName { get; }
        bool? Success { get; }
        Guid? PermissionUser { get; }
     }
}
