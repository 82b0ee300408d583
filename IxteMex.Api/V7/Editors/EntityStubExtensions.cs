extern alias IxteMexApiV7;
using System;
using IxteMexApiV7::IxteMex.Api.Data.Common;
using IxteMexApiV7::IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.V7.Editors
{
    internal static class EntityStubExtensions
    {
        /// <summary>
        /// A stub an action names is either an existing entity (its id, to lock) or an entity created
        /// earlier in the session (its new-entity stub, with no id yet).
        /// </summary>
        public static (Guid? idAsEntity, NewEntityStub newEntityStub) InterpretAsEntityOrNewEntityStub(this IEntity entityStub)
        {
            var newEntityStub = entityStub as NewEntityStub;
            return newEntityStub != null ? (null, newEntityStub) : (entityStub.Id, null);
        }
    }
}
