extern alias IxteMexApiV6;
using System;
using System.Collections.Generic;
using Brarovo.Data;

namespace IxteMex.Api.V6.Editors
{
    /// <summary>
    /// One edit of a session, as the session writer runs it: tells what it locks, asks for its
    /// permissions, checks its arguments and stubs, then writes its changes (the explicit members
    /// every V6 action class implements).
    /// </summary>
    internal interface IEditActionBase
    {
        IEnumerable<Guid> GetLockableEntitiesIds();

        IEnumerable<Permission> GetRequiredPermissions();

        void PreCheckArguments(SessionContext context);

        void CheckEntityStubs(int sessionNumber, int actionIndex);

        void WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int actionIndex);
    }
}
